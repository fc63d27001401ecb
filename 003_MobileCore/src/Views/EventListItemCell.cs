/*
 * Builds a list row for one calendar day: a date column with the day number above the abbreviated
 * weekday, beside a stack of event titles split by transparent gaps. The whole row is rebuilt each
 * time the binding context changes, and the new layout replaces the cell's View.
 */
using System;
using System.Collections.Generic;
using Mobile.Core.Controls;
using Mobile.Core.Helpers;
using Mobile.Core.Models;
using Xamarin.Forms;

namespace Mobile.Core.Views
{
	public class EventListItemCell : ViewCell
	{
		protected override void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();

			// An explicit cast, so a non-null context of any other type throws rather than
			// yielding null.
			var context = (CalendarDay)BindingContext;
			// The list unhooks a cell it no longer shows by clearing its binding context.
			if (context == null) return;

			var layout = new ListItemLayout();

			layout.PrimaryIcon = DateDisplay(context.Day);

			layout.PrimaryContent = new List<View>();
			for (var i = 0; i < context.Events.Count; i++)
			{
				// Separators go only between events, so three events give two separators, and a
				// day with no events leaves the content list empty.
				if (i > 0)
				{
					layout.PrimaryContent.Add(new Separator { SpacingBefore = 0, SpacingAfter = App.Layouts.Margin, BackgroundColor = Color.Transparent });
				}

				layout.PrimaryContent.Add(Event(context.Events[i]));
			}

			View = layout;
		}



		public Layout<View> DateDisplay(DateTime date)
		{
			var layout = new RelativeLayout { };

			var dayOfMonth = new NumberLabel
			{
				Text = date.Day + "",
				FontSize = 36,
				TextColor = App.Colors.Text,
				HorizontalTextAlignment = TextAlignment.Center,
			};
			layout.Children.Add(dayOfMonth, Constraint.Constant(0), Constraint.Constant(0), Constraint.Constant(40));

			var dayOfWeek = App.Controls.TertiaryContentLabel(date.ToString("ddd").ToUpperInvariant(), 1);
			dayOfWeek.HorizontalTextAlignment = TextAlignment.Center;
			// The weekday label takes the day number's X and starts at its bottom edge (Y plus
			// Height), so it sits directly below it in the same 40-wide column.
			layout.Children.Add(dayOfWeek, Constraint.RelativeToView(dayOfMonth, (parent, sibling) => { return sibling.X; }), Constraint.RelativeToView(dayOfMonth, (parent, sibling) => { return sibling.Y + sibling.Height; }), Constraint.Constant(40));

			return layout;
		}

		public Layout<View> Event(CalendarItem item)
		{
			// Width left for event text after the 40-wide date column and three margins; for
			// example, width 360 and margin 10 give 360 - (40 + 30) = 290.
			var totalWidth = Metrics.Current.Width - (40 + App.Layouts.Margin * 3);

			var content = new StackLayout
			{
				Orientation = StackOrientation.Vertical,
				Spacing = 0,
				HorizontalOptions = LayoutOptions.StartAndExpand
			};
			content.WidthRequest = totalWidth;

			var title = App.Controls.PrimaryContentLabel(item.Title, 1);
			title.LineBreakMode = LineBreakMode.WordWrap;
			title.HorizontalOptions = LayoutOptions.StartAndExpand;
			content.Children.Add(title);

			return content;
		}


	}
}
