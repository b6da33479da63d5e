/*
 * Validates the log-in form live as the user types in an Entry and writes the outcome back into a
 * LogInViewModel. Each text change first disables submission, then checks single fields through
 * their DataAnnotations attributes to set the per-field invalid flags, then validates the whole
 * LogInPage model to decide whether submission is turned back on. The Name property tells the
 * behaviour which field its Entry edits, so each Entry gets its own behaviour instance. While
 * ResetPassword is false, failures on the new password fields alone do not block submission.
 */
using MealPreOrder.ViewModels;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Xamarin.Forms;

namespace MealPreOrder.Behaviours
{
    class LogInBehaviour : Behavior<Entry>
    {
        /// <summary>
        /// The handler needs this bound to a LogInViewModel: null skips all work, and any other
        /// type, including the plain-object default, fails the cast in the handler.
        /// </summary>
        public static readonly BindableProperty MyLogInProperty = BindableProperty.Create(propertyName: "MyLogIn", returnType: typeof(object), declaringType: typeof(LogInBehaviour),
            defaultValue: new object(), defaultBindingMode: BindingMode.OneWay);
        public object MyLogIn
        {
            get { return GetValue(MyLogInProperty); }
            set { SetValue(MyLogInProperty, value); }
        }

        /// <summary>
        /// Selects which single-field check runs on a text change. Only "Email" and "Password" are
        /// recognised; any other value, including the empty default, runs only the reset and
        /// whole-form checks.
        /// </summary>
        public static readonly BindableProperty NameProperty = BindableProperty.Create(propertyName: "Name", returnType: typeof(string), declaringType: typeof(LogInBehaviour),
            defaultValue: "", defaultBindingMode: BindingMode.OneWay);
        public string Name
        {
            get { return (string)GetValue(NameProperty); }
            set { SetValue(NameProperty, value); }
        }

        protected override void OnAttachedTo(Entry entry)
        {
            entry.TextChanged += OnEntryTextChanged;
            base.OnAttachedTo(entry);
        }

        protected override void OnDetachingFrom(Entry entry)
        {
            entry.TextChanged -= OnEntryTextChanged;
            base.OnDetachingFrom(entry);
        }

        private void OnEntryTextChanged(object sender, TextChangedEventArgs args)
        {
            if (MyLogIn != null)
            {
                LogInViewModel _vm = (LogInViewModel)MyLogIn;

                // Submission starts disabled and gray on every keystroke, and only a passing
                // whole-form check below turns it back on.
                _vm.LogInPage.IsEnabled = false;
                _vm.SubmitBackColor = Color.Gray;

                // An empty field skips its check and keeps its previous flag, so an untouched
                // field is not marked invalid. A null value is not equal to "" and is still
                // checked. The flag is cleared, then set from TryValidateProperty, which fails
                // when the property's attributes reject the value.
                if (_vm.LogInPage.Email != "" && Name == "Email")
                {
                    _vm.IsEmailInvalid = false;
                    ValidationContext _context = new ValidationContext(_vm.LogInPage, null, null) { MemberName = "Email" };
                    List<ValidationResult> _results = new List<ValidationResult>();
                    _vm.IsEmailInvalid = !Validator.TryValidateProperty(_vm.LogInPage.Email, _context, _results);
                }

                if (_vm.LogInPage.Password != "" && Name == "Password")
                {
                    _vm.IsPasswordInvalid = false;
                    ValidationContext _context = new ValidationContext(_vm.LogInPage, null, null) { MemberName = "Password" };
                    List<ValidationResult> _results = new List<ValidationResult>();
                    _vm.IsPasswordInvalid = !Validator.TryValidateProperty(_vm.LogInPage.Password, _context, _results);
                }

                // The new password fields are checked on a change in any Entry, whatever Name
                // holds, but only while the form is in reset mode.
                if (_vm.LogInPage.ResetPassword)
                {
                    #region New Password Validator

                    if (_vm.LogInPage.NewPassword != "")
                    {
                        _vm.IsNewPasswordInvalid = false;
                        ValidationContext _context = new ValidationContext(_vm.LogInPage, null, null) { MemberName = "NewPassword" };
                        List<ValidationResult> _results = new List<ValidationResult>();
                        _vm.IsNewPasswordInvalid = !Validator.TryValidateProperty(_vm.LogInPage.NewPassword, _context, _results);
                    }

                    if (_vm.LogInPage.NewPasswordConfirm != "")
                    {
                        _vm.IsNewPasswordConfirmInvalid = false;
                        ValidationContext _context = new ValidationContext(_vm.LogInPage, null, null) { MemberName = "NewPasswordConfirm" };
                        List<ValidationResult> _results = new List<ValidationResult>();
                        _vm.IsNewPasswordConfirmInvalid = !Validator.TryValidateProperty(_vm.LogInPage.NewPasswordConfirm, _context, _results);
                    }

                    #endregion
                }

                bool _valid = true;

                ValidationContext _contextSub = new ValidationContext(_vm.LogInPage, null, null);
                List<ValidationResult> _resultsSub = new List<ValidationResult>();

                // Passing true checks every property attribute, not only Required ones, and
                // gathers all failures in _resultsSub for the filter below.
                _valid = Validator.TryValidateObject(_vm.LogInPage, _contextSub, _resultsSub, true);

                if (_vm.LogInPage.ResetPassword == false)
                {
                    // Each result is judged by its first member name, and StartsWith matches both
                    // NewPassword and NewPasswordConfirm. For example, if the only failures name
                    // those two fields, the form counts as valid; one more failure on Email keeps
                    // it invalid.
                    if (_resultsSub.Any(x => x.MemberNames.FirstOrDefault().StartsWith("NewPassword")))
                    {
                        if (!_resultsSub.Any(x => !x.MemberNames.FirstOrDefault().StartsWith("NewPassword")))
                        {
                            //  New password fields are the only validations not passing, therefore, mark as valid to allow login.
                            _valid = true;
                        }
                    }
                }

                if (_valid)
                {
                    _vm.IsEmailInvalid = false;
                    _vm.IsPasswordInvalid = false;
                    _vm.IsNewPasswordInvalid = false;
                    _vm.IsNewPasswordConfirmInvalid = false;
                    _vm.IsResetPasswordValid = true;
                    _vm.LogInPage.IsEnabled = true;
                    // Clears every field flag, including ones whose check did not run this time.
                    // The enabled colour comes from the application's SubmitButtonPrimary
                    // resource, which must exist and hold a Color.
                    _vm.SubmitBackColor = (Color)Xamarin.Forms.Application.Current.Resources["SubmitButtonPrimary"];
                }
                else
                {
                    _vm.IsResetPasswordValid = false;
                    _vm.LogInPage.IsEnabled = false;
                    _vm.SubmitBackColor = Color.Gray;
                }
            }
        }
    }
}
