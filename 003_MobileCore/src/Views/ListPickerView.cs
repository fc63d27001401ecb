/*
 * Shows a single country picker bound to a view model that holds the country list and the selected
 * code. The constructor sets the view model as BindingContext before the content is built, so the
 * picker's property-name bindings resolve against it.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Mobile.Core.Controls;
using Mobile.Core.ViewModels;
using Mobile.Core.Models;
using Xamarin.Forms;

namespace Mobile.Core.Views
{
	public class ListPickerViewModel : ViewModel
	{
		/// <summary>
		/// Each item pairs a code with a display name; the default "US" below is one of these
		/// codes.
		/// </summary>
		List<ListPickerItem> _countries = new List<ListPickerItem>
		{
			new ListPickerItem("CA", "Canada"),
			new ListPickerItem("MX", "Mexico"),
			new ListPickerItem("US", "United States"),
		};
		public List<ListPickerItem> Countries
		{
			get { return _countries; }
			set
			{
				// The Countries setter compares references, so only a new list raises a change;
				// editing the existing list in place raises nothing.
				if (_countries == value) return;
				_countries = value;
				OnPropertyChanged();
			}
		}

		string _selectedCountry = "US";
		public string SelectedCountry
		{
			get { return _selectedCountry; }
			set
			{
				if (_selectedCountry == value) return;
				_selectedCountry = value;
				OnPropertyChanged();
			}
		}

	}

	public class ListPickerView : AuthenticatedContentPage
	{
		ListPickerViewModel _viewModel;
		ListPickerViewModel ViewModel
		{
			// Created lazily on first access and then reused, so the constructor and any later
			// reads share one instance.
			get { return _viewModel ?? (_viewModel = new ListPickerViewModel()); }
		}
		public ListPickerView() : base()
		{
			Title = "ListPicker";
			Padding = 0;
			BackgroundColor = Color.White;

			BindingContext = ViewModel;
		}

		protected override async void OnInitializing()
		{
			base.OnInitializing();
			try {
				await OnInitializingSuccessAsync();
			} catch (Exception ex) {
				OnInitializingError(ex);
			}

		}

		protected override async Task OnInitializingSuccessAsync()
		{
			var stack = new StackLayout()
			{
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Start,
				Padding = App.Layouts.Margin,
			};

			// The binding paths are plain strings that must match the ListPickerViewModel property
			// names; a rename breaks the binding without a compile error.
			stack.Children.Add(() => new FloatLabelPicker
			{
				Placeholder = "Country",
			}.Bind(FloatLabelPicker.ItemsSourceProperty, "Countries").Bind(FloatLabelPicker.SelectedValueProperty, "SelectedCountry"));


			Content = stack;
		}

		protected override void OnInitializingError<T>(T exception)
		{
			Device.BeginInvokeOnMainThread(() =>
			{
				DisplayAlert("Error", "We were unable to get your cart: " + exception.GetBaseException().Message, "Ok");
			});
		}

	}

}
