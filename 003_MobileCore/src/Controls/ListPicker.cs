/*
 * Two Picker subclasses show a list of items, each with a display text and a value, and keep the
 * picker's index, the selected item and the selected value in step. Setting ItemsSource refills
 * the picker's text rows from each item's Description and reselects the row whose Value equals
 * SelectedValue. Setting SelectedIndex, SelectedItem or SelectedValue finds the matching row and
 * updates the others through the property callbacks, which call into each other until the values
 * agree. Most of the callback work runs inside empty catch blocks, so errors there are ignored
 * rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using System.Collections;
using System.Linq.Expressions;

namespace Mobile.Core.Controls
{
    /// <summary>
    /// Non-generic variant: ItemsSource is any sequence of ListPickerItem, and an index that falls
    /// outside the rows is pulled back to the first row.
    /// </summary>
    public class ListPicker : Picker
    {
        public ListPicker() : base()
        {
            // Hooked in the constructor so that every index change, whether from the user or from
            // the callbacks below, copies that row into SelectedItem and SelectedValue.
            SelectedIndexChanged += OnSelectedIndexChanged;
        }

        public IEnumerable<ListPickerItem> ItemsSource
        {
            get { return (IEnumerable<ListPickerItem>)GetValue(ItemsSourceProperty); }
            set
            {
                // Bindings call SetValue directly, so this equality check and the extra
                // OnPropertyChanged apply only when code assigns through this property; the same
                // holds for the setters below.
                if (object.Equals(this.ItemsSource, value)) return;
                SetValue(ItemsSourceProperty, value);
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// OneWay, so the list only flows in from the source; OnItemsSourceChanged rebuilds the
        /// rows whenever a different list is set.
        /// </summary>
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
        /// <summary>
        /// TwoWay, so the user's choice is written back to the bound source.
        /// </summary>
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
        /// <summary>
        /// Holds the Value of the selected item; setting it from outside moves the selection to the
        /// first item with an equal Value.
        /// </summary>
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
        /// <summary>
        /// The default colour comes from App.Colors.Text.
        /// </summary>
        public static BindableProperty TextColorProperty = BindableProperty.Create<ListPicker, Color>(o => o.TextColor, App.Colors.Text);


        #region Private Control Handlers
        private void OnSelectedIndexChanged(object sender, EventArgs eventArgs)
        {
            try
            {
                // An index of -1 (nothing chosen) or past the last row is forced to row 0; when
                // that actually changes the index, this handler runs again with the corrected
                // value.
                if (this.SelectedIndex < 0 || this.SelectedIndex > this.Items.Count - 1)
                    this.SelectedIndex = 0;

                // ElementAtOrDefault gives null past the end instead of throwing; a null
                // ItemsSource makes it throw, and the empty catch then leaves the selection as it
                // was.
                if (this.ItemsSource.ElementAtOrDefault(this.SelectedIndex) != null)
                {
                    this.SelectedItem = this.ItemsSource.ElementAt(this.SelectedIndex);
                    // Order matters: SelectedValue is read from the item stored on the line above.
                    this.SelectedValue = this.SelectedItem.Value;
                }
            }
            catch { }
        }

        /// <summary>
        /// Rebuilds the rows and reselects by value. Example: values A, B, C with SelectedValue B
        /// gives index 1; with SelectedValue Z nothing matches, index 0 is chosen, and once the
        /// index handler runs SelectedValue becomes A.
        /// </summary>
        public static void OnItemsSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var itemsSource = newValue as IEnumerable<ListPickerItem>;
            try
            {
                var view = bindable as ListPicker;
                if (view != null)
                {
                    view.Items.Clear();

                    // A null list leaves the rows empty and the index untouched.
                    if (itemsSource != null)
                    {
                        foreach (var item in itemsSource)
                        {
                            view.Items.Add(item.Description);
                        }

                        // Matching is on Value rather than on the item object, so a fresh list of
                        // new objects can still restore the earlier choice.
                        var currentItem = itemsSource.FirstOrDefault(o => object.Equals(o.Value, view.SelectedValue));

                        var selectedIndex = 0;
                        if (currentItem != null)
                            selectedIndex = itemsSource.IndexOf(currentItem);

                        view.SelectedIndex = selectedIndex;
                    }
                }
            }
            catch { }
        }
        /// <summary>
        /// Null is ignored, so clearing SelectedItem does not clear the picker; an item found by
        /// Equals moves the index, and the index handler then updates SelectedValue.
        /// </summary>
        public static void OnSelectedItemChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var newVal = newValue as ListPickerItem;
            try
            {
                var view = bindable as ListPicker;
                if (newVal != null && view != null && view.ItemsSource != null)
                {
                    var item = view.ItemsSource.FirstOrDefault(o => o.Equals(newVal));

                    if (item != null)
                        view.SelectedIndex = view.ItemsSource.IndexOf(item);
                }
            }
            catch { }
        }
        /// <summary>
        /// Same lookup as OnSelectedItemChanged but by Value; a null or unmatched value leaves the
        /// index where it was.
        /// </summary>
        public static void OnSelectedValueChanged(BindableObject bindable, object oldValue, object newValue)
        {
            try
            {
                var view = bindable as ListPicker;
                if (newValue != null && view != null && view.ItemsSource != null)
                {
                    var item = view.ItemsSource.FirstOrDefault(o => object.Equals(o.Value, newValue));

                    if (item != null)
                        view.SelectedIndex = view.ItemsSource.IndexOf(item);
                }
            }
            catch { }
        }
        #endregion
    }

    /// <summary>
    /// Generic variant over ListItem&lt;T&gt;: the list is indexed directly, SelectedValue is typed
    /// T, and an out-of-range index clears SelectedItem instead of snapping to row 0.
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
                // Only SelectedItem is cleared here; SelectedValue keeps its last value.
                if (SelectedIndex < 0 || SelectedIndex > Items.Count - 1)
                {
                    SelectedItem = null;
                }
                else
                {
                    SelectedItem = ItemsSource[SelectedIndex];
                    SelectedValue = ((ListItem<T>) SelectedItem).Value;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Declared as IEnumerable, but the getter casts to IList&lt;ListItem&lt;T&gt;&gt; and
        /// OnItemsSourceChanged fills rows only from a List&lt;ListItem&lt;T&gt;&gt;.
        /// </summary>
        public static BindableProperty ItemsSourceProperty = BindableProperty.Create("ItemsSource",
            typeof(IEnumerable),
            typeof(ListPicker<T>),
            propertyChanged: OnItemsSourceChanged);

        public static BindableProperty SelectedItemProperty = BindableProperty.Create("SelectedItem",
            typeof(object),
            typeof(ListPicker<T>),
            propertyChanged: OnSelectedItemChanged,
            defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// The default is default(T), for example 0 for int, so on load an item whose Value is 0 is
        /// selected.
        /// </summary>
        public static BindableProperty SelectedValueProperty = BindableProperty.Create("SelectedValue",
            typeof(T),
            typeof(ListPicker<T>),
            default(T),
            propertyChanged: OnSelectedValueChanged,
            defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// The default colour comes from App.Colors.Text.
        /// </summary>
        public new static BindableProperty TextColorProperty = BindableProperty.Create<ListPicker<T>, Color>(o => o.TextColor, App.Colors.Text);


        /// <summary>
        /// IndexOf compares items by reference, since ListItem&lt;T&gt; does not override Equals.
        /// </summary>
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
            // Only a concrete List<ListItem<T>> fills the rows; any other IList, or null, leaves
            // the picker cleared with no rows.
            var items = newValue as List<ListItem<T>>;

            try
            {
                var picker = bindable as ListPicker<T>;
                picker.Items.Clear();

                if (items != null)
                {

                    foreach (ListItem<T> item in items)
                    {
                        picker.Items.Add(item.Description);
                    }

                    // Unlike the non-generic picker, no index is set when nothing matches.
                    // Example: values 1, 2, 3 with SelectedValue 2 select index 1 and item 2.
                    ListItem<T> currentItem = items.FirstOrDefault(c => Equals(c.Value, picker.SelectedValue));
                    if (currentItem != null)
                    {
                        picker.SelectedIndex = picker.ItemsSource.IndexOf(currentItem);
                        // SelectedItem is set directly as well, so it points to the new list's
                        // object even when SelectedIndex did not change and the index handler did
                        // not run.
                        picker.SelectedItem = picker.ItemsSource[picker.SelectedIndex];
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Casts to ListItem&lt;T&gt;, and any other object throws and is ignored. An item not in
        /// ItemsSource gives index -1; if that changes the index, the index handler clears
        /// SelectedItem, while this method still copies the item's Value into SelectedValue.
        /// </summary>
        public static void OnSelectedItemChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            try
            {
                var picker = bindable as ListPicker<T>;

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

        /// <summary>
        /// For a value type T, val is never null, so even default(T) is looked up among the item
        /// values.
        /// </summary>
        public static void OnSelectedValueChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var val = (T)newValue;
            var oldVal = (T)oldValue;

            try
            {
                var picker = bindable as ListPicker<T>;

                if (val != null && picker != null && picker.ItemsSource != null)
                {
                    ListItem<T> item = picker.ItemsSource.FirstOrDefault(c => Equals(c.Value, val));
                    if (item != null)
                    {
                        picker.SelectedIndex = picker.ItemsSource.IndexOf(item);
                        // The item handler then sets the same index and value again, which changes
                        // nothing.
                        picker.SelectedItem = picker.ItemsSource[picker.SelectedIndex];
                    }
                }
            }
            catch
            {
            }
        }
    }

    /// <summary>
    /// Plain pair: Description is the row text and Value is what SelectedValue holds.
    /// </summary>
    public class ListItem<T>
    {
        public T Value { get; set; }
        public string Description { get; set; }
    }
}
