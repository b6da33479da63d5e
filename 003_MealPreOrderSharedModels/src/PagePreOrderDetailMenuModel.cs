/*
 * Backs a pre-order detail page. It holds a required description, the same balance and available
 * label/value string pairs as the home model, and MenuList, an observable collection of
 * PreOrderMenuData entries that each carry their own product list. Setters notify by property name
 * through NotifyPropertyChanged.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;

namespace MealPreOrder.Shared.Models
{
    public class PagePreOrderDetailMenuModel : BaseModel
    {
        [NonSerialized]
        private string _description = "";

        [NonSerialized]
        private string _formattedBalanceLabel = "Available Balance";
        [NonSerialized]
        private string _formattedBalance = "";
        [NonSerialized]
        private string _formattedAvailableLabel = "Available";
        [NonSerialized]
        private string _formattedAvailable = "";

        /// <summary>
        /// MenuList starts as an empty collection, so callers can add menus without a null check;
        /// adding or removing items raises the collection's own change events, and only replacing
        /// the whole collection through the setter notifies "MenuList".
        /// </summary>
        [NonSerialized]
        private ObservableCollection<PreOrderMenuData> _menuList = new ObservableCollection<PreOrderMenuData>();

        /// <summary>
        /// A new instance fails validation here with "Description Is Required", since the field
        /// starts empty; MaxLength(4000) lets 4000 characters pass and rejects 4001.
        /// </summary>
        [Required(ErrorMessage = "Description Is Required")]
        [MaxLength(4000)]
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

        public ObservableCollection<PreOrderMenuData> MenuList
        {
            get
            {
                return _menuList;
            }
            // The setter stores whatever it is given, including null, and does not copy items over
            // from the previous collection.
            set
            {
                _menuList = value;
                NotifyPropertyChanged("MenuList");
            }
        }
    }
}
