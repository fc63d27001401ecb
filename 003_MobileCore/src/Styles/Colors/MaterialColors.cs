/*
 * Holds the app's named color entries. Each entry is created on the first read of its property and
 * cached in the matching field, so later reads return the same instance. Every property is typed
 * as the base ColorConfiguration, so callers get the implicit Color conversion and the shade
 * extensions whatever subclass backs it. Nothing is created until a property is read.
 */
using Xamarin.Forms;

namespace Mobile.Core.Styles.Colors
{
    public class MaterialColors : IColorConfigurationCollection
    {
        #region Values
        #region _primary
		/// <summary>
		/// Backing fields stay null until the matching property is first read.
		/// </summary>
		private ColorConfiguration _primary;
		#endregion
		#region _secondary
		private ColorConfiguration _secondary;
		#endregion
		#region _muted
		private ColorConfiguration _muted;
		#endregion
		#region _success
		private ColorConfiguration _success;
		#endregion
		#region _info
		private ColorConfiguration _info;
		#endregion
		#region _warning
		private ColorConfiguration _warning;
		#endregion
		#region _danger
		private ColorConfiguration _danger;
		#endregion
		#region _inverted
		private ColorConfiguration _inverted;
		#endregion
		#region _text
		private ColorConfiguration _text;
        #endregion
        #region _textSuccess
        private ColorConfiguration _textSuccess;
        #endregion
        #region _textDanger
        private ColorConfiguration _textDanger;
        #endregion
        #region _textInputBackground
        private ColorConfiguration _textInputBackground;
        #endregion
        #region _disabled
        private ColorConfiguration _disabled;
        #endregion
        #region _divider
        private ColorConfiguration _divider;
        #endregion
        #endregion

        #region Public Properties
        /// <summary>
        /// The first read creates a PrimaryColor and stores it in _primary; the ?? makes every
        /// later read return that same object.
        /// </summary>
        public ColorConfiguration Primary { get { return _primary ?? (_primary = new PrimaryColor()); } }
        public ColorConfiguration Secondary { get { return _secondary ?? (_secondary = new SecondaryColor()); } }
        public ColorConfiguration Muted { get { return _muted ?? (_muted = new MutedColor()); } }
        public ColorConfiguration Success { get { return _success ?? (_success = new SuccessColor()); } }
        public ColorConfiguration Info { get { return _info ?? (_info = new InfoColor()); } }
        public ColorConfiguration Warning { get { return _warning ?? (_warning = new WarningColor()); } }
        public ColorConfiguration Danger { get { return _danger ?? (_danger = new DangerColor()); } }
        public ColorConfiguration Inverted { get { return _inverted ?? (_inverted = new InvertedColor()); } }
        public ColorConfiguration Text { get { return _text ?? (_text = new TextColor()); } }
        public ColorConfiguration TextSuccess { get { return _textSuccess ?? (_textSuccess = new TextSuccessColor()); } }
        /// <summary>
        /// TextDanger and Primary are separate objects that return the same hex color.
        /// </summary>
        public ColorConfiguration TextDanger { get { return _textDanger ?? (_textDanger = new TextDangerColor()); } }
        public ColorConfiguration TextInputBackground { get { return _textInputBackground ?? (_textInputBackground = new TextInputBackground()); } }
        public ColorConfiguration Disabled { get { return _disabled ?? (_disabled = new DisabledColor()); } }
        public ColorConfiguration Divider { get { return _divider ?? (_divider = new DividerColor()); } }
        #endregion
    }
}
