/*
 * Wraps a user's pre-order data with the user and establishment it belongs to, a hash code, a
 * database-changed flag and a range of days.
 */
using System;
using System.Runtime.Serialization;

namespace MealPreOrder.Shared.Models
{
    [DataContract]
    public class MealDataContainer
    {
        [DataMember]
        public bool DatabaseHasChanged { get; set; }

        [DataMember]
        public string HashCode { get; set; }

        [DataMember]
        public string UserId { get; set; }

        [DataMember]
        public string Email { get; set; }

        [DataMember]
        public int EstablishmentId { get; set; }

        [DataMember]
        public string CurrencySymbol { get; set; }

        /// <summary>
        /// The defaults are 1 and 21. PreOrderConfigDataModel has matching ActiveDayCountFromToday,
        /// ActiveNumberOfDays and ActiveStartTime fields.
        /// </summary>
        [DataMember]
        public int DayCountFromToday { get; set; } = 1;

        [DataMember]
        public int NumberOfDays { get; set; } = 21;

        /// <summary>
        /// DateTime.MinValue means no start time is set.
        /// </summary>
        [DataMember]
        public DateTime StartTime { get; set; } = DateTime.MinValue;

        /// <summary>
        /// Created with each container, so PreOrder is not null on a new instance.
        /// </summary>
        [DataMember]
        public PreOrderDataContainer PreOrder { get; set; } = new PreOrderDataContainer();
    }
}
