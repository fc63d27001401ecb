namespace Mobile.Core.Models
{
    /// <summary>
    /// Where an order ships, with the name and contact of the person it goes to.
    /// </summary>
    public class ShippingAddress : Address
    {
        public ShippingAddress()
        {
        }

        public ShippingAddress(Address address)
        {
            SetAddress(address);
        }

        /// <summary>
        /// NotSpecified until an address is chosen for the order.
        /// </summary>
        public new ShippingAddressType Type { get; set; }

        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Company { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }

        public string FullName
        {
            get { return string.Join(" ", new[] { FirstName, LastName }).Trim(); }
        }

        /// <summary>
        /// Copies the address lines; a new address stays New, one of the customer's own becomes
        /// Customer.
        /// </summary>
        public void SetAddress(Address address)
        {
            Address1 = address.Address1;
            Address2 = address.Address2;
            City = address.City;
            State = address.State;
            Zip = address.Zip;
            Country = address.Country;
            base.Type = address.Type;
            Type = address.Type == AddressType.New ? ShippingAddressType.New : ShippingAddressType.Customer;
        }
    }
}
