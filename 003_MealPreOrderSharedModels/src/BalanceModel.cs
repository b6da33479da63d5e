/*
 * Holds balance figures and a currency symbol as plain auto-properties; marked Serializable, so
 * runtime serialization includes every one of them.
 */
using System;

namespace MealPreOrder.Shared.Models
{
    [Serializable]
    public class BalanceModel
    {
        public bool ShowCharges { get; set; }
        public string CurrencySymbol { get; set; }
        public decimal SumDiff { get; set; }
        public decimal CurrentBalance { get; set; }
        public decimal SessionBalance { get; set; }
    }
}
