/*
 * Checks two samples: TestWebView renders HTML from its template and model into a web view on a
 * page pushed through App.Navigation, and the App.Colors shades and App.Controls external image
 * behave as shown.
 */
using System.Linq;
using System.Threading.Tasks;
using Mobile.Core.Styles.Colors;
using Mobile.Core.Views;
using Mobile.Tests.Support;
using Xamarin.Forms;
using Xunit;

namespace Mobile.Tests
{
    [Collection(AppFixture.Collection)]
    public class SamplePagesTests : IClassFixture<AppFixture>
    {
        readonly AppFixture _app;

        public SamplePagesTests(AppFixture app)
        {
            _app = app;
        }

        [Fact]
        public void TestWebViewShowsTheHtmlItsTemplateRendersFromTheModel() => MainThread.Run(async () =>
        {
            var master = await _app.SignInToMasterAsync();
            var page = new TestWebView();
            await App.Navigation.PushAsync(page);
            // The page's content becomes a StackLayout once built, so the web view exists after
            // this wait.
            await AppHarness.WaitUntilAsync(() => page.Content is StackLayout);

            var source = Assert.IsType<HtmlWebViewSource>(page.Descendants<WebView>().Single().Source);
            Assert.Contains("<h1>Hello, Joe!</h1>", source.Html);
            Assert.Same(page, master.CurrentPage());
        });

        [Fact]
        public void ColourShadesDarkenAndLightenAndAnExternalImageCanStartWithoutASource()
        {
            var primary = App.Colors.Primary;
            // Shades are ordered by luminosity: Darker below Dark below the colour itself, and
            // Lighter above Light above it.
            Assert.True(primary.Dark().Luminosity < primary.Color.Luminosity);
            Assert.True(primary.Darker().Luminosity < primary.Dark().Luminosity);
            Assert.True(primary.Light().Luminosity > primary.Color.Luminosity);
            Assert.True(primary.Lighter().Luminosity > primary.Light().Luminosity);

            // ExternalImage starts with a UriImageSource whose Uri is null.
            Assert.Null(((UriImageSource)App.Controls.ExternalImage().Source).Uri);
        }
    }
}
