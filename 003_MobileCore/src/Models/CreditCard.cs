/*
 * Models a credit card used as a payment method: its details, its billing address and the
 * autoships that charge it. Derived properties report completeness, expiry and the payment-method
 * kind its Type maps to. Both constructors give the card a non-null empty address and an empty
 * autoship list, so the checks below can read them without testing for null. ToString masks the
 * number down to its last four digits.
 */
using System;

namespace Mobile.Core.Models
{
    public class CreditCard : ICreditCard
    {
        /// <summary>
        /// Starts as a card not yet saved (New); the chained constructor below runs this first and
        /// then overrides Type.
        /// </summary>
        public CreditCard()
        {
            this.Type = CreditCardType.New;
            this.BillingAddress = new Address();
            // An empty array rather than null, so IsUsedInAutoOrders can read Length directly.
            this.AutoOrderIDs = new int[] { };
        }

        public CreditCard(CreditCardType type) : this()
        {
            this.Type = type;
        }

        public CreditCardType Type { get; set; }
        public string NameOnCard { get; set; }
        public string CardNumber { get; set; }
        public int ExpirationMonth { get; set; }
        public int ExpirationYear { get; set; }
        public string CVV { get; set; }
        public int[] AutoOrderIDs { get; set; }
        public Address BillingAddress { get; set; }

        /// <summary>
        /// The last moment of the expiration month; MinValue while month or year is unset.
        /// </summary>
        public DateTime ExpirationDate
        {
            get
            {
                if (ExpirationMonth < 1 || ExpirationMonth > 12 || ExpirationYear < 1) return DateTime.MinValue;
                // Moves to the first of the next month and steps back one tick, so any month
                // length works, leap years included. Example: month 12 gives the last tick of
                // December 31 of that year.
                return new DateTime(ExpirationYear, ExpirationMonth, 1).AddMonths(1).AddTicks(-1);
            }
        }

        public bool IsExpired
        {
            // Compared with local time; an unset expiration is MinValue and so counts as expired.
            get { return ExpirationDate < DateTime.Now; }
        }

        public AutoOrderPaymentType AutoOrderPaymentType
        {
            get
            {
                // New cards fall to the primary slot along with Primary ones.
                return this.Type == CreditCardType.Secondary
                    ? AutoOrderPaymentType.SecondaryCreditCard
                    : AutoOrderPaymentType.PrimaryCreditCard;
            }
        }

        public bool IsComplete
        {
            get
            {
                if (string.IsNullOrEmpty(this.NameOnCard)) return false;
                if (string.IsNullOrEmpty(this.CardNumber)) return false;
                // Only zero counts as missing here; out-of-range months are caught by
                // ExpirationDate instead.
                if (this.ExpirationMonth == 0 || this.ExpirationYear == 0) return false;
                // Needs a non-null BillingAddress, which the constructor supplies.
                if (this.BillingAddress.IsComplete == false) return false;

                return true;
            }
        }

        public bool IsPartiallyComplete
        {
            get
            {
                // True as soon as any one of name, number or a complete billing address is
                // present; the expiration is not looked at.
                if (!string.IsNullOrEmpty(this.NameOnCard)) return true;
                if (!string.IsNullOrEmpty(this.CardNumber)) return true;
                if (this.BillingAddress.IsComplete) return true;

                return false;
            }
        }

        public bool IsValid
        {
            get { return this.IsComplete && !this.IsExpired; }
        }

        public bool IsTestPaymentMethod
        {
            get { return false; }
        }

        public PaymentMethodType PaymentMethodType
        {
            get
            {
                switch (this.Type)
                {
                    case CreditCardType.Primary: return PaymentMethodType.PrimaryCreditCard;
                    case CreditCardType.Secondary: return PaymentMethodType.SecondaryCreditCard;
                    default: return PaymentMethodType.NewCreditCard;
                }
            }
        }

        public bool IsUsedInAutoOrders
        {
            get { return this.AutoOrderIDs.Length > 0; }
        }

        public override string ToString()
        {
            // A null number or one shorter than four characters shows as 0000. Example: a number
            // ending 5678 becomes ************5678.
            var lastFourDigits = this.CardNumber != null && this.CardNumber.Length >= 4 ? this.CardNumber.Substring(this.CardNumber.Length - 4, 4) : "0000";
            return lastFourDigits.PadLeft(16, '*');
        }
    }
}
