/*
 * Data contracts for an account's transaction history. A container carries the user,
 * establishment, currency, balance and spend-limit figures, together with a list of transactions,
 * and each transaction lists its products. The container is a plain set of auto-properties, while
 * the transaction and product types notify through DataContractsBaseNotifyPropertyChanged on every
 * set. Serialization goes through the [DataMember] properties, so the setters, and with them the
 * notifications, run while an object is read; the null check on PropertyChanged keeps that from
 * failing when no handler is attached.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace MealPreOrder.Shared.Models
{
    /// <summary>
    /// The property initializers only run when the object is built in code. DataContractSerializer
    /// creates instances without running constructors or initializers, so a payload that omits a
    /// member leaves strings and the list null, and numbers and the enum at zero, rather than at
    /// the defaults written here.
    /// </summary>
    [DataContract]
    public class TransactionHistoryDataContainer 
    {
        /// <summary>
        /// UserId is a string here, while TransactionHistoryData.UserId is an int.
        /// </summary>
        [DataMember]
        public string UserId { get; set; }

        [DataMember]
        public int EstablishmentId { get; set; }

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

        [DataMember]
        public string AccountTypeName { get; set; }

        /// <summary>
        /// The list keeps entries in the order they were added or received; nothing here sorts them
        /// or removes duplicates.
        /// </summary>
        [DataMember]
        public List<TransactionHistoryData> TransactionHistory { get; set; } = new List<TransactionHistoryData>();        
    }

    /// <summary>
    /// DataContract serialization uses each property's [DataMember]. The [NonSerialized] marks on
    /// the backing fields apply only to field-based serializers and do not keep these values from
    /// being written.
    /// </summary>
    [DataContract]
    public class TransactionHistoryData : DataContractsBaseNotifyPropertyChanged
    {
        [NonSerialized] private int _establishmentId;
        [DataMember]
        public int EstablishmentId 
        {
            get { return _establishmentId; }
            set
            {
                _establishmentId = value;
                NotifyPropertyChanged("EstablishmentId");
            }
        }

        [NonSerialized] private int _userId;
        [DataMember]
        public int UserId
        {
            get { return _userId; }
            set
            {
                _userId = value;
                NotifyPropertyChanged("UserId");
            }
        }

        [NonSerialized] private int _transactionTypeId;
        [DataMember]
        public int TransactionTypeId 
        {
            get { return _transactionTypeId; }
            set
            {
                _transactionTypeId = value;
                NotifyPropertyChanged("TransactionTypeId");
            }
        }

        [NonSerialized] private string _transactionTypeName = "";
        [DataMember]
        public string TransactionTypeName
        {
            get { return _transactionTypeName; }
            set
            {
                _transactionTypeName = value;
                NotifyPropertyChanged("TransactionTypeName");
            }
        }

        [NonSerialized] private int _transactionID;
        [DataMember]
        public int TransactionID
        {
            get { return _transactionID; }
            set
            {
                _transactionID = value;
                NotifyPropertyChanged("TransactionID");
            }
        }

        [NonSerialized] private string _transactionName = string.Empty;
        [DataMember]
        public string TransactionName
        {
            get { return _transactionName; }
            set
            {
                _transactionName = value;
                NotifyPropertyChanged("TransactionName");
            }
        }

        [NonSerialized] private DateTime _transactionDate;
        [DataMember]
        public DateTime TransactionDate 
        {
            get { return _transactionDate; }
            set
            {
                _transactionDate = value;
                NotifyPropertyChanged("TransactionDate");
            }
        }

        [NonSerialized] private int _transactionNumberOfItems;
        [DataMember]
        public int TransactionNumberOfItems
        {
            get { return _transactionNumberOfItems; }
            set
            {
                _transactionNumberOfItems = value;
                NotifyPropertyChanged("TransactionNumberOfItems");
            }
        }

        [NonSerialized] private string _transactionCurrencySymbol = "";
        [DataMember]
        public string TransactionCurrencySymbol 
        {
            get { return _transactionCurrencySymbol; }
            set
            {
                _transactionCurrencySymbol = value;
                NotifyPropertyChanged("TransactionCurrencySymbol");
            }
        }

        /// <summary>
        /// TransactionTotal is stored as assigned and is not computed from the product list, so it
        /// can differ from the sum of the products' totals.
        /// </summary>
        [NonSerialized] private decimal _transactionTotal;
        [DataMember]
        public decimal TransactionTotal 
        {
            get { return _transactionTotal; }
            set
            {
                _transactionTotal = value;
                NotifyPropertyChanged("TransactionTotal");
            }
        }

        /// <summary>
        /// The list starts empty for objects built in code, but deserialization skips this
        /// initializer, so a payload without the member leaves it null; check for null before
        /// iterating.
        /// </summary>
        [NonSerialized] private List<TransactionHistoryProductData> _transactionProductList = new List<TransactionHistoryProductData>();
        [DataMember]
        public List<TransactionHistoryProductData> TransactionProductList
        {
            get { return _transactionProductList; }
            // Assigning a new list raises a notification, but adding to or removing from the
            // existing list does not, because List<T> reports no changes.
            set
            {
                _transactionProductList = value;
                NotifyPropertyChanged("TransactionProductList");
            }
        }
    }

    /// <summary>
    /// One product line within a transaction, with its own transaction id, item id, name, quantity,
    /// currency symbol, price and total.
    /// </summary>
    [DataContract]
    public class TransactionHistoryProductData : DataContractsBaseNotifyPropertyChanged
    {
        [NonSerialized] private int _transactionID;
        [DataMember]
        public int TransactionID
        {
            get { return _transactionID; }
            set
            {
                _transactionID = value;
                NotifyPropertyChanged("TransactionID");
            }
        }

        [NonSerialized] private int _transactionItemID;
        [DataMember]
        public int TransactionItemID
        {
            get { return _transactionItemID; }
            set
            {
                _transactionItemID = value;
                NotifyPropertyChanged("TransactionItemID");
            }
        }

        [NonSerialized] private string _name = string.Empty;
        [DataMember]
        public string Name 
        {
            get { return _name; }
            set
            {
                _name = value;
                NotifyPropertyChanged("Name");
            }
        }

        [NonSerialized] private int _quantity;
        [DataMember]
        public int Quantity 
        {
            get { return _quantity; }
            set
            {
                _quantity = value;
                NotifyPropertyChanged("Quantity");
            }
        }

        [NonSerialized] private string _currencySymbol = "";
        [DataMember]
        public string CurrencySymbol 
        {
            get { return _currencySymbol; }
            set
            {
                _currencySymbol = value;
                NotifyPropertyChanged("CurrencySymbol");
            }
        }

        [NonSerialized] private decimal _price;
        [DataMember]
        public decimal Price
        {
            get { return _price; }
            set
            {
                _price = value;
                NotifyPropertyChanged("Price");
            }
        }

        /// <summary>
        /// Total is independent of Price and Quantity: with Price 2.50 and Quantity 2, Total keeps
        /// whatever was assigned and is not set to 5.00 here.
        /// </summary>
        [NonSerialized] private decimal _total;
        [DataMember]
        public decimal Total
        {
            get { return _total; }
            set
            {
                _total = value;
                NotifyPropertyChanged("Total");
            }
        }
    }    
}
