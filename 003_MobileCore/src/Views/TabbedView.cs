/*
 * Tabbed page with white background and no padding whose tabs come from five fixed strings given
 * as ItemsSource.
 */
using Xamarin.Forms;
using System.Collections.Generic;
using Mobile.Core.Controls;
using Mobile.Core.Models;

namespace Mobile.Core.Views
{
	public class TabbedView : TabbedPage
	{
		public TabbedView()
		{
			Title = "Tabbed Page";
			Padding = 0;
			BackgroundColor = Color.White;

			ItemsSource = new List<string> { "First Tab", "Second Tab", "Third Tab", "Fourth Tab", "Fifth Tab" };
		}
	}
}
