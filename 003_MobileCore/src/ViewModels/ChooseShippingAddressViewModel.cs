/*
 * Lets the user pick a ship-to address for a shopping session, either one of the customer's saved
 * addresses or a newly entered one. The constructor seeds the selected type and the new-address
 * form from ShoppingContext.ShippingAddress, then wires up the ship-to command.
 * GetCustomerAddressesAsync fills Addresses from the data service. The command builds a
 * ShippingAddress that carries the session's contact details and passes it to
 * SetShippingAddressAsync, which stores it in the context and leaves the page only when the
 * address is complete.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Mobile.Core.Models;
using Mobile.Core.Resources;
using Xamarin.Forms;

namespace Mobile.Core.ViewModels
{
	public class ChooseShippingAddressViewModel : ChooseShippingAddressViewModel<OrderSession>
	{
	}

	/// <summary>
	/// Choosing the ship-to of a session of type TSession: the order's, or the autoship's.
	/// </summary>
	public class ChooseShippingAddressViewModel<TSession> : ShoppingViewModel<TSession>
		where TSession : OrderSession, new()
	{
		AddressType _selectedAddressType;
		List<Address> _addresses = new List<Address>();
		Address _newAddress;
        ICommand _shipToAddressCommand;

		public ChooseShippingAddressViewModel()
		{
			// The cast reads the Type declared on Address, an AddressType, rather than the
			// ShippingAddressType compared below.
			SelectedAddressType = ((Address)ShoppingContext.ShippingAddress).Type;
            Addresses = new List<Address>();
            NewAddress = new Address();

            RegisterEventHandlers();

			if(ShoppingContext.ShippingAddress.Type == ShippingAddressType.New)
			{
				// When the current ship-to was entered by hand, it is copied into the form so the
				// user edits it instead of starting from a blank Address.
				NewAddress = new ShippingAddress(ShoppingContext.ShippingAddress);
			}
		}

		public AddressType SelectedAddressType
		{
			get
			{
				return _selectedAddressType;
			}
			set
			{
				if(_selectedAddressType == value)
				{
					return;
				}

				_selectedAddressType = value;
				OnPropertyChanged();
			}
		}

		public List<Address> Addresses
		{
			get
			{
				return _addresses;
			}
			set
			{
				if(Object.Equals(_addresses, value))
				{
					return;
				}

				_addresses = value;
				OnPropertyChanged();
			}
		}

		public Address NewAddress
		{
			get
			{
				return _newAddress;
			}
			set
			{
				if(Object.Equals(_newAddress, value))
				{
					return;
				}

				_newAddress = value;
		        OnPropertyChanged();
		    }
		}

	    void RegisterEventHandlers()
	    {
	        ShipToAddressCommand = new Command<AddressType>(async addressType =>
	        {
	            // A new ShippingAddress with the session's contact: the session's own is replaced
	            // only once SetShippingAddressAsync finds this one complete.
	            var session = ShoppingContext.ShippingAddress;
	            var address = new ShippingAddress { FirstName = session.FirstName, LastName = session.LastName, Company = session.Company, Email = session.Email, Phone = session.Phone };
	            switch (addressType)
	            {
	                case AddressType.New:
	                    address.SetAddress(NewAddress);
	                    break;
	                case AddressType.Main:
	                case AddressType.Mail:
	                case AddressType.Other:
	                    // First throws if Addresses holds no address of this type, for example
	                    // before GetCustomerAddressesAsync has filled the list.
	                    address.SetAddress(Addresses.First(a => a.Type == addressType));
	                    break;
	            }

	            await SetShippingAddressAsync(address);
	        });
	    }

	    public ICommand ShipToAddressCommand
	    {
	        get
	        {
	            return _shipToAddressCommand;
	        }
	        set
	        {
	            if (Object.Equals(_shipToAddressCommand, value))
	            {
	                return;
	            }

	            _shipToAddressCommand = value;
	            OnPropertyChanged();
	        }
	    }

	    public async Task GetCustomerAddressesAsync()
		{
			IsBusy = true;
			try
			{
				// ContinueWith runs whether the fetch succeeds or fails, so a faulted task is
				// rethrown wrapped and reaches the catch below; on success Addresses becomes the
				// customer's complete addresses.
				await App.DataService.GetCustomerAsync(ShoppingContext.CustomerID, includeEnroller: false, includeSponsor: false)
					.ContinueWith(t =>
					{
						if(t.IsFaulted)
						{
							throw new AggregateException(t.Exception);
						}

						Addresses = t.Result.CompleteAddresses;
					});
			}
			catch(Exception exception)
			{
				await SetDataError(exception);
			}
			finally
			{
				// Runs on both success and failure, so the busy indicator never stays on.
				IsBusy = false;
			}
		}

	    public async Task SetShippingAddressAsync(ShippingAddress address)
	    {
	        try
	        {
	            var errorMessages = new List<string>();
                // Messages are collected into a list so that every problem is shown in one alert,
                // joined with newlines.
                if (!address.IsComplete)
	            {
	                errorMessages.Add("Please provide a complete address before proceeding.");
	            }

                if (errorMessages.Any())
	            {
	                // The alert is marshalled to the UI thread, because this method may resume on
	                // another thread.
	                Device.BeginInvokeOnMainThread(() =>
	                {
	                    Page.DisplayAlert("Incomplete Address", String.Join("\n", errorMessages), Labels.OK);
	                });

	                return;
	            }

                // The context is replaced and saved before the pop, so the previous page already
                // sees the new address when it reappears.
                ShoppingContext.ShippingAddress = address;
                ShoppingContext.SaveChanges();

	            await App.Navigation.PopAsync();
            }
	        catch (Exception exception)
	        {
	            // A failure in saving or in navigation is logged and shown under the save-address
	            // error label.
	            Page.LogWithAlert(exception, Labels.Error_SaveAddress);
	        }

	    }

	    public override bool AllowSearch()
		{
			// Search and the cart view are both turned off while an address is being chosen.
			return false;
		}

		public override bool AllowViewCart()
		{
			return false;
		}
	}
}
