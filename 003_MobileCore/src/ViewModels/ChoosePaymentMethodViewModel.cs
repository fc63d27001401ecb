/*
 * GetPaymentMethodsAsync loads the saved methods of the session's customer into PaymentMethods.
 * IsBusy is raised for the duration of the call, and failures are passed to SetDataError. The
 * choose command writes the tapped method into the shared ShoppingContext and saves it before
 * leaving the page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Mobile.Core.Models;
using Xamarin.Forms;

namespace Mobile.Core.ViewModels
{
    /// <summary>
    /// The member's saved payment methods; the chosen one becomes the session's, and the page
    /// closes.
    /// </summary>
    public class ChoosePaymentMethodViewModel : ShoppingViewModel<OrderSession>
    {
        private List<IPaymentMethod> _paymentMethods = new List<IPaymentMethod>();
        private ICommand _choosePaymentMethodCommand;

        public List<IPaymentMethod> PaymentMethods
        {
            get { return _paymentMethods; }
            set
            {
                // For lists, Equals compares references, so a newly loaded list always raises a
                // notice, even if its contents are the same.
                if (Equals(_paymentMethods, value)) return;
                _paymentMethods = value;
                OnPropertyChanged();
            }
        }

        public ICommand ChoosePaymentMethodCommand
        {
            get
            {
                return _choosePaymentMethodCommand ?? (_choosePaymentMethodCommand = new Command<IPaymentMethod>(async paymentMethod =>
                {
                    ShoppingContext.PaymentMethod = paymentMethod;
                    // Saved before the pop, so the choice is stored by the time the page closes.
                    ShoppingContext.SaveChanges();
                    await App.Navigation.PopAsync();
                }));
            }
        }

        public async Task GetPaymentMethodsAsync()
        {
            IsBusy = true;
            try
            {
                // Takes the customer from the session rather than the identity.
                PaymentMethods = (await App.DataService.GetCustomerPaymentMethodsAsync(ShoppingContext.CustomerID)).ToList();
            }
            catch (Exception exception)
            {
                await SetDataError(exception);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Search and the cart are both disabled while choosing a payment method.
        /// </summary>
        public override bool AllowSearch()
        {
            return false;
        }

        public override bool AllowViewCart()
        {
            return false;
        }
    }
}
