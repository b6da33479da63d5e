/*
 * Backs the forgotten-password page. The loader copies the school name, the feature switch and the
 * page HTML from App.ConfigData into a PageForgottenPasswordModel. The command asks the accounts
 * service to start a password reset for the entered email and shows the service's message whatever
 * the result, reloading the page from configuration on success. IsRunning and IsEnabled mark the
 * command's work, while IsBusy guards the loader.
 */
using MealPreOrder.Models;
using MealPreOrder.Services;
using MealPreOrder.Shared.Models;
using Xamarin.Forms;
using System;
using System.Windows.Input;
using Xamarin.Essentials;
using System.Threading.Tasks;

namespace MealPreOrder.ViewModels
{
    public class ForgottenPasswordViewModel : BaseViewModel
    {
        IApiServices_Logging _apiServices_Logging;
        IApiServices_Accounts _apiServices_Accounts;

        /// <summary>
        /// Created at construction, so the loader and the command can write its fields before any
        /// binding replaces it.
        /// </summary>
        PageForgottenPasswordModel _forgottenPasswordPage = new PageForgottenPasswordModel();
        public PageForgottenPasswordModel ForgottenPasswordPage
        {
            get { return _forgottenPasswordPage; }
            set { _forgottenPasswordPage = value; NotifyPropertyChanged("ForgottenPasswordPage"); }
        }

        #region Validations

        bool _isForgottenPasswordValid;
        public bool IsForgottenPasswordValid
        {
            get => _isForgottenPasswordValid;
            set
            {
                _isForgottenPasswordValid = value;
                NotifyPropertyChanged("IsForgottenPasswordValid");
            }
        }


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
        #endregion Validations

        public Command LoadForgottenPasswordCommand { get; set; }
        public ICommand ForgottenPasswordCommand => new Command(async () =>
        {
            IsRunning = true;
            IsEnabled = false;

            // The school id and the contact name and email come from configuration; only the
            // address comes from the form.
            var ForgottenPasswordResult = await _apiServices_Accounts.ForgottenPasswordAsync(App.ConfigData.School.SchoolEstablishmentId,
                    ForgottenPasswordPage.Email, App.ConfigData.Options.ContactEmail, App.ConfigData.Options.ContactName);
            await Application.Current.MainPage.DisplayAlert("Forgotten Password", ForgottenPasswordResult.Message, "Close");
            if (ForgottenPasswordResult.Result)
            {
                // The reload passes through the loader's IsBusy guard, so it is skipped if a load
                // is still running.
                await ExecuteLoadForgottenPasswordCommandAsync();
            }
            IsRunning = false;
            IsEnabled = true;
        });
        public INavigation Navigation { get; set; }

        public ForgottenPasswordViewModel(IApiServices_Logging apiServices_Logging, IApiServices_Accounts apiServices_Accounts)
        {

            _apiServices_Logging = apiServices_Logging;
            _apiServices_Accounts = apiServices_Accounts;

            // NOTE - You cannot await in constructor, this can be assigned to gloval Command
            LoadForgottenPasswordCommand = new Command(async () => await ExecuteLoadForgottenPasswordCommandAsync());

        }


        private async Task ExecuteLoadForgottenPasswordCommandAsync()
        {
            // Set before the busy check, so the title is applied even when a load is skipped.
            Title = "Northwind Academy";

            // A second call while a load is running returns at once.
            if (IsBusy)
                return;

            IsBusy = true;

            try
            {

                ForgottenPasswordPage.SchoolName = App.ConfigData.School.SchoolName;
                // Copies the configured feature switch into the page model's IsEnabled.
                ForgottenPasswordPage.IsEnabled = App.ConfigData.Permissions.EnableForgottenPassword;
                ForgottenPasswordPage.Description = App.ConfigData.Options.PageForgottenPasswordHtml;
            }
            catch (Exception ex)
            {
                // Cleared before the awaited log call, so a new load can start while the report is
                // being sent.
                IsBusy = false;

                try
                {
                    AuditServiceApiLogModel auditServiceApiLog = new AuditServiceApiLogModel()
                    {
                        Name = "ExecuteLoadForgottenPasswordCommandAsync Error",
                        UserId = App.LoggedInUser.UserID,
                        UserCode = App.LoggedInUser.UserCode,
                        Description = "Exception Error: " + ex.Message + " " + ex.StackTrace,
                        Parameters = $"Page Name: {EnumPage.ForgottenPassword}",
                        Guid = System.Guid.NewGuid().ToString(),
                        DateTimeRecorded = System.DateTime.Now,
                    };
                    await _apiServices_Logging.AddErrorLoggingAsync(auditServiceApiLog);
                }
                catch (Exception exc)
                {
                    // A failed report is caught and discarded, so the loader never throws.
                    string errMesg = exc.Message;
                }
            }

            IsBusy = false;

        }
    }
}
