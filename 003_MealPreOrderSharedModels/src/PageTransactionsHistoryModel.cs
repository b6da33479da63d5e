/*
 * Holds the filter and the results for a user's transaction history: the user's ID and code, a
 * description, a sort direction, a date range, formatted balance and available strings with a
 * label, and the list of TransactionHistoryData rows. Its layout matches the pre-order history
 * model, with transactions in place of meal rows. Each wrapped setter stores its value and then
 * calls NotifyPropertyChanged with the property's name as a literal string. ID and StatusCode,
 * which starts as OK (200), are the only members declared here whose fields are not NonSerialized,
 * so runtime serialization carries only those two.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Net;

namespace MealPreOrder.Shared.Models
{
    [Serializable]
    public class PageTransactionsHistoryModel : BaseModel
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
        /// Any string is accepted and stored as given; it starts empty and nothing here checks it
        /// against a fixed set of directions.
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
        /// Evaluated once per instance from the UTC clock, with the time of day kept: built at time
        /// T, the range runs from T minus 7 days to T plus 31 days, 38 days in total.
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
        /// The setter does not compare this with TxnDateFrom, so a caller can store an end date
        /// that comes before the start.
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
        /// Both this label and FormattedAvailable carry the display name "Available"; only the
        /// label has a default value, the same word, while the amount starts as an empty string.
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
        /// Starts as an empty List; adding or removing rows raises no event, and only assigning a
        /// new list raises Transactions.
        /// </summary>
        [NonSerialized] List<TransactionHistoryData> _transactions = new List<TransactionHistoryData>();
        public List<TransactionHistoryData> Transactions
        {
            get { return _transactions; }
            set
            {
                _transactions = value;
                NotifyPropertyChanged("Transactions");
            }
        }
    }
}
