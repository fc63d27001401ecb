using Mobile.Core.Models;

namespace Mobile.Core.ViewModels
{
    /// <summary>
    /// Choosing the autoship's ship-to: the chosen address is set on the autoship's own shopping
    /// session and saved with it, apart from the order's.
    /// </summary>
    public class ChooseAutoOrderShippingAddressViewModel : ChooseShippingAddressViewModel<AutoOrderSession>
    {
    }
}
