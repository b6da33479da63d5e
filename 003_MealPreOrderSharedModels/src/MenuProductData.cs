/*
 * Holds one product as offered on a menu: menu and product ids, an enabled flag, name, notes and
 * price. It extends BaseModel, and SelectedMenuProductData builds on it to add a quantity.
 */
using System.Runtime.Serialization;

namespace MealPreOrder.Shared.Models
{
    [DataContract]
    public class MenuProductData: BaseModel
    {
        [DataMember]
        public int MenuID { get; set; }

        [DataMember]
        public int ProductID { get; set; }

        [DataMember]
        public bool IsEnabled { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Notes { get; set; }

        [DataMember]
        public decimal Price { get; set; }
    }
}
