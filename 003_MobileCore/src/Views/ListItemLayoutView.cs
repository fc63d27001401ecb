/*
 * Builds a showcase page of ListItemLayout rows that tries the layout's options: an empty row, one
 * or several text lines, wrapping text, full- and half-size primary icons, a secondary icon,
 * right-hand secondary content with a set width, forced icon spacing and a flat row. The rows are
 * created once as finished views and handed to a ListView as its items. Each row's ListItemCell
 * takes its bound item and shows it directly as the cell's view. OnInitializing runs the base
 * step, then builds the content, and an exception from that build becomes an alert on the main
 * thread.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Mobile.Core.ViewModels;
using Mobile.Core.Controls;

namespace Mobile.Core.Views
{
	public class ListItemLayoutView : AuthenticatedContentPage
	{
		public ListItemLayoutView()
		{
			Title = "ListItemLayouts";
			// Zero padding lets the list rows reach the page edges.
			Padding = 0;
		}

		/// <summary>
		/// The base initialization runs before the content is built. An exception the await
		/// rethrows is routed to the alert.
		/// </summary>
		protected override async void OnInitializing()
		{
			base.OnInitializing();
			try {
				await OnInitializingSuccessAsync();
			} catch (Exception ex) {
				OnInitializingError(ex);
			}


		}

		/// <summary>
		/// Nothing is awaited, so this runs synchronously: the rows are built first, then the
		/// ListView, and only then is Content replaced.
		/// </summary>
		protected override async Task OnInitializingSuccessAsync()
		{
			// Each entry is a View object rather than plain data, so the row itself is what the
			// cell displays; the first entry sets nothing, to show the bare row.
			var listItemLayouts = new List<ListItemLayout>()
			{
				new ListItemLayout(),

				new ListItemLayout
				{
					PrimaryContent = new List<View>()
					{
						App.Controls.PrimaryContentLabel("Label 1")
					}
				},


				new ListItemLayout
				{
					PrimaryContent = new List<View>()
					{
						App.Controls.PrimaryContentLabel("A really long label that is supposed to wrap to more than one line, like this one!", 1, true)
					}
				},

				new ListItemLayout
				{
					PrimaryContent = new List<View>()
					{
						App.Controls.PrimaryContentLabel("A really long label that is supposed to wrap to more than one line, like this one!", 1, true),
						App.Controls.SecondaryContentLabel("Label 2")
					}
				},

				new ListItemLayout
				{
					PrimaryContent = new List<View>()
					{
						App.Controls.PrimaryContentLabel("Label 1"),
						App.Controls.SecondaryContentLabel("Label 2")
					}
				},

				new ListItemLayout
				{
					PrimaryContent = new List<View>()
					{
						App.Controls.PrimaryContentLabel("Label 1"),
						App.Controls.SecondaryContentLabel("Label 2"),
						App.Controls.SecondaryContentLabel("Label 3")
					}
				},

				new ListItemLayout
				{
					PrimaryIcon = new Image { Source = "icon_sms.png" },
					PrimaryIconSize = IconSize.Full,
					PrimaryContent = new List<View>()
					{
						App.Controls.PrimaryContentLabel("Label 1 with an icon")
					}
				},

				new ListItemLayout
				{
					PrimaryIcon = new Image { Source = "icon_sms.png" },
					PrimaryIconSize = IconSize.Full,
					PrimaryContent = new List<View>()
					{
						App.Controls.MultilineLabel("A really long label that is supposed to wrap to more than one line, like this one or maybe this! A really long label that is supposed to wrap to more than one line, like this one or maybe this! ")
					}
				},

				new ListItemLayout
				{
					PrimaryIcon = new Image { Source = "icon_sms.png" },
					PrimaryIconSize = IconSize.Full,
					PrimaryContent = new List<View>()
					{
						App.Controls.PrimaryContentLabel("Label 1 with an icon"),
						App.Controls.SecondaryContentLabel("Label 2"),
						App.Controls.SecondaryContentLabel("Label 3"),
						App.Controls.SecondaryContentLabel("Label 4"),
						App.Controls.SecondaryContentLabel("Label 5")
					},
					SecondaryIcon = new Image { Source = "icon_sms.png" },
				},

				new ListItemLayout
				{
					PrimaryIcon = new Image { Source = "icon_sms.png" },
					PrimaryIconSize = IconSize.Half,
					PrimaryContent = new List<View>()
					{
						App.Controls.PrimaryContentLabel("Label 1 with a half-size icon")
					}
				},

				new ListItemLayout
				{
					PrimaryIcon = new Image { Source = "icon_sms.png" },
					PrimaryIconSize = IconSize.Half,
					PrimaryContent = new List<View>()
					{
						App.Controls.PrimaryContentLabel("Label 1 with a half-size icon"),
						App.Controls.SecondaryContentLabel("Label 2"),
						App.Controls.SecondaryContentLabel("Label 3"),
						App.Controls.SecondaryContentLabel("Label 4"),
						App.Controls.SecondaryContentLabel("Label 5")
					},
				},

				new ListItemLayout
				{
					ForcePrimaryIconSpacing = true,
					PrimaryContent = new List<View>()
					{
						App.Controls.PrimaryContentLabel("Label 1 with a forced icon margin")
					}
				},

				new ListItemLayout
				{
					ForcePrimaryIconSpacing = true,
					PrimaryContent = new List<View>()
					{
						App.Controls.PrimaryContentLabel("Label 1 with a forced icon margin"),
						App.Controls.SecondaryContentLabel("Label 2")
					}
				},

				new ListItemLayout
				{
					PrimaryIcon = new Image { Source = "icon_sms.png" },
					PrimaryIconSize = IconSize.Half,
					PrimaryContent = new List<View>()
					{
						App.Controls.PrimaryContentLabel("Label 1 with a half-size icon and a long description"),
					},
					SecondaryIcon = new Image { Source = "icon_sms.png" },
				},

				new ListItemLayout
				{
					PrimaryIcon = new Image { Source = "icon_sms.png" },
					PrimaryIconSize = IconSize.Half,
					PrimaryContent = new List<View>()
					{
						App.Controls.PrimaryContentLabel("Label 1 with a half-size icon and a long description"),
					},
					SecondaryContent = App.Controls.SecondaryContentLabel("September 13"),
					SecondaryContentWidth = 100,
				},

				new ListItemLayout
				{
					PrimaryIcon = new Image { Source = "icon_sms.png" },
					PrimaryIconSize = IconSize.Half,
					PrimaryContent = new List<View>()
					{
						App.Controls.PrimaryContentLabel("Label 1 with a half-size icon and a long description"),
						App.Controls.SecondaryContentLabel("A really long label that is supposed to wrap to more than one line, like this one or maybe this! A really long label that is supposed to wrap to more than one line, like this one or maybe this! ", 2)
					},
					SecondaryIcon = new Image { Source = "icon_sms.png" },
					SecondaryContent = App.Controls.SecondaryContentLabel("September 13"),
				},

				new ListItemLayout
				{
					Flat = true,
					PrimaryContent = new List<View>()
					{
						App.Controls.PrimaryContentLabel("Flat label 1")
					}
				},



			};
			// HasUnevenRows lets each row take its own height, which the wrapping and multi-label
			// rows need; without it the rows share one height. ItemTemplate creates a ListItemCell
			// for each item, and that item becomes the cell's binding context.
			var listView = new ListView()
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				ItemsSource = listItemLayouts,
				HasUnevenRows = true,
				ItemTemplate = new DataTemplate(typeof(ListItemCell)),
			};

			// Content is assigned once, after every row exists.
			Content = listView;

		}


		/// <summary>
		/// GetBaseException is callable on T because the base method constrains T to Exception. It
		/// returns the innermost exception, so a wrapped failure shows its root message.
		/// </summary>
		protected override void OnInitializingError<T>(T exception)
		{
			// The alert is queued on the main thread because the catch in the async void
			// OnInitializing may run on whatever context resumed the await.
			Device.BeginInvokeOnMainThread(() =>
			{
				DisplayAlert("Error", "We were unable to get your cart: " + exception.GetBaseException().Message, "Ok");
			});
		}

		/// <summary>
		/// A cell that shows a prebuilt ListItemLayout instead of binding labels to data.
		/// </summary>
		public class ListItemCell : ViewCell
		{
			protected override void OnBindingContextChanged()
			{
				base.OnBindingContextChanged();
				// The cast requires every ItemsSource entry to be a ListItemLayout; any other type
				// throws InvalidCastException, and a null context sets View to null.
				View = (ListItemLayout)BindingContext;
			}

		}


	}

}
