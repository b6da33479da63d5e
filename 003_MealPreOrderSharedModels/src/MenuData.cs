/*
 * Holds one menu: id, name, currency symbol, notes and its products. The product list starts empty
 * on a new instance, not null.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace MealPreOrder.Shared.Models
{
    [DataContract]
    public class MenuData
    {
        [DataMember]
        public int MenuID { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string CurrencySymbol { get; set; }

        [DataMember]
        public string Notes { get; set; }

        [DataMember]
        public List<MenuProductData> MenuProductList { get; set; } = new List<MenuProductData>();
    }
}
