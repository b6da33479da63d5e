/*
 * Holds one establishment's pre-order settings: the date window, a password reset prefix, lookup
 * ids, plugin email paths and sender options, a menu id list, the payment gateway schedule, portal
 * page flags and HTML, an admin username and app-level payment service settings. No property has a
 * default, so on a new instance strings are null, flags false, numbers 0 and dates
 * DateTime.MinValue.
 */
using System;
using System.Runtime.Serialization;

namespace MealPreOrder.Shared.Models
{
    [DataContract]
    public class PreOrderConfigDataModel
    {
        /// <summary>
        /// [DataMember] is given no Name, so the member name is the contract name and this
        /// lowercase id travels as "id". Renaming any property here changes what is written.
        /// </summary>
        [DataMember]
        public int id { get; set; }

        [DataMember]
        public int EstablishmentId { get; set; }

        [DataMember]
        public DateTime UpdatedDateTime { get; set; }

        [DataMember]
        public string UpdatedDateTimeMessage { get; set; }

        [DataMember]
        public string PasswordResetPrefix { get; set; }

        [DataMember]
        public int ActiveDayCountFromToday { get; set; }

        [DataMember]
        public int ActiveNumberOfDays { get; set; }

        [DataMember]
        public DateTime ActiveStartTime { get; set; }

        [DataMember]
        public int SecurityLookupProductTypeId { get; set; }

        [DataMember]
        public string LogClientIdentifier { get; set; }

        [DataMember]
        public int PricingGroupId { get; set; }

        [DataMember]
        public int AccountTemplateEntityId { get; set; }

        [DataMember]
        public int EmailIdentifierTypeId { get; set; }

        /// <summary>
        /// The operator and till ids come in establishment and entity pairs, the same two ids that
        /// EstablishmentEntityNameModel holds alongside a name.
        /// </summary>
        [DataMember]
        public int OperatorEstablishmentId { get; set; }

        [DataMember]
        public int OperatorEntityId { get; set; }

        [DataMember]
        public int TillEstablishmentId { get; set; }

        [DataMember]
        public int TillEntityId { get; set; }

        [DataMember]
        public string Plugins_BasePath { get; set; }

        [DataMember]
        public string Plugins_EmailPath { get; set; }

        [DataMember]
        public string Plugins_EmailFilename { get; set; }

        [DataMember]
        public bool Plugins_UsePreOrderEmailConfig { get; set; }

        [DataMember]
        public bool Plugins_UseNoReplyEmail { get; set; }

        [DataMember]
        public string Plugins_NoReplyEmail { get; set; }

        /// <summary>
        /// A single string, not a collection; how the ids are separated inside it is up to the code
        /// that reads it.
        /// </summary>
        [DataMember]
        public string PreOrderMenuIdList { get; set; }

        [DataMember]
        public bool PaymentGatewayEnabled { get; set; }

        [DataMember]
        public DateTime PaymentGatewayStartTime { get; set; }

        /// <summary>
        /// A double with no unit in its name, unlike
        /// AppConfig_PaymentGateWayServiceScheduleFrequencyMins below.
        /// </summary>
        [DataMember]
        public double PaymentGatewayFrequency { get; set; }

        [DataMember]
        public int PaymentGatewayNumberOfRetrys { get; set; }

        [DataMember]
        public string PaymentGatewayReportEmails { get; set; }

        [DataMember]
        public string PageHomeHtml { get; set; }

        [DataMember]
        public bool ShowChangePassword { get; set; }

        [DataMember]
        public bool EnableChangePassword { get; set; }

        [DataMember]
        public string PageChangePasswordHtml { get; set; }

        [DataMember]
        public bool ShowUserDetails { get; set; }

        [DataMember]
        public string PageUserDetailsHtml { get; set; }

        [DataMember]
        public bool ShowPreOrders { get; set; }

        [DataMember]
        public string PagePreOrdersHtml { get; set; }

        [DataMember]
        public bool ShowTransactions { get; set; }

        [DataMember]
        public string PageTransactionHistoryHtml { get; set; }

        [DataMember]
        public string AdminUsername { get; set; }

        [DataMember]
        public bool AppConfig_PaymentGateWayServiceEnabled { get; set; }

        [DataMember]
        public int AppConfig_PaymentGateWayServiceScheduleFrequencyMins { get; set; }
    }
}
