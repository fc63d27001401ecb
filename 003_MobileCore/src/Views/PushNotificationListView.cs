/*
 * Lists the stored push messages, shows an empty-state view when there are none, and overlays a
 * loading layout while the view model is busy. OnInitializing loads the messages, builds the
 * layout bound to the view model's Messages and IsBusy, and then subscribes to two refresh
 * messages. Both subscriptions reload through Refresh. Tapping a message opens its detail page.
 */
using Xamarin.Forms;
using Mobile.Core.Converters;
using System;
using Mobile.Core.ViewModels.PushNotification;

namespace Mobile.Core.Views
{
    public class PushNotificationListView : AuthenticatedContentPage<PushNotificationViewModel>
    {
        public PushNotificationListView()
        {
            Title = Core.Resources.Labels.CorporateMessages;
            Content = new LoadingLayout();
        }

        protected override async void OnInitializing()
        {
            base.OnInitializing();

            try
            {
                // LoadMessages is not awaited; the layout is built once the call returns.
                ViewModel.LoadMessages();
                await OnInitializingSuccessAsync();
            }
            catch (Exception e)
            {
                this.LogWithAlert(e, Core.Resources.Labels.Error_LoadingListFailed);
            }
            // The subscriptions come after the try/catch, so they are registered even when the
            // first load or the layout build fails. A "Refresh" from the view model or a
            // "RefreshNotifications" from App both reload the list.
            MessagingCenter.Subscribe<PushNotificationViewModel>(this, "Refresh", (sender) => {
                Refresh();
            });
            MessagingCenter.Subscribe<App>(this, "RefreshNotifications", (sender) => {
                Refresh();
            });
        }

        /// <summary>
        /// Like the initial load, this catches every exception type, so a failed refresh shows an
        /// alert instead of escaping the message handler.
        /// </summary>
        protected void Refresh()
        {
            try
            {
                // LoadMessages is not awaited here either, so only exceptions thrown during the
                // call itself reach the catch.
                ViewModel.LoadMessages();
            }
            catch (Exception e)
            {
                this.LogWithAlert(e, Core.Resources.Labels.Error_LoadingListFailed);
            }
        }

        protected override async System.Threading.Tasks.Task OnInitializingSuccessAsync()
        {
            var layout = new RelativeLayout()
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand
            };

            var template = new DataTemplate(typeof(PushNotificationListItemCell));
            // Each cell's MessageIDProperty is bound to the Id of its item.
            template.SetBinding(PushNotificationListItemCell.MessageIDProperty, "Id");

            // ItemsSource is assigned directly here and is also bound to Messages below, so the
            // binding supplies the value once it resolves.
            var messageListView = new ListView()
            {
                HasUnevenRows = true,
                ItemTemplate = template,
                ItemsSource = ViewModel.Messages,
                SeparatorColor = App.Colors.Divider,
                BackgroundColor = App.Colors.Secondary
            };
            messageListView.SetBinding(ListView.ItemsSourceProperty, "Messages");
            // A tap opens the detail page for the tapped message, then clears the selection so the
            // row does not stay selected.
            messageListView.ItemTapped += async (sender, e) => {
                var item = e.Item as Services.PushNotification.PushNotificationMessage;
                if (item != null) {
                    await App.Navigation.PushAsync(new PushNotificationDetailView(item));
                }

                ((ListView)sender).SelectedItem = null;
            };
            // The list shows only for a non-empty List<PushNotificationMessage>; a null value or
            // any other collection type hides it.
            messageListView.SetBinding(ListView.IsVisibleProperty, new Binding("Messages", converter: new ValueConverter<bool>((value) =>
            {
                var items = value as System.Collections.Generic.List<Mobile.Core.Services.PushNotification.PushNotificationMessage>;
                return items != null && items.Count > 0;
            })));
            layout.Children.Add(messageListView, Constraint.Constant(0), Constraint.Constant(0), Constraint.RelativeToParent((parent) => { return parent.Width; }), Constraint.RelativeToParent((parent) => { return parent.Height; }));

            var emptyView = new EmptyListLayout(Core.Resources.Labels.NoNotificationsFound, "emptylist_alerts.png");
            emptyView.HorizontalOptions = LayoutOptions.FillAndExpand;
            emptyView.VerticalOptions = LayoutOptions.FillAndExpand;
            // The empty view shows only for a non-null, empty List, so a null Messages hides both
            // views.
            emptyView.SetBinding(EmptyListLayout.IsVisibleProperty, new Binding("Messages", converter: new ValueConverter<bool>((value) =>
            {
                var items = value as System.Collections.Generic.List<Mobile.Core.Services.PushNotification.PushNotificationMessage>;
                return items != null && items.Count == 0;
            })));
            // The empty view takes the list's frame, so it sits exactly over the list.
            layout.Children.Add(emptyView,
                Constraint.RelativeToView(messageListView, (parent, sibling) => { return sibling.X; }),
                Constraint.RelativeToView(messageListView, (parent, sibling) => { return sibling.Y; }),
                Constraint.RelativeToView(messageListView, (parent, sibling) => { return sibling.Width; }),
                Constraint.RelativeToView(messageListView, (parent, sibling) => { return sibling.Height; })
            );

            // Added last, the loading layout sits above both the list and the empty view in the
            // same frame, and it is visible while IsBusy is true.
            var loadingLayout = new LoadingLayout();
            loadingLayout.SetBinding(LoadingLayout.IsVisibleProperty, "IsBusy");
            layout.Children.Add(loadingLayout,
                Constraint.RelativeToView(messageListView, (parent, sibling) => { return sibling.X; }),
                Constraint.RelativeToView(messageListView, (parent, sibling) => { return sibling.Y; }),
                Constraint.RelativeToView(messageListView, (parent, sibling) => { return sibling.Width; }),
                Constraint.RelativeToView(messageListView, (parent, sibling) => { return sibling.Height; })
            );

            Content = layout;
        }

    }
}
