/*
 * Represents one product line within a pre-ordered meal: transaction and item IDs, the pre-order
 * date, the menu and product IDs, the menu name, change, dirty and confirmed flags, the name,
 * notes, quantity and price. Total and three display strings are computed from Quantity, Price and
 * CurrencySymbol on every read, so the Quantity and Price setters raise change notices for all
 * four as well as for themselves. Every other wrapped setter notifies only its own name. All the
 * explicit backing fields are NonSerialized; only the two ID auto-properties keep serializable
 * fields.
 */
using System;

namespace MealPreOrder.Shared.Models
{
    [Serializable]
    public class PreOrderMealProductData : BaseModel
    {
        /// <summary>
        /// Plain auto-properties: setting these raises no change notice, unlike the wrapped
        /// properties below.
        /// </summary>
        public int TransactionID { get; set; }
        public int TransactionItemID { get; set; }

        [NonSerialized] DateTime? _preOrderDate = null;
        public DateTime? PreOrderDate
        {
            get { return _preOrderDate; }
            set
            {
                _preOrderDate = value;
                NotifyPropertyChanged("PreOrderDate");
            }
        }

        [NonSerialized] int _menuID = 0;
        public int MenuID
        {
            get { return _menuID; }
            set
            {
                _menuID = value;
                NotifyPropertyChanged("MenuID");
            }
        }

        [NonSerialized] string _menuName = "";
        public string MenuName
        {
            get { return _menuName; }
            set
            {
                _menuName = value;
                NotifyPropertyChanged("MenuName");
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

        [NonSerialized] bool _hasChanged = false;
        public bool HasChanged
        {
            get { return _hasChanged; }
            set
            {
                _hasChanged = value;
                NotifyPropertyChanged("HasChanged");
            }
        }

        [NonSerialized] bool _isDirtyFlag = false;
        public bool IsDirtyFlag
        {
            get { return _isDirtyFlag; }
            set
            {
                _isDirtyFlag = value;
                NotifyPropertyChanged("IsDirtyFlag");
            }
        }

        [NonSerialized] bool _hasConfirmed = false;
        public bool HasConfirmed
        {
            get { return _hasConfirmed; }
            set
            {
                _hasConfirmed = value;
                NotifyPropertyChanged("HasConfirmed");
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

        /// <summary>
        /// The setter does not check the range, so zero or a negative quantity is stored and flows
        /// into Total and the strings.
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

        [NonSerialized] decimal _price = 0m;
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

        /// <summary>
        /// Quantity times Price in decimal, so a quantity of 3 at 1.25 gives 3.75 without rounding,
        /// and a quantity of 0 gives 0.
        /// </summary>
        public decimal Total { get { return Quantity * Price; } }

        /// <summary>
        /// Prints Price with its stored decimal places and the product in the scale it comes out
        /// with: Quantity 2, Price 1.50 and symbol "$" give "2 x $1.50 = $3.00".
        /// </summary>
        public string ProductTotalLine { get { return $"{Quantity} x {CurrencySymbol}{Price} = {CurrencySymbol}{Quantity * Price}"; } }

        /// <summary>
        /// Same values without the result: Quantity 2, Price 1.50 give "2 x $1.50".
        /// </summary>
        public string ProductCost { get { return $"{Quantity} x {CurrencySymbol}{Price}"; } }

        /// <summary>
        /// Shows only the product: Quantity 2, Price 1.50 give "Sub Total $3.00".
        /// </summary>
        public string ProductTotal { get { return $"Sub Total {CurrencySymbol}{Quantity * Price}"; } }
    }
}
