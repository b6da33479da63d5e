/*
 * Holds the filter and the results for a user's pre-order history: the user's ID and code, a
 * description, a sort direction, a transaction date range, formatted balance and available strings
 * with a label, and the list of MealData rows. The date range defaults to a window around the
 * moment the instance is built. Every wrapped setter calls NotifyPropertyChanged with its own name
 * as a string. Of the members declared here, only ID and StatusCode (which starts as OK) have
 * fields without NonSerialized, so runtime serialization keeps just those two values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Net;

namespace MealPreOrder.Shared.Models
{
    [Serializable]
    public class PagePreOrdersHistoryModel : BaseModel
    {
        public int ID { get; set; }
        public HttpStatusCode StatusCode { get; set; } = HttpStatusCode.OK;

        [NonSerialized] int _userID;
        public int UserID
        {
            get { return _userID; }
            set
            {
                _userID = value;
                NotifyPropertyChanged("UserID");
            }
        }

        [NonSerialized] string _userCode = "";
        public string UserCode
        {
            get { return _userCode; }
            set
            {
                _userCode = value;
                NotifyPropertyChanged("UserCode");
            }
        }

        [NonSerialized] string _description = "";
        public string Description
        {
            get { return _description; }
            set
            {
                _description = value;
                NotifyPropertyChanged("Description");
            }
        }

        /// <summary>
        /// Free text that starts empty; the setter accepts any string, with no check against a
        /// fixed set of directions.
        /// </summary>
        [NonSerialized] string _sortDirection = "";
        public string SortDirection
        {
            get { return _sortDirection; }
            set
            {
                _sortDirection = value;
                NotifyPropertyChanged("SortDirection");
            }
        }

        /// <summary>
        /// Both date defaults read DateTime.UtcNow at construction and keep the time of day, so an
        /// instance built at time T filters from T minus 7 days to T plus 31 days, a 38-day span,
        /// and two instances built moments apart get slightly different bounds.
        /// </summary>
        [NonSerialized] DateTime _txnDateFrom = DateTime.UtcNow.AddDays(-7);
        public DateTime TxnDateFrom
        {
            get { return _txnDateFrom; }
            set
            {
                _txnDateFrom = value;
                NotifyPropertyChanged("TxnDateFrom");
            }
        }

        /// <summary>
        /// No check keeps TxnDateTo after TxnDateFrom; either setter accepts any value, including
        /// one that reverses the range.
        /// </summary>
        [NonSerialized] DateTime _txnDateTo = DateTime.UtcNow.AddDays(31);
        public DateTime TxnDateTo
        {
            get { return _txnDateTo; }
            set
            {
                _txnDateTo = value;
                NotifyPropertyChanged("TxnDateTo");
            }
        }

        [NonSerialized] string _formattedBalance = "";
        [Display(Name = "Balance")]
        public string FormattedBalance
        {
            get { return _formattedBalance; }
            set
            {
                _formattedBalance = value;
                NotifyPropertyChanged("FormattedBalance");
            }
        }

        /// <summary>
        /// FormattedAvailableLabel and FormattedAvailable share the display name "Available"; the
        /// label's value also starts as that text, while the amount string starts empty.
        /// </summary>
        [NonSerialized] string _formattedAvailableLabel = "Available";
        [Display(Name = "Available")]
        public string FormattedAvailableLabel
        {
            get { return _formattedAvailableLabel; }
            set
            {
                _formattedAvailableLabel = value;
                NotifyPropertyChanged("FormattedAvailableLabel");
            }
        }

        [NonSerialized] string _formattedAvailable = "";
        [Display(Name = "Available")]
        public string FormattedAvailable
        {
            get { return _formattedAvailable; }
            set
            {
                _formattedAvailable = value;
                NotifyPropertyChanged("FormattedAvailable");
            }
        }

        /// <summary>
        /// Starts as an empty list, so it is non-null until something assigns null; being a plain
        /// List, adding rows raises no event, and only replacing the whole list raises
        /// MealTransactions.
        /// </summary>
        [NonSerialized] List<MealData> _mealTransactions = new List<MealData>();
        public List<MealData> MealTransactions
        {
            get { return _mealTransactions; }
            set
            {
                _mealTransactions = value;
                NotifyPropertyChanged("MealTransactions");
            }
        }
    }
}
