/*
 * Pairs a DataTemplate with a generic type argument and a default flag, held as bindable
 * properties that default to no template and false and bind one-way, and declares an observable
 * collection type for such wrappers.
 */
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace Mobile.Core.Controls
{
	public class DataTemplateCollection : ObservableCollection<IDataTemplateWrapper>
	{
	}

	public class DataTemplateWrapper<T> : BindableObject, IDataTemplateWrapper
	{
		public static readonly BindableProperty WrappedTemplateProperty =
			BindableProperty.Create("WrappedTemplate", typeof (DataTemplate), typeof (DataTemplateWrapper<T>), null, propertyChanged: null, defaultBindingMode: BindingMode.OneWay);

		public static readonly BindableProperty IsDefaultProperty =
					BindableProperty.Create("IsDefault", typeof(bool), typeof(DataTemplateWrapper<T>), false, propertyChanged: null, defaultBindingMode: BindingMode.OneWay);

		public bool IsDefault
		{
			get { return (bool)GetValue(IsDefaultProperty); }
			set
			{
				// An equal value returns early, so no SetValue call or extra change notification
				// happens; OnPropertyChanged takes the property name from the caller.
				if (IsDefault == value) return;
				SetValue(IsDefaultProperty, value);
				OnPropertyChanged();
			}
		}

		public DataTemplate WrappedTemplate
		{
			get { return (DataTemplate)GetValue(WrappedTemplateProperty); }
			set
			{
				if (Equals(WrappedTemplate, value)) return;
				SetValue(WrappedTemplateProperty, value);
				OnPropertyChanged();
			}
		}

		public Type Type
		{
			// Reports T at run time.
			get { return typeof(T); }
		}
	}
}
