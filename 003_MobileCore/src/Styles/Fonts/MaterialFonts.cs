/*
 * Holds the app's named font entries. Each entry is created on the first read of its property and
 * cached in its field, so repeated reads return one instance. Properties are typed as the base
 * FontConfiguration, so callers use its implicit conversions and LineHeight whatever subclass
 * backs them.
 */
using Xamarin.Forms;

namespace Mobile.Core.Styles.Fonts
{
	public class MaterialFonts : IFontConfigurationCollection
    {
        #region Values
        #region _body
        /// <summary>
        /// Fields stay null until the matching property is first read.
        /// </summary>
        private FontConfiguration _body;
        #endregion
        #region _button
        private FontConfiguration _button;
        #endregion
        #region _heading1
        private FontConfiguration _heading1;
        #endregion
        #region _heading2
        private FontConfiguration _heading2;
        #endregion
        #region _heading3
        private FontConfiguration _heading3;
        #endregion
        #region _heading4
        private FontConfiguration _heading4;
        #endregion
        #region _heading5
        private FontConfiguration _heading5;
        #endregion
        #region _heading6
        private FontConfiguration _heading6;
        #endregion
        #region _lead
        private FontConfiguration _lead;
        #endregion
        #region _small
        private FontConfiguration _small;
        #endregion
        #endregion

        #region Public Properties
        /// <summary>
        /// The first read of Body creates a BodyFont and stores it in _body; later reads return
        /// that object.
        /// </summary>
        public FontConfiguration Body { get { return _body ?? (_body = new BodyFont()); } }
        public FontConfiguration Button { get { return _button ?? (_button = new ButtonFont()); } }
        public FontConfiguration Heading1 { get { return _heading1 ?? (_heading1 = new Heading1Font()); } }
        public FontConfiguration Heading2 { get { return _heading2 ?? (_heading2 = new Heading2Font()); } }
        public FontConfiguration Heading3 { get { return _heading3 ?? (_heading3 = new Heading3Font()); } }
        public FontConfiguration Heading4 { get { return _heading4 ?? (_heading4 = new Heading4Font()); } }
        public FontConfiguration Heading5 { get { return _heading5 ?? (_heading5 = new Heading5Font()); } }
        /// <summary>
        /// Heading6 and Small both report size 14; Heading6 differs by being bold.
        /// </summary>
        public FontConfiguration Heading6 { get { return _heading6 ?? (_heading6 = new Heading6Font()); } }
        public FontConfiguration Lead { get { return _lead ?? (_lead = new LeadFont()); } }
        public FontConfiguration Small { get { return _small ?? (_small = new SmallFont()); } }
        #endregion
    }
}
