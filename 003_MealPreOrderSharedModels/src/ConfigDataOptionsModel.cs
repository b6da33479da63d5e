/*
 * Holds one record of site-wide settings: an admin contact, a public contact, a flag for whether
 * the login page is the default, several page text blocks, and a help link with its text. Every
 * property except Id keeps its value in a private field. Each of those setters passes its own name
 * as a string to NotifyPropertyChanged from the base class, so edits are announced one property at
 * a time. Id carries [Key] and is a plain auto-property with no notification. All string fields
 * start as empty strings rather than null.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MealPreOrder.Shared.Models
{
    [Serializable]
    public class ConfigDataOptionsModel : BaseNotifyPropertyChanged
    {
        /// <summary>
        /// The admin contact fields have no [Required], so empty strings pass annotation
        /// validation; the public contact fields below do require values.
        /// </summary>
        private string _adminContactName = "";
        private string _adminContactEmail = "";
        private string _adminContactTelephone = "";

        private string _contactName = "";
        private string _contactEmail = "";
        private string _contactTelephone = "";

        /// <summary>
        /// None of the page strings carry validation attributes, so any text, including an empty
        /// string, is accepted.
        /// </summary>
        private string _pageLoginHtml = "";
        private string _pageHomeHtml = "";
        private string _pageAboutHtml = "";
        private string _pageContactHtml = "";
        private string _pageForgottenPasswordHtml = "";
        private string _pageHelpHtml = "";
        private string _pageHelpUrl = "";
        private string _pageHelpUrlText = "";

        /// <summary>
        /// [Key] marks Id as the record identifier for tooling that reads data annotations; an int
        /// is never null, so [Required] is met even at its default of 0.
        /// </summary>
        [Key]
        [Required]
        public int Id { get; set; }
        /// <summary>
        /// Starts at default(DateTime) until it is set; a value type can't be null, so the
        /// [Required] on UpdatedDateTime is met from construction.
        /// </summary>
        private DateTime _updatedDateTime;
        private bool _isLoginPageDefault = false;

        [Required]
        public DateTime UpdatedDateTime
        {
            get => _updatedDateTime;
            // The setter does not compare old and new values, so assigning the same time again
            // still calls NotifyPropertyChanged.
            set
            {
                _updatedDateTime = value;
                NotifyPropertyChanged("UpdatedDateTime");
            }
        }

        public string AdminContactName
        {
            get => _adminContactName;
            set
            {
                _adminContactName = value;
                NotifyPropertyChanged("AdminContactName");
            }
        }

        public string AdminContactEmail
        {
            get => _adminContactEmail;
            set
            {
                _adminContactEmail = value;
                NotifyPropertyChanged("AdminContactEmail");
            }
        }

        public string AdminContactTelephone
        {
            get => _adminContactTelephone;
            set
            {
                _adminContactTelephone = value;
                NotifyPropertyChanged("AdminContactTelephone");
            }
        }

        /// <summary>
        /// This field starts as "", and [Required] treats an empty string as missing by default, so
        /// a new instance fails validation here until a real name is set.
        /// </summary>
        [Required]
        public string ContactName
        {
            get => _contactName;
            set
            {
                _contactName = value;
                NotifyPropertyChanged("ContactName");
            }
        }

        [Required]
        public string ContactEmail
        {
            get => _contactEmail;
            set
            {
                _contactEmail = value;
                NotifyPropertyChanged("ContactEmail");
            }
        }

        [Required]
        public string ContactTelephone
        {
            get => _contactTelephone;
            set
            {
                _contactTelephone = value;
                NotifyPropertyChanged("ContactTelephone");
            }
        }

        /// <summary>
        /// A bool can't be null, so [Required] always passes; the flag defaults to false.
        /// </summary>
        [Required]
        public bool IsLoginPageDefault
        {
            get => _isLoginPageDefault;
            set
            {
                _isLoginPageDefault = value;
                NotifyPropertyChanged("IsLoginPageDefault");
            }
        }

        public string PageLoginHtml
        {
            get => _pageLoginHtml;
            set
            {
                _pageLoginHtml = value;
                // The literal must match the property name and is not checked by the compiler; if
                // the property is renamed without updating it, notifications still go out under
                // the old name.
                NotifyPropertyChanged("PageLoginHtml");
            }
        }

        public string PageHomeHtml
        {
            get => _pageHomeHtml;
            set
            {
                _pageHomeHtml = value;
                NotifyPropertyChanged("PageHomeHtml");
            }
        }

        public string PageAboutHtml
        {
            get => _pageAboutHtml;
            set
            {
                _pageAboutHtml = value;
                NotifyPropertyChanged("PageAboutHtml");
            }
        }

        public string PageContactHtml
        {
            get => _pageContactHtml;
            set
            {
                _pageContactHtml = value;
                NotifyPropertyChanged("PageContactHtml");
            }
        }

        public string PageForgottenPasswordHtml
        {
            get => _pageForgottenPasswordHtml;
            set
            {
                _pageForgottenPasswordHtml = value;
                NotifyPropertyChanged("PageForgottenPasswordHtml");
            }
        }

        public string PageHelpHtml
        {
            get => _pageHelpHtml;
            set
            {
                _pageHelpHtml = value;
                NotifyPropertyChanged("PageHelpHtml");
            }
        }

        public string PageHelpUrl
        {
            get => _pageHelpUrl;
            set
            {
                _pageHelpUrl = value;
                NotifyPropertyChanged("PageHelpUrl");
            }
        }

        public string PageHelpUrlText
        {
            get => _pageHelpUrlText;
            set
            {
                _pageHelpUrlText = value;
                NotifyPropertyChanged("PageHelpUrlText");
            }
        }
    }
}
