// Stands in for the phone's renderers and dialogs: sets up the platform services, the screen size and
// the system styles that Xamarin.Forms asks the phone for, marks every page that is shown as rendered, and
// answers alerts, action sheets and prompts as a person would; registers the device services the app
// gets from DependencyService (the files beside this one), the push service among them. Nothing is drawn.
using System.Collections.Generic;
using System.Linq;
using Mobile.Core;
using Mobile.Core.Helpers;
using Mobile.Core.Helpers.Interfaces;
using Mobile.Core.Services.Contacts;
using Mobile.Core.Services.Media;
using Mobile.Core.Services.PushNotification;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Phone
{
    // One alert, action sheet or prompt that a page showed, with the answer it got.
    public record Dialog(string Kind, string Title, string Message, string[] Buttons, string Answer);

    // One thing the app asked the phone itself to do (call, SMS, email, navigation, share, launch, photo).
    public record PhoneAction(string Kind, string Detail);

    public static class PhoneStandIn
    {
        static readonly object Subscriber = new object();
        static bool _ready;

        public static PlatformServices Services { get; } = new PlatformServices();

        // The phone's push service: its hub registration and the messages delivered to the app.
        public static PushService Push { get; } = new PushService();

        // Every dialog shown, oldest first.
        public static List<Dialog> Dialogs { get; } = new List<Dialog>();

        // What the person taps or types next: a button's text for alerts and action sheets, the text
        // for prompts. With none queued an alert is cancelled (false), an action sheet gets its Cancel
        // button (or null) and a prompt null, so flows go on along their safe side.
        public static Queue<string> Answers { get; } = new Queue<string>();

        // Every page the app put on screen as its main page, oldest first.
        public static List<Page> MainPages { get; } = new List<Page>();

        // Every call, message, mail, route, share, launched address and photo the app asked for, oldest first.
        public static List<PhoneAction> Actions { get; } = new List<PhoneAction>();

        public static void Init()
        {
            lock (Subscriber)
            {
                Device.PlatformServices = Services;
                if (_ready)
                    return;
                _ready = true;
                Device.Info = new PlatformServices.Screen();
                Metrics.Current = Device.Info.ScaledScreenSize;
                Device.SetIdiom(TargetIdiom.Phone);
                DependencyService.RegisterSingleton<ISystemResourcesProvider>(new SystemResources());
                DependencyService.RegisterSingleton<IDeviceFactory>(new PhoneDevice());
                DependencyService.RegisterSingleton<ILocalize>(new Localize());
                DependencyService.RegisterSingleton<IMediaPicker>(new MediaPicker());
                DependencyService.RegisterSingleton<IResizeImageHelper>(new ResizeImageHelper());
                DependencyService.RegisterSingleton<IContactService>(new ContactService());
                DependencyService.RegisterSingleton<IPushNotificationService>(Push);
                MessagingCenter.Subscribe<Page, AlertArguments>(Subscriber, Page.AlertSignalName, (page, a) =>
                    a.SetResult(Show("alert", a.Title, a.Message, new[] { a.Cancel, a.Accept }, null) is string s && s == a.Accept));
                MessagingCenter.Subscribe<Page, ActionSheetArguments>(Subscriber, Page.ActionSheetSignalName, (page, a) =>
                    a.SetResult(Show("sheet", a.Title, null, new[] { a.Cancel, a.Destruction }.Concat(a.Buttons ?? new string[0]).ToArray(), a.Cancel)));
                MessagingCenter.Subscribe<Page, PromptArguments>(Subscriber, Page.PromptSignalName, (page, a) =>
                    a.SetResult(Show("prompt", a.Title, a.Message, new[] { a.Cancel, a.Accept }, null)));
            }
        }

        // Records what the app asked the phone to do and tells the person on the console.
        public static void Act(string kind, params string[] values)
        {
            var detail = string.Join(" | ", values.Where(v => v != null));
            lock (Actions)
                Actions.Add(new PhoneAction(kind, detail));
            System.Console.WriteLine($"[phone] {kind} {detail}");
        }

        static string Show(string kind, string title, string message, string[] buttons, string fallback)
        {
            buttons = buttons.Where(b => b != null).ToArray();
            string answer;
            lock (Answers)
                answer = Answers.Count > 0 ? Answers.Dequeue() : fallback;
            lock (Dialogs)
                Dialogs.Add(new Dialog(kind, title, message, buttons, answer));
            System.Console.WriteLine($"[phone] {kind} \"{title}\" \"{message}\" [{string.Join(" | ", buttons)}] -> {answer ?? "(none)"}");
            return answer;
        }

        // Application's constructor asks for the system resources right after it becomes
        // Application.Current: where a phone takes the application on, so its pages are watched from here.
        class SystemResources : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources()
            {
                Watch(Application.Current);
                var resources = new ResourceDictionary();
                foreach (var key in new[] { Device.Styles.TitleStyleKey, Device.Styles.SubtitleStyleKey, Device.Styles.BodyStyleKey,
                    Device.Styles.ListItemTextStyleKey, Device.Styles.ListItemDetailTextStyleKey, Device.Styles.CaptionStyleKey })
                    resources[key] = new Style(typeof(Label));
                return resources;
            }
        }

        // A renderer marks its page as rendered (IsPlatformEnabled), which Page.DisplayAlert and the other
        // dialogs wait for, and tells the page when it comes on screen or leaves it (Appearing, Disappearing):
        // the main page, modal pages, and the page a NavigationPage, tabs or a flyout's Detail switch to.
        static void Watch(Application app)
        {
            if (app == null)
                return;
            app.DescendantAdded += (s, e) => Enable(e.Element);
            app.PropertyChanging += (s, e) => { if (e.PropertyName == nameof(Application.MainPage)) app.MainPage?.SendDisappearing(); };
            app.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(Application.MainPage) && app.MainPage != null)
                {
                    lock (MainPages)
                        MainPages.Add(app.MainPage);
                    Enable(app.MainPage);
                    app.MainPage.SendAppearing();
                }
            };
            app.ModalPushing += (s, e) => { Top(app)?.SendDisappearing(); Enable(e.Modal); };
            app.ModalPushed += (s, e) => e.Modal.SendAppearing();
            app.ModalPopped += (s, e) => { e.Modal.SendDisappearing(); Top(app)?.SendAppearing(); };
        }

        static Page Top(Application app) => app.MainPage?.Navigation.ModalStack.LastOrDefault() ?? app.MainPage;

        static void Enable(Element element)
        {
            if (element is Page page && !page.IsPlatformEnabled)
            {
                page.IsPlatformEnabled = true;
                var onScreen = false;
                var flyout = page as FlyoutPage; // shows its flyout and detail side by side, unlike other containers
                page.Appearing += (s, e) => { onScreen = true; flyout?.Flyout?.SendAppearing(); flyout?.Detail?.SendAppearing(); };
                page.Disappearing += (s, e) => { onScreen = false; flyout?.Flyout?.SendDisappearing(); flyout?.Detail?.SendDisappearing(); };
                page.PropertyChanging += (s, e) => { if (onScreen) Shown(page, e.PropertyName)?.SendDisappearing(); };
                page.PropertyChanged += (s, e) => { if (onScreen) Shown(page, e.PropertyName)?.SendAppearing(); };
            }
            foreach (var child in ((IElementController)element).LogicalChildren.ToList())
                Enable(child);
        }

        // The page a container shows: NavigationPage and MultiPage CurrentPage, FlyoutPage Detail.
        static Page Shown(Page container, string property) =>
            property == "CurrentPage" || property == nameof(FlyoutPage.Detail)
                ? container.GetType().GetProperty(property)?.GetValue(container) as Page
                : null;
    }
}
