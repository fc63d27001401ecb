using System;
using System.Threading.Tasks;

namespace Mobile.Core.Controls.Toast
{
    /// <summary>
    /// A toast display service
    /// </summary>
    public interface IToastNotificator
    {
        /// <summary>
        /// Notify the user by displaying a toast
        /// </summary>
        /// <param name="type">The notification type</param>
        /// <param name="title">The notification title</param>
        /// <param name="description">The notification description</param>
        /// <param name="duration">The time ont the screen</param>
        /// <param name="context">Custom object that tracks context</param>
        /// <returns>Awaitable Task for result of deferred touching of toast message</returns>
        Task<bool> Notify(ToastNotificationType type, string title, string description, TimeSpan duration, object context = null);

        /// <summary>
        /// Hides all of the toasts currently shown
        /// </summary>
        void HideAll();
    }
}
