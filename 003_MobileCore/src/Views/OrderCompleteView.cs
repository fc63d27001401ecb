/*
 * Shows a confirmation screen for a finished order, with an image, a message, the order number and
 * a button to start a new order. The order ID is put on the view model in the constructor and
 * shown through a binding. OnInitializing builds a RelativeLayout in which an invisible HitBox,
 * inset by the app margin, anchors every other element.
 */
using System;
using System.Threading.Tasks;

using Xamarin.Forms;

using Mobile.Core.Controls;
using Mobile.Core.ViewModels;

namespace Mobile.Core.Views {
	public class OrderCompleteView : AuthenticatedContentPage <OrderCompleteViewModel>
	{
		public OrderCompleteView (int orderID)
		{
			// OrderID is set before the layout exists. The label's binding picks it up when it is
			// created.
			ViewModel.OrderID = orderID;
			Title = Core.Resources.Labels.OrderComplete;
		}

		protected override async void OnInitializing ()
		{
			base.OnInitializing ();

			// An exception the await rethrows is handed to OnInitializingError.
			try {
				await OnInitializingSuccessAsync ();
			} catch (Exception exception) {
				OnInitializingError (exception);
			}
		}

		protected override async Task OnInitializingSuccessAsync ()
		{
			var layout = new RelativeLayout () {
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand
			};

			// Hitbox the anchore for the layout
			var hitBox = new HitBox ();
			// The hit box is inset by App.Layouts.Margin on each side. With a margin of 16 and a
			// 600-high page, it spans y 16 to 584.
			layout.Children.Add (hitBox, xConstraint: Constraint.Constant (App.Layouts.Margin), yConstraint: Constraint.Constant (App.Layouts.Margin), widthConstraint: Constraint.RelativeToParent ((parent) => { return parent.Width - App.Layouts.Margin * 2; }), heightConstraint: Constraint.RelativeToParent ((parent) => { return parent.Height - (App.Layouts.Margin * 2); }));

			// Add the order complete image
			var image = new Image () { Source = "order_complete.png", Aspect = Aspect.AspectFit };
			// The image's y is one eighth of the hit box height, measured from the layout's top
			// rather than the hit box's top. Its height is one third. With a 568 hit box, the
			// image sits at y 71 and is about 189 high.
			layout.Children.Add (image, xConstraint: Constraint.RelativeToView (hitBox, (parent, sibling) => { return sibling.X; }), yConstraint: Constraint.RelativeToView (hitBox, (parent, sibling) => { return (sibling.Height / 8); }), widthConstraint: Constraint.RelativeToView (hitBox, (parent, sibling) => sibling.Width), heightConstraint: Constraint.RelativeToView (hitBox, (parent, sibling) => sibling.Height / 3));

			// Add the order complete message
			var completeLabel = new Label () { Text = Core.Resources.Labels.OrderIsComplete, FontSize = App.Fonts.Heading5, HorizontalTextAlignment = TextAlignment.Center };
			// With no height constraint, the label sizes to its text. It starts one margin below
			// the image, at about y 276 in the example above.
			layout.Children.Add (completeLabel, xConstraint: Constraint.RelativeToView (hitBox, (parent, sibling) => { return sibling.X; }), yConstraint: Constraint.RelativeToView (image, (parent, sibling) => sibling.Y + sibling.Height + App.Layouts.Margin), widthConstraint: Constraint.RelativeToView (hitBox, (parent, sibling) => { return sibling.Width; }));

			// Add the order id label
			var orderIDLabel = new Label () { FontSize = App.Fonts.Heading6, TextColor = App.Colors.Muted, HorizontalTextAlignment = TextAlignment.Center }.Bind (Label.TextProperty, "OrderID", (value) => string.Format (Core.Resources.Labels.Order + " " + Core.Resources.Labels.OrderIDFormat, value));
			layout.Children.Add (orderIDLabel, Constraint.RelativeToView (completeLabel, (parent, sibling) => sibling.X), Constraint.RelativeToView (completeLabel, (parent, sibling) => sibling.Y + sibling.Height), Constraint.RelativeToView (completeLabel, (parent, sibling) => sibling.Width));

			var newOrderButton = App.Controls.PrimaryButton (Core.Resources.Labels.CreateNewOrder).Bind (Button.CommandProperty, "CreateNewOrderClicked").Set (view => view.VerticalOptions = LayoutOptions.End);
			// The button is pinned to the hit box's bottom edge with a fixed height of 48. In the
			// example it runs from y 536 to 584.
			layout.Children.Add (newOrderButton, xConstraint: Constraint.RelativeToView (hitBox, (parent, sibling) => sibling.X), yConstraint: Constraint.RelativeToView (hitBox, (parent, sibling) => sibling.Y + sibling.Height - 48), widthConstraint: Constraint.RelativeToView (hitBox, (parent, sibling) => sibling.Width), heightConstraint: Constraint.Constant (48));

			Content = layout;
		}
	}
}
