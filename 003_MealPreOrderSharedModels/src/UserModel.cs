/*
 * Holds a user's profile: id and code, school and registration group, date of birth, title and
 * name, gender and account type, notes, email, photo bytes, pricing band, and the same balance,
 * credit, supplement and spend-limit figures as PreOrderDataContainer. It extends UserTokenData,
 * so it also carries a JWT holder.
 */
using System;
using System.Runtime.Serialization;

namespace MealPreOrder.Shared.Models
{
    [DataContract]
    public class UserModel: UserTokenData
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public string UserId { get; set; }

        [DataMember]
        public string UserCode { get; set; }

        [DataMember]
        public string SchoolName { get; set; }

        [DataMember]
        public string RegGroupName { get; set; }

        [DataMember]
        public string RegGroupYear { get; set; }

        /// <summary>
        /// Nullable, so an unknown date of birth is null rather than DateTime.MinValue.
        /// </summary>
        [DataMember]
        public DateTime? DateOfBirth { get; set; }

        [DataMember]
        public string Title { get; set; }

        [DataMember]
        public string FirstName { get; set; }

        [DataMember]
        public string LastName { get; set; }

        [DataMember]
        public string GenderName { get; set; }

        [DataMember]
        public string AccountTypeName { get; set; }

        [DataMember]
        public string Notes { get; set; }

        [DataMember]
        public string Email { get; set; }

        /// <summary>
        /// Raw bytes with no stated image format; null when no photo has been set.
        /// </summary>
        [DataMember]
        public byte [] Photo { get; set; }

        [DataMember]
        public int PricingBandId { get; set; }

        [DataMember]
        public string PricingBandName { get; set; }

        /// <summary>
        /// Only CurrencySymbol and the money fields have defaults; the other strings start null.
        /// </summary>
        [DataMember]
        public string CurrencySymbol { get; set; } = "";

        [DataMember]
        public decimal CurrentBalance { get; set; } = 0.0M;

        [DataMember]
        public decimal CurrentCreditLimit { get; set; } = 0.0M;

        [DataMember]
        public decimal CurrentSupplement { get; set; } = 0.0M;

        [DataMember]
        public decimal CurrentSpendLimit { get; set; } = 0.0M;

        [DataMember]
        public decimal CurrentSpendLimitAvailable { get; set; } = 0.0M;

        [DataMember]
        public EnumSpendLimitType CurrentSpendLimitType { get; set; } = EnumSpendLimitType.None;
    }
}
