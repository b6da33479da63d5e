/*
 * Backs the log-in form, including the reset-password fields, with bindable properties. Each
 * setter raises a change notice on every set, with no check for an unchanged value. The public
 * constants hold the password rule so that PageChangePasswordModel's attributes can share it,
 * since attribute arguments must be compile-time constants.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MealPreOrder.Shared.Models
{
    /// <summary>
    /// Log in form, validated through data annotations. The password rule is the one the Password
    /// Help alert states: 6 to 24 characters with a lowercase letter, an UPPERCASE letter and a
    /// digit. The new-password fields follow it too; the confirmation must match the new password.
    /// </summary>
    [Serializable]
    public class PageLogInModel : BaseModel
    {
        /// <summary>The password rule, used by every password field of the forms.</summary>
        public const int PasswordMinimumLength = 6;
        public const int PasswordMaximumLength = 24;
        /// <summary>
        /// StringLength fills {0} with the display name, {1} with the maximum and {2} with the
        /// minimum. For the Password field this reads "The Password must be between 6 and 24
        /// characters long."
        /// </summary>
        public const string PasswordLengthMessage = "The {0} must be between {2} and {1} characters long.";
        /// <summary>
        /// Three lookaheads each scan the whole text, one for a lowercase letter, one for an
        /// uppercase letter and one for a digit. The final .* then accepts anything, symbols
        /// included, and leaves length to StringLength. "Abcdef1" matches; "abcdef1" fails because
        /// it has no uppercase letter.
        /// </summary>
        public const string PasswordPattern = @"^(?=.*[a-z])(?=.*[A-Z])(?=.*\d).*$";
        public const string PasswordPatternMessage = "The {0} must contain at least one lowercase letter, one UPPERCASE letter and one numeric digit.";

        /// <summary>
        /// Text fields start empty rather than null; Required still treats "" as missing.
        /// </summary>
        private string _email = "";
        private string _password = "";
        private string _newPassword = "";
        private string _newPasswordConfirm = "";
        private bool _rememberMe;
        private bool _resetPassword;
        private bool _isEnabled;
        private bool _hasSecureStorage;
        /// <summary>
        /// Message and Description are kept out of field-based serialization; the form values and
        /// flags are not.
        /// </summary>
        [NonSerialized]
        private string _message = "";
        [NonSerialized]
        private string _description = "";

        /// <summary>
        /// EmailAddress lets null pass, so Required is what rejects a missing email.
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
        /// The log-in password is held to the same rule. A password shorter than 6, longer than 24,
        /// or missing one of the three character kinds fails validation on this model.
        /// </summary>
        [Display(Name = "Password")]
        [Required]
        [StringLength(PasswordMaximumLength, ErrorMessage = PasswordLengthMessage, MinimumLength = PasswordMinimumLength)]
        [RegularExpression(PasswordPattern, ErrorMessage = PasswordPatternMessage)]
        public string Password
        {
            get
            {
                return _password;
            }
            set
            {
                _password = value;
                NotifyPropertyChanged("Password");
            }
        }

        [Display(Name = "New Password")]
        [Required]
        [StringLength(PasswordMaximumLength, ErrorMessage = PasswordLengthMessage, MinimumLength = PasswordMinimumLength)]
        [RegularExpression(PasswordPattern, ErrorMessage = PasswordPatternMessage)]
        public string NewPassword
        {
            get
            {
                return _newPassword;
            }
            set
            {
                _newPassword = value;
                NotifyPropertyChanged("NewPassword");
            }
        }

        /// <summary>
        /// Compare finds NewPassword by the name in its string. Renaming that property without
        /// updating the string breaks the check.
        /// </summary>
        [Display(Name = "Confirm New Password")]
        [Required]
        [StringLength(PasswordMaximumLength, ErrorMessage = PasswordLengthMessage, MinimumLength = PasswordMinimumLength)]
        [RegularExpression(PasswordPattern, ErrorMessage = PasswordPatternMessage)]
        [Compare("NewPassword", ErrorMessage = "The new password and its confirmation do not match.")]
        public string NewPasswordConfirm
        {
            get
            {
                return _newPasswordConfirm;
            }
            set
            {
                _newPasswordConfirm = value;
                NotifyPropertyChanged("NewPasswordConfirm");
            }
        }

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

        /// <summary>
        /// RememberMe, ResetPassword, IsEnabled and HasSecureStorage are plain flags with no
        /// validation.
        /// </summary>
        public bool RememberMe
        {
            get
            {
                return _rememberMe;
            }
            set
            {
                _rememberMe = value;
                NotifyPropertyChanged("RememberMe");
            }
        }

        public bool ResetPassword
        {
            get
            {
                return _resetPassword;
            }
            set
            {
                _resetPassword = value;
                NotifyPropertyChanged("ResetPassword");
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

        public bool HasSecureStorage
        {
            get
            {
                return _hasSecureStorage;
            }
            set
            {
                _hasSecureStorage = value;
                NotifyPropertyChanged("HasSecureStorage");
            }
        }
    }
}
