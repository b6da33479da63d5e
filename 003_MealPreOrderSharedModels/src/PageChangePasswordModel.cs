/*
 * Backs the change-password form with bindable properties, each setter raising a change notice on
 * every set, even when the value is unchanged. The new password and its confirmation reuse
 * PageLogInModel's rule constants, so both forms enforce one rule. The confirmation is also
 * compared with the new password.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MealPreOrder.Shared.Models
{
    /// <summary>
    /// Change password form. Only the new password and its confirmation are validated, by the rule
    /// the Password Help alert states; the current password is checked by the server.
    /// </summary>
    [Serializable]
    public class PageChangePasswordModel : BaseModel
    {
        /// <summary>
        /// Fields start as empty strings, so a binding reads "" rather than null, and Required
        /// still rejects them until they are filled.
        /// </summary>
        private string _email = "";
        private string _password = "";
        private string _newPassword = "";
        private string _newPasswordConfirm = "";
        private bool _isEnabled;
        /// <summary>
        /// The display texts are kept out of field-based serialization; the form values are not.
        /// </summary>
        [NonSerialized]
        private string _userDetails = "";
        [NonSerialized]
        private string _description = "";

        public string UserDetails
        {
            get
            {
                return _userDetails;
            }
            set
            {
                _userDetails = value;
                NotifyPropertyChanged("UserDetails");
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

        [Display(Name = "Email")]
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

        [Display(Name = "Password")]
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

        /// <summary>
        /// Examples: "Abc1" fails on length alone, "abcdef1" fails on the pattern alone, and
        /// "Abcdef1" passes both.
        /// </summary>
        [Display(Name = "New Password")]
        [Required]
        [StringLength(PageLogInModel.PasswordMaximumLength, ErrorMessage = PageLogInModel.PasswordLengthMessage, MinimumLength = PageLogInModel.PasswordMinimumLength)]
        [RegularExpression(PageLogInModel.PasswordPattern, ErrorMessage = PageLogInModel.PasswordPatternMessage)]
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
        /// Compare checks equality with NewPassword's current value. "Abcdef1" against "Abcdef2"
        /// fails with the mismatch message, even though each meets the rule on its own.
        /// </summary>
        [Display(Name = "Confirm New Password")]
        [Required]
        [StringLength(PageLogInModel.PasswordMaximumLength, ErrorMessage = PageLogInModel.PasswordLengthMessage, MinimumLength = PageLogInModel.PasswordMinimumLength)]
        [RegularExpression(PageLogInModel.PasswordPattern, ErrorMessage = PageLogInModel.PasswordPatternMessage)]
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
