/*
 * Converts between the Address model and AddressViewModel, returning a new empty object rather
 * than null when given null.
 */
using Mobile.Core.Models;

namespace Mobile.Core.ViewModels
{
    public static class ViewModelExtensions
    {
        /// <summary>
        /// Copies the six address fields but not Type, so the returned model keeps the default Type
        /// of a new Address.
        /// </summary>
        public static Address ToModel(this AddressViewModel address)
        {
            var model = new Address();

            if (address == null)
            {
                return model;
            }

            model.Address1 = address.Address1;
            model.Address2 = address.Address2;
            model.City = address.City;
            model.State = address.State;
            model.Zip = address.Zip;
            model.Country = address.Country;
            return model;
        }

        public static AddressViewModel ToViewModel(this Address address)
        {
            var viewModel = new AddressViewModel();

            if (address == null)
            {
                return viewModel;
            }

            viewModel.Address1 = address.Address1;
            viewModel.Address2 = address.Address2;
            viewModel.City = address.City;
            viewModel.State = address.State;
            viewModel.Zip = address.Zip;
            // Country is assigned after State; a different country starts a region load that may
            // then replace State.
            viewModel.Country = address.Country;
            viewModel.Type = address.Type;
            return viewModel;
        }
    }
}
