/*
 * Builds the sign-in screen and runs the login flow against a LoginViewModel that is also the
 * page's binding context. Two entries bind to Username and Password, and the IsBusy flag drives
 * all busy state: the inputs are disabled, the button is hidden and the activity indicator is
 * shown. Pressing return in the password field and tapping the button both go through
 * EntryCompleted to OnLoginClicked, which validates, calls LoginAsync and then shows a
 * status-specific alert, hands off to a retail web login, or replaces the application's main page.
 * The form starts invisible and is faded and slid into place each time the page appears.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

using Mobile.Core.Controls;
using Mobile.Core.Cryptography;
using Mobile.Core.Models;

using Mobile.Core.Resources;
using Mobile.Core.Services.PushNotification;
using Mobile.Core.Converters;
using Mobile.Core.Settings;
using Mobile.Core.ViewModels;

namespace Mobile.Core.Views
{
    public class LoginView : ContentPage
    {
        private LoginViewModel _viewModel;
        private Button _loginButton;
        private Image _logo;
        private StackLayout _form;

        /// <summary>
        /// Created on first access and then reused, so the binding context and the login calls
        /// share one instance.
        /// </summary>
        private LoginViewModel ViewModel { get { return _viewModel ?? (_viewModel = new LoginViewModel()); } }

        public LoginView()
        {
            // Set before the controls are built, so every Bind call below resolves its path
            // against this view model.
            BindingContext = ViewModel;

            // Offers a numeric keyboard. The inverted IsBusy binding disables the entry while a
            // login is running, so its value cannot change mid-request.
            var loginIDEntry = new ExtendedEntry
            {
                Placeholder = Labels.LoginID,
                Keyboard = Keyboard.Numeric,
                AutocapitalizationType = AutocapitalizationType.None,
                TextColor = Color.White,
                PlaceholderColor = App.Colors.Secondary,
                BorderBottomWidth = 0,
                BorderBottomColor = Color.White,
                PaddingBottom = App.Layouts.Margin * 0.5
            }.Bind(Entry.TextProperty, "Username").Bind(IsEnabledProperty, "IsBusy", new InvertedBooleanConverter());

            var loginIDPasswordSeparator = new Separator
            {
                Thickness = 1,
                SpacingBefore = 0,
                SpacingAfter = 0,
                Color = App.Colors.Secondary,
                BackgroundColor = Color.Transparent
            };

            var passwordEntry = new ExtendedEntry
            {
                Placeholder = Labels.LoginPassword,
                Keyboard = Keyboard.Default,
                AutocapitalizationType = AutocapitalizationType.None,
                TextColor = Color.White,
                PlaceholderColor = App.Colors.Secondary,
                BorderBottomWidth = 0,
                BorderBottomColor = Color.White,
                IsPassword = true,
                FontFamily = "sans-serif",
                PaddingBottom = App.Layouts.Margin * 0.5
            }.Bind(Entry.TextProperty, "Password").Bind(IsEnabledProperty, "IsBusy", new InvertedBooleanConverter());

            // Hidden rather than disabled while IsBusy is true; the activity indicator added after
            // it in the form takes its place.
            _loginButton = new Button
            {
                VerticalOptions = LayoutOptions.Start,
                Text = Labels.SignIn.ToUpper(),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = App.Colors.Secondary,
                TextColor = Color.White,
                BorderRadius = 0
            }.Bind(IsVisibleProperty, "IsBusy", new InvertedBooleanConverter());

            // Both triggers await the same path, so pressing return and tapping the button behave
            // the same.
            passwordEntry.Completed += async (object o, EventArgs args) =>
            {
                await EntryCompleted();
            };
            _loginButton.Clicked += async (object o, EventArgs args) =>
            {
                await EntryCompleted();
            };

            var loaderIndicator = App.Controls.ActivityIndicator(ViewModel)
                .Bind(ActivityIndicator.IsRunningProperty, "IsBusy")
                .Bind(IsVisibleProperty, "IsBusy");

            // Organizer ScrollView
            var scrollView = new ScrollView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var contentLayout = new RelativeLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.FromHex("#B20002"),
                Padding = App.Layouts.ModalPadding
            };

                // Logo
                var logo = new Image
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Source = ImageSource.FromFile("logo_white.png"),
                    Aspect = Aspect.AspectFit
                };
                // Sizes are fractions of the page. On a 400 by 800 layout the logo sits at (40,
                // 40) in a 320 by 240 box; the y offset uses the width, which keeps the top margin
                // equal to the side margins.
                contentLayout.Children.Add(logo,
                    xConstraint: Constraint.RelativeToParent(parent => parent.Width * 0.1),
                    yConstraint: Constraint.RelativeToParent(parent => parent.Width * 0.1),
                    widthConstraint: Constraint.RelativeToParent(parent => parent.Width * 0.8),
                    heightConstraint: Constraint.RelativeToParent(parent => parent.Height * 0.3));

                var mobileOfficeLabel = new Label
                {
                    Text = Labels.MobileOffice.ToLowerInvariant(),
                    TextColor = Color.White,
                    FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                // Placed 25 units below the logo's bottom edge; with the numbers above that is 40
                // + 240 + 25 = 305.
                contentLayout.Children.Add(mobileOfficeLabel,
                    xConstraint: Constraint.RelativeToParent(parent => parent.X),
                    yConstraint: Constraint.RelativeToView(logo, (parent, sibling) => (sibling.Y + sibling.Height + 25)),
                    widthConstraint: Constraint.RelativeToParent(parent => parent.Width),
                    heightConstraint: null);

                // Opacity 0 keeps the form invisible until OnAppearing fades it in.
                _form = new StackLayout()
                {
                    Orientation = StackOrientation.Vertical,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = Color.Transparent,
                    Padding = new Thickness(App.Layouts.Margin),
                    Spacing = App.Layouts.Margin,
                    Opacity = 0
                };
                _form.Children.Add(loginIDEntry);
                _form.Children.Add(loginIDPasswordSeparator);
                _form.Children.Add(passwordEntry);
                _form.Children.Add(_loginButton);
                _form.Children.Add(loaderIndicator);

                // The top edge sits at 60% of the height (800 - 800 / 2.5 = 480 on an 800-high
                // layout), and OnAppearing then moves it 30 units higher.
                contentLayout.Children.Add(_form,
                    xConstraint: Constraint.RelativeToParent(parent => parent.Width * 0.125),
                    yConstraint: Constraint.RelativeToParent(parent => parent.Height - (parent.Height / 2.5)),
                    widthConstraint: Constraint.RelativeToParent(parent => parent.Width * 0.75),
                    heightConstraint: null);

                Label copyrightLabel = new Label
                {
                    Text = "Copyright © " + DateTime.Now.Year + " Ixsalia, LLC. All Rights Reserved.",
                    TextColor = Color.White,
                    FontSize = 9,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment = TextAlignment.Center
                };

                // Anchored one 9-point line plus one margin above the bottom edge.
                contentLayout.Children.Add(copyrightLabel,
                    xConstraint: Constraint.RelativeToParent(parent => parent.X),
                    yConstraint: Constraint.RelativeToParent(parent => (parent.Height - GlobalUtilities.CalculateLineHeight(9d, 1) - App.Layouts.Margin)),
                    widthConstraint: Constraint.RelativeToParent(parent => parent.Width),
                    heightConstraint: null);
                // LowerChild moves the label to the back of the drawing order, so any overlapping
                // control is drawn over it.
                contentLayout.LowerChild(copyrightLabel);

                Label lblVersion = new Label
                {
                    Text = "v." + App.Build.VersionName + "." + App.Build.VersionNumber,
                    FontSize = 10,
                    TextColor = Color.White,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalTextAlignment = TextAlignment.Center
                };

                contentLayout.Children.Add(lblVersion,
                    xConstraint: Constraint.RelativeToView(copyrightLabel, (p, s) => { return s.Width / 2 - 20; }),
                    yConstraint: Constraint.RelativeToView(copyrightLabel, (p, s) => { return s.Y - 12; }),
                    widthConstraint: null,
                    heightConstraint: null);
                contentLayout.LowerChild(lblVersion);

            scrollView.Content = contentLayout;
            Content = scrollView;
        }

        /// <summary>
        /// Runs on every appearance, including a return to this page. After a 250 ms pause the fade
        /// and the 30-unit upward slide start together and are not awaited, so both play over the
        /// same 500 ms.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Fading across                
            await Task.Delay(250);
            _form.FadeTo(1, 500, Easing.SinOut);
            _form.TranslateTo(0, -30, 500, Easing.SinOut);
        }

        /// <summary>
        /// Catches anything that escapes OnLoginClicked and reports it under "Unable to
        /// Authenticate", so the event handlers that call this never receive an exception from the
        /// login flow.
        /// </summary>
        protected async Task EntryCompleted()
        {
            try
            {
                await OnLoginClicked();
            }
            catch (Exception ex)
            {
                this.LogWithAlert(ex, "Unable to Authenticate");
            }
        }

        private async Task OnLoginClicked()
        {
            try
            {
                // When validation fails no request is made and the view model's ValidationErrors
                // text is shown as is.
                if (ViewModel.CanLogin)
                {
                    var cancellationTokenSource = new System.Threading.CancellationTokenSource();

                    var login = await ViewModel.LoginAsync(cancellationTokenSource.Token);

                    // Every status other than Authorized lands here, and a status without a case
                    // below keeps the "Unknown error" text. UnexpectedError shows the error string
                    // returned with the result; the other listed failures use localized messages.
                    if (login.Result.Status != AuthenticationStatus.Authorized)
                    {
                        var error = "Unknown error";
                        var syncError = true;
                        switch (login.Result.Status)
                        {
                            case AuthenticationStatus.UnexpectedError:
                                error = login.Result.Error;
                                break;
                            case AuthenticationStatus.InvalidCredentials:
                                error = Core.Resources.Labels.Error_InvalidLoginCredentials;
                                break;
                            case AuthenticationStatus.Forbidden:
                                error = Core.Resources.Labels.Error_ForbiddenLogin;
                                break;
                            case AuthenticationStatus.RequestTimeout:
                                error = Core.Resources.Labels.Error_RequestTimeoutLogin;
                                break;
                            // The member is sent to the retail site instead of being signed in: a
                            // silent login token built from the customer ID is placed into the
                            // configured URL, which is opened outside the app. If building the
                            // token, formatting or opening the URI throws, an alert points to the
                            // back-office base URL instead. In both outcomes syncError is cleared,
                            // so the generic failure alert is skipped and the member stays on this
                            // page.
                            case AuthenticationStatus.RetailRedirect:
                                try
                                {
                                    var crypto = new SilentLoginToken();
                                    var token = crypto.Create(login.Identity.CustomerID);
                                    var encodedUrl = String.Format(ApiSettings.RetailWebViewSilentLoginURL, token);
                                    Device.OpenUri(new Uri(encodedUrl));
                                }
                                catch (Exception)
                                {
                                    // The WebView URI supplied is incorrect or malformed
                                    var retailUrl = ApiSettings.WebViewBaseBackofficeURL;
                                    await DisplayAlert(Core.Resources.Labels.Error_GenericLoginFailure, "Please visit " + retailUrl, Core.Resources.Labels.OK);
                                }

                                syncError = false;
                                break;
                        }

                        if (syncError)
                        {
                            await DisplayAlert(Core.Resources.Labels.Error_GenericLoginFailure, error, Core.Resources.Labels.OK);
                            return;
                        }
                    }
                    else
                    {
                        // Keeps the inputs disabled and the button hidden while the post-login
                        // steps run.
                        ViewModel.IsBusy = true;


                        // On a first launch, activity logging is switched on and the first-launch
                        // flag is turned off in the local database.
                        if (App.Identity.Configuration.IsFirstLaunch)
                        {
                            App.Sqlite.ToggleActivityLogging(true);
                            App.Sqlite.ToggleFirstLaunch(false); 
                        }

                        // The flag is set elsewhere, for example by ReauthenticateView's
                        // compatibility check; when it is set the member never reaches MasterView.
                        if (App.IsApiError) // navigate toUpdate view if API is newer than current client version
                        {
                            Application.Current.MainPage = new UpdateView();
                            return;
                        }

                        // Navigate to MasterView if no errors
                        Application.Current.MainPage = new MasterView();

                        // A push notification queued before sign-in is routed only once MasterView
                        // is the main page, and the queue is cleared afterwards so the same
                        // message is not routed again.
                        if (App.Identity != null && App.QueuedPushIntentMessage != null)
                        {
                            PushNotificationServiceBase.RouteNotification(App.QueuedPushIntentMessage, true);
                            App.QueuedPushIntentMessage = null;
                        }

                        ViewModel.IsBusy = false;
                        return;
                    }
                }
                else
                {
                    await DisplayAlert(Core.Resources.Labels.Alert_GenericErrorTitle, ViewModel.ValidationErrors, Core.Resources.Labels.OK);
                }
            }
            catch (Exception ex)
            {
                // The inputs and the button come back so the member can try again.
                ViewModel.IsBusy = false;
                // Reports the innermost exception's message rather than any wrapper's.
                DisplayAlert(Core.Resources.Labels.Alert_GenericErrorTitle, ex.GetBaseException().Message, Core.Resources.Labels.OK);
            }
        }
    }
}
