/*
 * Holds one product line of a meal: transaction and menu ids, product id and name, notes,
 * quantity, price and state flags. Most properties wrap a private field and call the inherited
 * NotifyPropertyChanged when set; TransactionID and TransactionItemID are plain auto-properties
 * and raise nothing. Total and ProductTotalLine have neither a setter nor [DataMember]. Both are
 * computed from Quantity and Price on each read, so the Quantity and Price setters notify those
 * names as well as their own.
 */
using System;
using System.Runtime.Serialization;

namespace MealPreOrder.Shared.Models
{
    [DataContract]
    public class MealProductData: DataContractsBaseNotifyPropertyChanged
    {
        /// <summary>
        /// This and TransactionItemID are auto-properties, so changing either sends no change
        /// notification.
        /// </summary>
        [DataMember]
        public int TransactionID { get; set; }

        [DataMember]
        public int TransactionItemID { get; set; }

        /// <summary>
        /// As in MealData, [NonSerialized] covers only field-based serializers; the value is
        /// carried through the [DataMember] property.
        /// </summary>
        [NonSerialized]
        private DateTime? _preOrderDate;

        [DataMember]
        public DateTime? PreOrderDate
        {
            get { return _preOrderDate; }
            set {
                _preOrderDate = value;
                NotifyPropertyChanged();
            }
        }

        [NonSerialized]
        private int _menuID;

        [DataMember]
        public int MenuID
        {
            get { return _menuID; }
            set { 
                _menuID = value;
                NotifyPropertyChanged();
            }
        }

        [NonSerialized]
        private string _menuName = "";

        [DataMember]
        public string MenuName
        {
            get { return _menuName; }
            set
            {
                _menuName = value;
                NotifyPropertyChanged();
            }
        }

        [NonSerialized]
        private int _productID;

        [DataMember]
        public int ProductID
        {
            get { return _productID; }
            set
            {
                _productID = value;
                NotifyPropertyChanged();
            }
        }

        [NonSerialized]
        private bool _hasChanged;

        [DataMember]
        public bool HasChanged
        {
            get { return _hasChanged; }
            set
            {
                _hasChanged = value;
                NotifyPropertyChanged();
            }
        }

        [NonSerialized]
        private bool _isDirtyFlag;

        [DataMember]
        public bool IsDirtyFlag
        {
            get { return _isDirtyFlag; }
            set
            {
                _isDirtyFlag = value;
                NotifyPropertyChanged();
            }
        }

        [NonSerialized]
        private bool _hasConfirmed;

        [DataMember]
        public bool HasConfirmed
        {
            get { return _hasConfirmed; }
            set
            {
                _hasConfirmed = value;
                NotifyPropertyChanged();
            }
        }

        [NonSerialized]
        private string _name = "";

        [DataMember]
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                NotifyPropertyChanged();
            }
        }

        [NonSerialized]
        private string _notes = "";

        [DataMember]
        public string Notes
        {
            get { return _notes; }
            set
            {
                _notes = value;
                NotifyPropertyChanged();
            }
        }

        [NonSerialized]
        private int _quantity;

        /// <summary>
        /// Setting Quantity notifies every dependent name it lists, even when the new value equals
        /// the old one.
        /// </summary>
        [DataMember]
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

        [NonSerialized]
        private string _currencySymbol = "";

        [DataMember]
        public string CurrencySymbol
        {
            get { return _currencySymbol; }
            set
            {
                _currencySymbol = value;
                NotifyPropertyChanged();
            }
        }

        [NonSerialized]
        private decimal _price;

        /// <summary>
        /// Price notifies the same dependent names as Quantity, because both feed Total and
        /// ProductTotalLine. Being decimal, 3 at 0.10 gives exactly 0.30.
        /// </summary>
        [DataMember]
        public decimal Price
        {
            get { return _price; }
            set
            {
                _price = value;
                NotifyPropertyChanged();
                NotifyPropertyChanged("Total");
                NotifyPropertyChanged("ProductTotalLine");
                NotifyPropertyChanged("ProductTotal");
                NotifyPropertyChanged("ProductCost");
            }
        }

        /// <summary>
        /// Worked out on read and not serialized: 3 x 1.25 gives 3.75.
        /// </summary>
        public Decimal Total
        {
            get
            {
                return Quantity * Price;
            }
        }

        /// <summary>
        /// Uses the current culture's default number format. Quantity 2, symbol "£" and Price 1.50
        /// give "2 x £1.50 = £3.00"; the product keeps two decimals because decimal multiplication
        /// adds the scales. An empty symbol leaves bare numbers.
        /// </summary>
        public string ProductTotalLine
        {
            get
            {
                return $"{Quantity} x {CurrencySymbol}{Price} = {CurrencySymbol}{Quantity * Price}";
            }
        }
    }
}
