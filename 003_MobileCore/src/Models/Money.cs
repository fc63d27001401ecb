/*
 * Models two kinds of stored payment method, a wallet and a bank account, plus an order session
 * that fills its shipping address and payment method from customer data. Wallet and BankAccount
 * map their own Type onto PaymentMethodType and AutoOrderPaymentType, and judge completeness from
 * which fields are filled; IsValid simply mirrors IsComplete. OrderSession.InitializeAsync loads
 * the customer, picks an address, builds a ShippingAddress carrying the customer's contact
 * details, chooses a payment method and then calls SaveChanges. GetMarket resolves a market from
 * the shipping address country and GetConfiguration reads order settings from that market, so both
 * depend on ShippingAddress.Country being set first.
 */
using Mobile.Core.Markets;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Mobile.Core.Models
{
    public class Wallet : IWallet
    {
        public Wallet()
        {
            this.Type = WalletType.New;
            // An empty array rather than null lets IsUsedInAutoOrders read Length without a null
            // check; assigning null to AutoOrderIDs later would make that property throw.
            this.AutoOrderIDs = new int[] { };
        }
        /// <summary>
        /// Chaining to the parameterless constructor initializes AutoOrderIDs before Type is
        /// replaced with the given value.
        /// </summary>
        public Wallet(WalletType type) : this()
        {
            this.Type = type;
        }



        #region IWallet
        public WalletType Type { get; set; }
        public int WalletTypeID { get; set; }
        public string WalletDescription { get; set; }

        public int[] AutoOrderIDs { get; set; }
        #endregion

        #region IAutoShipPaymentMethod
        public AutoOrderPaymentType AutoOrderPaymentType
        {
            get
            {
                switch (this.Type)
                {
                    case WalletType.Primary: return AutoOrderPaymentType.PrimaryWalletAccount;
                    case WalletType.Secondary: return AutoOrderPaymentType.SecondaryWalletAccount;
                }

                // Any Type other than Primary or Secondary, including New, falls back to the
                // primary wallet account.
                return AutoOrderPaymentType.PrimaryWalletAccount;
            }
        }
        #endregion

        #region IPaymentMethod

        public bool IsComplete
        {
            get
            {
                // Only a nonzero WalletTypeID counts here; a description on its own never makes
                // the wallet complete.
                return (this.WalletTypeID != 0);

            }
        }

        public bool IsPartiallyComplete
        {
            get
            {
                if (this.WalletTypeID != 0) return true;
                // A description made only of whitespace does not count as partial input.
                if (!string.IsNullOrWhiteSpace(this.WalletDescription)) return true;

                return false;

            }
        }

        public bool IsValid
        {
            get
            {
                if (this.IsComplete == false) return false;

                return true;
            }
        }

        public bool IsTestPaymentMethod
        {
            get
            {
                return false;
            }
        }

        public PaymentMethodType PaymentMethodType
        {
            get
            {
                switch (this.Type)
                {
                    case WalletType.Primary: return PaymentMethodType.PrimaryWallet;
                    case WalletType.Secondary: return PaymentMethodType.SecondaryWallet;
                    // New and any other value map to NewWallet.
                    default: return PaymentMethodType.NewWallet;
                }
            }
        }

        public bool IsUsedInAutoOrders
        {
            get
            {
                return this.AutoOrderIDs.Length > 0;
            }
        }
        #endregion

        public override string ToString()
        {
            // Returns null when no description has been set.
            return this.WalletDescription;
        }
    }

	public class BankAccount : IBankAccount
	{
		public BankAccount()
		{
            this.Type = BankAccountType.New;
			// BillingAddress is created here because IsComplete and IsPartiallyComplete
			// dereference it without a null check.
			this.BillingAddress = new Address();
            this.AutoOrderIDs = new int[] { };
        }
		public BankAccount(BankAccountType type) : this()
		{
			this.Type = type;
		}



		#region IBankAccount
		public BankAccountType Type { get; set; }
		public string NameOnAccount { get; set; }
		public string BankName { get; set; }
		public string AccountNumber { get; set; }
		public string RoutingNumber { get; set; }
		public Address BillingAddress { get; set; }

		public int[] AutoOrderIDs { get; set; }
		#endregion

		#region IAutoShipPaymentMethod
		public AutoOrderPaymentType AutoOrderPaymentType
		{
			get
			{
				// Every bank account maps to a checking account, whatever its Type.
				return AutoOrderPaymentType.CheckingAccount;
			}
		}
		#endregion

		#region IPaymentMethod

		public bool IsComplete
		{
			get
			{
				// Null and empty fail, but a whitespace-only value passes, unlike the wallet
				// description check.
				if (string.IsNullOrEmpty(this.NameOnAccount)) return false;
				if (string.IsNullOrEmpty(this.BankName)) return false;
				if (string.IsNullOrEmpty(this.AccountNumber)) return false;
				if (string.IsNullOrEmpty(this.RoutingNumber)) return false;
                if (this.BillingAddress.IsComplete == false) return false;

                return true;
			}
		}

		public bool IsPartiallyComplete
		{
			get
			{
				if (!string.IsNullOrEmpty(this.NameOnAccount)) return true;
                if (!string.IsNullOrEmpty(this.BankName)) return true;
                if (!string.IsNullOrEmpty(this.AccountNumber)) return true;
                if (!string.IsNullOrEmpty(this.RoutingNumber)) return true;
                // Partial completion counts the address only when it is fully complete, so a
                // half-filled address alone returns false.
                if (this.BillingAddress.IsComplete) return true;

                return false;
			}
		}

		public bool IsValid
		{
			get
			{
				if (this.IsComplete == false) return false;

				return true;
			}
		}

		public bool IsTestPaymentMethod
		{
			get
			{
				return false;
			}
		}

		public PaymentMethodType PaymentMethodType
		{
			get
			{
				switch (this.Type)
				{
					case BankAccountType.Primary: return PaymentMethodType.PrimaryBankAccount;
					// Any type other than Primary, including New, gives NewBankAccount.
					default: return PaymentMethodType.NewBankAccount;
				}
			}
		}

        public bool IsUsedInAutoOrders
        {
            get
            {
                return this.AutoOrderIDs.Length > 0;
            }
        }
        #endregion

		public override string ToString()
		{
            // For example "123456789" yields "6789", padded to "********6789" (12 characters); a
            // null or shorter number yields "0000" padded the same way.
            var lastFourDigits = this.AccountNumber != null && this.AccountNumber.Length >= 4 ? this.AccountNumber.Substring(this.AccountNumber.Length - 4, 4) : "0000";
            lastFourDigits = lastFourDigits.PadLeft(12, '*');

            var bankName = string.IsNullOrEmpty(this.BankName) == false ? this.BankName : Resources.Labels.BankAccount;

			// An incomplete account shows only the generic label, even when a bank name is known.
			if (this.IsComplete)
			{
				return string.Format(Resources.Labels.BankAccountSummaryFormat, bankName, lastFourDigits);
			}
			else
			{
				return Resources.Labels.BankAccount;
			}
		}
	}

    public class OrderSession : ShoppingCartSession
    {
        public OrderSession()
        {
            this.Type = ShoppingCartItemType.Order;
            // Creating the address here lets InitializeAsync and SetShippingAddress read its
            // properties without a null check.
            this.ShippingAddress = new ShippingAddress();
        }

        /// <summary>
        /// The sqlite-net Ignore attribute keeps these properties out of the stored table, so they
        /// live only in memory.
        /// </summary>
        [SQLite.Ignore]
        public ShippingAddress ShippingAddress { get; set; }

        [SQLite.Ignore]
        public IPaymentMethod PaymentMethod { get; set; }

        [SQLite.Ignore]
        public int ShipMethodID { get; set; }

        public override async System.Threading.Tasks.Task InitializeAsync()
        {
            // A session with no customer keeps its existing address and only sets the country to
            // "US".
            if (this.CustomerID == 0)
            {
                this.ShippingAddress.Country = "US";
            }
            else
            {
                var customer = await Mobile.App.DataService.GetCustomerAsync(this.CustomerID, false, false);
                // Prefers the first complete address, otherwise the first address with a country;
                // either may be absent, leading to the "US" default below.
                var address = customer.CompleteAddresses.FirstOrDefault() ?? customer.Addresses.FirstOrDefault(c => string.IsNullOrEmpty(c.Country) == false);
                if (address == null)
                {
                    address = new ShippingAddress();
                    address.Country = "US";
                }

                // A new ShippingAddress is built from the chosen one, with the customer's name,
                // email and phone set on top.
                this.ShippingAddress = new ShippingAddress(address)
                {
                    FirstName = customer.FirstName,
                    LastName = customer.LastName,
                    Email = customer.Email,
                    Phone = customer.Phone,
                };
            }

            // With no customer, PaymentMethod is left as it was.
            if (this.CustomerID != 0)
            {
                var methods = await Mobile.App.DataService.GetCustomerPaymentMethodsAsync(this.CustomerID);
                // A customer with no stored methods gets a new CreditCard; otherwise the first
                // returned method is used.
                this.PaymentMethod = methods.Length == 0
                    ? (IPaymentMethod)new CreditCard()
                    : methods[0];
            }

            // Saves after both steps, including for sessions without a customer.
            this.SaveChanges();
        }

        public virtual IOrderConfiguration GetConfiguration()
        {
            var market = this.GetMarket();
            if (market != null)
            {
                // Returns null when no market is found for the country.
                return market.Configurations.Orders;
            }
            return null;
        }

        public virtual IMarket GetMarket()
        {
            if (this.ShippingAddress != null)
            {
                return Mobile.Core.Markets.MarketManager.GetMarket(this.ShippingAddress.Country);
            }
            return null;
        }

        public virtual void SetShippingAddress(ShippingAddress shippingAddress)
        {
            // Only a change from a NotSpecified address to a specified one copies the customer's
            // name and company onto the incoming address, overwriting any values it held.
            if (this.ShippingAddress.Type == ShippingAddressType.NotSpecified &&
                shippingAddress.Type != ShippingAddressType.NotSpecified)
            {
                // Blocks until the asynchronous customer lookup finishes, since this method is
                // synchronous.
                var customer = Core.Helpers.AsyncHelper.RunSync(() => Mobile.App.DataService.GetCustomerAsync(this.CustomerID, false, false));
                shippingAddress.FirstName = customer.FirstName;
                shippingAddress.LastName = customer.LastName;
                shippingAddress.Company = customer.Company;
            }

            this.ShippingAddress = shippingAddress;
        }
    }
}
