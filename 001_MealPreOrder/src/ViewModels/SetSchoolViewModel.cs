/*
 * Drives the page where the user picks a school by its URN before using the app. Loading shows any
 * pending system alert once, then copies a school already held in App.ConfigData into the page
 * model. FindSchoolCommand fetches that URN's configuration and asks the user to confirm the
 * school name. It enables the page only when the confirmed data also passes data-annotation
 * validation. SetSchoolCommand then saves the configuration into SessionSettings and
 * App.ConfigData and rebuilds the shell, while ChangeSchoolCommand clears the page and the saved
 * school. The help and alert commands fetch and open the web page for finding a URN, and IsBusy
 * stops loading or searching from running twice at once.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using MealPreOrder.Common;
using MealPreOrder.Models;
using MealPreOrder.Services;
using MealPreOrder.Shared.Models;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace MealPreOrder.ViewModels
{
    public class SetSchoolViewModel : BaseViewModel
    {
        /// <summary>
        /// Class Object declarations
        /// </summary>
        #region Class Object Declarations
        private readonly IApiServices_Accounts _apiServices_Accounts;
        /// <summary>
        /// Used only to log errors raised while loading.
        /// </summary>
        private readonly IApiServices_Logging _apiServices_Logging;
        /// <summary>
        /// Handed to the new AppShell once a school is set.
        /// </summary>
        private readonly ILibraryCommands _libraryCommands;
        #endregion Class Object Declarations

        /// <summary>
        /// Class Model Declarations
        /// </summary>
        #region Class Model Declarations
        private PageSetSchoolModel _setSchoolPage = new PageSetSchoolModel();
        /// <summary>Holds Page Info model Details</summary>
        public PageSetSchoolModel SetSchoolPage { get => _setSchoolPage; set { _setSchoolPage = value; NotifyPropertyChanged("SetSchoolPage"); } }
        #endregion Class Model Declarations

        /// <summary>
        /// Constructer
        /// </summary>
        #region Constructer
        public SetSchoolViewModel(IApiServices_Accounts apiServices_Accounts, ILibraryCommands libraryCommands, IApiServices_Logging apiServices_Logging)
        {
            _apiServices_Accounts = apiServices_Accounts;
            _libraryCommands = libraryCommands;
            _apiServices_Logging = apiServices_Logging;

            // Only the load command is created once. Every other command property builds a new
            // Command each time it is read.
            LoadSetSchoolCommand = new Command(async () => await ExecuteLoadSetSchoolCommandAsync());
        }
        #endregion Constructer

        /// <summary>
        /// Load Set School Command Async
        /// </summary>
        private async Task ExecuteLoadSetSchoolCommandAsync()
        {
            // The alert is shown and cleared before the busy check, so it appears once even when a
            // load is already running.
            if (!string.IsNullOrEmpty(SessionSettings.System_AlertMessage))
            {
                await Application.Current.MainPage.DisplayAlert("Alert Message", SessionSettings.System_AlertMessage, "Close");
                SessionSettings.System_AlertMessage = "";
            }

            if (IsBusy)
                return;
            IsBusy = true;

            try
            {
                // get app version
                SetSchoolPage.AppVersion = App.AppVersion;

                // validate page and set controls
                SetSchoolPage.IsSchoolValid = false; ;
                // Loading always marks the school as not valid, in both the page and the session,
                // even when a saved configuration exists, until the user confirms it again.
                SessionSettings.System_IsSchoolValid = false;
                if (App.ConfigData != null)
                {
                    // Only the URN, name and relay URL are copied, into the page's existing
                    // ConfigData.School, which must already exist on the page model.
                    SetSchoolPage.ConfigData.School.SchoolRelayUrl = App.ConfigData.School.SchoolRelayUrl;
                    SetSchoolPage.ConfigData.School.SchoolUrn = App.ConfigData.School.SchoolUrn;
                    SetSchoolPage.ConfigData.School.SchoolName = App.ConfigData.School.SchoolName;

                    // save settings
                    SessionSettings.System_SchoolUrn = App.ConfigData.School.SchoolUrn;
                    // Permissions must be present in App.ConfigData. Otherwise this throws, and
                    // the error is logged instead.
                    SessionSettings.System_UpdatedDateTime = App.ConfigData.Permissions.UpdatedDateTime.ToString();

                    Title = "";
                }
                else
                {
                    Title = "";
                }
            }
            catch (Exception ex)
            {
                IsBusy = false;
                // The log entry has no user ID or code, and a failure while logging is swallowed.
                try
                {
                    // audit save error log
                    AuditServiceApiLogModel log = new AuditServiceApiLogModel
                    {
                        Name = "ExecuteLoadSetSchoolCommandAsync Error",
                        Description = string.Concat("Exception Error: ", ex.Message, " ", ex.StackTrace),
                        Parameters = string.Format("Page Name: {0}", EnumPage.SetSchool),
                        Guid = Guid.NewGuid().ToString(),
                        DateTimeRecorded = DateTime.Now
                    };

                    await _apiServices_Logging.AddErrorLoggingAsync(log);
                }
                catch (Exception exc)
                {
                    string strErr = exc.Message;
                }
            }

            // Reached after both the normal path and the catch, so the busy flag does not stay set
            // after a load.
            IsBusy = false;
        }

        /// <summary>
        /// Alert Ok Command
        /// </summary>
        #region Alert Ok Command
        public ICommand AlertOkCommand
        {
            get
            {
                return new Command(() =>
                {
                    // Does nothing until the help command has fetched a non-blank URL. This
                    // matches the OK button being disabled when the fetch fails.
                    if (string.IsNullOrWhiteSpace(SessionSettings.SchoolUrnUrl))
                        return;

                    // alert
                    IsEnabled = true;
                    // Returns the alert to its closed default state before opening the link.
                    AlertShow = false;
                    AlertShowOkBtn = false;
                    AlertOkIsEnabledBtn = true;
                    AlertOkText = "Ok";
                    AlertCancelText = "Cancel";
                    AlertTitle = "";
                    AlertMessage = "";

                    // OpenAsync is not awaited, so the command returns while the browser is being
                    // opened.
                    Xamarin.Essentials.Launcher.OpenAsync(SessionSettings.SchoolUrnUrl);
                });
            }
        }
        #endregion Alert Ok Command

        /// <summary>
        /// Alert Cancel Command
        /// </summary>
        #region Alert Cancel Command
        public ICommand AlertCancelCommand
        {
            get
            {
                return new Command(() =>
                {
                    // alert
                    IsEnabled = true;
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
        #endregion Alert Cancel Command

        /// <summary>
        /// School Urn Help Command
        /// </summary>
        #region School Urn Help Command
        public ICommand SchoolUrnHelpCommand
        {
            get
            {
                return new Command(async () =>
                {
                    // The alert opens first with OK disabled and a waiting notice, so the user
                    // sees progress while the URL is fetched.
                    AlertShowOkBtn = true;
                    AlertOkIsEnabledBtn = false;
                    AlertOkText = "Go to website";
                    AlertCancelText = "Cancel";
                    AlertTitle = "School URN";
                    AlertMessage = "You should have been informed of your school URN when you were sent your log in details." +
                                    "<br/><br/>However you can get your school URN from this government website:" +
                                    "<br/><br/><strong><font color='red'>Please wait. Fetching the URL ...</font></strong>";
                    AlertShow = true;

                    // Stored in SessionSettings so AlertOkCommand can open it later. A failed
                    // fetch stores an empty string.
                    SessionSettings.SchoolUrnUrl = await _apiServices_Accounts.GetSchoolUrnUrlAsync();

                    AlertShowOkBtn = true;
                    // A blank URL leaves OK disabled and turns its text into the error message,
                    // and the body then shows an empty link.
                    if (!string.IsNullOrWhiteSpace(SessionSettings.SchoolUrnUrl))
                    {
                        AlertOkIsEnabledBtn = true;
                        AlertOkText = "Go to website";
                    }
                    else
                    {
                        AlertOkIsEnabledBtn = false;
                        AlertOkText = "Error getting URL for school URN";
                    }
                    AlertCancelText = "Cancel";
                    AlertTitle = "School URN";
                    AlertMessage = "You should have been informed of your school URN when you were sent your log in details." +
                                    "<br/><br/>However you can get your school URN from this government website:" +
                                    "<br/><br/><font color='blue'>" + SessionSettings.SchoolUrnUrl + "</font>";
                    AlertShow = true;
                });
            }
        }
        #endregion School Urn Help Command

        /// <summary>
        /// Find School Command
        /// </summary>
        #region Find School Command
        public ICommand FindSchoolCommand
        {
            get
            {
                return new Command(async () =>
                {
                    try
                    {
                        // A tap while a search is running returns straight away, skipping
                        // validation and leaving IsEnabled unchanged.
                        if (IsBusy)
                            return;
                        IsBusy = true;

                        // set config data model
                        if (SetSchoolPage.ConfigData.School.SchoolUrn != "")
                        {
                            // The URN is copied first because the lookup replaces ConfigData, and
                            // the not-found message needs the original value.
                            string SchoolUrn = SetSchoolPage.ConfigData.School.SchoolUrn;
                            // Null means not found or failed, and both cases go to the not-found
                            // branch below.
                            SetSchoolPage.ConfigData = await _apiServices_Accounts.GetConfigDataAsync(SchoolUrn);

                            if (SetSchoolPage.ConfigData != null)
                            {
                                // Yes only marks the school valid; nothing is saved until
                                // SetSchoolCommand runs.
                                if (await Application.Current.MainPage.DisplayAlert("School Found", "Select " + SetSchoolPage.ConfigData.School.SchoolName, "Yes", "No"))
                                    SetSchoolPage.IsSchoolValid = true;
                                else
                                {
                                    SetSchoolPage.IsSchoolValid = false;
                                    // No resets the page to the placeholder school used on every
                                    // failure path. Its empty URN makes a further search skip the
                                    // request until a new URN is entered.
                                    SetSchoolPage.ConfigData = new ConfigDataModel() { School = new ConfigDataSchoolModel() };
                                    SetSchoolPage.ConfigData.School.SchoolUrn = "";
                                    SetSchoolPage.ConfigData.School.SchoolName = "Please enter a valid school URN";
                                    SetSchoolPage.ConfigData.School.SchoolRelayUrl = "";
                                }
                            }
                            else
                            {
                                // no scool found
                                await Application.Current.MainPage.DisplayAlert("Set School", "No school found school URN " + SchoolUrn, "Close");

                                SetSchoolPage.IsSchoolValid = false;
                                SetSchoolPage.ConfigData = new ConfigDataModel()
                                {
                                    School = new ConfigDataSchoolModel()
                                    {
                                        SchoolUrn = "",
                                        SchoolName = "Please enter a valid school URN",
                                        SchoolRelayUrl = ""
                                    }
                                };
                            }
                        }
                        else
                        {
                            // An empty URN skips the request and resets to the placeholder. A null
                            // URN is not equal to the empty string, so it would be sent.
                            SetSchoolPage.IsSchoolValid = false;
                            SetSchoolPage.ConfigData = new ConfigDataModel()
                            {
                                School = new ConfigDataSchoolModel()
                                {
                                    SchoolUrn = "",
                                    SchoolName = "Please enter a valid school URN",
                                    SchoolRelayUrl = ""
                                }
                            };
                        }
                    }
                    catch
                    {
                        // Any exception, including one from a dialog, shows a connection message
                        // and resets to the placeholder.
                        await Application.Current.MainPage.DisplayAlert("Set School", "There was an connect error getting school data", "Close");

                        SetSchoolPage.IsSchoolValid = false;
                        SetSchoolPage.ConfigData = new ConfigDataModel()
                        {
                            School = new ConfigDataSchoolModel()
                            {
                                SchoolUrn = "",
                                SchoolName = "Please enter a valid school URN",
                                SchoolRelayUrl = ""
                            }
                        };
                    }

                    // validate entry
                    var validationContext = new ValidationContext(SetSchoolPage);
                    var validationResults = new List<ValidationResult>();

                    // Validation runs after every outcome, using PageSetSchoolModel's
                    // data-annotation attributes. The page is enabled only when both validation
                    // and the user's confirmation pass.
                    bool _valid = Validator.TryValidateObject(SetSchoolPage, validationContext, validationResults, validateAllProperties: true);

                    IsBusy = false;
                    if (_valid && SetSchoolPage.IsSchoolValid)
                        IsEnabled = true;
                    else
                        IsEnabled = false;
                });
            }
        }
        #endregion Find School Command

        /// <summary>
        /// Change School Command
        /// </summary>
        #region Change School Command
        public ICommand ChangeSchoolCommand
        {
            get
            {
                return new Command(() =>
                {
                    // Clears the page and the saved session school, but leaves App.ConfigData as
                    // it was.
                    SetSchoolPage.ConfigData = new ConfigDataModel()
                    {
                        School = new ConfigDataSchoolModel()
                        {
                            SchoolUrn = "",
                            SchoolName = "Please enter a valid school URN",
                            SchoolRelayUrl = ""
                        }
                    };

                    SetSchoolPage.IsSchoolValid = false;

                    SessionSettings.System_IsSchoolValid = false;
                    SessionSettings.System_SchoolUrn = "";
                    SessionSettings.System_UpdatedDateTime = "";
                });
            }
        }
        #endregion Change School Command

        /// <summary>
        /// Set School Command
        /// </summary>
        #region Set School Command
        public ICommand SetSchoolCommand
        {
            get
            {
                return new Command(() =>
                {
                    // The page is disabled first, before the settings are written and the shell is
                    // replaced.
                    IsEnabled = false;

                    #region Save Settings
                    SessionSettings.System_IsSchoolValid = true;
                    SessionSettings.System_SchoolUrn = SetSchoolPage.ConfigData.School.SchoolUrn;
                    // Permissions is read with no null check, so the confirmed configuration must
                    // include it.
                    SessionSettings.System_UpdatedDateTime = SetSchoolPage.ConfigData.Permissions.UpdatedDateTime.ToString();
                    SessionSettings.System_IsDisabled = SetSchoolPage.ConfigData.Permissions.IsDisabled;
                    SessionSettings.System_IsDisabledMessageHtml = SetSchoolPage.ConfigData.Permissions.IsDisabledMessageHtml;
                    SessionSettings.System_IsDisabledUri = SetSchoolPage.ConfigData.Permissions.IsDisabledUrl;
                    SessionSettings.System_IsDisabledUriText = SetSchoolPage.ConfigData.Permissions.IsDisabledUrlText;
                    // The whole configuration is saved as JSON in SessionSettings and also kept in
                    // App.ConfigData. LoginAsync reads the relay URL from App.ConfigData.
                    SessionSettings.ConfigData = JsonConvert.SerializeObject(SetSchoolPage.ConfigData);
                    App.ConfigData = SetSchoolPage.ConfigData;
                    #endregion Save Settings

                    // return to setting
                    Application.Current.MainPage = new AppShell(_libraryCommands);
                });
            }
        }
        #endregion Set School Command

        /// <summary>
        /// Navigation
        /// </summary>
        #region Navigation
        public INavigation Navigation { get; set; }
        #endregion Navigation

        /// <summary>
        /// Load Set School Command
        /// </summary>
        public Command LoadSetSchoolCommand { get; set; }
    }
}
