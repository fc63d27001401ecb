/*
 * Shows the member's saved payment methods as a tappable list. The page opens with a loading
 * layout. The first appearance while signed in loads the methods through the view model, and the
 * content is swapped for the list only when that load left no data error. Each row's tap runs the
 * model's ChoosePaymentMethodCommand with that row's payment method.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Mobile.Core.Controls;
using Mobile.Core.Gestures;
using Mobile.Core.Models;
using Mobile.Core.Resources;
using Mobile.Core.ViewModels;
using Xamarin.Forms;

namespace Mobile.Core.Views
{
    /// <summary>
    /// Lists the member's saved payment methods, the session's own marked; a tap chooses one.
    /// </summary>
    public class ChoosePaymentMethodView : AuthenticatedContentPage<ChoosePaymentMethodViewModel>
    {
        public ChoosePaymentMethodView()
        {
            Title = Labels.PaymentMethod;
            BackgroundColor = Color.White;
            Content = new LoadingLayout();
        }

        protected override async void OnInitializing()
        {
            base.OnInitializing();

            try
            {
                await ViewModel.GetPaymentMethodsAsync();

                // The model has already flagged and reported the load failure, so the loading
                // layout stays in place.
                if (ViewModel.IsDataError)
                {
                    return;
                }

                await OnInitializingSuccessAsync();
            }
            catch (Exception exception)
            {
                OnInitializingError(exception);
            }
        }

        protected override Task OnInitializingSuccessAsync()
        {
            var layout = new StackLayout { Spacing = 0 };
            var current = ViewModel.ShoppingContext.PaymentMethod;

            for (var i = 0; i < ViewModel.PaymentMethods.Count; i++)
            {
                var paymentMethod = ViewModel.PaymentMethods[i];
                // A separator goes between rows, never before the first; three methods give two
                // separators.
                if (i > 0)
                {
                    layout.Children.Add(App.Controls.ListItemSeparator());
                }

                // A row is marked when its type equals the session method's type; when the session
                // has no payment method, no row is marked.
                var chosen = current != null && current.PaymentMethodType == paymentMethod.PaymentMethodType;
                layout.Children.Add(new ListItemLayout
                {
                    PrimaryIcon = new Image { Source = chosen ? "icon_radiobutton_on.png" : "icon_radiobutton_off.png" },
                    PrimaryIconSize = IconSize.Half,
                    PrimaryContent = new List<View>
                    {
                        App.Controls.PrimaryContentLabel(paymentMethod.ToString())
                    },
                    PrimaryGestures = new List<IGestureRecognizer>
                    {
                        GestureRecognizerFactory.TapCommand(nameof(ViewModel.ChoosePaymentMethodCommand), paymentMethod)
                    }
                });
            }

            Content = new ScrollView { Content = layout };
            return Task.FromResult(0);
        }
    }
}
