/*
 * Holds one meal slot on a pre-order: its transaction id, state flags, the pre-order, collection,
 * payment and cancellation dates, a currency symbol and the ordered products. Each serialized
 * property wraps a private field and calls the inherited NotifyPropertyChanged when set, so a
 * bound view can refresh. Total is not a data member. It is summed from MealProductList on each
 * read, and only replacing the whole list raises a change for it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace MealPreOrder.Shared.Models
{
    [DataContract]
    public class MealData: DataContractsBaseNotifyPropertyChanged
    {
        /// <summary>
        /// [NonSerialized] only affects serializers that work on fields. A data contract serializer
        /// writes the [DataMember] property that wraps each field, so the value still travels.
        /// </summary>
        [NonSerialized]
        private int _transactionID;

        [NonSerialized]
        private bool _isDisabled;

        [NonSerialized]
        private bool _hasChanged;

        [NonSerialized]
        private bool _isDirtyFlag;

        [NonSerialized]
        private bool _hasPreOrderedMeal;

        /// <summary>
        /// Each date is nullable; null means no date has been set for that step.
        /// </summary>
        [NonSerialized]
        private DateTime? _preOrderDate;

        [NonSerialized]
        private DateTime? _preOrderCollectedDate;

        [NonSerialized]
        private DateTime? _preOrderPaidDate;

        [NonSerialized]
        private DateTime? _preOrderCancelledDate;

        [NonSerialized]
        private bool _preOrderPaymentGatewayForced;

        [DataMember]
        public int TransactionID
        {
            get { return _transactionID; }
            // Setters store the value and notify without comparing it to the old one, so assigning
            // the same value still raises a notification.
            set
            {
                _transactionID = value;
                NotifyPropertyChanged();
            }
        }

        [DataMember]
        public bool IsDisabled
        {
            get { return _isDisabled; }
            set
            {
                _isDisabled = value;
                NotifyPropertyChanged();
            }
        }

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

        [DataMember]
        public bool HasPreOrderedMeal
        {
            get { return _hasPreOrderedMeal; }
            set
            {
                _hasPreOrderedMeal = value;
                NotifyPropertyChanged();
            }
        }

        [DataMember]
        public DateTime? PreOrderDate
        {
            get { return _preOrderDate; }
            set
            {
                _preOrderDate = value;
                NotifyPropertyChanged();
            }
        }

        [DataMember]
        public DateTime? PreOrderCollectedDate
        {
            get { return _preOrderCollectedDate; }
            set
            {
                _preOrderCollectedDate = value;
                NotifyPropertyChanged();
            }
        }

        [DataMember]
        public DateTime? PreOrderPaidDate
        {
            get { return _preOrderPaidDate; }
            set
            {
                _preOrderPaidDate = value;
                NotifyPropertyChanged();
            }
        }

        [DataMember]
        public DateTime? PreOrderCancelledDate
        {
            get { return _preOrderCancelledDate; }
            set
            {
                _preOrderCancelledDate = value;
                NotifyPropertyChanged();
            }
        }

        [DataMember]
        public bool PreOrderPaymentGatewayForced
        {
            get { return _preOrderPaymentGatewayForced; }
            set
            {
                _preOrderPaymentGatewayForced = value;
                NotifyPropertyChanged();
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

        /// <summary>
        /// Sums each product's Total on every read. An empty list gives 0, and products 2 x 1.50
        /// and 1 x 2.00 give 5.00. Changing a product's Quantity or Price notifies only that
        /// product, not this Total.
        /// </summary>
        public decimal Total
        {
            get
            {
                return MealProductList.Sum(x => x.Total);
            }
        }

        /// <summary>
        /// Starts as an empty list on a new instance, so Total reads 0. If the setter is given
        /// null, reading Total throws ArgumentNullException from Sum.
        /// </summary>
        [NonSerialized]
        private List<MealProductData> _mealProductList = new List<MealProductData>();

        [DataMember]
        public List<MealProductData> MealProductList
        {
            get
            {
                return _mealProductList;
            }
            set
            {
                // Besides the no-argument call, this names Total explicitly, because Total is
                // derived from the list and has no setter of its own.
                _mealProductList = value;
                NotifyPropertyChanged();
                NotifyPropertyChanged("Total");
            }
        }
    }
}
