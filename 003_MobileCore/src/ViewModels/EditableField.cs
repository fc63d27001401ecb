/*
 * Holds one labelled value and the keyboard used to enter it, and each raises a change
 * notification when it changes. It also hands out a Binding to Value that goes through a
 * converter; the parameterless constructor picks DefaultEditorConverter.
 */
using System;
using Mobile.Core.Converters;
using Xamarin.Forms;

namespace Mobile.Core.ViewModels
{
    public class EditableField : ViewModel
    {
        private Keyboard _keyboard = Keyboard.Chat;
        public EditableField(IValueConverter converter)
        {
            _converter = converter;
        }
        public EditableField()
            : this(converter: new DefaultEditorConverter())
        {
        }
        private IValueConverter _converter;

        private object _value;
        private string _label;

        public object Value
        {
            get
            {
                return _value;
            }
            set
            {
                // Object != compares references, so assigning an equal boxed value, such as the
                // int 5 twice, still notifies because each box is a new object.
                if (_value != value)
                {
                    _value = value;
                    OnPropertyChanged("Value");
                }
            }
        }

        public Keyboard Keyboard
        {
            get
            {
                return _keyboard;
            }
            set
            {
                if (_keyboard != value)
                {
                    _keyboard = value;
                    OnPropertyChanged("Keyboard");
                }
            }
        }
        public string Label
        {
            get
            {
                return _label;
            }
            set
            {
                if (_label != value)
                {
                    _label = value;
                    OnPropertyChanged("Label");
                }
            }
        }

        public Binding Binding
        {
            get
            {
                // Each read returns a new Binding, and all of them share the one converter. The
                // path is relative, so the binding reads this field's Value only when the target's
                // BindingContext is this field.
                return new Binding()
                {
                    Path = "Value",
                    Converter = _converter
                };
            }
        }
    }
}
