using System;
using System.Linq;
using System.Threading.Tasks;
using Mobile.Core.Models;
using Mobile.Core.Resources;
using Mobile.Core.ViewModels;
using Mobile.Core.Views.Events;
using Xamarin.Forms;

namespace Mobile.Core.Views
{
    /// <summary>
    /// The events calendar: one month of events grouped by day, with buttons for the previous and
    /// next month and a "+" for a new event. The month is read again on every appearance and on
    /// the view model's Refresh event.
    /// </summary>
    public class EventListView : AuthenticatedContentPage<EventListViewModel>
    {
        private readonly Label _month;
        private Task _loading = Task.FromResult(0);

        public EventListView()
        {
            Title = Labels.Events;
            Padding = 0;

            var previous = new Button { Text = "<" }.Bind(IsEnabledProperty, "IsPreviousMonthAvailable");
            previous.Clicked += async (sender, e) => await ViewModel.GotoPreviousMonth();
            var next = new Button { Text = ">" }.Bind(IsEnabledProperty, "IsNextMonthAvailable");
            next.Clicked += async (sender, e) => await ViewModel.GotoNextMonth();
            _month = App.Controls.PrimaryContentLabel();
            _month.HorizontalOptions = LayoutOptions.CenterAndExpand;
            _month.VerticalOptions = LayoutOptions.Center;

            var list = new ListView
            {
                HasUnevenRows = true,
                ItemTemplate = new DataTemplate(typeof(EventListItemCell)),
                VerticalOptions = LayoutOptions.FillAndExpand
            }.Bind(ListView.ItemsSourceProperty, "Events");
            list.ItemTapped += async (sender, e) =>
            {
                list.SelectedItem = null;
                await OpenAsync(e.Item as CalendarDay);
            };

            Content = new StackLayout
            {
                Spacing = 0,
                Children =
                {
                    new StackLayout { Orientation = StackOrientation.Horizontal, Children = { previous, _month, next } },
                    list
                }
            };

            ToolbarItems.Add(new ToolbarItem
            {
                Text = Labels.Add,
                Icon = "toolbar_add.png",
                Order = ToolbarItemOrder.Primary,
                Command = new Command(async () => await App.Navigation.PushAsync(new EventEditView()))
            });

            ViewModel.Refresh += (sender, e) => Reload();
            ViewModel.OnDisplayAlert += (sender, e) => DisplayAlert(e.Title, e.Message, e.Cancel);
        }

        protected override void OnAuthenticatedAppearing()
        {
            base.OnAuthenticatedAppearing();
            Reload();
        }

        /// <summary>
        /// Loads run one after another, so a month left before its load ends never overwrites the
        /// month moved to.
        /// </summary>
        private Task Reload()
        {
            _month.Text = new DateTime(ViewModel.SelectedYear, ViewModel.SelectedMonth, 1).ToString("MMMM yyyy");
            return _loading = LoadAfter(_loading);
        }

        private async Task LoadAfter(Task previous)
        {
            await previous;
            await ViewModel.GetEventsAsync();
        }

        /// <summary>
        /// A day with one event opens it; with several, the member picks one by its title.
        /// </summary>
        private async Task OpenAsync(CalendarDay day)
        {
            if (day == null || day.Events.Count == 0) return;

            var item = day.Events[0];
            if (day.Events.Count > 1)
            {
                var title = await DisplayActionSheet(day.Day.ToString("D"), Labels.Cancel, null, day.Events.Select(c => c.Title).ToArray());
                item = day.Events.FirstOrDefault(c => c.Title == title);
            }
            if (item != null)
            {
                ViewModel.TapCommand.Execute(item);
            }
        }
    }
}
