/*
 * Carries the input for a forgotten-password request: an email address with validation attributes,
 * a description and an enabled flag, each setter notifying through NotifyPropertyChanged in the
 * base model.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MealPreOrder.Shared.Models
{
    [Serializable]
    public class PageForgottenPasswordModel : BaseModel
    {
        private bool _isEnabled;
        private string _email = string.Empty;
        /// <summary>
        /// Formatter-based serialization skips Description, while Email and IsEnabled are written.
        /// </summary>
        [NonSerialized]
        private string _description = "";

        [Required]
        [Display(Name = "Email To")]
        [StringLength(256, ErrorMessage = "The {0} must be at least {2} characters long.", MinimumLength = 6)]
        [EmailAddress(ErrorMessage = "Invalid Email Address")]
        public string Email
        {
            get
            {
                return _email;
            }
            set
            {
                _email = value;
                NotifyPropertyChanged("Email");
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

        public bool IsEnabled
        {
            get
            {
                return _isEnabled;
            }
            set
            {
                _isEnabled = value;
                NotifyPropertyChanged("IsEnabled");
            }
        }
    }
}
