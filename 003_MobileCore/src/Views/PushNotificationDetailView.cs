/*
 * Shows one push message in full: its title, its creation time in local time, a separator, its
 * body and, for messages that carry an action, a button that routes the message. The message is
 * stored by the constructor. The scrolling layout is built in OnInitializingSuccessAsync, which
 * OnInitializing calls under a catch.
 */
using System;
using Xamarin.Forms;
using Mobile.Core.Services.PushNotification;

namespace Mobile.Core.Views
{
    class PushNotificationDetailView : AuthenticatedContentPage
    {
        /// <summary>
        /// Set once in the constructor, then read while the layout is built and again when the
        /// action button routes the message.
        /// </summary>
        private Services.PushNotification.PushNotificationMessage pushMessage;

        public PushNotificationDetailView(PushNotificationMessage message)
        {
            Title = Core.Resources.Labels.PushNotificationDetailTitle;
            pushMessage = message;
            Content = new LoadingLayout();
        }

        /// <summary>
        /// An exception thrown while building the layout is logged and shown as an alert.
        /// </summary>
        protected override async void OnInitializing()
        {
            base.OnInitializing();

            try
            {
                await OnInitializingSuccessAsync();
            }
            catch (Exception e)
            {
                this.LogWithAlert(e, Core.Resources.Labels.Error_LoadingListFailed);
            }
        }

        /// <summary>
        /// Nothing in here is awaited, so the whole layout is built before the returned task
        /// completes, and any failure surfaces to OnInitializing's catch.
        /// </summary>
        protected override async System.Threading.Tasks.Task OnInitializingSuccessAsync()
        {
            var scrollView = new ScrollView()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = App.Colors.Secondary,
                IsClippedToBounds = true
            };

            var layout = new StackLayout()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                BackgroundColor = App.Colors.Secondary,
                Spacing = 0,
                Padding = App.Layouts.Margin
            };

            var titleLabel = new Label() {
                Text = pushMessage.Title,
                FontSize = 28,
                TextColor = App.Colors.Primary
            };
            layout.Children.Add(titleLabel);

            var dateLabel = new Label()
            {
                FontSize = 16,
                TextColor = App.Colors.Muted
            };
            // SpecifyKind only relabels CreatedDate as UTC and does not shift it; ToLocalTime then
            // applies the device offset. For example, a stored 12:00 on a device at UTC+2 shows as
            // 14:00, in the current culture's default format.
            DateTime convertedDate = DateTime.SpecifyKind(pushMessage.CreatedDate, DateTimeKind.Utc);
            var localConvertedDate = convertedDate.ToLocalTime();
            dateLabel.Text = localConvertedDate.ToString();
            layout.Children.Add(dateLabel);

            var separator = App.Controls.Separator();
            separator.SpacingBefore = App.Layouts.Margin / 2;
            separator.SpacingAfter = App.Layouts.Margin / 2;
            layout.Children.Add(separator);

            var contentLabel = App.Controls.SecondaryContentLabel();
            contentLabel.TextColor = App.Colors.Text;
            contentLabel.Text = pushMessage.Message;
            layout.Children.Add(contentLabel);

            // The button appears only when the message has an action type. orderAction gets "View
            // Order", and every other action type keeps "View".
            if( pushMessage.MessageActionType != MessageActionType.none )
            {
                var actionButtonText = "View";
                switch( pushMessage.MessageActionType )
                {
                    case MessageActionType.orderAction:
                        actionButtonText = "View Order";
                        break;
                }
                var actionButton = App.Controls.PrimaryButton(actionButtonText);
                // The width is four layout margins, and the Thickness gives one margin above and
                // below with no side margin.
                actionButton.WidthRequest = App.Layouts.Margin * 4;
                actionButton.Margin = new Thickness(0, App.Layouts.Margin);
                // A tap hands the same message back to RouteNotification, passing false as the
                // second argument.
                actionButton.Clicked += (s, e) => {
                    PushNotificationServiceBase.RouteNotification(pushMessage, false);
                };
                layout.Children.Add(actionButton);
            }

            scrollView.Content = layout;
            Content = scrollView;
        }
    }
}
