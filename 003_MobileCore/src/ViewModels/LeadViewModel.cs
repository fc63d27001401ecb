using System;

namespace Mobile.Core.ViewModels
{
    /// <summary>
    /// A lead of the signed-in member: a contact with its key, its owner, where it came from and
    /// when it was made and last changed.
    /// </summary>
    public class LeadViewModel : ContactViewModel
    {
        private Guid _leadID;
        private int _customerID;
        private string _fullName;
        private string _source;
        private DateTime _createdDate;
        private DateTime _lastModifiedDate;

        public Guid LeadID
        {
            get { return _leadID; }
            set
            {
                if (_leadID == value)
                    return;
                _leadID = value;
                OnPropertyChanged();
            }
        }

        public int CustomerID
        {
            get { return _customerID; }
            set
            {
                if (_customerID == value)
                    return;
                _customerID = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The name as it was set; until then, the contact's first and last name.
        /// </summary>
        public new string FullName
        {
            get { return _fullName ?? base.FullName; }
            set
            {
                if (_fullName == value)
                    return;
                _fullName = value;
                OnPropertyChanged();
            }
        }

        public string Source
        {
            get { return _source; }
            set
            {
                if (_source == value)
                    return;
                _source = value;
                OnPropertyChanged();
            }
        }

        public DateTime CreatedDate
        {
            get { return _createdDate; }
            set
            {
                if (_createdDate == value)
                    return;
                _createdDate = value;
                OnPropertyChanged();
            }
        }

        public DateTime LastModifiedDate
        {
            get { return _lastModifiedDate; }
            set
            {
                if (_lastModifiedDate == value)
                    return;
                _lastModifiedDate = value;
                OnPropertyChanged();
            }
        }
    }
}
