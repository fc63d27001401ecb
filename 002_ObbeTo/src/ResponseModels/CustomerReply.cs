/*
 * Holds a customer's full record: name and contact details, login and site alias, tax and payout
 * settings, ordering defaults, three flat addresses, tree links and rank, plus fifteen free-text
 * and five date slots. Only BirthDate, EnrollerID, SponsorID and Date1 to Date5 are nullable. Any
 * value-type field missing from the JSON keeps its default: 0, false or DateTime.MinValue.
 */
using ObbeTo.RequestModels;
using System;

namespace ObbeTo.ResponseModels
{
    /// <summary>
    /// A customer's profile. The three addresses are sent flat, as in UpdateCustomerMobileRequest.
    /// EnrollerID and SponsorID are null when the customer has none.
    /// </summary>
    public class CustomerReply
    {
        public int CustomerID { get; set; }
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public string LastName { get; set; }
        public string NameSuffix { get; set; }
        public string Company { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public string Phone2 { get; set; }
        public string MobilePhone { get; set; }
        public string Fax { get; set; }
        /// <summary>
        /// Null when the JSON gives no birth date.
        /// </summary>
        public DateTime? BirthDate { get; set; }
        public string LoginName { get; set; }
        /// <summary>
        /// The same alias that SetCustomerSiteMobileRequest.WebAlias sets.
        /// </summary>
        public string WebAlias { get; set; }
        /// <summary>
        /// An enum, paired with PayableToName for the payee name.
        /// </summary>
        public PayableType PayableType { get; set; }
        public string PayableToName { get; set; }
        public string TaxID { get; set; }
        public string SalesTaxID { get; set; }
        public bool IsSalesTaxExempt { get; set; }
        /// <summary>
        /// These defaults match the warehouseId, languageId and currencyCode that
        /// IItemsService.GetItem takes.
        /// </summary>
        public int DefaultWarehouseID { get; set; }
        public int LanguageID { get; set; }
        public string CurrencyCode { get; set; }
        /// <summary>
        /// Not nullable, unlike BirthDate, so a missing value reads as DateTime.MinValue.
        /// </summary>
        public DateTime CreatedDate { get; set; }
        public bool IsOptedIn { get; set; }

        public string MainAddress1 { get; set; }
        public string MainAddress2 { get; set; }
        public string MainCity { get; set; }
        public string MainState { get; set; }
        public string MainZip { get; set; }
        public string MainCountry { get; set; }
        public string MailAddress1 { get; set; }
        public string MailAddress2 { get; set; }
        public string MailCity { get; set; }
        public string MailState { get; set; }
        public string MailZip { get; set; }
        public string MailCountry { get; set; }
        public string OtherAddress1 { get; set; }
        public string OtherAddress2 { get; set; }
        public string OtherCity { get; set; }
        public string OtherState { get; set; }
        public string OtherZip { get; set; }
        public string OtherCountry { get; set; }

        /// <summary>
        /// These are plain ints, not enums like PayableType.
        /// </summary>
        public int CustomerTypeID { get; set; }
        public int CustomerStatusID { get; set; }
        public int? EnrollerID { get; set; }
        public int? SponsorID { get; set; }
        /// <summary>
        /// A RankID can be looked up with IRanksService.GetRank.
        /// </summary>
        public int RankID { get; set; }

        /// <summary>
        /// These are generic slots with no meaning defined here, so read them by position.
        /// </summary>
        public string Field1 { get; set; }
        public string Field2 { get; set; }
        public string Field3 { get; set; }
        public string Field4 { get; set; }
        public string Field5 { get; set; }
        public string Field6 { get; set; }
        public string Field7 { get; set; }
        public string Field8 { get; set; }
        public string Field9 { get; set; }
        public string Field10 { get; set; }
        public string Field11 { get; set; }
        public string Field12 { get; set; }
        public string Field13 { get; set; }
        public string Field14 { get; set; }
        public string Field15 { get; set; }
        /// <summary>
        /// Nullable date slots, read by position like Field1 to Field15.
        /// </summary>
        public DateTime? Date1 { get; set; }
        public DateTime? Date2 { get; set; }
        public DateTime? Date3 { get; set; }
        public DateTime? Date4 { get; set; }
        public DateTime? Date5 { get; set; }
    }
}
