/*
 * Carries the state of the pre-order page for one user: an ID, a status code that starts as OK
 * (200), three change flags, the user's ID and code, a description and the observable list of
 * meals. Every wrapped property stores to its backing field and then calls NotifyPropertyChanged
 * with a hard-coded name, so renaming a property also means changing that string. Of the fields
 * declared here, only the two auto-properties and the meal collection lack NonSerialized, so
 * runtime serialization keeps ID, StatusCode and the meals and drops the rest.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Net;

namespace MealPreOrder.Shared.Models
{
    [Serializable]
    public class PagePreOrderModel : BaseModel
    {
        public int ID { get; set; }
        public HttpStatusCode StatusCode { get; set; } = HttpStatusCode.OK;

        /// <summary>
        /// HasDatabaseChanged, HasChanged and IsDirtyFlag are separate fields; setting one leaves
        /// the others alone, and nothing in this class sets any of them.
        /// </summary>
        [NonSerialized] bool _hasDatabaseChanged = false;
        public bool HasDatabaseChanged
        {
            get { return _hasDatabaseChanged; }
            set
            {
                _hasDatabaseChanged = value;
                NotifyPropertyChanged("HasDatabaseChanged");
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

        [NonSerialized] bool _IsDirtyFlag = false;
        public bool IsDirtyFlag
        {
            get { return _IsDirtyFlag; }
            set
            {
                _IsDirtyFlag = value;
                NotifyPropertyChanged("IsDirtyFlag");
            }
        }

        [NonSerialized] int _userID = 0;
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
        /// Replacing the whole collection raises PreOrderMeals; adding or removing meals instead
        /// raises the ObservableCollection's own collection-changed events, which listeners bound
        /// only to PreOrderMeals do not see.
        /// </summary>
        ObservableCollection<PreOrderMealData> _preorderMeals = new ObservableCollection<PreOrderMealData>();
        public ObservableCollection<PreOrderMealData> PreOrderMeals
        {
            get { return _preorderMeals; }
            set
            {
                _preorderMeals = value;
                NotifyPropertyChanged("PreOrderMeals");
            }
        }
    }
}
