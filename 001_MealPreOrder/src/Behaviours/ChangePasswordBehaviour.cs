/*
 * Validates the new-password fields of a change-password form each time the attached Entry's text
 * changes, and writes the results into flags on a ChangePasswordViewModel bound through
 * MyChangePassword. Each field is checked on its own with Validator.TryValidateProperty against
 * the data-annotation attributes of the view model's ChangePasswordPage. The whole page object is
 * then checked to decide whether the form can be submitted.
 */
using MealPreOrder.ViewModels;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Xamarin.Forms;

namespace MealPreOrder.Behaviours
{
    class ChangePasswordBehaviour : Behavior<Entry>
    {
        /// <summary>
        /// The default is a non-null plain object, so the handler's null test passes even before
        /// binding. A ChangePasswordViewModel must be bound before the Entry's text first changes,
        /// because the handler casts to that type.
        /// </summary>
        public static readonly BindableProperty MyChangePasswordProperty =
            BindableProperty.Create("MyChangePassword", typeof(object), typeof(ChangePasswordBehaviour), new object());

        public object MyChangePassword
        {
            get { return GetValue(MyChangePasswordProperty); }
            set { SetValue(MyChangePasswordProperty, value); }
        }

        public static readonly BindableProperty NameProperty =
            BindableProperty.Create("Name", typeof(string), typeof(ChangePasswordBehaviour), "");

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

        void OnEntryTextChanged(object sender, TextChangedEventArgs args)
        {
            if (MyChangePassword != null)
            {
                ChangePasswordViewModel viewModel = (ChangePasswordViewModel)MyChangePassword;
                // The flag is cleared first, so an emptied field shows no error instead of keeping
                // the result of its last non-empty text. The confirm flag below works the same
                // way.
                viewModel.IsNewPasswordInvalid = false;
                if (viewModel.ChangePasswordPage.NewPassword != "")
                {
                    ValidationContext vc = new ValidationContext(viewModel.ChangePasswordPage)
                    {
                        MemberName = "NewPassword"
                    };
                    List<ValidationResult> results = new List<ValidationResult>();
                    viewModel.IsNewPasswordInvalid = !Validator.TryValidateProperty(viewModel.ChangePasswordPage.NewPassword, vc, results);
                }

                viewModel.IsNewPasswordConfirmInvalid = false;
                if (viewModel.ChangePasswordPage.NewPasswordConfirm != "")
                {
                    ValidationContext vc = new ValidationContext(viewModel.ChangePasswordPage)
                    {
                        MemberName = "NewPasswordConfirm"
                    };
                    List<ValidationResult> results = new List<ValidationResult>();
                    viewModel.IsNewPasswordConfirmInvalid = !Validator.TryValidateProperty(viewModel.ChangePasswordPage.NewPasswordConfirm, vc, results);
                }

                ValidationContext validationContext = new ValidationContext(viewModel.ChangePasswordPage);
                List<ValidationResult> validationResults = new List<ValidationResult>();
                // The final true asks for every property of the page to be checked. On success all
                // four error flags are cleared, including the email and password flags, which this
                // handler sets nowhere else. On failure only IsChangePasswordValid changes, so the
                // field flags keep what the steps above set. Example: a new password that fails
                // its attribute sets IsNewPasswordInvalid above, this check then fails as well,
                // and IsChangePasswordValid becomes false.
                if (Validator.TryValidateObject(viewModel.ChangePasswordPage, validationContext, validationResults, true))
                {
                    viewModel.IsEmailInvalid = false;
                    viewModel.IsPasswordInvalid = false;
                    viewModel.IsNewPasswordInvalid = false;
                    viewModel.IsNewPasswordConfirmInvalid = false;
                    viewModel.IsChangePasswordValid = true;
                }
                else
                    viewModel.IsChangePasswordValid = false;
            }
        }
    }
}
