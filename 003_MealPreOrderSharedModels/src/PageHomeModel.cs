/*
 * Supplies the home page with a name, a description and a web address, plus two label/value pairs
 * for a balance and an available amount. The values are stored as already formatted strings, so
 * any number formatting has to happen in the caller before assignment. Each setter notifies by
 * property name through NotifyPropertyChanged.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MealPreOrder.Shared.Models
{
    [Serializable]
    public class PageHomeModel : BaseModel
    {
        /// <summary>
        /// Every field is [NonSerialized], so formatter-based serialization skips this model's
        /// state; after such deserialization these fields are null, not their initial text.
        /// </summary>
        [NonSerialized]
        private string _name = "";
        [NonSerialized]
        private string _description = "";
        [NonSerialized]
        private string _webUri = "";
        /// <summary>
        /// The labels start with default text that matches their [Display] names, while the values
        /// start empty; if a caller never sets FormattedBalance, the label reads "Available
        /// Balance" and its value stays "".
        /// </summary>
        [NonSerialized]
        private string _formattedBalanceLabel = "Available Balance";
        [NonSerialized]
        private string _formattedBalance = "";
        [NonSerialized]
        private string _formattedAvailableLabel = "Available";
        [NonSerialized]
        private string _formattedAvailable = "";

        [Display(Name = "Name")]
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
                NotifyPropertyChanged("Name");
            }
        }

        [Display(Name = "Description")]
        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                _description = value;
                NotifyPropertyChanged("Description");
            }
        }

        [Display(Name = "Web Uri")]
        public string WebUri
        {
            get
            {
                return _webUri;
            }
            set
            {
                _webUri = value;
                NotifyPropertyChanged("WebUri");
            }
        }

        [Display(Name = "Available Balance")]
        public string FormattedBalanceLabel
        {
            get
            {
                return _formattedBalanceLabel;
            }
            set
            {
                _formattedBalanceLabel = value;
                NotifyPropertyChanged("FormattedBalanceLabel");
            }
        }

        [Display(Name = "Balance")]
        public string FormattedBalance
        {
            get
            {
                return _formattedBalance;
            }
            set
            {
                _formattedBalance = value;
                NotifyPropertyChanged("FormattedBalance");
            }
        }

        [Display(Name = "Available")]
        public string FormattedAvailableLabel
        {
            get
            {
                return _formattedAvailableLabel;
            }
            set
            {
                _formattedAvailableLabel = value;
                NotifyPropertyChanged("FormattedAvailableLabel");
            }
        }

        /// <summary>
        /// The balance and available values are separate strings; setting one does not recompute
        /// the other or notify for it.
        /// </summary>
        [Display(Name = "Available")]
        public string FormattedAvailable
        {
            get
            {
                return _formattedAvailable;
            }
            set
            {
                _formattedAvailable = value;
                NotifyPropertyChanged("FormattedAvailable");
            }
        }
    }
}
