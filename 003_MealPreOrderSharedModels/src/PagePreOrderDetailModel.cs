/*
 * Carries the data for a page that shows one pre-ordered meal: a required description, display
 * strings for the balance and available amounts with their labels, and the PreOrderMealData being
 * shown. Each property keeps its value in a private backing field, and every set passes the
 * property's own name as a hard-coded string to NotifyPropertyChanged, even when the new value
 * equals the old one. The class only stores the formatted strings it is given and does not compute
 * them from any number.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MealPreOrder.Shared.Models
{
    public class PagePreOrderDetailModel : BaseModel
    {
        [NonSerialized] string _description = "";
        /// <summary>
        /// Validation fails on a fresh instance, because the backing field starts as an empty
        /// string and Required rejects empty strings by default; text longer than 4000 characters
        /// also fails.
        /// </summary>
        [Required(ErrorMessage = "Description Is Required")]
        [MaxLength(4000)]
        public string Description
        {
            get { return _description; }
            set
            {
                _description = value;
                NotifyPropertyChanged("Description");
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
        /// The label value starts as "Available Balance", the same text as its display name, while
        /// the balance string itself starts empty.
        /// </summary>
        [NonSerialized] string _formattedBalanceLabel = "Available Balance";
        [Display(Name = "Available Balance")]
        public string FormattedBalanceLabel
        {
            get { return _formattedBalanceLabel; }
            set
            {
                _formattedBalanceLabel = value;
                NotifyPropertyChanged("FormattedBalanceLabel");
            }
        }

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
        /// Starts as a new PreOrderMealData, so PreOrderMeal is non-null until something assigns
        /// null; replacing it raises a change for PreOrderMeal only, not for the meal's own
        /// members.
        /// </summary>
        PreOrderMealData _preorderMeal = new PreOrderMealData();
        public PreOrderMealData PreOrderMeal
        {
            get { return _preorderMeal; }
            set
            {
                _preorderMeal = value;
                NotifyPropertyChanged("PreOrderMeal");
            }
        }
    }
}
