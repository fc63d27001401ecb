using Mobile.Core.Resources;
using Mobile.Core.ViewModels.PushNotification;
using Xamarin.Forms;

namespace Mobile.Core.Views
{
    /// <summary>
    /// A row of the corporate messages: title and message; MessageID is the stored message's Id, which
    /// its Delete action removes.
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
            // The list's view model removes the message of this row.
            var delete = new MenuItem { Text = Labels.Delete, IsDestructive = true };
            delete.Clicked += (sender, e) => ((Parent as ListView)?.BindingContext as PushNotificationViewModel)?.DeleteMessage(MessageID);
            ContextActions.Add(delete);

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
