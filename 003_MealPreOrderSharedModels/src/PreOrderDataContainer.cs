/*
 * Holds a user's balance, credit limit, supplement and spend-limit figures, the spend-limit type,
 * a currency symbol and the meals on pre-order. Amounts default to zero, the limit type to None
 * and Meals to an empty list, so a new instance needs no null checks on them; only CurrencySymbol
 * starts null.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace MealPreOrder.Shared.Models
{
    [DataContract]
    public class PreOrderDataContainer
    {
        [DataMember]
        public string CurrencySymbol { get; set; }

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

        [DataMember]
        public List<MealData> Meals { get; set; } = new List<MealData>();
    }
}
