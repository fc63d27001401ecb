/*
 * Stores one customer's identity settings as a SQLite row: login and modification dates, logging
 * and push-notification consent, and a first-launch flag.
 */
using System;
using SQLite;
using Mobile.Core.Services;

namespace Mobile.Core.Models
{
	public class IdentityConfiguration
		: ISqliteModel
	{
		[PrimaryKey]
		public int CustomerID { get; set; }

		public DateTime FirstLoginDate { get; set; }

		public DateTime LastModifiedDate { get; set; }

		/// <summary>
		/// A public field rather than a property, set to thirty days on every new instance.
		/// </summary>
		public TimeSpan MaxNotificationAge = TimeSpan.FromDays(30);

        public bool AllowActivityLogging { get; set; }

        public bool AllowPushNotifications { get; set; }

        public bool IsFirstLaunch { get; set; }
    }
}
