/*
 * Validates one field of a contact form each time the attached Entry's text changes, and sets
 * whether the form can be submitted, by writing to a ContactViewModel bound through MyContact. The
 * Name property picks which of the Email, Name, Subject or Message members this Entry checks. That
 * lets several Entries share one view model, with each updating only its own error flag. After the
 * field check, the whole ContactPage object is validated to enable or disable submission and to
 * set the submit button's colour.
 */
using MealPreOrder.ViewModels;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Xamarin.Forms;

namespace MealPreOrder.Behaviours
{
    class ContactBehaviour : Behavior<Entry>
    {
        public static readonly BindableProperty MyContactProperty =
            BindableProperty.Create("MyContact", typeof(object), typeof(ContactBehaviour), new object());

        public object MyContact
        {
            get { return GetValue(MyContactProperty); }
            set { SetValue(MyContactProperty, value); }
        }

        /// <summary>
        /// Must hold "Email", "Name", "Subject" or "Message" for a field check to run. Any other
        /// value, including the empty default, skips straight to the whole-form check.
        /// </summary>
        public static readonly BindableProperty NameProperty =
            BindableProperty.Create("Name", typeof(string), typeof(LogInBehaviour), "");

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
            if (MyContact != null)
            {
                ContactViewModel viewModel = (ContactViewModel)MyContact;
                // Submission starts disabled and grey on every keystroke, and only a successful
                // whole-form check below turns it back on.
                viewModel.ContactPage.IsEnabled = false;
                viewModel.SubmitBackColor = Color.Gray;
                // A field is checked only when its text is non-empty, and its flag is not reset
                // first, so clearing a field keeps the flag from its last non-empty text. Example:
                // with Name "Subject" and Subject "", IsSubjectInvalid stays as it was.
                if (viewModel.ContactPage.Email != "" && Name == "Email")
                {
                    ValidationContext vc = new ValidationContext(viewModel.ContactPage)
                    {
                        MemberName = "Email"
                    };
                    List<ValidationResult> results = new List<ValidationResult>();
                    viewModel.IsEmailInvalid = !Validator.TryValidateProperty(viewModel.ContactPage.Email, vc, results);
                }

                if (viewModel.ContactPage.Name != "" && Name == "Name")
                {
                    ValidationContext vc = new ValidationContext(viewModel.ContactPage)
                    {
                        MemberName = "Name"
                    };
                    List<ValidationResult> results = new List<ValidationResult>();
                    viewModel.IsNameInvalid = !Validator.TryValidateProperty(viewModel.ContactPage.Name, vc, results);
                }

                if (viewModel.ContactPage.Subject != "" && Name == "Subject")
                {
                    ValidationContext vc = new ValidationContext(viewModel.ContactPage)
                    {
                        MemberName = "Subject"
                    };
                    List<ValidationResult> results = new List<ValidationResult>();
                    viewModel.IsSubjectInvalid = !Validator.TryValidateProperty(viewModel.ContactPage.Subject, vc, results);
                }

                if (viewModel.ContactPage.Message != "" && Name == "Message")
                {
                    ValidationContext vc = new ValidationContext(viewModel.ContactPage)
                    {
                        MemberName = "Message"
                    };
                    List<ValidationResult> results = new List<ValidationResult>();
                    viewModel.IsMessageInvalid = !Validator.TryValidateProperty(viewModel.ContactPage.Message, vc, results);
                }

                ValidationContext validationContext = new ValidationContext(viewModel.ContactPage);
                List<ValidationResult> validationResults = new List<ValidationResult>();
                if (Validator.TryValidateObject(viewModel.ContactPage, validationContext, validationResults, true))
                {
                    viewModel.ContactPage.IsEnabled = true;
                    // The key SubmitButtonPrimary must be in the application resources, and its
                    // value must be a Color for this cast.
                    viewModel.SubmitBackColor = (Color)Application.Current.Resources["SubmitButtonPrimary"];
                }
                else
                {
                    viewModel.ContactPage.IsEnabled = false;
                    viewModel.SubmitBackColor = Color.Gray;
                }
            }
        }
    }
}
