using Xamarin.Forms;

namespace Mobile.Core.Views
{
    /// <summary>
    /// A row of the corporate messages: title and message; MessageID is the stored message's Id.
    /// </summary>
    public class PushNotificationListItemCell : ViewCell
    {
        public static readonly BindableProperty MessageIDProperty =
            BindableProperty.Create(nameof(MessageID), typeof(int), typeof(PushNotificationListItemCell), 0);

        public int MessageID
        {
            get { return (int)GetValue(MessageIDProperty); }
            set { SetValue(MessageIDProperty, value); }
        }

        public PushNotificationListItemCell()
        {
            View = new StackLayout
            {
                Padding = App.Layouts.Margin,
                Children =
                {
                    App.Controls.PrimaryContentLabel().Bind(Label.TextProperty, "Title"),
                    App.Controls.SecondaryContentLabel(null, 2, true).Bind(Label.TextProperty, "Message")
                }
            };
        }
    }
}
