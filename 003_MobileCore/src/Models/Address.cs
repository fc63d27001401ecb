using System;

namespace Mobile.Core.Models
{
    /// <summary>
    /// A postal address of a customer, a billing method or an order.
    /// </summary>
    public class Address
    {
        public AddressType Type { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Zip { get; set; }
        public string Country { get; set; }

        /// <summary>
        /// The fields that saving an address asks for: first line, zip and country.
        /// </summary>
        public bool IsComplete
        {
            get
            {
                return !string.IsNullOrEmpty(Address1)
                    && !string.IsNullOrEmpty(Zip)
                    && !string.IsNullOrEmpty(Country);
            }
        }

        public string AddressDisplay
        {
            get { return Address1 + (!String.IsNullOrEmpty(Address2) ? " " + Address2 : ""); }
        }

        public string CityStateZip
        {
            get
            {
                if (string.IsNullOrEmpty(City) && String.IsNullOrEmpty(State) && String.IsNullOrEmpty(Zip))
                {
                    return String.Empty;
                }
                if (string.IsNullOrEmpty(City))
                {
                    return String.Format("{0} {1}", State, Zip);
                }
                return String.Format("{0}, {1} {2}", City, State, Zip);
            }
        }
    }
}
