/*
 * Holds the About page text in one bindable property whose setter raises a change notice on each
 * set.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MealPreOrder.Shared.Models
{
    /// <summary>
    /// About page content.
    /// </summary>
    [Serializable]
    public class PageAboutModel : BaseModel
    {
        /// <summary>
        /// Kept out of field-based serialization.
        /// </summary>
        [NonSerialized]
        private string _description = "";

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
    }
}
