using System;
using Xamarin.Forms;

namespace Mobile.Core.Controls
{
    /// <summary>
    /// Only IsDefault and WrappedTemplate can be set through this interface; Type is read-only.
    /// </summary>
    public interface IDataTemplateWrapper
    {
        /// <summary>
        /// If true, this is Xamarin DataTemplate
        /// </summary>
        bool IsDefault { get; set; }

        /// <summary>
        /// Wrapping default Xamarin DataTemplate
        /// </summary>
        DataTemplate WrappedTemplate { get; set; }

        /// <summary>
        /// Gets type T of template
        /// </summary>
        System.Type Type { get; }
    }
}
