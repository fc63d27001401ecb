/*
 * Extension methods for building Xamarin.Forms views in chained calls. The Bind overloads attach a
 * binding made by Bindings.Create from a path plus an optional format, converter, conversion
 * function or parameter. With and Set run an action on the view.
 */
using System;
using System.Collections.Generic;
using Mobile.Core.Controls;
using Xamarin.Forms;

namespace Mobile.Core
{
    /// <summary>
    /// Fluent helpers for building views in code; each returns the view it was called on.
    /// </summary>
    public static class ViewExtensions
    {
        public static T Bind<T>(this T view, BindableProperty property, string path)
            where T : BindableObject
        {
            view.SetBinding(property, Bindings.Create(path));
            return view;
        }

        public static T Bind<T>(this T view, BindableProperty property, string path, string format)
            where T : BindableObject
        {
            view.SetBinding(property, Bindings.Create(path, format));
            return view;
        }

        public static T Bind<T>(this T view, BindableProperty property, string path, IValueConverter converter)
            where T : BindableObject
        {
            view.SetBinding(property, Bindings.Create(path, converter));
            return view;
        }

        public static T Bind<T, TResult>(this T view, BindableProperty property, string path, Func<object, TResult> convert)
            where T : BindableObject
        {
            view.SetBinding(property, Bindings.Create(path, convert));
            return view;
        }

        public static T Bind<T, TResult>(this T view, BindableProperty property, string path, object parameter, Func<object, object, TResult> convert)
            where T : BindableObject
        {
            view.SetBinding(property, Bindings.Create(path, parameter, convert));
            return view;
        }

        /// <summary>
        /// With and Set have the same body, so either name gives the same result.
        /// </summary>
        public static T With<T>(this T view, Action<T> action)
        {
            action(view);
            return view;
        }

        public static T Set<T>(this T view, Action<T> action)
        {
            action(view);
            return view;
        }

        /// <summary>
        /// Lets Add take a lambda that builds the child. The factory is called at once, and its
        /// result is added in place.
        /// </summary>
        public static void Add(this IList<View> children, Func<View> factory)
        {
            children.Add(factory());
        }
    }
}
