/*
 * Loads one lead by its ID through the data service, turns it into a LeadViewModel, and only then
 * builds the page. A coloured header shows the name and company. Below it come one action row per
 * non-empty phone number and one for the email address, then the non-empty address lines, note and
 * source. A phone row calls the number when tapped and texts it from its SMS icon; the email row
 * starts an email. A load failure goes to OnInitializingError.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mobile.Core.Controls;
using Mobile.Core.Gestures;
using Mobile.Core.ViewModels;
using Xamarin.Forms;
using Mobile.Core.Resources;

namespace Mobile.Core.Views
{
    /// <summary>
    /// One lead, loaded by its ID: name, company, address, note and source, and a messaging action
    /// for each phone number (tap to call, SMS icon to text) and for the email address.
    /// </summary>
    public class LeadDetailView : AuthenticatedContentPage<LeadViewModel>
    {
        private readonly Guid _leadID;

        public LeadDetailView(Guid leadID)
        {
            _leadID = leadID;
            // The title is bound rather than set, because no lead is loaded when the constructor
            // runs.
            this.SetBinding(Page.TitleProperty, new Binding("FullName"));
            Content = new LoadingLayout();
        }

        protected override async void OnInitializing()
        {
            base.OnInitializing();

            try
            {
                var lead = await App.DataService.GetLeadAsync(_leadID);
                // ViewModel is replaced with the loaded lead before the page is built from it.
                ViewModel = lead.ToLeadViewModel();
                await OnInitializingSuccessAsync();
            }
            catch (Exception e)
            {
                OnInitializingError(e);
            }
        }

        protected override System.Threading.Tasks.Task OnInitializingSuccessAsync()
        {
            var lead = ViewModel;
            // Numbers keep a fixed order of Work, Home and Mobile, and null or empty ones are
            // dropped; a lead with only Phone2 set gets a single Home row.
            var numbers = new[] { Tuple.Create(Labels.Work, lead.Phone), Tuple.Create(Labels.Home, lead.Phone2), Tuple.Create(Labels.Mobile, lead.MobilePhone) };
            // Every phone number gets the SMS action type, which ActionRow reads as a phone,
            // offering both a call and a text.
            var actions = numbers.Where(n => !string.IsNullOrEmpty(n.Item2))
                .Select(n => new LeadMessagingAction { Id = Guid.NewGuid(), Label = n.Item1, Address = n.Item2, ActionType = LeadMessagingActionType.SMS })
                .ToList();
            // The email row is added after all phone rows, only when an address exists.
            if (!string.IsNullOrEmpty(lead.Email))
            {
                actions.Add(new LeadMessagingAction { Id = Guid.NewGuid(), Label = Labels.Email, Address = lead.Email, ActionType = LeadMessagingActionType.Email });
            }

            var layout = new StackLayout { Spacing = 0, BackgroundColor = Color.White };
            layout.Children.Add(new StackLayout
            {
                Padding = App.Layouts.Margin,
                BackgroundColor = App.Colors.Secondary,
                Children = { new Label { Text = lead.FullName, FontSize = App.Fonts.Heading5, TextColor = Color.White }, new Label { Text = lead.Company, FontSize = App.Fonts.Body, TextColor = Color.White } }
            });

            foreach (var action in actions)
            {
                layout.Children.Add(ActionRow(action));
            }

            // Each detail line joins only the non-empty parts with single spaces; for example,
            // City "Springfield", an empty State and Zip "12345" give "Springfield 12345".
            var address = lead.MainAddress;
            var details = new[]
            {
                string.Join(" ", new[] { address.Address1, address.Address2 }.Where(s => !string.IsNullOrEmpty(s))),
                string.Join(" ", new[] { address.City, address.State, address.Zip, address.Country }.Where(s => !string.IsNullOrEmpty(s))),
                lead.Note,
                lead.Source
            };
            layout.Children.Add(App.Controls.ListItemSeparator());
            // Empty lines are skipped, so a lead without a note or source shows just its address
            // lines.
            foreach (var detail in details.Where(s => !string.IsNullOrEmpty(s)))
            {
                layout.Children.Add(new ListItemLayout { ForcePrimaryIconSpacing = true, PrimaryContent = new List<View> { App.Controls.PrimaryContentLabel(detail, 1, true) } });
            }

            Content = new ScrollView { Content = layout, BackgroundColor = Color.White };
            // The page's own layout is already in place when the base success step runs.
            return base.OnInitializingSuccessAsync();
        }

        /// <summary>
        /// A tap on a number calls it and its SMS icon texts it; a tap on the email address writes
        /// to it. Each action that started is marked as sent.
        /// </summary>
        private ListItemLayout ActionRow(LeadMessagingAction action)
        {
            // The SMS type marks a phone number; anything else is treated as email.
            var isPhone = action.ActionType == LeadMessagingActionType.SMS;
            var row = new ListItemLayout
            {
                BindingContext = action,
                ForcePrimaryIconSpacing = true,
                PrimaryIcon = new Image { Source = isPhone ? "icon_phone.png" : "icon_mail.png" },
                PrimaryIconSize = IconSize.Half,
                PrimaryContent = new List<View>
                {
                    App.Controls.PrimaryContentLabel(action.Address),
                    App.Controls.SecondaryContentLabel(action.Label)
                },
                PrimaryGestures = new List<IGestureRecognizer>
                {
                    GestureRecognizerFactory.AnimatedTap(view => Start(action, address => { if (isPhone) App.Device.PhoneService.StartCall(address); else App.Device.PhoneService.StartEmail(address); }))
                }
            };

            // Only phone rows get the secondary SMS icon and its tap.
            if (isPhone)
            {
                row.SecondaryIcon = new Image { Source = "icon_sms.png" };
                row.SecondaryGestures.Add(GestureRecognizerFactory.AnimatedTap(view => Start(action, address => App.Device.PhoneService.StartSMS(address))));
            }

            return row;
        }

        /// <summary>
        /// Sent is set only when start returns without throwing. On failure, the alert names the
        /// email service or the phone service according to the action type.
        /// </summary>
        private void Start(LeadMessagingAction action, Action<string> start)
        {
            try
            {
                start(action.Address);
                action.Sent = true;
            }
            catch (Exception ex)
            {
                this.LogWithAlert(ex, action.ActionType == LeadMessagingActionType.Email ? Labels.Error_UnableToStartEmailService : Labels.Error_UnableToStartPhoneService);
            }
        }
    }
}
