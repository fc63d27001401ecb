using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace Mobile.Core.Controls
{
    /// <summary>
    /// Picker whose shown texts come from ListPickerItem descriptions, keeping item, value and
    /// index in step.
    /// </summary>
    public class ListPicker : Picker
    {
        public ListPicker() : base()
        {
            SelectedIndexChanged += OnSelectedIndexChanged;
        }

        public IEnumerable<ListPickerItem> ItemsSource
        {
            get { return (IEnumerable<ListPickerItem>)GetValue(ItemsSourceProperty); }
            set
            {
                // The equality check stops the three selection properties from setting each other
                // in a loop, since each change feeds back through SelectedIndex.
                if (object.Equals(this.ItemsSource, value)) return;
                SetValue(ItemsSourceProperty, value);
                OnPropertyChanged();
            }
        }
        public static BindableProperty ItemsSourceProperty = BindableProperty.Create("ItemsSource", typeof(IEnumerable<ListPickerItem>), typeof(ListPicker), default(IEnumerable<ListPickerItem>), BindingMode.OneWay, null, OnItemsSourceChanged);

        public ListPickerItem SelectedItem
        {
            get { return (ListPickerItem)GetValue(SelectedItemProperty); }
            set
            {
                if (object.Equals(this.SelectedItem, value)) return;
                SetValue(SelectedItemProperty, value);
                OnPropertyChanged();
            }
        }
        public static BindableProperty SelectedItemProperty = BindableProperty.Create("SelectedItem", typeof(ListPickerItem), typeof(ListPicker), default(ListPickerItem), BindingMode.TwoWay, null, OnSelectedItemChanged);

        public object SelectedValue
        {
            get { return GetValue(SelectedValueProperty); }
            set
            {
                if (object.Equals(this.SelectedValue, value)) return;
                SetValue(SelectedValueProperty, value);
                OnPropertyChanged();
            }
        }
        public static BindableProperty SelectedValueProperty = BindableProperty.Create("SelectedValue", typeof(object), typeof(ListPicker), default(object), BindingMode.TwoWay, null, OnSelectedValueChanged);

        public Color TextColor
        {
            get { return (Color)GetValue(TextColorProperty); }
            set
            {
                if (object.Equals(this.TextColor, value)) return;
                SetValue(TextColorProperty, value);
                OnPropertyChanged();
            }
        }
        public static BindableProperty TextColorProperty = BindableProperty.Create<ListPicker, Color>(o => o.TextColor, App.Colors.Text);


        #region Private Control Handlers
        private void OnSelectedIndexChanged(object sender, EventArgs eventArgs)
        {
            try
            {
                // An index of -1 (nothing chosen) or one past the end falls back to the first
                // entry; assigning SelectedIndex raises this handler again with the corrected
                // index.
                if (this.SelectedIndex < 0 || this.SelectedIndex > this.Items.Count - 1)
                    this.SelectedIndex = 0;

                // Guards an empty source: nothing is chosen when no entry exists at the index.
                // SelectedItem is set before SelectedValue so the value always follows the chosen
                // entry.
                if (this.ItemsSource.ElementAtOrDefault(this.SelectedIndex) != null)
                {
                    this.SelectedItem = this.ItemsSource.ElementAt(this.SelectedIndex);
                    this.SelectedValue = this.SelectedItem.Value;
                }
            }
            catch { }
        }

        public static void OnItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var itemsSource = newValue as IEnumerable<ListPickerItem>;
            try
            {
                var view = bindable as ListPicker;
                if (view != null)
                {
                    // Cleared first so the shown descriptions match the new source position by
                    // position.
                    view.Items.Clear();

                    if (itemsSource != null)
                    {
                        foreach (var item in itemsSource)
                        {
                            view.Items.Add(item.Description);
                        }

                        // Keeps the current SelectedValue when the new list contains it; otherwise
                        // the first entry is chosen.
                        var currentItem = itemsSource.FirstOrDefault(o => o.Value.Equals(view.SelectedValue));

                        var selectedIndex = 0;
                        if (currentItem != null)
                            selectedIndex = view.Items.IndexOf(currentItem.Description);

                        view.SelectedIndex = selectedIndex;
                    }
                }
            }
            catch { }
        }
        public static void OnSelectedItemChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var newVal = newValue as ListPickerItem;
            try
            {
                var view = bindable as ListPicker;
                if (newVal != null && view != null && view.ItemsSource != null)
                {
                    var items = view.ItemsSource.FirstOrDefault(o => o.Equals(newVal));

                    if (items != null)
                        view.SelectedIndex = view.ItemsSource.IndexOf(items);
                }
            }
            catch { }
        }
        public static void OnSelectedValueChanged(BindableObject bindable, object oldValue, object newValue)
        {
            try
            {
                var view = bindable as ListPicker;
                if (newValue != null && view != null && view.ItemsSource != null)
                {
                    var items = view.ItemsSource.FirstOrDefault(o => o.Value.Equals(newValue));

                    if (items != null)
                        view.SelectedIndex = view.ItemsSource.IndexOf(items);
                }
            }
            catch { }
        }
        #endregion
    }
}
