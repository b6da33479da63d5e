/*
 * Flat data contract for one audit entry of a service API call: the user's id and code, the call's
 * name, description and parameters as text, the calling device's details, and when it was
 * recorded. Every property is a [DataMember] auto-property with no notification or validation.
 */
using System;
using System.Runtime.Serialization;

namespace MealPreOrder.Shared.Models
{
    [DataContract]
    public class AuditServiceApiLogModel
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public string Guid { get; set; }

        [DataMember]
        public string UserId { get; set; }

        [DataMember]
        public string UserCode { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public string Parameters { get; set; }

        /// <summary>
        /// The device details are separate strings rather than a nested object, so each becomes its
        /// own member in the serialized form.
        /// </summary>
        [DataMember]
        public string DeviceInfoModel { get; set; }

        [DataMember]
        public string DeviceInfoManufacturer { get; set; }

        [DataMember]
        public string DeviceInfoName { get; set; }

        [DataMember]
        public string DeviceInfoVersionString { get; set; }

        [DataMember]
        public string DeviceInfoPlatform { get; set; }

        [DataMember]
        public string DeviceInfoIdiom { get; set; }

        [DataMember]
        public string DeviceInfoDeviceType { get; set; }

        [DataMember]
        public DateTime DateTimeRecorded { get; set; }
    }
}
