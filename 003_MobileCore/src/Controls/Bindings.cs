/*
 * Builds Xamarin.Forms Binding objects from a property path plus an optional converter, string
 * format or converter parameter. Each call returns a new Binding and keeps no shared state; the
 * generic overloads wrap a delegate in ValueConverter<T> instead of taking an IValueConverter.
 */
using Mobile.Core.Converters;
using System;
using Xamarin.Forms;

namespace Mobile.Core.Controls
{
    public class Bindings
    {
        public static Binding Create(string path)
        {
            return new Binding
            {
                Path = path
            };
        }

        public static Binding Create(string path, IValueConverter converter)
        {
            return new Binding
            {
                Path = path,
                Converter = converter
            };
        }

        /// <summary>
        /// The format is applied to the bound value, so "{0:N2}" shows 3.14159 as "3.14".
        /// </summary>
        public static Binding Create(string path, string format)
        {
            return new Binding
            {
                Path = path,
                StringFormat = format
            };
        }

        /// <summary>
        /// The parameter goes to the converter as ConverterParameter on each conversion.
        /// </summary>
        public static Binding Create(string path, object parameter, IValueConverter converter)
        {
            return new Binding
            {
                Path = path,
                Converter = converter,
                ConverterParameter = parameter
            };
        }

        /// <summary>
        /// Lets callers pass a lambda rather than write an IValueConverter class.
        /// </summary>
        public static Binding Create<T>(string path, Func<object, T> converter)
        {
            return new Binding
            {
                Path = path,
                Converter = new ValueConverter<T>(converter)
            };
        }

        /// <summary>
        /// Passes both the parameter and the two-argument delegate to the binding through
        /// ValueConverter&lt;T&gt;.
        /// </summary>
        public static Binding Create<T>(string path, object parameter, Func<object, object, T> converter)
        {
            return new Binding
            {
                Path = path,
                ConverterParameter = parameter,
                Converter = new ValueConverter<T>(converter)
            };
        }
    }
}
