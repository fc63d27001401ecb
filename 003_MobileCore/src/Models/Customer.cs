/*
 * Holds a customer record as a bindable object. Each property setter compares the new value with
 * the stored one and acts only on a real change: it stores the value, then calls the base
 * ViewModel's OnPropertyChanged for that property and for any computed property that reads it. Six
 * setters (CustomerID, FirstName, LastName, Phone, Phone2 and MobilePhone) also pass through
 * TrackPropertyChanged, which records the latest value by property name in a dictionary that
 * GetChangedProperties hands out. FullName, Addresses, CompleteAddresses and AvatarUrl hold no
 * state of their own and are rebuilt from the backing fields on every read. That is why the
 * setters they depend on announce them as well.
 */
using TeltaLor.WebService;
using Mobile.Core.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace Mobile.Core.Models
{
    /// <summary>
    /// Every setter relies on the inherited OnPropertyChanged, and no other notification path
    /// exists here.
    /// </summary>
    public class Customer : ViewModel
    {
        /// <summary>
        /// Keys are property names produced with nameof, so they match the property names exactly.
        /// Values are the latest values set, with CustomerID stored boxed as an int. The
        /// constructor creates the dictionary and it is never replaced, and nothing in this class
        /// removes entries from it.
        /// </summary>
        readonly Dictionary<string, object> _changedProperties;
        public Customer()
        {
            // The constructor creates the dictionary before any setter can run, so
            // TrackPropertyChanged never sees a null field.
            _changedProperties = new Dictionary<string, object>();
        }

        /// <summary>
        /// Returns the changed properties.
        /// </summary>
        public Dictionary<string, object> GetChangedProperties()
        {
            // Returns the live dictionary, not a copy. Entries added later show up in a reference
            // obtained earlier. A caller that clears or edits it changes what this customer
            // reports as changed from then on.
            return _changedProperties;
        }

        /// <summary>
        /// Stores the value under the property name and overwrites any earlier entry, so each
        /// property appears at most once and carries its last value. For example, setting FirstName
        /// to "Ann" and then to "Bo" leaves one entry, "FirstName" with "Bo". Setting it back to
        /// the value first loaded still leaves the entry in place, because nothing compares against
        /// the starting value.
        /// </summary>
        void TrackPropertyChanged(string name, object propVal)
        {
            if (_changedProperties.ContainsKey(name))
            {
                _changedProperties[name] = propVal;
            }
            else
            {
                _changedProperties.Add(name, propVal);
            }

            // The entry is written before OnPropertyChanged is called, so code reacting to that
            // call already finds the new value in GetChangedProperties.
            OnPropertyChanged(name);
        }


        int _customerID;
        public int CustomerID {
            get { return _customerID; }
            set
            {
                // On a change the new ID is stored first, so AvatarUrl, announced next, is rebuilt
                // from the new ID when it is read.
                if (_customerID != value)
                {
                    _customerID = value;
                    // AvatarUrl is derived from CustomerID and has no setter of its own, so this
                    // is the only place it is announced.
                    OnPropertyChanged(nameof(AvatarUrl));
                    OnPropertyChanged(nameof(CustomerID));
                    // The tracked value is the backing field just written, which equals the
                    // incoming value.
                    TrackPropertyChanged(nameof(CustomerID), _customerID);
                }
            }
        }
        string _firstName;
        public string FirstName {
            get { return _firstName; }
            set
            {
                // For strings, != compares content ordinally, just like the string.Equals checks
                // in the untracked setters. So null to "" counts as a change, and so does "ann" to
                // "Ann".
                if (_firstName != value)
                {
                    _firstName = value;
                    // FullName reads FirstName, MiddleName, LastName and NameSuffix, and each of
                    // those four setters announces it.
                    OnPropertyChanged(nameof(FullName));
                    OnPropertyChanged(nameof(FirstName));
                    TrackPropertyChanged(nameof(FirstName), _firstName);
                }
            }
        }
        string _middleName;
        public string MiddleName {
            get { return _middleName; }
            set
            {
                // MiddleName changes update FullName but never enter the changed-properties
                // dictionary. The same holds for every setter that does not call
                // TrackPropertyChanged.
                if (string.Equals(_middleName, value, StringComparison.Ordinal))
                    return;

                _middleName = value;
                OnPropertyChanged(nameof(FullName));
                OnPropertyChanged(nameof(MiddleName));
            }
        }
        string _lastName;
        public string LastName {
            get { return _lastName; }
            set
            {
                // Follows the same order as FirstName: store the value, announce FullName,
                // announce LastName, then record the change.
                if (_lastName != value)
                {
                    _lastName = value;
                    OnPropertyChanged(nameof(FullName));
                    OnPropertyChanged(nameof(LastName));
                    TrackPropertyChanged(nameof(LastName), _lastName);
                }
            }
        }
        string _nameSuffix;
        public string NameSuffix {
            get { return _nameSuffix; }
            set
            {
                // NameSuffix reaches FullName only as the last part of the join, so null or empty
                // still leaves a trailing separator there.
                if (string.Equals(_nameSuffix, value, StringComparison.Ordinal))
                    return;

                _nameSuffix = value;
                OnPropertyChanged(nameof(FullName));
                OnPropertyChanged(nameof(NameSuffix));
            }
        }
        string _company;
        public string Company {
            get { return _company; }
            set
            {
                if (string.Equals(_company, value, StringComparison.Ordinal))
                    return;

                _company = value;
                OnPropertyChanged(nameof(Company));
            }
        }
        string _email;
        public string Email {
            get { return _email; }
            set
            {
                // Email, Company and Fax change only through this ordinal guard and announce only
                // themselves. None of them is recorded as changed.
                if (string.Equals(_email, value, StringComparison.Ordinal))
                    return;

                _email = value;
                OnPropertyChanged(nameof(Email));
            }
        }
        string _phone;
        public string Phone {
            get { return _phone; }
            set
            {
                // Phone, Phone2 and MobilePhone are the only contact fields that are tracked.
                if (_phone != value)
                {
                    _phone = value;
                    OnPropertyChanged(nameof(Phone));
                    TrackPropertyChanged(nameof(Phone), _phone);
                }
            }
        }
        string _phone2;
        public string Phone2 {
            get { return _phone2; }
            set
            {
                if (_phone2 != value)
                {
                    _phone2 = value;
                    OnPropertyChanged(nameof(Phone2));
                    TrackPropertyChanged(nameof(Phone2), _phone2);
                }
            }
        }
        string _mobilePhone;
        public string MobilePhone {
            get { return _mobilePhone; }
            set
            {
                if (_mobilePhone != value)
                {
                    _mobilePhone = value;
                    OnPropertyChanged(nameof(MobilePhone));
                    TrackPropertyChanged(nameof(MobilePhone), _mobilePhone);
                }
            }
        }
        string _fax;
        public string Fax {
            get { return _fax; }
            set
            {
                if (string.Equals(_fax, value, StringComparison.Ordinal))
                    return;

                _fax = value;
                OnPropertyChanged(nameof(Fax));
            }
        }
        DateTime? _birthDate;
        public DateTime? BirthDate {
            get { return _birthDate; }
            set
            {
                // object.Equals on nullable DateTime treats two nulls as equal and a null against
                // a date as a change, and compares two dates by value.
                if (object.Equals(_birthDate, value))
                    return;

                _birthDate = value;
                OnPropertyChanged(nameof(BirthDate));
            }
        }
        string _loginName;
        public string LoginName {
            get { return _loginName; }
            set
            {
                if (string.Equals(_loginName, value, StringComparison.Ordinal))
                    return;

                _loginName = value;
                OnPropertyChanged(nameof(LoginName));
            }
        }
        string _password;
        public string Password {
            get { return _password; }
            set
            {

                if (string.Equals(_password, value, StringComparison.Ordinal))
                    return;

                _password = value;
                OnPropertyChanged(nameof(Password));
            }
        }
        string _webAlias;
        public string WebAlias {
            get { return _webAlias; }
            set
            {
                if (string.Equals(_webAlias, value, StringComparison.Ordinal))
                    return;

                _webAlias = value;
                OnPropertyChanged(nameof(WebAlias));
            }
        }
        PayableType _payableType;
        public PayableType PayableType {
            get { return _payableType; }
            set
            {
                // An enum compare on the underlying value, so reassigning the same PayableType
                // raises nothing.
                if (_payableType == value)
                    return;

                _payableType = value;
                OnPropertyChanged(nameof(PayableType));
            }
        }
        string _payableToName;
        public string PayableToName {
            get { return _payableToName; }
            set
            {
                if (string.Equals(_payableToName, value, StringComparison.Ordinal))
                    return;

                _payableToName = value;
                OnPropertyChanged(nameof(PayableToName));
            }
        }
        string _taxID;
        public string TaxID {
            get { return _taxID; }
            set
            {
                if (string.Equals(_taxID, value, StringComparison.Ordinal))
                    return;

                _taxID = value;
                OnPropertyChanged(nameof(TaxID));
            }
        }
        string _salesTaxID;
        public string SalesTaxID {
            get { return _salesTaxID; }
            set
            {
                if (string.Equals(_salesTaxID, value, StringComparison.Ordinal))
                    return;

                _salesTaxID = value;
                OnPropertyChanged(nameof(SalesTaxID));
            }
        }
        bool _isSalesTaxExempt;
        public bool IsSalesTaxExempt {
            get { return _isSalesTaxExempt; }
            set
            {
                if (_isSalesTaxExempt == value)
                    return;

                _isSalesTaxExempt = value;
                OnPropertyChanged(nameof(IsSalesTaxExempt));
            }
        }
        int _defaultWarehouseID;
        public int DefaultWarehouseID {
            get { return _defaultWarehouseID; }
            set
            {
                if (_defaultWarehouseID == value)
                    return;

                _defaultWarehouseID = value;
                OnPropertyChanged(nameof(DefaultWarehouseID));
            }
        }
        int _languageID;
        public int LanguageID {
            get { return _languageID; }
            set
            {
                if (_languageID == value)
                    return;

                _languageID = value;
                OnPropertyChanged(nameof(LanguageID));
            }
        }

        string _currencyCode;
        public string CurrencyCode {
            get { return _currencyCode; }
            set
            {
                if (string.Equals(_currencyCode, value, StringComparison.Ordinal))
                    return;

                _currencyCode = value;
                OnPropertyChanged(nameof(CurrencyCode));
            }
        }
        DateTime _createdDate;
        public DateTime CreatedDate {
            get { return _createdDate; }
            set
            {
                // object.Equals on two DateTime values compares the dates, so reassigning the same
                // CreatedDate raises nothing.
                if (object.Equals(_createdDate, value))
                    return;

                _createdDate = value;
                OnPropertyChanged(nameof(CreatedDate));
            }
        }
        bool _isOptedIn;
        public bool IsOptedIn {
            get { return _isOptedIn; }
            set
            {
                if (_isOptedIn == value)
                    return;

                _isOptedIn = value;
                OnPropertyChanged(nameof(IsOptedIn));
            }
        }
        Address _mainAddress;
        public Address MainAddress {
            get { return _mainAddress; }
            set
            {
                // object.Equals goes to Address's own Equals after the null checks, so whether a
                // different Address object with the same contents counts as a change depends on
                // Address. Editing fields inside the same Address object never passes through this
                // setter, so Addresses and CompleteAddresses are not announced in that case.
                if (object.Equals(_mainAddress, value))
                    return;

                _mainAddress = value;
                // Addresses and CompleteAddresses are both computed from the three address fields,
                // so every address setter announces both before announcing itself.
                OnPropertyChanged(nameof(Addresses));
                OnPropertyChanged(nameof(CompleteAddresses));
                OnPropertyChanged(nameof(MainAddress));
            }
        }
        Address _mailAddress;
        public Address MailAddress {
            get { return _mailAddress; }
            set
            {
                if (object.Equals(_mailAddress, value))
                    return;

                _mailAddress = value;
                OnPropertyChanged(nameof(Addresses));
                OnPropertyChanged(nameof(CompleteAddresses));
                OnPropertyChanged(nameof(MailAddress));
            }
        }
        Address _otherAddress;
        public Address OtherAddress {
            get { return _otherAddress; }
            set
            {
                if (object.Equals(_otherAddress, value))
                    return;

                _otherAddress = value;
                OnPropertyChanged(nameof(Addresses));
                OnPropertyChanged(nameof(CompleteAddresses));
                OnPropertyChanged(nameof(OtherAddress));
            }
        }
        /// <summary>
        /// Builds a new list on every read, in the fixed order main, mail, other, and skips nulls.
        /// For example, with MainAddress and OtherAddress set and MailAddress null, the result is
        /// [Main, Other]. Adding to or removing from the returned list does not change the
        /// customer.
        /// </summary>
        public List<Address> Addresses {
            get
            {
                var addresses = new List<Address>();
                if (MainAddress != null) addresses.Add(MainAddress);
                if (MailAddress != null) addresses.Add(MailAddress);
                if (OtherAddress != null) addresses.Add(OtherAddress);
                return addresses;
            }
        }
        public List<Address> CompleteAddresses {
            // Keeps the order of Addresses and keeps only entries whose IsComplete is true. The
            // result is an empty list, never null, when no address is set or none is complete.
            get { return Addresses.Where(c => c.IsComplete).ToList(); }
        }
        int _customerTypeID;
        public int CustomerTypeID {
            get { return _customerTypeID; }
            set
            {
                // CustomerTypeID and CustomerType have separate setters, and setting one leaves
                // the other unchanged. The same applies to CustomerStatusID and CustomerStatus,
                // EnrollerID and Enroller, SponsorID and Sponsor, and RankID and Rank.
                if (_customerTypeID == value)
                    return;

                _customerTypeID = value;
                OnPropertyChanged(nameof(CustomerTypeID));
            }
        }
        CustomerType _customerType;
        public CustomerType CustomerType {
            get { return _customerType; }
            set
            {
                if (object.Equals(_customerType, value))
                    return;

                _customerType = value;
                OnPropertyChanged(nameof(CustomerType));
            }
        }
        int _customerStatusID;
        public int CustomerStatusID {
            get { return _customerStatusID; }
            set
            {
                if (_customerStatusID == value)
                    return;

                _customerStatusID = value;
                OnPropertyChanged(nameof(CustomerStatusID));
            }
        }
        CustomerStatus _customerStatus;
        public CustomerStatus CustomerStatus {
            get { return _customerStatus; }
            set
            {
                if (object.Equals(_customerStatus, value))
                    return;

                _customerStatus = value;
                OnPropertyChanged(nameof(CustomerStatus));
            }
        }
        int? _enrollerID;
        public int? EnrollerID {
            get { return _enrollerID; }
            set
            {
                // object.Equals on nullable int: null against null is no change, and null against
                // 0 is a change.
                if (object.Equals(_enrollerID, value))
                    return;

                _enrollerID = value;
                OnPropertyChanged(nameof(EnrollerID));
            }
        }
        Customer _enroller;
        public Customer Enroller {
            get { return _enroller; }
            set
            {
                // Enroller and Sponsor are other Customer instances, each with its own
                // changed-properties dictionary. Changes made on them are not recorded in this
                // customer's dictionary.
                if (object.Equals(_enroller, value))
                    return;

                _enroller = value;
                OnPropertyChanged(nameof(Enroller));
            }
        }
        int? _sponsorID;
        public int? SponsorID {
            get { return _sponsorID; }
            set
            {
                if (object.Equals(_sponsorID, value))
                    return;

                _sponsorID = value;
                OnPropertyChanged(nameof(SponsorID));
            }
        }
        Customer _sponsor;
        public Customer Sponsor {
            get { return _sponsor; }
            set
            {
                if (object.Equals(_sponsor, value))
                    return;

                _sponsor = value;
                OnPropertyChanged(nameof(Sponsor));
            }
        }
        int _rankID;
        public int RankID {
            get { return _rankID; }
            set
            {
                if (_rankID == value)
                    return;

                _rankID = value;
                OnPropertyChanged(nameof(RankID));
            }
        }
        Rank _rank;
        public Rank Rank {
            get { return _rank; }
            set
            {
                // Whether a different Rank object counts as a change depends on Rank's Equals, as
                // with the other object-valued properties.
                if (object.Equals(_rank, value))
                    return;

                _rank = value;
                OnPropertyChanged(nameof(Rank));
            }
        }

        string _field1;
        public string Field1 {
            get { return _field1; }
            set
            {
                // Field1 through Field15 share this ordinal guard and announce only themselves.
                // None of them is tracked.
                if (string.Equals(_field1, value, StringComparison.Ordinal))
                    return;

                _field1 = value;
                OnPropertyChanged(nameof(Field1));
            }
        }
        string _field2;
        public string Field2 {
            get { return _field2; }
            set
            {
                if (string.Equals(_field2, value, StringComparison.Ordinal))
                    return;

                _field2 = value;
                OnPropertyChanged(nameof(Field2));
            }
        }
        string _field3;
        public string Field3 {
            get { return _field3; }
            set
            {
                if (string.Equals(_field3, value, StringComparison.Ordinal))
                    return;

                _field3 = value;
                OnPropertyChanged(nameof(Field3));
            }
        }
        string _field4;
        public string Field4 {
            get { return _field4; }
            set
            {
                if (string.Equals(_field4, value, StringComparison.Ordinal))
                    return;

                _field4 = value;
                OnPropertyChanged(nameof(Field4));
            }
        }
        string _field5;
        public string Field5 {
            get { return _field5; }
            set
            {
                if (string.Equals(_field5, value, StringComparison.Ordinal))
                    return;

                _field5 = value;
                OnPropertyChanged(nameof(Field5));
            }
        }
        string _field6;
        public string Field6 {
            get { return _field6; }
            set
            {
                if (string.Equals(_field6, value, StringComparison.Ordinal))
                    return;

                _field6 = value;
                OnPropertyChanged(nameof(Field6));
            }
        }
        string _field7;
        public string Field7 {
            get { return _field7; }
            set
            {
                if (string.Equals(_field7, value, StringComparison.Ordinal))
                    return;

                _field7 = value;
                OnPropertyChanged(nameof(Field7));
            }
        }
        string _field8;
        public string Field8 {
            get { return _field8; }
            set
            {
                if (string.Equals(_field8, value, StringComparison.Ordinal))
                    return;

                _field8 = value;
                OnPropertyChanged(nameof(Field8));
            }
        }
        string _field9;
        public string Field9 {
            get { return _field9; }
            set
            {
                if (string.Equals(_field9, value, StringComparison.Ordinal))
                    return;

                _field9 = value;
                OnPropertyChanged(nameof(Field9));
            }
        }
        string _field10;
        public string Field10 {
            get { return _field10; }
            set
            {
                if (string.Equals(_field10, value, StringComparison.Ordinal))
                    return;

                _field10 = value;
                OnPropertyChanged(nameof(Field10));
            }
        }
        string _field11;
        public string Field11 {
            get { return _field11; }
            set
            {
                if (string.Equals(_field11, value, StringComparison.Ordinal))
                    return;

                _field11 = value;
                OnPropertyChanged(nameof(Field11));
            }
        }
        string _field12;
        public string Field12 {
            get { return _field12; }
            set
            {
                if (string.Equals(_field12, value, StringComparison.Ordinal))
                    return;

                _field12 = value;
                OnPropertyChanged(nameof(Field12));
            }
        }
        string _field13;
        public string Field13 {
            get { return _field13; }
            set
            {
                if (string.Equals(_field13, value, StringComparison.Ordinal))
                    return;

                _field13 = value;
                OnPropertyChanged(nameof(Field13));
            }
        }
        string _field14;
        public string Field14 {
            get { return _field14; }
            set
            {
                if (string.Equals(_field14, value, StringComparison.Ordinal))
                    return;

                _field14 = value;
                OnPropertyChanged(nameof(Field14));
            }
        }
        string _field15;
        public string Field15 {
            get { return _field15; }
            set
            {
                if (string.Equals(_field15, value, StringComparison.Ordinal))
                    return;

                _field15 = value;
                OnPropertyChanged(nameof(Field15));
            }
        }

        DateTime? _date1;
        public DateTime? Date1 {
            get { return _date1; }
            set
            {
                // Date1 through Date5 use the same nullable guard as BirthDate and announce only
                // themselves.
                if (object.Equals(_date1, value))
                    return;

                _date1 = value;
                OnPropertyChanged(nameof(Date1));
            }
        }
        DateTime? _date2;
        public DateTime? Date2 {
            get { return _date2; }
            set
            {
                if (object.Equals(_date2, value))
                    return;

                _date2 = value;
                OnPropertyChanged(nameof(Date2));
            }
        }
        DateTime? _date3;
        public DateTime? Date3 {
            get { return _date3; }
            set
            {
                if (object.Equals(_date3, value))
                    return;

                _date3 = value;
                OnPropertyChanged(nameof(Date3));
            }
        }
        DateTime? _date4;
        public DateTime? Date4 {
            get { return _date4; }
            set
            {
                if (object.Equals(_date4, value))
                    return;

                _date4 = value;
                OnPropertyChanged(nameof(Date4));
            }
        }
        DateTime? _date5;
        public DateTime? Date5 {
            get { return _date5; }
            set
            {
                if (object.Equals(_date5, value))
                    return;

                _date5 = value;
                OnPropertyChanged(nameof(Date5));
            }
        }

        /// <summary>
        /// Has no backing field and is recomputed on each read, so it stays current only because
        /// the four name setters announce it.
        /// </summary>
        public string FullName {
            get {
                // string.Join treats null parts as empty but still places the separators. With
                // FirstName "Ann", LastName "Lee" and NameSuffix null, the result is "Ann Lee "
                // with a trailing space. With no name parts set, the result is two spaces.
                var result = string.Join(" ", this.FirstName, this.LastName, this.NameSuffix);
                // The middle name is inserted only when it is non-empty. For example, "Ann", "M",
                // "Lee" and "Jr" give "Ann M Lee Jr".
                if(!string.IsNullOrEmpty(this.MiddleName))
                    result = string.Join(" ", this.FirstName, this.MiddleName, this.LastName, this.NameSuffix);

                return result;
            }
        }
        public string AvatarUrl {
            get {
                // Rebuilt from CustomerID on every read through
                // GlobalUtilities.GetCustomerAvatarUrl, passing AvatarType.Default and true. Only
                // the CustomerID setter announces a change to it.
                return GlobalUtilities.GetCustomerAvatarUrl(CustomerID, GlobalUtilities.AvatarType.Default, true);
            }
        }

    }
}
