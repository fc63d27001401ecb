/*
 * SQLite-mapped push notification record, stored in the table PushNotificationMessage under an
 * auto-incremented _id key. MessageAction and MessageActionType are kept in step. The string form
 * is persisted, while the enum is excluded from the table and rebuilt from the string whenever the
 * string is set.
 */
using System;
using System.Runtime.Serialization.Json;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SQLite;

namespace Mobile.Core.Services.PushNotification
{
    [Table("PushNotificationMessage")]
    public class PushNotificationMessage
    {
        private MessageActionType _messageActionType;
        private string _title;
        private string _messageAction;

        [PrimaryKey,AutoIncrement,Column("_id")]
        public int Id { get; set; }
        public string Message { get; set; }
        public string Title {
            get { return _title; }
            set { _title = value; }
        }
        public bool FromBackground { get; set; }
        public bool Read { get; set; }
        public string MessageAction {
            get {
                return _messageAction;
            }
            set {
                _messageAction = value;
                // TryParse ignores case; on an unknown or null value it still assigns the out
                // field, leaving the enum at its default value.
                Enum.TryParse<MessageActionType>(value,true, out _messageActionType);
            }
        }
        /// <summary>
        /// Not stored as a column; when a row is loaded, its value comes from the MessageAction
        /// setter.
        /// </summary>
        [Ignore]
        public MessageActionType MessageActionType {
            get {
                return _messageActionType;
            }
            set {
                _messageActionType = value;
                // Writes the enum name, so the string round-trips through the case-insensitive
                // parse above.
                _messageAction = value.ToString();
            }
        }

        public string MessageActionParameters { get; set; } 

        public DateTime CreatedDate { get; set; }

        /// <summary>
        /// True only for Category "businessactivities" or "businessactivity" in any letter case; a
        /// null or blank Category gives false.
        /// </summary>
        public bool IsBusinessActivity => !string.IsNullOrWhiteSpace(Category) && 
            (Category.ToLowerInvariant() == "businessactivities" || Category.ToLowerInvariant() == "businessactivity");

        public string RawData { get; set; }
        public string Category { get; set;}
    }
}
