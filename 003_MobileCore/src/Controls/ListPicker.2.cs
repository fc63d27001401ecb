using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Mobile.Core.Services;
using Xamarin.Forms;

namespace Mobile.Core.Controls
{
    /// <summary>
    /// Picker showing each ListItem's Description; SelectedItem, SelectedValue and SelectedIndex
    /// are kept pointing at the same entry.
    /// </summary>
    public class ListPicker<T> : Picker
    {
        public ListPicker()
        {
            SelectedIndexChanged += OnSelectedIndexChanged;
        }

        private void OnSelectedIndexChanged(object sender, EventArgs eventArgs)
        {
            try
            {
                // Index -1 means nothing is chosen; any index outside Items also clears the item.
                if (SelectedIndex < 0 || SelectedIndex > Items.Count - 1)
                {
                    SelectedItem = null;
                }
                else
                {
                    // Items is filled from ItemsSource in the same order, so the index maps
                    // directly.
                    SelectedItem = ItemsSource[SelectedIndex];
                    SelectedValue = ((ListItem<T>) SelectedItem).Value;
                }
            }
            catch
            {
            }
        }

        public static BindableProperty ItemsSourceProperty = BindableProperty.Create("ItemsSource",
            typeof(IEnumerable),
            typeof(ListPicker<T>),
            propertyChanged: OnItemsSourceChanged);

        public static BindableProperty SelectedItemProperty = BindableProperty.Create("SelectedItem",
            typeof(object),
            typeof(ListPicker<T>),
            propertyChanged: OnSelectedItemChanged,
            defaultBindingMode: BindingMode.TwoWay);

        public static BindableProperty SelectedValueProperty = BindableProperty.Create("SelectedValue",
            typeof(T),
            typeof(ListPicker<T>),
            default(T),
            propertyChanged: OnSelectedValueChanged,
            defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// Hides Picker's property; the default colour comes from App.Colors.Text.
        /// </summary>
        public new static BindableProperty TextColorProperty = BindableProperty.Create<ListPicker<T>, Color>(o => o.TextColor, App.Colors.Text);


        public IList<ListItem<T>> ItemsSource
        {
            get { return (IList<ListItem<T>>)GetValue(ItemsSourceProperty); }
            set
            {
                if (Equals(ItemsSource, value)) return;
                SetValue(ItemsSourceProperty, value);
                OnPropertyChanged();
            }
        }
        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set
            {
                // The early return on equal values ends the round in which the index, item and
                // value handlers set one another.
                if (Equals(SelectedItem, value)) return;
                SetValue(SelectedItemProperty, value);
                OnPropertyChanged();
            }
        }
        public T SelectedValue
        {
            get { return (T)GetValue(SelectedValueProperty); }
            set
            {
                if (Equals(SelectedValue, value)) return;
                SetValue(SelectedValueProperty, value);
                OnPropertyChanged();
            }
        }
        public new Color TextColor
        {
            get { return (Color)GetValue(TextColorProperty); }
            set
            {
                if (Equals(TextColor, value)) return;
                SetValue(TextColorProperty, value);
                OnPropertyChanged();
            }
        }
        public static void OnItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // Only a List<ListItem<T>> is shown; any other list type leaves the picker empty.
            var lst = newValue as List<ListItem<T>>;

            try
            {
                var picker = bindable as ListPicker<T>;
                picker.Items.Clear();

                if (lst != null)
                {

                    foreach (ListItem<T> item in lst)
                    {
                        picker.Items.Add(item.Description);
                    }

                    // Reselects the entry whose Value equals SelectedValue, so a value set before
                    // the list arrived still applies.
                    ListItem<T> value = lst.FirstOrDefault(c => c.Value.Equals(picker.SelectedValue));
                    if (value != null)
                    {
                        // IndexOf compares ListItem instances by reference, since ListItem<T> does
                        // not override Equals.
                        picker.SelectedIndex = picker.ItemsSource.IndexOf(value);
                        picker.SelectedItem = picker.ItemsSource[picker.SelectedIndex];
                    }
                }
            }
            catch
            {
            }
        }

        public static void OnSelectedItemChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            try
            {
                var picker = bindable as ListPicker<T>;

                // A null item leaves index and value unchanged.
                if (newvalue != null && picker != null && picker.ItemsSource != null)
                {
                    picker.SelectedIndex = picker.ItemsSource.IndexOf((ListItem<T>) newvalue);
                    picker.SelectedValue = ((ListItem<T>) newvalue).Value;
                }
            }
            catch
            {
            }
        }

        public static void OnSelectedValueChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var val = (T)newValue;
            var oldVal = (T)oldValue;

            try
            {
                var picker = bindable as ListPicker<T>;

                // For a non-nullable value type T the null check always passes; a value matching
                // no entry leaves the selection as it was.
                if (val != null && picker != null && picker.ItemsSource != null)
                {
                    ListItem<T> value = picker.ItemsSource.FirstOrDefault(c => c.Value.Equals(val));
                    if (value != null)
                    {
                        picker.SelectedIndex = picker.ItemsSource.IndexOf(value);
                        picker.SelectedItem = picker.ItemsSource[picker.SelectedIndex];
                    }
                }
            }
            catch
            {
            }
        }
    }

    public class ListItem<T>
    {
        public T Value { get; set; }
        public string Description { get; set; }
    }

}
