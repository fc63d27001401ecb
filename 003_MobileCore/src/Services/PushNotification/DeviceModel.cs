/*
 * Plain data holder for a device's push registration: customer and company ids, the current and
 * previous device ids, a network Guid and free-form details.
 */
using System;

namespace Mobile.Core.Services.PushNotification
{
    public class DeviceModel {
        /// <summary>
        /// Leaves the ids at 0 and the strings null.
        /// </summary>
        public DeviceModel() { }

        public DeviceModel(int customerId, int companyId) {
            CustomerId = customerId;
            CompanyId = companyId;
        }
        public string Details { get; set; } 

        public int CustomerId { get; set; } 

        public int CompanyId { get; set; }

        public string DeviceId { get; set; }

        public string PreviousDeviceId { get; set; }

        public Guid NetworkId { get; set; }
    }

}
