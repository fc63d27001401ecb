/*
 * Builds a demo page with a header row (label plus a "More" button) above a horizontally scrolling
 * strip of ten placeholder cards. The constructor sets the title and takes its content from
 * HorizontalScrollingModule. That method builds the card row first, then wraps it in a gray outer
 * stack together with the header and a horizontal ScrollView. Each card is a fixed-size
 * RelativeLayout whose children are placed by constraints that refer to siblings added before
 * them, so the order in which children are added matters.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;

using Xamarin.Forms;

using Mobile.Core;
using Mobile.Core.Controls;
using Mobile.Core.Services;
using Mobile.Core.Views;

namespace Mobile.Core.Views.Dev
{
	public class HorizontalScrollingModuleView : AuthenticatedContentPage
	{
		public HorizontalScrollingModuleView()
		{
			Title = "Horizontal Scrolling Module";
			Content = HorizontalScrollingModule();
		}

		protected Layout<View> HorizontalScrollingModule()
		{
			// Horizontal row holding the cards; it becomes the ScrollView content, so its total
			// width can exceed the screen and scroll.
			var cards = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.Fill,
				Spacing = App.Layouts.Margin
			};

			// The loop index is passed as the first argument to the avatar URL helper.
			for (var i = 0; i < 10; i++)
			{
				cards.Children.Add(new Func<View>(() =>
				{
					// Fixed 190 by 120 size; every child below is sized from this parent or from a
					// sibling added earlier.
					var layout = new RelativeLayout
					{
						HeightRequest = 190,
						WidthRequest = 120
					};

					// Card background fills the whole layout and is added first, so later children
					// draw above it.
					layout.Children.Add(
						new CardView(),
						Constraint.Constant(0),
						Constraint.Constant(0),
						Constraint.RelativeToParent((parent) => {
							return parent.Width;
						}),
						Constraint.RelativeToParent((parent) => {
							return parent.Height;
						}));

					var avatar = new Image
					{
						Source = ImageSource.FromUri(new Uri(GlobalUtilities.GetCustomerAvatarUrl(i, GlobalUtilities.AvatarType.Default, true)))
					};
					// Avatar is inset half a margin from left and top, and both its width and
					// height use parent.Width minus a full margin, giving a square with half a
					// margin on each side; with width 120 and margin 10 it is 110 by 110 at (5,
					// 5).
					layout.Children.Add(
						avatar,
						Constraint.Constant(App.Layouts.Margin / 2),
						Constraint.Constant(App.Layouts.Margin / 2),
						Constraint.RelativeToParent((parent) => {
							return parent.Width - App.Layouts.Margin;
						}),
						Constraint.RelativeToParent((parent) => {
							return parent.Width - App.Layouts.Margin;
						}));

					var nameLabel = new Label
					{
						Text = Greeking.FullName,
						FontSize = 12,
						LineBreakMode = LineBreakMode.TailTruncation
					};
					// Name sits half a margin below the avatar, matching its left edge and width,
					// with a fixed height of 30.
					layout.Children.Add(
						nameLabel,
						Constraint.RelativeToView(avatar, (parent, sibling) => {
							return sibling.X;
						}),
						Constraint.RelativeToView(avatar, (parent, sibling) => {
							return sibling.Y + sibling.Height + (App.Layouts.Margin / 2);
						}),
						Constraint.RelativeToView(avatar, (parent, sibling) => {
							return sibling.Width;
						}),
						Constraint.Constant(30));

					var subLabel = new Label
					{
						Text = Greeking.FullName,
						FontSize = 10,
						TextColor = App.Colors.Muted,
						LineBreakMode = LineBreakMode.TailTruncation
					};
					// No height constraint here, so the sublabel keeps its measured height, which
					// the track below reads.
					layout.Children.Add(
						subLabel,
						Constraint.RelativeToView(nameLabel, (parent, sibling) => {
							return sibling.X;
						}),
						Constraint.RelativeToView(nameLabel, (parent, sibling) => {
							return sibling.Y + sibling.Height + (App.Layouts.Margin / 2);
						}),
						Constraint.RelativeToView(nameLabel, (parent, sibling) => {
							return sibling.Width;
						}));

					// Light gray track placed 3 units under the sublabel, 2 units tall and as wide
					// as the name label.
					var track = new BoxView
					{
						Color = Color.FromHex("#EEEEEE")
					};
					layout.Children.Add(
						track,
						Constraint.RelativeToView(subLabel, (parent, sibling) => {
							return sibling.X;
						}),
						Constraint.RelativeToView(subLabel, (parent, sibling) => {
							return sibling.Y + sibling.Height + 3;
						}),
						Constraint.RelativeToView(nameLabel, (parent, sibling) => {
							return sibling.Width;
						}),
						Constraint.Constant(2));

					// Fill bar overlays the track at half its width, so every card shows the same
					// half-filled bar.
					layout.Children.Add(
						new BoxView
						{
							Color = App.Colors.Secondary
						},
						Constraint.RelativeToView(track, (parent, sibling) => {
							return sibling.X;
						}),
						Constraint.RelativeToView(track, (parent, sibling) => {
							return sibling.Y;
						}),
						Constraint.RelativeToView(track, (parent, sibling) => {
							return sibling.Width / 2;
						}),
						Constraint.RelativeToView(track, (parent, sibling) => {
							return sibling.Height;
						}));

					return layout;
				}));
			}

			// Outer background matches the ScrollView's gray so the header and strip read as one
			// block.
			return new StackLayout
			{
				BackgroundColor = Color.FromHex("#EEEEEE"),
				Padding = 0,
				VerticalOptions = LayoutOptions.Fill,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Spacing = 0,
				Children =
				{
					new StackLayout
					{
						// Header padding leaves out the bottom margin; the ScrollView's own
						// padding supplies the gap below it.
						Orientation = StackOrientation.Horizontal,
						Padding = new Thickness(App.Layouts.Margin, App.Layouts.Margin, App.Layouts.Margin, 0),
						VerticalOptions = LayoutOptions.Fill,
						HorizontalOptions = LayoutOptions.FillAndExpand,
						Spacing = 0,
						Children =
						{
							new Func<View>(() =>
							{
								// The label expands to take the leftover width, which pushes the
								// fixed-width button to the right edge.
								var label = App.Controls.PrimaryContentLabel(Mobile.Core.Resources.Labels.UpcomingPromotions, 1, false);
								label.HorizontalOptions = LayoutOptions.FillAndExpand;
								label.VerticalOptions = LayoutOptions.CenterAndExpand;
								return label;
							}),

							new Button
							{
								Text = "More".ToUpper(),
								BackgroundColor = App.Colors.Primary,
								TextColor = Color.White,
								WidthRequest = 60,
								HeightRequest = 32,
								FontSize = 10,
								BorderRadius = 2
							}
						}
					},

					new ScrollView
					{
						BackgroundColor = Color.FromHex("#EEEEEE"),
						HorizontalOptions = LayoutOptions.FillAndExpand,
						VerticalOptions = LayoutOptions.Fill,
						Orientation = ScrollOrientation.Horizontal,
						Padding = App.Layouts.Margin,
						Content = cards
					}
				}
			};
		}
	}
}
