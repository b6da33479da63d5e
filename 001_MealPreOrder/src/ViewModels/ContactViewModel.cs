/*
 * Backs the contact page. The loader fills a PageContactModel with HTML text and the target
 * address from App.ConfigData, plus the sender's name and email from App.LoggedInUser. The contact
 * command validates a copy of the form with data annotations and hands it to the device email app
 * through Xamarin.Essentials, reporting the outcome through ContactPage.Status and IsBusy.
 * Exceptions while loading or sending are reported to the logging service as audit entries, and a
 * failure of that report is discarded. The two alert commands reset the form and the inherited
 * alert fields to their defaults.
 */
using MealPreOrder.Models;
using MealPreOrder.Services;
using MealPreOrder.Shared.Models;
using System.Collections.Generic;
using System;
using System.ComponentModel.DataAnnotations;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using System.Threading.Tasks;

namespace MealPreOrder.ViewModels
{
    public class ContactViewModel : BaseViewModel
    {
        IApiServices_Accounts _apiServices_Accounts;
        IApiServices_Logging _apiServices_Logging;

        /// <summary>
        /// Form state the page binds to; the commands read and reset its fields directly.
        /// </summary>
        public PageContactModel ContactPage { get; set; }

        #region Validations

        bool _isEmailInvalid;
        public bool IsEmailInvalid
        {
            get => _isEmailInvalid;
            set
            {
                _isEmailInvalid = value;
                NotifyPropertyChanged("IsEmailInvalid");
            }
        }

        bool _isNameInvalid;
        public bool IsNameInvalid
        {
            get => _isNameInvalid;
            set
            {
                _isNameInvalid = value;
                NotifyPropertyChanged("IsNameInvalid");
            }
        }

        bool _isSubjectInvalid;
        public bool IsSubjectInvalid
        {
            get => _isSubjectInvalid;
            set
            {
                _isSubjectInvalid = value;
                NotifyPropertyChanged("IsSubjectInvalid");
            }
        }

        bool _isMessageInvalid;
        public bool IsMessageInvalid
        {
            get => _isMessageInvalid;
            set
            {
                _isMessageInvalid = value;
                NotifyPropertyChanged("IsMessageInvalid");
            }
        }

        #endregion Validations

        /// <summary>
        /// Written to the backing field in the constructor, so the first gray value raises no
        /// change.
        /// </summary>
        Color _submitBackColor;
        public Color SubmitBackColor
        {
            get => _submitBackColor;
            set
            {
                _submitBackColor = value;
                NotifyPropertyChanged("SubmitBackColor");
            }
        }

        public Command LoadContactCommand { get; set; }
        public ICommand ContactCommand => new Command(async () =>
        {

            bool isValid = false;
            string errorMessage = "";
            bool hasEmailSent = false;

            // Clears any earlier status and disables the page model before work starts. The page
            // model's IsEnabled stays false on every path below.
            ContactPage.Status = "";
            ContactPage.IsEnabled = false;
            IsBusy = true;

            // Validation runs on this copy, which takes the address from configuration rather than
            // from the form.
            PageContactModel contactModel = new PageContactModel()
            {
                EmailTo = App.ConfigData.Options.ContactEmail,
                Email = ContactPage.Email,
                Name = ContactPage.Name,
                Subject = ContactPage.Subject,
                Message = ContactPage.Message,
            };

            try
            {
                var validationContext = new ValidationContext(contactModel);
                var results = new List<ValidationResult>();
                // The final true validates every annotated property, not only required ones. Only
                // the overall flag is used; the individual results are not shown.
                isValid = Validator.TryValidateObject(contactModel, validationContext, results, true);


                if (isValid)
                {
                    // Shown before the email app opens, so the user sees the hand-off coming.
                    await Application.Current.MainPage.DisplayAlert("Alert", "Launching your email client to send this email", "Close");

                    try
                    {
                        // A null configured address, subject or message throws inside this try and
                        // ends up as the "Exception Error" status below.
                        List<string> toList = new List<string>() { contactModel.EmailTo.Trim() };

                        // ComposeAsync opens a draft in the device mail app, so hasEmailSent means
                        // the draft was handed over, not that a message was delivered.
                        await Email.ComposeAsync(new EmailMessage()
                        {
                            Subject = "[PreOrder] " + contactModel.Subject.Trim(),
                            Body = "(Please do not remove the [PreOrder] prefix in email subject)" + Environment.NewLine + Environment.NewLine + contactModel.Message.Trim(),
                            To = toList
                        });

                        hasEmailSent = true;
                    }
                    catch (FeatureNotSupportedException fbsEx)
                    {
                        // Email is not supported on this device
                        errorMessage = "Email is not supported on this device: " + fbsEx.Message;
                        hasEmailSent = false;
                    }
                    catch (Exception ex)
                    {
                        // Some other exception occurred
                        errorMessage = "Exception Error: " + ex.Message;
                        hasEmailSent = false;
                    }
                }

                // With an invalid form, hasEmailSent stays false and errorMessage stays empty, so
                // the else branch sets an empty status.
                if (hasEmailSent)
                {
                    IsBusy = false;
                    IsEnabled = true;
                    ContactPage.Status = "Please wait.. Launching your email app to send this email ....";
                    ContactPage.IsEnabled = false;

                    // Reset fields
                    ContactPage.Email = App.LoggedInUser.Email;
                    // Trim removes the space left by a missing part, so first name "Ann" with an
                    // empty last name gives "Ann".
                    ContactPage.Name = (App.LoggedInUser.Firstname +" "+ App.LoggedInUser.Lastname).Trim();
                    ContactPage.Subject = "";
                    ContactPage.Message = "";
                }
                else
                {
                    IsBusy = false;
                    ContactPage.IsEnabled = false;
                    ContactPage.Status = errorMessage;
                }
            }
            catch (Exception ex)
            {
                // Catches any exception raised outside the inner mail try, such as from validation
                // or the first alert.
                IsBusy = false;

                try
                {
                    // Parameters record both flags and every form field, so the logged entry shows
                    // how far the command got.
                    AuditServiceApiLogModel auditServiceApiLog = new AuditServiceApiLogModel()
                    {
                        Name = "ContactCommand Error",
                        UserId = App.LoggedInUser.UserID,
                        UserCode = App.LoggedInUser.UserCode,
                        Description = "Exception Error: " + ex.Message + " " + ex.StackTrace,
                        Parameters = $"isValid: {isValid} | hasEmailSent: {hasEmailSent} | Email: {contactModel.Email} | Name: {contactModel.Name} | Subject: {contactModel.Subject} | Message: {contactModel.Message}",
                        Guid = System.Guid.NewGuid().ToString(),
                    };
                    await _apiServices_Logging.AddErrorLoggingAsync( auditServiceApiLog);
                }
                catch (Exception exc)
                {
                    // A logging failure is caught here, so reporting an error never throws out of
                    // the command.
                    string errMesg = exc.Message;
                }
            }
        });

        #region Alert Command

        /// <summary>
        /// Both alert commands clear the form, hide the alert and restore the alert defaults, with
        /// the OK text set to "Ok".
        /// </summary>
        public ICommand AlertCancelCommand => new Command(() =>
        {
            IsEnabled = true;
            ContactPage.Email = "";
            ContactPage.Name = "";
            ContactPage.Subject = "";
            ContactPage.Message = "";
            ContactPage.IsEnabled = false;
            
            AlertShow = false;
            AlertShowOkBtn = false;
            AlertOkIsEnabledBtn = true;
            AlertOkText = "Ok";
            AlertCancelText = "Cancel";
            AlertTitle = "";
            AlertMessage = "";
        });

        public ICommand AlertOkCommand => new Command(() =>
        {
            IsEnabled = true;
            ContactPage.Email = "";
            ContactPage.Name = "";
            ContactPage.Subject = "";
            ContactPage.Message = "";
            ContactPage.IsEnabled = false;

            AlertShow = false;
            AlertShowOkBtn = false;
            AlertOkIsEnabledBtn = true;
            AlertOkText = "Ok";
            AlertCancelText = "Cancel";
            AlertTitle = "";
            AlertMessage = "";
        });

        #endregion Alert Command

        #region Constructor

        public ContactViewModel(IApiServices_Accounts apiServices_Accounts, IApiServices_Logging apiServices_Logging)
        {
            ContactPage = new PageContactModel();
            _submitBackColor = Color.Gray;

            _apiServices_Accounts = apiServices_Accounts;
            _apiServices_Logging = apiServices_Logging;

            // The constructor cannot await, so loading runs through this command instead.
            LoadContactCommand = new Command(async () => await ExecuteLoadContactCommandAsync());
        }

        #endregion Constructor

        #region Page Load


        /// <summary>
        /// Has no IsBusy guard, so each run overwrites the form with fresh values from
        /// configuration and the logged-in user.
        /// </summary>
        async private Task ExecuteLoadContactCommandAsync()
        {
            Title = "Northwind Academy";

            try
            {
                ContactPage.Description = App.ConfigData.Options.PageContactHtml;
                ContactPage.EmailTo = App.ConfigData.Options.ContactEmail;
                ContactPage.Email = App.LoggedInUser.Email;
                ContactPage.Name = (App.LoggedInUser.Firstname + " " + App.LoggedInUser.Lastname).Trim();
                ContactPage.Subject = "";
                ContactPage.Message = "";
                ContactPage.IsEnabled = false;
            }
            catch (Exception ex)
            {
                try
                {
                    // Unlike the entry in the contact command's handler, this one also records
                    // DateTimeRecorded.
                    AuditServiceApiLogModel auditServiceApiLog = new AuditServiceApiLogModel()
                    {
                        Name = "ExecuteLoadContactCommandAsync Error",
                        UserId = App.LoggedInUser.UserID,
                        UserCode = App.LoggedInUser.UserCode,
                        Description = "Exception Error: " + ex.Message + " " + ex.StackTrace,
                        Parameters = "",
                        Guid = System.Guid.NewGuid().ToString(),
                        DateTimeRecorded = System.DateTime.Now,
                    };
                    await _apiServices_Logging.AddErrorLoggingAsync(auditServiceApiLog);
                }
                catch (Exception exc)
                {
                    string errMesg = exc.Message;
                }
            }
        }

        #endregion Page Load

        /// <summary>
        /// Runs the same loader as LoadContactCommand; being async void, it gives a caller no task
        /// to await.
        /// </summary>
        async private void LoadContactPage()
        {
            await this.ExecuteLoadContactCommandAsync();
        }
    }
}
