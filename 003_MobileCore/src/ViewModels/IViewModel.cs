/*
 * Links a view model to its Page and exposes an OnDisplayAlert event.
 */
using System;
using Xamarin.Forms;

namespace Mobile.Core.ViewModels
{
    public interface IViewModel
    {
        Page Page { get; set; }
        event EventHandler<DisplayAlertArgs> OnDisplayAlert;
    }
}
