/*
 * Holds one messaging action for a lead as a bindable record of id, label, address, action type
 * and sent flag. Each setter stores the new value and raises OnPropertyChanged with the property
 * name only when that value actually differs from the stored one.
 */
namespace Mobile.Core.ViewModels
{
	using System;

	public class LeadMessagingAction : ViewModel
	{
		private Guid _id;
		private string _label;
		private string _address;
		private LeadMessagingActionType _actionType;
		private bool _sent;

		public Guid Id {
			get { return this._id; }
			set {
				if (Object.Equals(this._id, value)) {
					return;
				}

				this._id = value;
				this.OnPropertyChanged("Id");
			}
		}

		public string Label {
			get { return this._label; }
			set { 
				// String.Equals is ordinal and case-sensitive and treats two nulls as equal, so a
				// change in letter case alone still notifies.
				if (String.Equals(this._label, value)) {
					return;
				}

				this._label = value;
				this.OnPropertyChanged("Label");
			}
		}

		public string Address {
			get { return this._address; }
			set {
				if (String.Equals(this._address, value)) {
					return;
				}

				this._address = value;
				this.OnPropertyChanged("Address");
			}
		}

		public LeadMessagingActionType ActionType {
			get { return this._actionType; }
			set {
				if (this._actionType == value) {
					return;
				}

				this._actionType = value;
				this.OnPropertyChanged("ActionType");
			}
		}

		public bool Sent {
			get { return this._sent; }
			set {
				if (this._sent == value) { 
					return;
				}

				this._sent = value;
				this.OnPropertyChanged("Sent");
			}
		}
	}
}
