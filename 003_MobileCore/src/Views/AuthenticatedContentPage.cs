using System;
using System.Threading.Tasks;
using Mobile.Core.Resources;
using Mobile.Core.ViewModels;
using Xamarin.Forms;

namespace Mobile.Core.Views
{
    /// <summary>
    /// Base of the pages of a signed-in member. While a member is signed in, the first appearance
    /// runs OnInitializing and every appearance runs OnAuthenticatedAppearing.
    /// </summary>
    public class AuthenticatedContentPage : ContentPage
    {
        private bool _initialized;

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (App.Identity == null) return;

            if (!_initialized)
            {
                _initialized = true;
                OnInitializing();
            }

            OnAuthenticatedAppearing();
        }

        protected virtual void OnInitializing()
        {
        }

        protected virtual Task OnInitializingSuccessAsync()
        {
            return Task.FromResult(0);
        }

        protected virtual void OnInitializingError<TException>(TException exception)
            where TException : Exception
        {
            var error = exception.GetBaseException();
            this.LogWithAlert(error, string.Format(Labels.Alert_GenericErrorBodyWithExceptionFormat, error.Message));
        }

        protected virtual void OnAuthenticatedAppearing()
        {
        }
    }

    /// <summary>
    /// A page with its own view model, created with the page and bound to it.
    /// </summary>
    public class AuthenticatedContentPage<T> : AuthenticatedContentPage
        where T : ViewModel, new()
    {
        private T _viewModel;

        public AuthenticatedContentPage()
        {
            ViewModel = new T();
        }

        public T ViewModel
        {
            get { return _viewModel; }
            set
            {
                _viewModel = value;
                _viewModel.Page = this;
                BindingContext = _viewModel;
            }
        }
    }
}
