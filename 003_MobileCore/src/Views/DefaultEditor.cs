/*
 * Builds a generic edit page from the fields that an EditorViewModel's EditableData reports, with
 * one floating-label entry per field. The Done item saves the data and then pops the page. An
 * exception from either step is logged and its message is shown, and the page stays open.
 */
using System;
using Mobile.Core.Controls;
using Mobile.Core.ViewModels;
using Xamarin.Forms;

namespace Mobile.Core.Views
{
    /// <summary>
    /// Shows the fields of an IEditable that has no editor of its own, one entry per field; Done
    /// saves it and goes back.
    /// </summary>
    public class DefaultEditor : AuthenticatedContentPage
    {
        public DefaultEditor(EditorViewModel viewModel)
        {
            // The view model gets a reference to this page.
            viewModel.Page = this;
            BindingContext = viewModel;
            Title = viewModel.EditableData.DefaultLabel;

            var fields = new StackLayout { Padding = new Thickness(App.Layouts.Margin) };
            foreach (var field in viewModel.EditableData.GetFields())
            {
                var entry = App.Controls.Entry(field.Label, field.Keyboard);
                // Each entry's context is its field object, not the page's view model, so
                // field.Binding resolves against the field.
                entry.BindingContext = field;
                entry.SetBinding(FloatLabelEntry.TextProperty, field.Binding);
                fields.Children.Add(entry);
            }
            Content = new ScrollView { Content = fields };

            ToolbarItems.Add(new ToolbarItem
            {
                Text = Core.Resources.Labels.Done,
                Command = new Command(async () =>
                {
                    try
                    {
                        await viewModel.EditableData.SaveAsync();
                        // The page is popped only after the save completes, so a failed save
                        // leaves the user on the editor.
                        await App.Navigation.PopAsync();
                    }
                    catch (Exception ex)
                    {
                        this.LogWithAlert(ex, ex.Message);
                    }
                })
            });
        }
    }
}
