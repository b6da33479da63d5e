/*
 * Holds the contact form's fields as bindable properties, each setter raising a change notice on
 * every set. Email, name, subject and message carry Required, and the email also carries an
 * address-format check. The recipient, the status and the enabled flag carry no checks.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MealPreOrder.Shared.Models
{
    /// <summary>
    /// Contact form, validated through data annotations before the email app is opened.
    /// </summary>
    [Serializable]
    public class PageContactModel : BaseModel
    {
        /// <summary>
        /// Fields start as empty strings, so the Required checks fail on "" until the user fills
        /// them, never on null.
        /// </summary>
        private string _emailTo = "";
        private string _email = "";
        private string _name = "";
        private string _subject = "";
        private string _message = "";
        private string _status = "";
        private bool _isEnabled;
        /// <summary>
        /// Kept out of field-based serialization; the form fields are not.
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

        [Display(Name = "Email To")]
        public string EmailTo
        {
            get
            {
                return _emailTo;
            }
            set
            {
                _emailTo = value;
                NotifyPropertyChanged("EmailTo");
            }
        }

        /// <summary>
        /// EmailAddress lets a null value pass, so Required is what rejects a missing email.
        /// </summary>
        [Required]
        [Display(Name = "Email")]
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

        /// <summary>
        /// Required rejects an empty or whitespace-only name, as it does for the subject.
        /// </summary>
        [Required]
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

        [Required]
        [Display(Name = "Subject")]
        public string Subject
        {
            get
            {
                return _subject;
            }
            set
            {
                _subject = value;
                NotifyPropertyChanged("Subject");
            }
        }

        /// <summary>
        /// A message made only of spaces fails Required.
        /// </summary>
        [Required]
        [Display(Name = "Message")]
        public string Message
        {
            get
            {
                return _message;
            }
            set
            {
                _message = value;
                NotifyPropertyChanged("Message");
            }
        }

        public string Status
        {
            get
            {
                return _status;
            }
            set
            {
                _status = value;
                NotifyPropertyChanged("Status");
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
