using System.Collections.Generic;
using Mobile.Core.Repositories;
using Mobile.Core.Services;
using Mobile.Core.Services.PushNotification;
using Xamarin.Forms;

namespace Mobile.Core.ViewModels.PushNotification
{
    /// <summary>
    /// The corporate messages kept on the phone, newest as the store gives them.
    /// </summary>
    public class PushNotificationViewModel : ViewModel
    {
        private List<PushNotificationMessage> _messages;

        public List<PushNotificationMessage> Messages
        {
            get { return _messages; }
            set
            {
                _messages = value;
                OnPropertyChanged();
            }
        }

        public void LoadMessages()
        {
            IsBusy = true;
            try
            {
                using (var repository = new PushNotificationRepository(DependencyService.Get<ISqliteService>()))
                {
                    Messages = repository.GetAll();
                }
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Removes a stored message; the list shown reloads on the "Refresh" message.
        /// </summary>
        public void DeleteMessage(int id)
        {
            using (var repository = new PushNotificationRepository(DependencyService.Get<ISqliteService>()))
            {
                repository.Delete(id);
            }
            MessagingCenter.Send(this, "Refresh");
        }
    }
}
