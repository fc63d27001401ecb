/*
 * Event data for an alert: its title, message and cancel-button text.
 */
using System;

namespace Mobile.Core.ViewModels
{
    public class DisplayAlertArgs : EventArgs
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public string Cancel { get; set; }
    }
}
