using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Mobile.Core;
using Mobile.Core.Converters;
using Mobile.Core.Gestures;
using Mobile.Core.Models;
using Mobile.Core.Resources;
using Mobile.Core.Views;
using Xamarin.Forms;

namespace Mobile.Core
{
    /// <summary>
    /// Page that shows a single web view with a centred loading spinner, an optional bottom share
    /// bar, and optional back, forward and open-in-browser toolbar items.
    /// </summary>
    public class ExternalWebView : AuthenticatedContentPage
    {
        Xamarin.Forms.WebView _webView;

        public Xamarin.Forms.WebView WebView
        {
            get => _webView;
            set
            {
                // Like every setter in this class, this returns early on an unchanged value, so
                // PropertyChanged is raised only on a real change.
                if (Equals(_webView, value))
                    return;

                _webView = value;
                OnPropertyChanged();
            }
        }

        bool _loaded;

        /// <summary>
        /// Raises a change for IsLoaded as well as its own name, because the spinner binds to the
        /// public IsLoaded rather than to this protected property.
        /// </summary>
        protected bool _isLoaded
        {
            get => _loaded;
            set
            {
                if (_loaded == value)
                    return;

                _loaded = value;
                OnPropertyChanged(nameof(IsLoaded));
                OnPropertyChanged();
            }
        }

        // Public accessor to protected variable to avoid binding problems
        public bool IsLoaded => _isLoaded;

        bool _enableOpenExternally;

        /// <summary>
        /// Read only inside CreateToolbarButtons, so it must be set before the page appears; the
        /// preview page created in the Navigating handler sets it right after construction and
        /// before pushing.
        /// </summary>
        public bool EnableOpenExternally
        {
            get => _enableOpenExternally;
            set
            {
                if (_enableOpenExternally == value)
                    return;

                _enableOpenExternally = value;
                OnPropertyChanged();
            }
        }

        string _currentUrl;

        protected string CurrentUrl
        {
            get => _currentUrl;
            set
            {
                if (string.Equals(_currentUrl, value, StringComparison.Ordinal))
                    return;

                _currentUrl = value;
                OnPropertyChanged();
            }
        }

        string _startingUrl;

        /// <summary>
        /// URL the view was created with, possibly rewritten to a YouTube embed URL; links are
        /// compared against it to decide whether a navigation leaves the starting page.
        /// </summary>
        protected string StartingUrl
        {
            get => _startingUrl;
            set
            {
                if (string.Equals(_startingUrl, value, StringComparison.Ordinal))
                    return;

                _startingUrl = value;
                OnPropertyChanged();
            }
        }

        bool _enableNavAway;

        /// <summary>
        /// When false, the handlers cancel any navigation to a URL other than StartingUrl, and
        /// share data is not refreshed on Navigated.
        /// </summary>
        protected bool EnableNavAway
        {
            get => _enableNavAway;
            set
            {
                if (_enableNavAway == value)
                    return;

                _enableNavAway = value;
                OnPropertyChanged();
            }
        }

        bool _enableNavButtons;

        protected bool EnableNavButtons
        {
            get => _enableNavButtons;
            set
            {
                if (_enableNavButtons == value)
                    return;

                _enableNavButtons = value;
                OnPropertyChanged();
            }
        }

        Layout _shareBar;

        /// <summary>
        /// Stays null unless showShareBar is true; the web view height constraint reads
        /// ShareBar.Height only in that case.
        /// </summary>
        protected Layout ShareBar
        {
            get => _shareBar;
            set
            {
                if (Equals(_shareBar, value))
                    return;

                _shareBar = value;
                OnPropertyChanged();
            }
        }

        ActivityIndicator _spinner;

        protected ActivityIndicator Spinner
        {
            get => _spinner;
            set
            {
                if (Equals(_spinner, value))
                    return;

                _spinner = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Holds the share fields parsed from the latest share link or visited URL; every share
        /// handler reads from it rather than from its event arguments.
        /// </summary>
        protected SocialShareModel ShareData;

        /// <summary>
        /// Unpacks a WebViewContent into the main constructor; note that the content's
        /// DisableBackNav feeds disableBackNav and EnableShareBar feeds showShareBar.
        /// </summary>
        public ExternalWebView(WebViewContent webContent)
            : this(webContent.Title, webContent.Url, webContent.DisableBackNav, webContent.EnableNavButtons, webContent.EnableShareBar, webContent.EnableNavAway)
        {
        }

        /// <summary>
        /// Sets the starting state, builds the web view, spinner and optional share bar inside a
        /// RelativeLayout, and wires the navigation handlers before assigning Content.
        /// </summary>
        public ExternalWebView(string title, string url, bool disableBackNav = true, bool enableNavButtons = true, bool showShareBar = false, bool enableNavAway = true)
        {
            Title = title;
            StartingUrl = url;
            EnableNavAway = enableNavAway;
            EnableNavButtons = enableNavButtons;

            // The navigation bar back button is shown only when disableBackNav is false, which
            // with the default of true means it is hidden.
            NavigationPage.SetHasBackButton(this, !disableBackNav);

            ShareData = new SocialShareModel();

            // Cache clearing is skipped when no phone service is registered.
            if (App.Device.PhoneService != null)
            {
                App.Device.PhoneService.ClearWebViewCache();
            }

            if (!EnableNavAway)
            {
                // For pages that must stay put, a YouTube watch or short link is rewritten to the
                // embed player so the video plays in place.
                if (StartingUrl.Contains("youtube.com/watch") || StartingUrl.Contains("youtu.be/"))
                {
                    var videoCode = GetUrlKeyValue(StartingUrl, "v");

                    if (string.IsNullOrWhiteSpace(videoCode))
                        videoCode = StartingUrl.Substring(StartingUrl.IndexOf(".be/") + 4);

                    StartingUrl = string.Format("https://www.youtube.com/embed/{0}", videoCode);
                }
            }

            var relativeLayout = new RelativeLayout { HorizontalOptions = LayoutOptions.Fill, BackgroundColor = App.Colors.Secondary };

            WebView = new Xamarin.Forms.WebView {
                Source = StartingUrl,
                HorizontalOptions = LayoutOptions.Fill,
                IsVisible = false
            };

            // Handle Url Hiding/Navigation
            WebView.Navigating += (sender, args) => {
                // Handle accidental null urls
                if (args.Url == null)
                    return;

                // If webview content is finished loading, show it
                if (args.Url.StartsWith("app://") && args.Url.Substring(6).ToLower().StartsWith("loaded"))
                {
                    _isLoaded = true;
                    ((Xamarin.Forms.WebView)sender).IsVisible = true;
                    args.Cancel = true;
                    return;
                }

                // Any URL that differs exactly from StartingUrl is blocked here and the view is
                // shown, so for these pages none of the later share or link checks run.
                if (!EnableNavAway && args.Url != StartingUrl)
                {
                    args.Cancel = true;
                    _isLoaded = true;
                    WebView.IsVisible = true;
                    return;
                }

                // Cancel the Facebook Share URL to perform the native share action
                if (args.Url.StartsWith("app://share/facebook/"))
                {
                    // Share data is parsed from the share link itself before the handler reads it;
                    // each handler returns the same args with Cancel set.
                    StoreSocialShareData(args.Url);
                    args = HandleFacebookShareUrl(args);
                }

                // Cancel the native Facebook URL to perform the native share action
                // ex. https://www.facebook.com/sharer/sharer.php?u=https%3A%2F%2Fdeveloopers.facebook.com%2Fdocs%2Fgraph-api
                if (args.Url.StartsWith("https://www.facebook.com/sharer/sharer.php"))
                {
                    // The web sharer page is handed to the device instead of loading inside the
                    // view.
                    App.Device.LaunchUri(new Uri(args.Url));
                    args.Cancel = true;
                }

                // Cancel the Twitter Share URL to perform the native share action
                if (args.Url.StartsWith("app://share/twitter/"))
                {
                    StoreSocialShareData(args.Url);
                    args = HandleTwitterShareUrl(args);
                }

                // Cancel the native Twitter URL perform the native share action
                // ex. https://twitter.com/intent/tweet/?text=i'm an example' || https://twitter.com/intent/tweet?related=twitterapi%2Ctwitter&text=this%20is%20an%20example%20tweet
                if (args.Url.StartsWith("https://twitter.com/intent/tweet/"))
                {
                    // Like the web sharer check above, this cancels the intent URL and hands it to
                    // the device.
                    App.Device.LaunchUri(new Uri(args.Url));
                    args.Cancel = true;
                }

                // Cancel the Whatsapp Share URL to perform the native share action
                if (args.Url.StartsWith("app://share/whatsapp/"))
                {
                    StoreSocialShareData(args.Url);
                    args = HandleWhatsappShareUrl(args);
                }

                // Handle Sms Share URL
                if (args.Url.StartsWith("app://share/sms/"))
                {
                    StoreSocialShareData(args.Url);
                    args = HandleSmsShareUrl(args);
                }

                // Handle Email Share URL
                if (args.Url.StartsWith("app://share/email/"))
                {
                    StoreSocialShareData(args.Url);
                    args = HandleEmailShareUrl(args);
                }

                // Anchor links don't refresh webview so we want to create new views for them and handle spinner state.
                // A link handed to the phone, above or by the external and Android PDF checks below, opens no view.
                if (!args.Cancel && !args.Url.StartsWith("external://") && !(Device.OS == TargetPlatform.Android && args.Url.EndsWith(".pdf"))
                    && args.Url.TrimEnd('#') != StartingUrl)
                {
                    // A trailing '#' is trimmed so that the starting page with an empty anchor is
                    // not treated as a new link.
                    var currentLink = args.Url.TrimEnd('#');

                    // Prospecting Webview handle link
                    if (StartingUrl.StartsWith("https://www.prospecting-portal.example/mobile_app/prospecting_detail/"))
                    {
                        // On a prospecting detail page every other link opens a preview page with
                        // the back button shown, no nav buttons, the share bar on, navigation away
                        // disabled and the open externally option on.
                        var externalView = new ExternalWebView("Preview", currentLink, false, false, true, false);
                        externalView.EnableOpenExternally = true;
                        // The preview takes this page's share data, since its own Navigated
                        // handler does not refresh share data when navigation away is disabled.
                        externalView.ShareData = ShareData;
                        App.Navigation.PushAsync(externalView, false);
                        args.Cancel = true;
                    }
                    // Handle prospecting detail links
                    else if (args.Url.StartsWith("https://www.prospecting-portal.example/mobile_app/prospecting_detail/"))
                    {
                        // Links into a prospecting detail page are opened as a new page built from
                        // the content returned by the data service.
                        var content = App.DataService.GetProspectingDetailContent(currentLink);

                        App.Navigation.PushAsync(new ExternalWebView(content));
                        args.Cancel = true;
                    }
                    // Some error handling in case an external link sneaks it's way in
                    else if (!EnableNavAway)
                    {
                        // Only reached when navigation away is disabled, which the StartingUrl
                        // check above already cancels, so the link goes to the device browser
                        // instead.
                        Device.OpenUri(new Uri(currentLink));
                        args.Cancel = true;
                    }
                }              

                if (args.Url.StartsWith("external://"))
                {
                    Device.OpenUri(new Uri(args.Url.Substring(11)));
                    args.Cancel = true;
                }

                if (Device.OS == TargetPlatform.Android && args.Url.EndsWith(".pdf"))
                {
                    // On Android a PDF link is handed to the device rather than loaded in the
                    // view.
                    Device.OpenUri(new Uri(args.Url));
                    args.Cancel = true;
                }
            };

            WebView.Navigated += (sender, args) => {
                if (args.Url != null && !args.Url.StartsWith("app://"))
                {
                    CurrentUrl = args.Url;

                    if (EnableNavAway)
                    {
                        // With no argument, share data is parsed from CurrentUrl, so the share bar
                        // shares whatever page the user ended up on.
                        StoreSocialShareData();
                    }
                }

                _isLoaded = true;
                WebView.IsVisible = true;
            };

            // Both bindings invert IsLoaded, so the spinner is visible and running only while the
            // page has not finished loading.
            Spinner =
                App.Controls.ActivityIndicator(this)
                .Bind(ActivityIndicator.IsVisibleProperty, nameof(IsLoaded), converter: new InvertedBooleanConverter())
                .Bind(ActivityIndicator.IsRunningProperty, nameof(IsLoaded), converter: new InvertedBooleanConverter());

            if (showShareBar)
            {
                var facebookShareButton = new Image() { Source = "icon_facebook.png" };
                // Each button calls its share handler directly; the animated tap recognizer wraps
                // the async handler.
                facebookShareButton.GestureRecognizers.Add(GestureRecognizerFactory.AnimatedTapAsync(async view => await FacebookShareButton_Clicked(facebookShareButton), true));
                var twitterShareButton = new Image() { Source = "icon_twitter.png" };
                twitterShareButton.GestureRecognizers.Add(GestureRecognizerFactory.AnimatedTapAsync(async view => await TwitterShareButton_Clicked(twitterShareButton), true));
                var whatsappShareButton = new Image() { Source = "icon_whatsapp_white.png" };
                whatsappShareButton.GestureRecognizers.Add(GestureRecognizerFactory.AnimatedTapAsync(async view => await WhatsappShareButton_Clicked(whatsappShareButton), true));
                var smsShareButton = new Image() { Source = "icon_sms_white.png" };
                smsShareButton.GestureRecognizers.Add(GestureRecognizerFactory.AnimatedTapAsync(async view => await SmsShareButton_Clicked(smsShareButton), true));
                var emailShareButton = new Image() { Source = "icon_mail_white.png" };
                emailShareButton.GestureRecognizers.Add(GestureRecognizerFactory.AnimatedTapAsync(async view => await EmailShareButton_Clicked(emailShareButton), true));

                // The icons sit in a centred inner row inside a full-width primary-coloured bar;
                // the inner row height is three margins with half a margin of padding.
                ShareBar = 
                    new StackLayout
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        BackgroundColor = App.Colors.Primary,
                        Padding = 0,
                        Spacing = 0,
                        Orientation = StackOrientation.Horizontal,
                        Children =
                        {
                            new StackLayout
                            {
                                HorizontalOptions = LayoutOptions.CenterAndExpand,
                                Orientation = StackOrientation.Horizontal,
                                HeightRequest = App.Layouts.Margin * 3,
                                Padding = App.Layouts.Margin * 0.5,
                                Spacing = App.Layouts.Margin,
                                Children =
                                {
                                    facebookShareButton,
                                    twitterShareButton,
                                    whatsappShareButton,
                                    emailShareButton,
                                    smsShareButton
                                }
                            }
                        }
                    };

                // Pinned to the bottom edge at full width, its y position is the parent height
                // minus its own height.
                relativeLayout.Children.Add(ShareBar, Constraint.Constant(0), Constraint.RelativeToParent(parent => {
                    return parent.Height - ShareBar.Height;
                }), Constraint.RelativeToParent(parent => {
                    return parent.Width;
                }));
            }

            relativeLayout.Children.Add(WebView, Constraint.Constant(0), Constraint.Constant(0), Constraint.RelativeToParent(parent => {
                return parent.Width;
            }), Constraint.RelativeToParent(parent => {
                // Without a share bar the web view fills the parent; with one it stops where the
                // bar begins.
                return !showShareBar ? parent.Height : parent.Height - ShareBar.Height;
            }));

            // A fixed 50 by 50 spinner centred by subtracting half its size from the parent's
            // midpoint.
            relativeLayout.Children.Add(Spinner
                            , Constraint.RelativeToParent(parent => {
                                return parent.Width * .5 - 25;
                            })
                            , Constraint.RelativeToParent(parent => {
                                return parent.Height * .5 - 25;
                            })
                            , Constraint.Constant(50), Constraint.Constant(50));

            Content = relativeLayout;
        }

        /// <summary>
        /// Fills ShareData from the query keys of the given URL, or of CurrentUrl when url is empty
        /// or whitespace; a missing key yields an empty string, and Hashtags is not set here.
        /// </summary>
        void StoreSocialShareData(string url = "")
        {
            // If we are not sharing with a link, we should assume current url is the being shared
            var tempUrl = string.IsNullOrWhiteSpace(url) ? CurrentUrl : url;

            ShareData.Url = GetUrlKeyValue(tempUrl, "contentUrl");
            ShareData.Title = GetUrlKeyValue(tempUrl, "contentTitle");
            ShareData.Description = GetUrlKeyValue(tempUrl, "contentDescription");
            ShareData.Via = GetUrlKeyValue(tempUrl, "via");
            ShareData.ThumbnailUrl = GetUrlKeyValue(tempUrl, "thumbnail");
        }

        /// <summary>
        /// Starts a native Facebook share from ShareData and always returns the args cancelled so
        /// the view never loads the share URL.
        /// </summary>
        private WebNavigatingEventArgs HandleFacebookShareUrl(WebNavigatingEventArgs args)
        {
            var url = ShareData.Url;
            var title = ShareData.Title;
            var description = ShareData.Description;
            var thumbnailUrl = ShareData.ThumbnailUrl;

            url = url.Trim('\'').Replace("%27", "");

            if (!string.IsNullOrWhiteSpace(url))
            {
                try
                {
                    App.Device.PhoneService.StartFacebookShare(url, title, description, thumbnailUrl);
                }
                catch (Exception ex)
                {
                    App.Logger.Error(ex);
                    DisplayAlert(Labels.Error, ex.Message, "Ok");
                }
                finally
                {
                    // Cancel is set in finally so the navigation stays cancelled whether the share
                    // succeeds or throws.
                    args.Cancel = true;
                }
            }
            else
            {
                this.DisplayAlert(Labels.Error, Labels.Error_UnsupportedURLFormat, Labels.OK);
                args.Cancel = true;
            }

            return args;
        }

        /// <summary>
        /// Same flow as the Facebook handler, with the title first and via and hashtags passed to
        /// the Twitter share.
        /// </summary>
        private WebNavigatingEventArgs HandleTwitterShareUrl(WebNavigatingEventArgs args)
        {
            string url = ShareData.Url;
            string title = ShareData.Title;
            string hashTags = ShareData.Hashtags;
            string via = ShareData.Via;

            url = url.Trim('\'').Replace("%27", "");

            if (!string.IsNullOrWhiteSpace(url))
            {
                try
                {
                    App.Device.PhoneService.StartTwitterShare(title, url, via, hashTags);
                }
                catch (Exception ex)
                {
                    App.Logger.Error(ex);
                    DisplayAlert(Labels.Error, ex.Message, "Ok");
                }
                finally
                {
                    args.Cancel = true;
                }
            }
            else
            {
                this.DisplayAlert(Labels.Error, Labels.Error_UnsupportedURLFormat, Labels.OK);
                args.Cancel = true;
            }

            return args;
        }

        /// <summary>
        /// Unlike the other handlers there is no empty URL check, so the WhatsApp share is
        /// attempted even with an empty URL.
        /// </summary>
        private WebNavigatingEventArgs HandleWhatsappShareUrl(WebNavigatingEventArgs args)
        {
            string url = ShareData.Url;
            string title = ShareData.Title;

            url = url.Trim('\'').Replace("%27", "");

            try
            {
                App.Device.PhoneService.StartWhatsappShare(title, url);
            }
            catch (Exception ex)
            {
                App.Logger.Error(ex);
                DisplayAlert(Labels.Error, ex.Message, "Ok");
            }
            finally
            {
                args.Cancel = true;
            }

            return args;
        }

        /// <summary>
        /// Requires both a URL and a title; the title becomes the email subject.
        /// </summary>
        private WebNavigatingEventArgs HandleEmailShareUrl(WebNavigatingEventArgs args)
        {
            var url = ShareData.Url;
            var title = ShareData.Title;
            var description = ShareData.Description;

            url = url.Trim('\'').Replace("%27", "");

            if (!string.IsNullOrWhiteSpace(url) && !string.IsNullOrWhiteSpace(title))
            {
                var subject = title;
                var message = url;
                if (!string.IsNullOrWhiteSpace(description))
                {
                    // With a description the body reads description, a blank line, then the URL;
                    // without one it is just the URL.
                    message = description + Environment.NewLine + Environment.NewLine + url;
                }

                try
                {
                    App.Device.PhoneService.StartEmailShare(subject, message);
                }
                catch (Exception ex)
                {
                    App.Logger.Error(ex);
                    DisplayAlert(Labels.Error, ex.Message, Labels.OK);
                }
                finally
                {
                    args.Cancel = true;
                }
            }
            else
            {
                DisplayAlert(Labels.Error, Labels.Error_UnsupportedURLFormat, Labels.OK);
                args.Cancel = true;
            }

            return args;
        }

        /// <summary>
        /// Requires only a URL; the title is optional.
        /// </summary>
        private WebNavigatingEventArgs HandleSmsShareUrl(WebNavigatingEventArgs args)
        {
            var url = ShareData.Url;
            var title = ShareData.Title;

            url = url.Trim('\'').Replace("%27", "");

            if (!string.IsNullOrWhiteSpace(url))
            {
                var message = url;
                if (!string.IsNullOrWhiteSpace(title))
                {
                    message = url + Environment.NewLine + title;
                }

                try
                {
                    App.Device.PhoneService.StartSMSShare(message);
                }
                catch (Exception ex)
                {
                    App.Logger.Error(ex);
                    DisplayAlert(Labels.Error, ex.Message, "Ok");
                }
                finally
                {
                    args.Cancel = true;
                }
            }
            else
            {
                DisplayAlert(Labels.Error, Labels.Error_UnsupportedURLFormat, Labels.OK);
                args.Cancel = true;
            }

            return args;
        }

        /// <summary>
        /// Share bar taps reuse the navigation share handlers with throwaway args, so they share
        /// whatever ShareData last held; the returned args are ignored.
        /// </summary>
        private async Task FacebookShareButton_Clicked(View view)
        {
            HandleFacebookShareUrl(new WebNavigatingEventArgs(WebNavigationEvent.NewPage, WebView.Source, CurrentUrl));
            // Dims the icon and fades it back to full opacity as tap feedback, after the share
            // call returns.
            view.Opacity = .40;
            await view.FadeTo(1);
        }

        private async Task TwitterShareButton_Clicked(View view)
        {
            HandleTwitterShareUrl(new WebNavigatingEventArgs(WebNavigationEvent.NewPage, WebView.Source, CurrentUrl));
            view.Opacity = .40;
            await view.FadeTo(1);
        }

        private async Task WhatsappShareButton_Clicked(View view)
        {
            HandleWhatsappShareUrl(new WebNavigatingEventArgs(WebNavigationEvent.NewPage, WebView.Source, CurrentUrl));
            view.Opacity = .40;
            await view.FadeTo(1);
        }

        private async Task EmailShareButton_Clicked(View view)
        {
            HandleEmailShareUrl(new WebNavigatingEventArgs(WebNavigationEvent.NewPage, WebView.Source, CurrentUrl));
            view.Opacity = .40;
            await view.FadeTo(1);
        }

        private async Task SmsShareButton_Clicked(View view)
        {
            HandleSmsShareUrl(new WebNavigatingEventArgs(WebNavigationEvent.NewPage, WebView.Source, CurrentUrl));
            view.Opacity = .40;
            await view.FadeTo(1);
        }

        protected override bool OnBackButtonPressed()
        {
            // Check to make sure we are on Android
            if (Device.OS == TargetPlatform.iOS)
            {
                // We don't want the iOS nav bar back button executing on Android
                // Cancel out of iOS native back button and handle ourselves
                return false;
            }

            // If we have a WebView and it has history then go back
            if (WebView != null && WebView.CanGoBack)
            {
                // Consumes the back press by stepping back in web history instead of leaving the
                // page.
                WebView.GoBack();
                return true;
            }

            // We are not on the first history state so back button has to work
            return base.OnBackButtonPressed();
        }

        /// <summary>
        /// Returns true only when the web view had history to step back through; ForwardCommand
        /// uses the matching GoForward.
        /// </summary>
        protected bool GoBack()
        {
            if (WebView != null && WebView.CanGoBack)
            {
                WebView.GoBack();
                return true;
            }

            return false;
        }

        protected bool GoForward()
        {
            if (WebView != null && WebView.CanGoForward)
            {
                WebView.GoForward();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Opens the last recorded URL in the device browser; returns false while nothing has been
        /// navigated yet.
        /// </summary>
        protected bool OpenExternally()
        {
            if (WebView != null && !string.IsNullOrWhiteSpace(CurrentUrl))
            {
                // Need to open up the phone back to the last system web view we were on
                Device.OpenUri(new Uri(CurrentUrl));
                
                return true;
            }

            return false;
        }

        ICommand _backCommand;

        /// <summary>
        /// Each command is created on first access and then reused; the command parameter is
        /// ignored.
        /// </summary>
        public ICommand BackCommand => 
            _backCommand ?? (_backCommand = new Command<ExternalWebView>(async view => GoBack()));

        ICommand _forwardCommand;

        public ICommand ForwardCommand =>
            _forwardCommand ?? (_forwardCommand = new Command<ExternalWebView>(async view => GoForward()));

        ICommand _openExternallyCommand;

        public ICommand OpenExternallyCommand =>
            _openExternallyCommand ?? (_openExternallyCommand = new Command<ExternalWebView>(async view => OpenExternally()));

        /// <summary>
        /// Adds toolbar items according to EnableNavButtons and EnableOpenExternally; it runs on
        /// every appearance and relies on OnDisappearing clearing the items so they are not
        /// duplicated.
        /// </summary>
        protected void CreateToolbarButtons()
        {
            // If enabled add the back and forward nav buttons
            if (EnableNavButtons)
            {
                // The back item has an icon only on Android; iOS falls back to the "<" text.
                var backButton = new ToolbarItem {
                    Text = "<",
                    Order = ToolbarItemOrder.Primary,
                    Icon = Device.OnPlatform("", "previous_white.png", ""),
                    Command = BackCommand
                };

                var forwardButton = new ToolbarItem {
                    Text = ">",
                    Order = ToolbarItemOrder.Primary,
                    Icon = Device.OnPlatform(null, "next_white.png", null),
                    Command = ForwardCommand
                };

                ToolbarItems.Add(backButton);
                ToolbarItems.Add(forwardButton);
            }

            // If enabled add the open external nav option
            if (EnableOpenExternally)
            {
                // Both items run the same command and only one is added, chosen by platform below.
                var openInBrowserItem = new ToolbarItem {
                    Text = "Open in Browser",
                    Order = ToolbarItemOrder.Secondary,
                    Command = OpenExternallyCommand
                };

                var openItem = new ToolbarItem {
                    Text = "Open",
                    Order = ToolbarItemOrder.Primary,
                    Command = OpenExternallyCommand
                };

                // With the same argument order, iOS receives the primary "Open" item and Android
                // the secondary "Open in Browser" item.
                ToolbarItems.Add(Device.OnPlatform(openItem, openInBrowserItem, null));
            }
        }

        /// <summary>
        /// Toolbar items are rebuilt here on each appearance, after the base appearing logic.
        /// </summary>
        protected override async void OnAuthenticatedAppearing()
        {
            base.OnAuthenticatedAppearing();

            // Create toolbar buttons
            CreateToolbarButtons();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Clearing here pairs with CreateToolbarButtons so that reappearing starts from an
            // empty toolbar.
            ToolbarItems.Clear();
        }

        /// <summary>
        /// Looks up a query value using '&amp;', ';' and '?' as the characters that can end a
        /// value.
        /// </summary>
        private string GetUrlKeyValue(string url, string key)
        {
            var delimiters = new char[] { '&', ';', '?' };
            return GetUrlKeyValue(url, key, delimiters);
        }

        /// <summary>
        /// Returns the text between "key=" and the next delimiter or the end of the URL; it returns
        /// an empty string when the key is not found or an exception is caught, logging the
        /// exception and showing an alert in that case.
        /// </summary>
        private string GetUrlKeyValue(string url, string key, char[] delimiters)
        {
            try
            {
                // Edit key to match format
                key = key.TrimEnd('=') + '=';

                // Get the starting index
                var iStart = url.IndexOf(key, StringComparison.OrdinalIgnoreCase);
                // The key has already been normalized so "v" and "v=" both search for "v=",
                // matching case-insensitively; a match at index 0 is treated the same as no match.
                var iValue = iStart + key.Length;

                // Did we find it and is it there?
                if (iStart > 0)
                {
                    // The url to get the end of the value
                    // If we don't find any delimiters return the end of the string
                    var iEnd = url.IndexOfAny(delimiters, iStart);
                    // For "a?v=abc&t=5" with key "v", the match is at 2, the value starts at 4 and
                    // '&' is at 7, so the length is 3 and the result is "abc"; with no delimiter
                    // the value runs to the end.
                    var length = iEnd == -1 ? url.Length - iValue : iEnd - iValue;

                    return url.Substring(iValue, length);
                }
            }
            catch (Exception ex)
            {
                App.Logger.Error(ex);
                this.DisplayAlert(Labels.Error, ex.Message, Labels.OK);
            }

            // Reached when the key is absent or lookup failed, so callers always get a non-null
            // string.
            return string.Empty;
        }
    }
}
