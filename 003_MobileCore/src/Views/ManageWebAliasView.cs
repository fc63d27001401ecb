/*
 * A page for editing the member's web alias in a floating-label entry, with a label below bound to
 * the view model's WebAlias_URL. The Done toolbar item runs the view model's DoneCommand, and
 * initialization then calls SetWebAlias.
 */
using Mobile.Core.Controls;
using Mobile.Core.Resources;
using Mobile.Core.ViewModels;
using Xamarin.Forms;

namespace Mobile.Core.Views
{
    /// <summary>
    /// Edits the web alias; Done saves it and shows the replicated site address it gives.
    /// </summary>
    public class ManageWebAliasView : AuthenticatedContentPage<ManageWebAliasViewModel>
    {
        public ManageWebAliasView()
        {
            Title = Labels.ManageWebAlias;
            // The page itself is passed as CommandParameter, so DoneCommand receives this page as
            // its argument.
            ToolbarItems.Add(new ToolbarItem { Text = Labels.Done, Command = ViewModel.DoneCommand, CommandParameter = this });

            Content = new StackLayout
            {
                Padding = new Thickness(App.Layouts.Margin),
                Children =
                {
                    App.Controls.Entry(Labels.ManageWebAlias).Bind(FloatLabelEntry.TextProperty, nameof(ViewModel.WebAlias)),
                    App.Controls.SecondaryContentLabel().Bind(Label.TextProperty, nameof(ViewModel.WebAlias_URL))
                }
            };
        }

        protected override void OnInitializing()
        {
            base.OnInitializing();
            ViewModel.SetWebAlias();
        }
    }
}
