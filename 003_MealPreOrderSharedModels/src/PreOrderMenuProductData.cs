/*
 * Represents one product on a pre-order menu that a user can pick: IDs, quantity, enabled and
 * selected flags, name, notes and price, with Total and three display strings computed from
 * Quantity, Price and CurrencySymbol on every read. The Quantity and Price setters also raise
 * changes for Total, ProductTotalLine, ProductTotal and ProductCost, so anything bound to those
 * strings refreshes when either input changes. Other wrapped setters raise only their own name.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MealPreOrder.Shared.Models
{
    public class PreOrderMenuProductData : BaseModel
    {
        /// <summary>
        /// Backs MenuID below; it is declared ahead of the two plain ID auto-properties, which
        /// raise no change notice when set.
        /// </summary>
        [NonSerialized] int _menuID = 0;
        public int TransactionID { get; set; }
        public int TransactionItemID { get; set; }
        public int MenuID
        {
            get { return _menuID; }
            set
            {
                _menuID = value;
                NotifyPropertyChanged("MenuID");
            }
        }

        [NonSerialized] int _productID = 0;
        public int ProductID
        {
            get { return _productID; }
            set
            {
                _productID = value;
                NotifyPropertyChanged("ProductID");
            }
        }

        /// <summary>
        /// Any integer is accepted; ProductTotalLine switches format on whether the value is above
        /// zero.
        /// </summary>
        [NonSerialized] int _quantity = 0;
        public int Quantity
        {
            get { return _quantity; }
            set
            {
                _quantity = value;
                NotifyPropertyChanged("Quantity");
                NotifyPropertyChanged("Total");
                NotifyPropertyChanged("ProductTotalLine");
                NotifyPropertyChanged("ProductTotal");
                NotifyPropertyChanged("ProductCost");
            }
        }

        [NonSerialized] bool _isEnabled = false;
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                _isEnabled = value;
                NotifyPropertyChanged("IsEnabled");
            }
        }

        [NonSerialized] string _name = "";
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                NotifyPropertyChanged("Name");
            }
        }

        [NonSerialized] string _notes = "";
        public string Notes
        {
            get { return _notes; }
            set
            {
                _notes = value;
                NotifyPropertyChanged("Notes");
            }
        }

        [NonSerialized] decimal _price = 0.0m;
        public decimal Price
        {
            get { return _price; }
            set
            {
                _price = value;
                NotifyPropertyChanged("Price");
                NotifyPropertyChanged("Total");
                NotifyPropertyChanged("ProductTotalLine");
                NotifyPropertyChanged("ProductTotal");
                NotifyPropertyChanged("ProductCost");
            }
        }

        public decimal Total { get { return Quantity * Price; } }

        public string ProductTotalLine
        {
            get
            {
                // With a quantity above zero it shows the full sum, for example 2 at 1.50 with
                // symbol "$" gives "2 x $1.50 = $3.00"; with zero or less it shows only the unit
                // price, so 0 at 2.50 gives "$2.50".
                if (Quantity > 0)
                    return $"{Quantity} x {CurrencySymbol}{Price} = {CurrencySymbol}{Quantity * Price}";
                else
                    return $"{CurrencySymbol}{Price}";
            }
        }

        /// <summary>
        /// Unlike ProductTotalLine, this has no zero branch: quantity 0 at 2.50 gives "0 x $2.50".
        /// </summary>
        public string ProductCost
        {
            get { return $"{Quantity} x {CurrencySymbol}{Price}"; }
        }

        public string ProductTotal
        {
            get { return $"Sub Total {CurrencySymbol}{Quantity * Price}"; }
        }

        /// <summary>
        /// Starts false and is separate from IsEnabled and Quantity; setting it changes nothing
        /// else.
        /// </summary>
        [NonSerialized] bool _isSelected = false;
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                NotifyPropertyChanged("IsSelected");
            }
        }
    }
}
