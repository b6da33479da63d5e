/*
 * Represents one pre-ordered meal: its transaction ID, flags for disabled, changed, dirty and
 * pre-ordered states, nullable dates for when it was ordered, collected, paid and cancelled, a
 * payment gateway flag, and its products. The products sit in two collections, a flat
 * MealProductList that drives Total and GroupMealProducts grouped under string keys from
 * MvvmHelpers. Each wrapped setter stores the value and calls NotifyPropertyChanged with the
 * property's name; the list setter also names Total, because Total is derived from the list. Every
 * field declared here is NonSerialized, so runtime serialization of the class carries none of
 * these values.
 */
using MvvmHelpers;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace MealPreOrder.Shared.Models
{
    [Serializable]
    public class PreOrderMealData : BaseModel
    {
        [NonSerialized] int _transactionID = 0;
        public int TransactionID
        {
            get { return _transactionID; }
            set
            {
                _transactionID = value;
                NotifyPropertyChanged("TransactionID");
            }
        }

        [NonSerialized] bool _isDisabled = false;
        public bool IsDisabled
        {
            get { return _isDisabled; }
            set
            {
                _isDisabled = value;
                NotifyPropertyChanged("IsDisabled");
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

        /// <summary>
        /// The state flags HasChanged, IsDirtyFlag, HasPreOrderedMeal and IsDisabled are separate
        /// fields that start false; setting one does not update another.
        /// </summary>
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

        [NonSerialized] bool _hasPreOrderedMeal = false;
        public bool HasPreOrderedMeal
        {
            get { return _hasPreOrderedMeal; }
            set
            {
                _hasPreOrderedMeal = value;
                NotifyPropertyChanged("HasPreOrderedMeal");
            }
        }

        /// <summary>
        /// The four dates are nullable and start null, so null means the step has not been
        /// recorded; nothing here requires them to fall in order.
        /// </summary>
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

        [NonSerialized] DateTime? _preOrderCollectedDate = null;
        public DateTime? PreOrderCollectedDate
        {
            get { return _preOrderCollectedDate; }
            set
            {
                _preOrderCollectedDate = value;
                NotifyPropertyChanged("PreOrderCollectedDate");
            }
        }

        [NonSerialized] DateTime? _preOrderPaidDate = null;
        public DateTime? PreOrderPaidDate
        {
            get { return _preOrderPaidDate; }
            set
            {
                _preOrderPaidDate = value;
                NotifyPropertyChanged("PreOrderPaidDate");
            }
        }

        [NonSerialized] DateTime? _preOrderCancelledDate = null;
        public DateTime? PreOrderCancelledDate
        {
            get { return _preOrderCancelledDate; }
            set
            {
                _preOrderCancelledDate = value;
                NotifyPropertyChanged("PreOrderCancelledDate");
            }
        }

        [NonSerialized] bool _preOrderPaymentGatewayForced = false;
        public bool PreOrderPaymentGatewayForced
        {
            get { return _preOrderPaymentGatewayForced; }
            set
            {
                _preOrderPaymentGatewayForced = value;
                NotifyPropertyChanged("PreOrderPaymentGatewayForced");
            }
        }

        /// <summary>
        /// Summed from the products on each read, so it always matches the current list: products
        /// at 2 x 1.50 and 1 x 3.00 give 3.00 + 3.00 = 6.00, and an empty list gives 0. Changes to
        /// one product's quantity or price raise Total on that product, not on this meal.
        /// </summary>
        public decimal Total { get { return MealProductList.Sum(x => x.Total); } }

        /// <summary>
        /// Replacing the list raises both MealProductList and Total, since Total is computed from
        /// it; adding or removing items raises only the collection's own events.
        /// </summary>
        [NonSerialized] ObservableCollection<PreOrderMealProductData> _mealProductList = new ObservableCollection<PreOrderMealProductData>();
        public ObservableCollection<PreOrderMealProductData> MealProductList
        {
            get { return _mealProductList; }
            set
            {
                _mealProductList = value;
                NotifyPropertyChanged("MealProductList");
                NotifyPropertyChanged("Total");
            }
        }

        /// <summary>
        /// Holds products grouped under string keys; nothing in this class builds it from
        /// MealProductList, so the two collections stay in step only if both are updated.
        /// </summary>
        [NonSerialized] ObservableCollection<Grouping<string, PreOrderMealProductData>> _groupMealProducts = new ObservableCollection<Grouping<string, PreOrderMealProductData>>();
        public ObservableCollection<Grouping<string, PreOrderMealProductData>> GroupMealProducts
        {
            get { return _groupMealProducts; }
            set
            {
                _groupMealProducts = value;
                NotifyPropertyChanged("GroupMealProducts");
            }
        }
    }
}
