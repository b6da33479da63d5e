/*
 * Runs the log-in screen. LoadLogInCommand fills LogInPage with the app version, school name,
 * login HTML and any email and password held in secure storage. LoginCommand validates a copy of
 * the entered fields, calls the accounts API and branches on the EnumLogInResult it returns. On
 * success it saves or removes the stored credentials according to RememberMe, resets session state
 * and replaces the main page with a new AppShell. On failure it fills alert fields that
 * AlertOkCommand or AlertCancelCommand later clear. When the server demands a new password, the
 * page switches into reset mode so that the next LoginCommand run also checks the new-password
 * fields.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using MealPreOrder.Common;
using MealPreOrder.Services;
using MealPreOrder.Models;
using System.Windows.Input;
using MealPreOrder.Shared.Models;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Essentials;

namespace MealPreOrder.ViewModels
{
    class LogInViewModel : BaseViewModel
    {
        #region Global Variables

        /// <summary>
        /// Accounts API; LoginCommand passes the live LogInPage to it.
        /// </summary>
        private readonly IApiServices_Accounts _apiServices_Accounts;
        private readonly IApiServices_Logging _apiServices_Logging;
        /// <summary>
        /// Used only to build the new AppShell after a successful log-in.
        /// </summary>
        private readonly ILibraryCommands _libraryCommands;

        /// <summary>
        /// The constructor assigns a fresh model over this inline one. Its instance is the one the
        /// view binds to.
        /// </summary>
        private PageLogInModel _pageLogInModel = new PageLogInModel();
        /// <summary>
        /// Set true only by the SuccessAndResetPassword branch and cleared by
        /// ResetPasswordCancelCommand.
        /// </summary>
        private bool _showResetPassword = false;
        /// <summary>
        /// Nothing in this class sets this to true; ResetPasswordCancelCommand clears it.
        /// </summary>
        private bool _isResetPasswordValid = false;

        /// <summary>
        /// These validation flags are only exposed for the view; no code in this class sets them.
        /// </summary>
        private bool _isEmailInvalid = false;
        private bool _isPasswordInvalid = false;

        private bool _isNewPasswordInvalid = false;
        private bool _isNewPasswordConfirmInvalid = false;

        #endregion

        #region New Code

        public PageLogInModel LogInPage
        {
            get
            {
                return _pageLogInModel;
            }
            set
            {
                _pageLogInModel = value;
                base.NotifyPropertyChanged("LogInPage");
            }
        }

        /// <summary>
        /// Never assigned.
        /// </summary>
        public Task Initialization { get; private set; }

        /// <summary>
        /// Assigned in the constructor; it wraps ExecuteLoadLogInCommandAsync.
        /// </summary>
        public Command LoadLogInCommand { get; set; }

        public bool ShowResetPassword
        {
            get
            {
                return _showResetPassword;
            }
            set
            {
                _showResetPassword = value;
                base.NotifyPropertyChanged("ShowResetPassword");
            }
        }

        public bool IsResetPasswordValid
        {
            get
            {
                return _isResetPasswordValid;
            }
            set
            {
                _isResetPasswordValid = value;
                base.NotifyPropertyChanged("IsResetPasswordValid");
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
        /// The constructor sets its starting value to gray.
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
        /// Read live from App config on each get, with no change notification.
        /// </summary>
        public bool ShowForgottenPassword
        {
            get { return App.ConfigData.Permissions.ShowForgottenPassword; }
        }

        #endregion New Code

        #region Commands

        /// <summary>
        /// Each read builds a new Command. A run turns off both IsEnabled and LogInPage.IsEnabled
        /// before the first await, and clears any old message. The success and reset-required
        /// branches re-enable the page. Both failure alerts leave it disabled until AlertOkCommand
        /// or AlertCancelCommand runs.
        /// </summary>
        public System.Windows.Input.ICommand LoginCommand
        {
            get
            {
                return new Command(async () =>
                {
                    EnumLogInResult LogInResult = EnumLogInResult.Failure;
                    bool isValid = false;

                    IsBusy = false;
                    LogInPage.Message = "";
                    LogInPage.IsEnabled = false;
                    IsEnabled = false;

                    // Only these five fields are copied, and validation runs on this copy. The API
                    // call below still receives LogInPage itself, including RememberMe and
                    // anything else on it.
                    PageLogInModel loginModel = new PageLogInModel
                    {
                        ResetPassword = LogInPage.ResetPassword,
                        NewPassword = LogInPage.NewPassword,
                        NewPasswordConfirm = LogInPage.NewPasswordConfirm,

                        Email = LogInPage.Email,
                        Password = LogInPage.Password
                    };

                    try
                    {
                        var context = new ValidationContext(loginModel);
                        var results = new List<ValidationResult>();
                        // Passing true runs every property-level data-annotation rule on the
                        // model, not only Required. Every failure is collected in results.
                        isValid = Validator.TryValidateObject(loginModel, context, results, true);

                        // Outside reset mode, errors on members whose first name starts with
                        // "NewPassword" are ignored. If results name only NewPassword and
                        // NewPasswordConfirm, isValid is forced to true. A single Email or
                        // Password error keeps it false.
                        if (loginModel.ResetPassword == false)
                        {
                            if (!results.Any(x => !x.MemberNames.FirstOrDefault().StartsWith("NewPassword")))
                            {
                                isValid = true;
                            }
                        }

                        if (isValid)
                        {
                            LogInResult = await _apiServices_Accounts.LoginAsync(LogInPage);
                            // Called after every log-in attempt that reaches the API, whatever the
                            // result.
                            _apiServices_Logging.TrimErrorsLogs();
                            
                            switch (LogInResult)
                            {
                                // Plain log-in and completed password reset share one success
                                // path. They differ only in which password is remembered.
                                case EnumLogInResult.SuccessLogIn:
                                case EnumLogInResult.SuccessResetPassword:

                                    try
                                    {
                                        // When RememberMe is on, the email is stored, plus the
                                        // password that is now valid: NewPassword after a reset,
                                        // otherwise Password.
                                        if (LogInPage.RememberMe == true)
                                        {
                                            SessionSettings.RememberMe = true;
                                            await SecureStorage.SetAsync("LogInEmail", LogInPage.Email);

                                            if (LogInResult == EnumLogInResult.SuccessResetPassword)
                                            {
                                                await SecureStorage.SetAsync("LogInPassword", LogInPage.NewPassword);
                                            }
                                            else
                                            {
                                                await SecureStorage.SetAsync("LogInPassword", LogInPage.Password);
                                            }
                                        }
                                        else
                                        {
                                            // With RememberMe off, both keys are removed, so the
                                            // next load starts with blank fields.
                                            SessionSettings.RememberMe = false;
                                            SecureStorage.Remove("LogInEmail");
                                            SecureStorage.Remove("LogInPassword");
                                        }

                                        // Any secure-storage exception only marks HasSecureStorage
                                        // false; the log-in still completes.
                                        LogInPage.HasSecureStorage = true;
                                    }
                                    catch (Exception)
                                    {
                                        LogInPage.HasSecureStorage = false;
                                    }

                                    IsEnabled = true;
                                    // Cached pre-orders are cleared and the logged-in user is
                                    // serialised into SessionSettings. Read-only state is reset so
                                    // the new shell starts without data from an earlier session.
                                    App.PreOrders_Session = null;
                                    App.PreOrders_Database = null;
                                    SessionSettings.LoggedInUser = JsonConvert.SerializeObject(App.LoggedInUser);
                                    SessionSettings.IsReadOnly = false;
                                    SessionSettings.SubmittedDate = null;
                                    App.IsReadOnlyReset = true;
                                    // Replacing MainPage swaps out the log-in page entirely. Any
                                    // work after this point in the success path would run with the
                                    // log-in page gone.
                                    Application.Current.MainPage = new AppShell(_libraryCommands);
                                    break;

                                case EnumLogInResult.Failure:
                                    // The user's message is set and the alert panel is shown.
                                    // Reset mode is left off, so the next attempt is a plain
                                    // log-in again.
                                    App.LoggedInUser.Message = "Log In Error";
                                    AlertShowOkBtn = false;
                                    AlertOkIsEnabledBtn = true;
                                    AlertOkText = "Ok";
                                    AlertCancelText = "Cancel";
                                    AlertTitle = "Log In Error";
                                    AlertMessage = "There was an error logging you in. Please check you have entered your correct SchoolURN, username and password.";
                                    AlertShow = true;

                                    LogInPage.ResetPassword = false;
                                    LogInPage.Message = App.LoggedInUser.Message;
                                    LogInPage.IsEnabled = false;
                                    break;

                                // Same alert layout as Failure, with a reset-specific message.
                                // Reset mode is also dropped, so the new-password fields are no
                                // longer required.
                                case EnumLogInResult.ResetPasswordFailed:
                                    App.LoggedInUser.Message = "Log In Error";
                                    AlertShowOkBtn = false;
                                    AlertOkIsEnabledBtn = true;
                                    AlertOkText = "Ok";
                                    AlertCancelText = "Cancel";
                                    AlertTitle = "Log In Error";
                                    AlertMessage = "There was an error resetting your password. Please check you have entered your correct SchoolURN, username and password.";
                                    AlertShow = true;

                                    LogInPage.ResetPassword = false;
                                    LogInPage.Message = App.LoggedInUser.Message;
                                    LogInPage.IsEnabled = false;
                                    break;

                                // The server wants a new password before it completes the log-in.
                                // The page enters reset mode with empty new-password fields and is
                                // re-enabled. The next run then keeps NewPassword validation
                                // errors, because ResetPassword is true.
                                case EnumLogInResult.SuccessAndResetPassword:
                                    ShowResetPassword = true;

                                    LogInPage.ResetPassword = true;
                                    LogInPage.NewPassword = "";
                                    LogInPage.NewPasswordConfirm = "";
                                    LogInPage.Message = "";
                                    LogInPage.IsEnabled = true;
                                    LogInPage.IsBusy = false;

                                    IsEnabled = true;
                                    break;
                            }
                        }
                        else
                        {
                            // Validation failures show only this generic alert. The detail in
                            // results is not displayed.
                            await Application.Current.MainPage.DisplayAlert("Submit Log In", "There was a validation error", "Close");
                        }
                    }
                    catch (Exception ex)
                    {
                        // The audit entry records the email and only whether a password was
                        // entered, not its value. Any exception from the logging call is caught
                        // and dropped.
                        try
                        {
                            AuditServiceApiLogModel al = new AuditServiceApiLogModel
                            {
                                Name = "LoginCommand Error",
                                UserId = App.LoggedInUser.UserID,
                                UserCode = App.LoggedInUser.UserCode,
                                Description = "Exception Error: " + ex.Message + " " + ex.StackTrace,
                                Parameters = string.Format("isValid: {0} | isLoggedIn: {1} | Email: {2} | Password Supplied: {3}", isValid, LogInResult, loginModel.Email, loginModel.Password != "" ? "true" : "false"),
                                Guid = Guid.NewGuid().ToString()
                            };
                            await _apiServices_Logging.AddErrorLoggingAsync(al);
                        }
                        catch (Exception exc) { var msg = exc.Message; }
                    }
                });
            }
        }

        /// <summary>
        /// Leaves reset mode and empties both new-password fields. It restores the enabled state
        /// but keeps the entered email and password.
        /// </summary>
        public ICommand ResetPasswordCancelCommand
        {
            get
            {
                return new Command(() =>
                {
                    IsResetPasswordValid = false;
                    ShowResetPassword = false;

                    LogInPage.ResetPassword = false;
                    LogInPage.NewPassword = "";
                    LogInPage.NewPasswordConfirm = "";
                    LogInPage.Message = "";
                    LogInPage.IsEnabled = true;                
                    IsBusy = false;
                    IsEnabled = true;
                });
            }
        }

        public System.Windows.Input.ICommand PasswordHelpCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await Application.Current.MainPage.DisplayAlert("Password Help", "Password needs to be between 6 and 24 in length and contain at least one lowercase letter, one UPPERCASE letter and one numeric digit.", "Close");
                });                
            }
        }

        /// <summary>
        /// Dismisses the failure alert. It also wipes the entered email and password, resets the
        /// alert text and buttons to their defaults, and re-enables the page.
        /// </summary>
        public ICommand AlertCancelCommand
        {
            get
            {
                return new Command(() =>
                {
                    IsEnabled = true;
                    LogInPage.Email = "";
                    LogInPage.Password = "";
                    LogInPage.IsEnabled = false;
                    AlertShow = false;
                    AlertShowOkBtn = false;
                    AlertOkIsEnabledBtn = true;
                    AlertOkText = "Ok";
                    AlertCancelText = "Cancel";
                    AlertTitle = "";
                    AlertMessage = "";
                });
            }
        }

        /// <summary>
        /// Does the same clean-up as AlertCancelCommand, then also opens the school URN address
        /// from SessionSettings.
        /// </summary>
        public ICommand AlertOkCommand
        {
            get
            {
                return new Command(() =>
                {
                    IsEnabled = true;
                    LogInPage.Email = "";
                    LogInPage.Password = "";
                    LogInPage.IsEnabled = false;
                    AlertShow = false;
                    AlertShowOkBtn = false;
                    AlertOkIsEnabledBtn = true;
                    AlertOkText = "Ok";
                    AlertCancelText = "Cancel";
                    AlertTitle = "";
                    AlertMessage = "";
                    // The launch is started and not awaited; the discard drops the returned task.
                    _ = Launcher.OpenAsync(SessionSettings.SchoolUrnUrl);
                });
            }
        }

        /// <summary>
        /// Switches the Shell to the forgotten-password section by matching its Id.
        /// </summary>
        public ICommand ForgottenPasswordCommand
        {
            get
            {
                return new Command(() =>
                {
                    Shell.Current.CurrentItem = Shell.Current.Items.Where(x => x.Id == App.shell_ForgottenPasswordId).FirstOrDefault();
                });
            }
        }

        #endregion Commands

        #region Page

        public INavigation Navigation { get; set; }

        #endregion Page

        #region Constructor

        /// <summary>
        /// Reads App.LoggedInUser.Message and SessionSettings.RememberMe, so both must be set up
        /// before this view model is built. A message left on the user by an earlier attempt
        /// appears on the new page.
        /// </summary>
        public LogInViewModel(IApiServices_Accounts apiServices_Accounts, IApiServices_Logging apiServices_Logging, ILibraryCommands libraryCommands)
        {
            _pageLogInModel = new PageLogInModel();
            _submitBackColor = Color.Gray;

            Title = "";

            _apiServices_Accounts = apiServices_Accounts;
            _apiServices_Logging = apiServices_Logging;
            _libraryCommands = libraryCommands;

            LogInPage.Message = App.LoggedInUser.Message;
            LogInPage.RememberMe = SessionSettings.RememberMe;

            LoadLogInCommand = new Command(async () => await ExecuteLoadLogInCommandAsync());
        }

        /// <summary>
        /// The busy guard sits inside the try. An early return leaves IsBusy true, as set by the
        /// load that is already running.
        /// </summary>
        async Task ExecuteLoadLogInCommandAsync()
        {
            try
            {
                if (IsBusy)
                    return;

                IsBusy = true;

                LogInPage.AppVersion = App.AppVersion;
                LogInPage.NewPassword = "";
                LogInPage.NewPasswordConfirm = "";
                // App.ConfigData, its School and its Options are read here. If any of them throws,
                // control jumps to the catch below.
                LogInPage.SchoolName = App.ConfigData.School.SchoolName;

                LogInPage.Description = App.ConfigData.Options.PageLoginHtml;

                // Stored values are read before any removal. Even with RememberMe off, the fields
                // get the last remembered email and password this once, and then the keys are
                // deleted.
                var storedEmail = await SecureStorage.GetAsync("LogInEmail");
                LogInPage.Email = storedEmail == null ? "" : storedEmail;
                
                var storedPassword = await SecureStorage.GetAsync("LogInPassword");
                LogInPage.Password = storedPassword == null ? "" : storedPassword;

                // RememberMe comes from SessionSettings via the constructor. When it is off,
                // stored credentials are removed after being read into the page.
                if (LogInPage.RememberMe == false)
                {
                    SecureStorage.Remove("LogInEmail");
                    SecureStorage.Remove("LogInPassword");
                }

                LogInPage.HasSecureStorage = true;
            }
            catch (Exception ex)
            {
                // Any exception in the load, not only secure-storage ones, marks HasSecureStorage
                // false.
                IsBusy = false;
                LogInPage.HasSecureStorage = false;

                try
                {
                    AuditServiceApiLogModel al = new AuditServiceApiLogModel
                    {
                        Name = "InitializeAsync Error",
                        UserId = App.LoggedInUser.UserID,
                        UserCode = App.LoggedInUser.UserCode,
                        Description = "Exception Error: " + ex.Message + " " + ex.StackTrace,
                        Parameters = "",
                        Guid = Guid.NewGuid().ToString(),
                        DateTimeRecorded = DateTime.Now
                    };
                    await _apiServices_Logging.AddErrorLoggingAsync(al);
                }
                catch (Exception exc) { var msg = exc.Message; }
            }

            // Reached after a normal load or a caught failure, but not after the early busy
            // return.
            IsBusy = false;
        }

        #endregion Constructor
    }
}
