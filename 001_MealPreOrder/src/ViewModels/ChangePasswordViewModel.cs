/*
 * Backs the change-password screen. LoadChangePasswordCommand fills ChangePasswordPage from the
 * logged-in user, the app config and the password held in secure storage. ChangePasswordCommand
 * sends that same model to the user API, so ChangePasswordPage is both what the view binds to and
 * what the API receives. After a successful change the new password is written under the
 * "LogInPassword" key, which the log-in screen also reads and writes, and the load then runs again
 * to refresh the fields. Load failures are sent to the logging API and are not shown to the user.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;
using MealPreOrder.Common;
using MealPreOrder.Services;
using MealPreOrder.Models;
using System.Windows.Input;
using MealPreOrder.Shared.Models;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MealPreOrder.ViewModels
{
    public class ChangePasswordViewModel : BaseViewModel
    {
        #region Global Variables

        /// <summary>
        /// User API; ChangePasswordCommand is the only code here that calls it.
        /// </summary>
        private readonly IApiServices_User _apiServices_User;
        /// <summary>
        /// Logging API; it receives the audit entries written when the load fails.
        /// </summary>
        private readonly IApiServices_Logging _apiServices_Logging;
        private PageChangePasswordModel _changePasswordPage;

        /// <summary>
        /// These validation flags are set from the view. The load resets only IsPasswordInvalid and
        /// IsNewPasswordConfirmInvalid; the others keep whatever value they last had.
        /// </summary>
        private bool _isChangePasswordValid = false;
        private bool _isEmailInvalid = false;
        private bool _isPasswordInvalid = false;

        private bool _isNewPasswordInvalid = false;
        private bool _isNewPasswordConfirmInvalid = false;

        #endregion

        #region New Code

        /// <summary>
        /// The load method edits members of the existing instance and never replaces it. This
        /// notification therefore fires only when a whole new model is assigned.
        /// </summary>
        public PageChangePasswordModel ChangePasswordPage
        {
            get
            {
                return _changePasswordPage;
            }
            set
            {
                _changePasswordPage = value;
                base.NotifyPropertyChanged("ChangePasswordPage");
            }
        }

        /// <summary>
        /// Assigned once in the constructor. It wraps ExecuteLoadChangePasswordCommandAsync, which
        /// is also called directly after a successful change.
        /// </summary>
        public Command LoadChangePasswordCommand { get; set; }

        public bool IsChangePasswordValid
        {
            get
            {
                return _isChangePasswordValid;
            }
            set
            {
                _isChangePasswordValid = value;
                base.NotifyPropertyChanged("IsChangePasswordValid");
            }
        }

        public bool IsEmailInvalid
        {
            get
            {
                return _isEmailInvalid;
            }
            set
            {
                _isEmailInvalid = value;
                base.NotifyPropertyChanged("IsEmailInvalid");
            }
        }

        public bool IsPasswordInvalid
        {
            get
            {
                return _isPasswordInvalid;
            }
            set
            {
                _isPasswordInvalid = value;
                base.NotifyPropertyChanged("IsPasswordInvalid");
            }
        }

        public bool IsNewPasswordInvalid
        {
            get
            {
                return _isNewPasswordInvalid;
            }
            set
            {
                _isNewPasswordInvalid = value;
                base.NotifyPropertyChanged("IsNewPasswordInvalid");
            }
        }

        public bool IsNewPasswordConfirmInvalid
        {
            get
            {
                return _isNewPasswordConfirmInvalid;
            }
            set
            {
                _isNewPasswordConfirmInvalid = value;
                base.NotifyPropertyChanged("IsNewPasswordConfirmInvalid");
            }
        }

        /// <summary>
        /// Starts as gray from the constructor; nothing else in this class changes it.
        /// </summary>
        Color _submitBackColor;
        public Color SubmitBackColor
        {
            get { return _submitBackColor; }
            set
            {
                _submitBackColor = value;
                NotifyPropertyChanged("SubmitBackColor");
            }
        }

        /// <summary>
        /// Read straight from App config on every get. Nothing here raises PropertyChanged for it,
        /// so the view only picks up a change when it rebinds.
        /// </summary>
        public bool ShowForgottenPassword
        {
            get { return App.ConfigData.Permissions.ShowForgottenPassword; }
        }

        /// <summary>
        /// Read live from the logged-in user, with no change notification.
        /// </summary>
        public bool ShowChangePassword
        {
            get { return App.LoggedInUser.ShowChangePassword; }
        }

        #endregion New Code

        #region Commands

        /// <summary>
        /// Each read builds a new Command. A run turns the spinner on and the page off, then sends
        /// the access token, establishment ID, user ID and the whole page model. It shows the API's
        /// message whether or not the change worked, and only then re-enables the page.
        /// </summary>
        public System.Windows.Input.ICommand ChangePasswordCommand
        {
            get
            {
                return new Command(async () =>
                    {
                        IsRunning = true;
                        IsEnabled = false;

                        ResultModel ChangePasswordResult = await _apiServices_User.ChangePasswordAsync(App.LoggedInUser.AccessToken, App.LoggedInUser.EstablishmentID, App.LoggedInUser.UserID, ChangePasswordPage);

                        await Application.Current.MainPage.DisplayAlert("Change Password", ChangePasswordResult.Message, "Close");

                        // The stored log-in password is replaced only on success. The reload that
                        // follows reads it back into Password and clears both new-password fields.
                        if (ChangePasswordResult.Result == true)
                        {
                            await SecureStorage.SetAsync("LogInPassword", ChangePasswordPage.NewPassword);
                            await ExecuteLoadChangePasswordCommandAsync();
                        }

                        IsRunning = false;
                        IsEnabled = true;
                });
            }
        }

        /// <summary>
        /// Shows fixed help text only; this class does not check the password against these rules.
        /// </summary>
        public ICommand PasswordHelpCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await Application.Current.MainPage.DisplayAlert("Password Help", "Password needs to be between 6 and 24 in length and contain at least one lowercase letter, one UPPERCASE letter and one numeric digit.", "Close");
                });
            }
        }

        #endregion Commands

        #region Page

        public INavigation Navigation { get; set; }

        #endregion Page

        #region Constructor

        /// <summary>
        /// Starts with an empty page model and a gray submit colour. The command only wraps the
        /// async load, so the command and the direct call after a change follow the same path.
        /// </summary>
        public ChangePasswordViewModel(IApiServices_Logging apiServices_Logging, IApiServices_User apiServices_User)
        {
            _changePasswordPage = new PageChangePasswordModel();
            _submitBackColor = Color.Gray;

            _apiServices_Logging = apiServices_Logging;
            _apiServices_User = apiServices_User;
            LoadChangePasswordCommand = new Command(async () => await ExecuteLoadChangePasswordCommandAsync());
        }

        /// <summary>
        /// Title is set before the busy guard. It therefore applies even when a load already in
        /// progress makes this call return at once.
        /// </summary>
        async Task ExecuteLoadChangePasswordCommandAsync()
        {
            Title = "Example Learning";

            if (IsBusy)
                return;

            IsBusy = true;

            try
            {
                ChangePasswordPage.UserDetails = App.LoggedInUser.Firstname + " " + App.LoggedInUser.Lastname;
                ChangePasswordPage.SchoolName = App.ConfigData.School.SchoolName;
                ChangePasswordPage.IsEnabled = App.LoggedInUser.EnableChangePassword;
                ChangePasswordPage.Description = App.LoggedInUser.PageChangePasswordHtml;
                ChangePasswordPage.Email = App.LoggedInUser.Email;

                // GetAsync returns null when the key has never been written. The null is mapped to
                // "" so the bound Password field never holds null.
                var storedPassword = await SecureStorage.GetAsync("LogInPassword");
                ChangePasswordPage.Password = storedPassword == null ? "" : storedPassword;

                // New-password fields are emptied on every load, including the reload after a
                // successful change.
                ChangePasswordPage.NewPassword = "";
                ChangePasswordPage.NewPasswordConfirm = "";

                IsPasswordInvalid = false;
                IsNewPasswordConfirmInvalid = false;
            }
            catch (Exception ex)
            {
                // IsBusy is cleared before the logging call. Any exception thrown by the logging
                // call itself is caught and dropped.
                IsBusy = false;

                try
                {
                    AuditServiceApiLogModel al = new AuditServiceApiLogModel
                    {
                        Name = "ExecuteLoadChangePasswordCommandAsync Error",
                        UserId = App.LoggedInUser.UserID,
                        UserCode = App.LoggedInUser.UserCode,
                        Description = "Exception Error: " + ex.Message + " " + ex.StackTrace,
                        Parameters = string.Format("Page Name: {0}", EnumPage.ChangePassword),
                        Guid = Guid.NewGuid().ToString(),
                        DateTimeRecorded = DateTime.Now
                    };
                    await _apiServices_Logging.AddErrorLoggingAsync(al);
                }
                catch (Exception exc) { var msg = exc.Message; }
            }

            // Runs after both a normal load and a caught failure. It also clears IsRunning, which
            // ChangePasswordCommand sets.
            IsRunning = false;
            IsBusy = false;
        }

        #endregion Constructor
    }
}
