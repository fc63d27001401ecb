using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Mobile.Core.Resources;
using Xamarin.Forms;

namespace Mobile.Core.ViewModels
{
    /// <summary>
    /// Base of the view models: change notices, the busy and data error flags, and the page that
    /// shows the model.
    /// </summary>
    public abstract class ViewModel : IViewModel, INotifyPropertyChanged
    {
        private bool _isBusy;
        private bool _isDataError;

        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler<DisplayAlertArgs> OnDisplayAlert;

        public virtual Page Page { get; set; }

        public bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                if (_isBusy == value) return;
                _isBusy = value;
                OnPropertyChanged();
            }
        }

        public bool IsDataError
        {
            get { return _isDataError; }
            set
            {
                if (_isDataError == value) return;
                _isDataError = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Marks the data as failed, logs the exception and asks for an alert through
        /// OnDisplayAlert.
        /// </summary>
        public Task SetDataError(Exception e)
        {
            IsDataError = true;
            App.Logger.Error(e);
            OnDisplayAlert?.Invoke(this, new DisplayAlertArgs
            {
                Title = Labels.Error,
                Message = string.Format(Labels.Alert_GenericErrorBodyWithExceptionFormat, e.Message),
                Cancel = Labels.OK
            });
            return Task.FromResult(0);
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
