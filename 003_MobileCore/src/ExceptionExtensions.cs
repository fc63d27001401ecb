using System;
using Mobile.Core.Resources;
using Xamarin.Forms;

namespace Mobile.Core
{
    public static class ExceptionExtensions
    {
        /// <summary>
        /// Logs the exception and tells the user in an alert on the page.
        /// </summary>
        public static void LogWithAlert(this Page page, Exception exception, string message)
        {
            App.Logger.Error(exception);
            page.DisplayAlert(Labels.Error, message, Labels.OK);
        }
    }
}
