/*
 * Shows a sample page holding a plain Entry and an ExtendedEntry, the latter set for no
 * autocorrect, no auto-capitalization, a Go keyboard action and a purple bottom border. The
 * constructor sets the title, zero padding and a white background. OnInitializing runs the base
 * step, then OnInitializingSuccessAsync builds the stacked layout and sets it as Content.
 */
namespace Mobile.Core.Views
{
	using Mobile.Core.Controls;
	using System;
	using System.Threading.Tasks;
	using Xamarin.Forms;

	public class EntryView : AuthenticatedContentPage<EntryViewModel>
	{
		public EntryView() : base()
		{
			Title = "EntryView";
			Padding = 0;
			BackgroundColor = Color.White;
		}

		/// <summary>
		/// An exception the await rethrows is passed to OnInitializingError.
		/// </summary>
		protected override async void OnInitializing()
		{
			base.OnInitializing();

			try
			{
				await OnInitializingSuccessAsync();
			}
			catch (Exception ex)
			{
				OnInitializingError(ex);
			}
		}

		protected override async Task OnInitializingSuccessAsync()
		{
			var layout = new StackLayout
			{
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Start,
				Padding = App.Layouts.Margin,
				Spacing = 30
			};

			// Stock Xamarin.Forms Entry, left at its defaults apart from text and placeholder.
			var entryDefault = new Entry { Text = "Default Entry", Placeholder = "Type something!" };
			layout.Children.Add(entryDefault);

			// The bottom border is 1 unit wide and the text has 10 units of padding below it.
			var entryAllCapsNone = new ExtendedEntry
			{
				Text = "Extended Entry",
				Placeholder = "Type something!",
				AllowAutoCorrect = false,
				AutocapitalizationType = Controls.AutocapitalizationType.None,
				KeyboardAction = KeyboardAction.Go,
				IsPassword = false,
				BorderBottomWidth = 1,
				BorderBottomColor = Color.Purple,
				PaddingBottom = 10
			};
			layout.Children.Add(entryAllCapsNone);

			Content = layout;
		}
	}
}
