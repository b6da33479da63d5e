/*
 * Extends MenuProductData with a quantity for a chosen menu product.
 */
using System;
using System.Runtime.Serialization;

namespace MealPreOrder.Shared.Models
{
    [DataContract]
    public class SelectedMenuProductData: MenuProductData
    {
        [NonSerialized]
        private int _quantity;

        /// <summary>
        /// Unlike the inherited fields, Quantity has no [DataMember], so it is not part of the data
        /// contract. Setting it calls NotifyPropertyChanged for itself and for each dependent name
        /// it lists.
        /// </summary>
        public int Quantity
        {
            get { return _quantity; }
            set
            {
                _quantity = value;
                NotifyPropertyChanged();
                NotifyPropertyChanged("Total");
                NotifyPropertyChanged("ProductTotalLine");
                NotifyPropertyChanged("ProductTotal");
                NotifyPropertyChanged("ProductCost");
            }
        }
    }
}
