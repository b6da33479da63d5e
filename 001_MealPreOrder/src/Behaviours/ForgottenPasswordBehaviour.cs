/*
 * Validates the email field of a forgotten-password form each time the attached Entry's text
 * changes, and writes the result into a ForgottenPasswordViewModel bound through
 * MyForgottenPassword. The same result decides whether the whole form is valid, since email is the
 * only field checked here.
 */
using MealPreOrder.ViewModels;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Xamarin.Forms;

namespace MealPreOrder.Behaviours
{
    class ForgottenPasswordBehaviour : Behavior<Entry>
    {
        /// <summary>
        /// The default is a non-null plain object, so the null test in the handler passes before
        /// binding. A ForgottenPasswordViewModel must be bound before the text first changes,
        /// because the handler casts to that type.
        /// </summary>
        public static readonly BindableProperty MyForgottenPasswordProperty =
            BindableProperty.Create("MyForgottenPassword", typeof(object), typeof(ForgottenPasswordBehaviour), new object());

        public object MyForgottenPassword
        {
            get { return GetValue(MyForgottenPasswordProperty); }
            set { SetValue(MyForgottenPasswordProperty, value); }
        }

        public static readonly BindableProperty NameProperty =
            BindableProperty.Create("Name", typeof(string), typeof(ForgottenPasswordBehaviour), "");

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
            if (MyForgottenPassword != null)
            {
                ForgottenPasswordViewModel viewModel = (ForgottenPasswordViewModel)MyForgottenPassword;
                // An emptied email is validated too, so it can't keep the last text's validity.
                if (Name == "Email")
                {
                    var vc = new ValidationContext(viewModel.ForgottenPasswordPage)
                    {
                        MemberName = "Email"
                    };
                    var results = new List<ValidationResult>();
                    viewModel.IsEmailInvalid = !Validator.TryValidateProperty(viewModel.ForgottenPasswordPage.Email, vc, results);
                    // The form's validity is simply the inverse of the email flag. Entries whose
                    // Name is not "Email" change neither value.
                    viewModel.IsForgottenPasswordValid = !viewModel.IsEmailInvalid;
                }
            }
        }
    }
}
