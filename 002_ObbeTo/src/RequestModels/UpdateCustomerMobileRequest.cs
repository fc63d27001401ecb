/*
 * Carries editable profile fields and three address blocks, Main, Mail and Other, each with the
 * same six flat fields. This is the same layout CustomerReply uses, so values read there map
 * across field by field.
 */
namespace ObbeTo.RequestModels
{
    /// <summary>
    /// Profile and address changes for the customer the bearer token names. Null fields are left
    /// as they are.
    /// </summary>
    public class UpdateCustomerMobileRequest
    {
        /// <summary>
        /// Only these five profile fields can change here; other CustomerReply fields, such as
        /// MiddleName, BirthDate or WebAlias, have no counterpart.
        /// </summary>
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public string Company { get; set; }

        /// <summary>
        /// Each block is six strings, so to change only one part, such as a zip, a caller can set
        /// that field alone and leave the rest null.
        /// </summary>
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
    }
}
