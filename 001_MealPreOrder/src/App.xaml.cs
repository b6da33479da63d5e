/*
 * Starts the app and keeps its session state in step with the server. The constructor clears
 * stored secrets after an install or update, registers view models and API services in an Autofac
 * container, installs that container as the common service locator, and then calls SetMainPage.
 * SetMainPage restores the cached config and user from JSON in SessionSettings, restarts the
 * polling timers, and picks SetSchoolPage, HoldingPage or AppShell. The timers check network
 * state, a read-only reset flag, and whether the server's config or user data has changed; a
 * detected change clears the cached state and runs SetMainPage again on the main thread. OnStart
 * and OnResume first upload audit entries that were saved offline, and the static properties hold
 * session data that pages read and write.
 */
using CommonServiceLocator;
using Autofac;
using Autofac.Extras.CommonServiceLocator;
using MealPreOrder.Common;
using MealPreOrder.Models;
using MealPreOrder.Services;
using MealPreOrder.Shared.Models;
using MealPreOrder.ViewModels;
using MealPreOrder.Views;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MealPreOrder
{
    public partial class App : Application
    {
        /// <summary>
        /// Network status timer, firing every 10 seconds; each SetMainPage call disposes it and the
        /// three timers below and creates new ones.
        /// </summary>
        public static Timer _timer;
        /// <summary>
        /// Drives Common_CheckBackEndCompletedFlag, which is the only code here that sets
        /// IsReadOnlyReset.
        /// </summary>
        public static Timer _isReadOnlyTimer;
        /// <summary>
        /// Period is 60000 ms when no school config is stored, otherwise the school's
        /// SessionTimeOutMins converted to milliseconds.
        /// </summary>
        public static Timer _refreshConfigDataTimer;
        public static Timer _refreshUserDataTimer;
        /// <summary>
        /// Filled lazily by LoadAppSettings; stays null when the resource is missing or unreadable,
        /// so every later read of AppSettings tries loading again.
        /// </summary>
        private static AppSettings _appSettings;
        /// <summary>
        /// Used only in the constructor, where the container is built once from it.
        /// </summary>
        private readonly ContainerBuilder _containerBuilder;
        /// <summary>
        /// Backing field for ConnectionStatus; the getter adds the "Status: " prefix when it is
        /// read.
        /// </summary>
        private string _connectionStatus = "Unknown";
        private bool _isVisible;

        /// <summary>
        /// Deserialized from SessionSettings.ConfigData in SetMainPage and replaced by
        /// Common_CheckRefreshConfigData; it is null when nothing is stored or after a detected
        /// config change.
        /// </summary>
        public static ConfigDataModel ConfigData { get; set; }

        /// <summary>
        /// Restored from SessionSettings.LoggedInUser. An empty UserDataModel with no access token
        /// is used when nobody is logged in; the value is null from a server-side reset until
        /// SetMainPage runs.
        /// </summary>
        public static UserDataModel LoggedInUser { get; set; }

        /// <summary>
        /// Evaluated once, when the class is first used, so the version text is fixed for the life
        /// of the process.
        /// </summary>
        public static string AppVersion { get; set; } = "App Version: <strong>" + VersionTracking.CurrentVersion + "</strong>";
        public static bool LogOutAndResetSchool { get; set; } = false;
        public static int DefaultMenubarHeight { get; set; } = 70;
        public static List<PreOrderMenuData> BaseMenus { get; set; } = null;
        public static PagePreOrderModel PreOrders_Database { get; set; } = null;
        public static PagePreOrderModel PreOrders_Session { get; set; } = null; // similiar to the drag + drop 'add to cart' concept to allow editing and global access
        public static PreOrderMealData SelectedMeal { get; set; } = null; // this is the current meal, each menu holds this order_status etc and is used to determine if it has been changed (matches hho id if original, none if new)
        public static PreOrderMealData OriginalMeal { get; set; } = null; // useful for those menuitems that can change primary mealid and chmoices, i.e. sandwich and drinks
        public static PreOrderMealData DatabaseMeal { get; set; } = null;

        public static string CurrencySymbol { get; set; } = "";

        public static decimal CurrentSpendLimit { get; set; } = 0.0M; // final spendlimit amount (including household inheritance)
        public static decimal CurrentSpendLimitAvailable { get; set; } = 0.0M; // initally: balance + spendlimit, reduced by spend limit per day
        public static decimal CurrentSpendLimitBalance { get; set; } = 0.0M; // initally: balance + spendlimit, reduced by spend limit per day
        public static EnumSpendLimitType CurrentSpendLimitType { get; set; } = EnumSpendLimitType.Daily;

        public static decimal CurrentBalance { get; set; } = 0.0M;
        public static decimal CurrentAvailableBalance { get; set; } = 0.0M; // balance - outstanding pre-orders
        public static decimal CurrentSupplement { get; set; } = 0.0M;

        public static decimal CurrentPreOrderBalance { get; set; } = 0.0M;
        public static decimal CurrentPreOrderTotal { get; set; } = 0.0M;

        public static Guid shell_HomeId = Guid.Empty;
        public static Guid shell_AboutId = Guid.Empty;
        public static Guid shell_LogInId = Guid.Empty;
        public static Guid shell_ContactId = Guid.Empty;
        public static Guid shell_ForgottenPasswordId = Guid.Empty;
        public static Guid shell_ChangePasswordId = Guid.Empty;
        public static Guid shell_UserDetailsId = Guid.Empty;
        public static Guid shell_PreOrderId = Guid.Empty;
        public static Guid shell_TransactionsId = Guid.Empty;
        public static Guid shell_HelpId = Guid.Empty;
        public static Guid shell_HoldingId = Guid.Empty;
        public static Guid shell_AuditLogsId = Guid.Empty;
        public static Guid shell_SchoolId = Guid.Empty;

        /// <summary>
        /// Nothing in this class sets it back to false.
        /// </summary>
        public static bool IsReadOnlyReset { get; set; } = false;

        #region APP SETTINGS
        /// <summary>
        /// Reading this property triggers the load on first use; it returns null if the load fails.
        /// </summary>
        public static AppSettings AppSettings
        {
            get
            {
                if (_appSettings == null)
                    LoadAppSettings();

                return _appSettings;
            }
        }
        private static void LoadAppSettings()
        {
            try
            {
                // The resource name must match an embedded appsettings.json in the same assembly
                // as AppSettings.
                Assembly assembly = typeof(AppSettings).GetTypeInfo().Assembly;
                Stream stream = assembly.GetManifestResourceStream("MealPreOrder.appsettings.json");
                // A missing resource leaves _appSettings null without raising an error.
                if (stream == null)
                    return;
                // The using block disposes the reader and the manifest stream under it. Any
                // exception in the parse is swallowed by the empty catch, which leaves the
                // settings null.
                using (StreamReader reader = new StreamReader(stream))
                {
                    _appSettings = JsonConvert.DeserializeObject<AppSettings>(reader.ReadToEnd());
                }
            }
            catch
            { 
            }
        }
        #endregion

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Setting "No Internet Connection" makes the getter return "Status: No Internet
        /// Connection".
        /// </summary>
        public string ConnectionStatus
        {
            get => "Status: " + _connectionStatus;
            set
            {
                _connectionStatus = value;
                NotifyPropertyChanged();
            }
        }
        public bool IsVisible
        {
            get => _isVisible;
            set
            {
                _isVisible = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// CallerMemberName supplies the calling setter's name, so the ConnectionStatus setter
        /// raises the event for "ConnectionStatus".
        /// </summary>
        protected void NotifyPropertyChanged([CallerMemberName] String propertyName = "") =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        public App()
        {

            InitializeComponent();

            // A new install, a new version or a new build each wipe secure storage and the cached
            // config. SetMainPage then finds no config and shows the school setup path instead of
            // reusing data from the older build.
            if (VersionTracking.IsFirstLaunchEver || VersionTracking.IsFirstLaunchForCurrentVersion || VersionTracking.IsFirstLaunchForCurrentBuild)
            {
                // APP IS INSTALLED OR UPDATED
                SecureStorage.RemoveAll();
                SessionSettings.ConfigData = "";
            }

            #region INITIALISE
            // View models are registered as themselves; services are registered by their
            // interfaces.
            _containerBuilder = new ContainerBuilder();

            _containerBuilder.RegisterType<AboutViewModel>();
            _containerBuilder.RegisterType<AuditLogsViewModel>();
            _containerBuilder.RegisterType<BaseViewModel>();
            _containerBuilder.RegisterType<ContactViewModel>();
            _containerBuilder.RegisterType<ForgottenPasswordViewModel>();
            _containerBuilder.RegisterType<HelpViewModel>();
            _containerBuilder.RegisterType<HoldingViewModel>();
            _containerBuilder.RegisterType<HomeViewModel>();
            _containerBuilder.RegisterType<LogInViewModel>();
            _containerBuilder.RegisterType<SetSchoolViewModel>();
            _containerBuilder.RegisterType<ChangePasswordViewModel>();
            _containerBuilder.RegisterType<PreOrderDetailMenuViewModel>();
            _containerBuilder.RegisterType<PreOrderDetailViewModel>();
            _containerBuilder.RegisterType<PreOrderViewModel>();
            _containerBuilder.RegisterType<TxnHistoryViewModel>();
            _containerBuilder.RegisterType<UserDetailsViewModel>();

            _containerBuilder.RegisterType<ApiServices_Accounts>().As<IApiServices_Accounts>();
            _containerBuilder.RegisterType<ApiServices_User>().As<IApiServices_User>();
            _containerBuilder.RegisterType<ApiServices_Menus>().As<IApiServices_Menus>();
            _containerBuilder.RegisterType<ApiServices_PreOrder>().As<IApiServices_PreOrder>();
            _containerBuilder.RegisterType<ApiServices_Logging>().As<IApiServices_Logging>();

            _containerBuilder.RegisterType<LibraryCommands>().As<ILibraryCommands>();

            // The container is built once. ServiceLocator.Current resolves through it from then
            // on, for example in Common_NetworkAccess, so this must happen before anything uses
            // the locator.
            var container = _containerBuilder.Build();
            ServiceLocator.SetLocatorProvider(() => new AutofacServiceLocator(container));
            #endregion

            // Clears any leftover alert before the first page is chosen.
            SessionSettings.System_AlertMessage = "";
            // Passing false means the shell is built even when a valid session is restored.
            SetMainPage(false);
        }
        /// <summary>
        /// Replays audit entries that were stored offline as a JSON list in
        /// SessionSettings.AuditLogging. The stored list is cleared after a successful upload, and
        /// also on any exception, so entries that fail to parse or to send are dropped.
        /// </summary>
        protected override async void OnStart()
        {
            //
            // POST OFFLINE DATA
            //
            try
            {
                // An empty stored string passes this check, but Json.NET returns null for it, so
                // the bodyParam check below skips the upload.
                if (SessionSettings.AuditLogging != null)
                {
                    List<AuditServiceApiLogModel> bodyParam = JsonConvert.DeserializeObject<List<AuditServiceApiLogModel>>(SessionSettings.AuditLogging);
                    if (bodyParam != null)
                    {
                        // The logging service is created directly here rather than taken from the
                        // service locator.
                        IApiServices_Logging apiRestService = new ApiServices_Logging();
                        bool result = await apiRestService.AddErrorLoggingAsync(bodyParam);
                        if (result)
                        {
                            SessionSettings.AuditLogging = "";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SessionSettings.AuditLogging = "";
                string strMsg = ex.Message;
            }
        }
        /// <summary>
        /// The timers are not stopped here; OnResume replaces them through SetMainPage.
        /// </summary>
        protected override void OnSleep()
        {
        }
        /// <summary>
        /// Does the same offline upload as OnStart. SetMainPage runs after the try block, so the
        /// page is rebuilt whether the upload succeeds or not.
        /// </summary>
        protected override async void OnResume()
        {
            //
            // POST OFFLINE DATA
            //
            try
            {
                if (SessionSettings.AuditLogging != null)
                {
                    List<AuditServiceApiLogModel> bodyParam = JsonConvert.DeserializeObject<List<AuditServiceApiLogModel>>(SessionSettings.AuditLogging);
                    if (bodyParam != null)
                    {
                        IApiServices_Logging apiRestService = new ApiServices_Logging();
                        bool result = await apiRestService.AddErrorLoggingAsync(bodyParam);
                        if (result)
                        {
                            SessionSettings.AuditLogging = "";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SessionSettings.AuditLogging = "";
                string strMsg = ex.Message;
            }
            // Passing true keeps the current page when the stored session is still valid, so the
            // user's place in the app survives a resume.
            SetMainPage(true);
        }
        /// <summary>
        /// Chooses the main page from the stored state. Missing config, school URN or update date
        /// leads to SetSchoolPage, or to HoldingPage when the system is disabled and a school is
        /// known. Otherwise a disabled system shows the same pages, and an enabled one shows
        /// AppShell. That shell has the restored user when the token is live, or an empty user when
        /// it is not.
        /// </summary>
        private void SetMainPage(bool onResume)
        {
            try
            {
                // Every call stops the running timers and starts new ones that fire straight away
                // (due time 0). The read-only check runs every 10 ms, and the network check runs
                // every 10 seconds.
                _timer?.Dispose();
                _isReadOnlyTimer?.Dispose();
                _refreshUserDataTimer?.Dispose();
                _refreshConfigDataTimer?.Dispose();
                _timer = new Timer(_ => { Common_NetworkAccess(); }, null, 0, 10000);
                _isReadOnlyTimer = new Timer(_ => { Common_CheckBackEndCompletedFlag(); }, null, 0, 10);
                
                // One instance is passed to any AppShell created in this call.
                ILibraryCommands libraryCommands = new LibraryCommands();
                
                // Reset before reading, so a blank stored value gives null rather than an object
                // left from an earlier call.
                ConfigData = null;
                if (SessionSettings.ConfigData != null && SessionSettings.ConfigData.Length > 0)
                {
                    ConfigData = JsonConvert.DeserializeObject<ConfigDataModel>(SessionSettings.ConfigData);
                }
                LoggedInUser = null;
                if (SessionSettings.LoggedInUser != null && SessionSettings.LoggedInUser.Length > 0)
                {
                    LoggedInUser = JsonConvert.DeserializeObject<UserDataModel>(SessionSettings.LoggedInUser);
                }

                // All three values must be present for the stored session to be used; a blank or
                // whitespace URN or date counts as missing.
                if (ConfigData == null || SessionSettings.System_SchoolUrn == null || SessionSettings.System_SchoolUrn.Trim().Length == 0 || SessionSettings.System_UpdatedDateTime == null || SessionSettings.System_UpdatedDateTime.Trim().Length == 0)
                {
                    // 60000 ms is one minute. The config check runs but does nothing until a
                    // school URN and update date are stored.
                    _refreshUserDataTimer = new Timer(_ => { Common_CheckRefreshUserData(); }, null, 0, 60000);
                    _refreshConfigDataTimer = new Timer(_ => { Common_CheckRefreshConfigData(); }, null, 0, 60000);
                    LoggedInUser = new UserDataModel();
                    // The holding page needs a known school; without one the user must pick a
                    // school first.
                    if (SessionSettings.System_IsDisabled)
                    {
                        if (SessionSettings.System_SchoolUrn != null && SessionSettings.System_SchoolUrn.Length > 0)
                        {
                            MainPage = new HoldingPage();
                        }
                        else
                        {
                            MainPage = new SetSchoolPage();
                        }
                    }                     
                    else
                    {
                        MainPage = new SetSchoolPage();
                    }
                }
                else
                {
                    // A missing school section or a timeout of zero or less is set to 1 minute, so
                    // the timer period below is always positive.
                    if (ConfigData.School == null || ConfigData.School.SessionTimeOutMins <= 0)
                    {
                        ConfigData.School = ConfigData.School ?? new ConfigDataSchoolModel();
                        ConfigData.School.SessionTimeOutMins = 1;
                    }

                    // Example: with SessionTimeOutMins at 20, both checks run every 20 * 60 * 1000
                    // = 1,200,000 ms.
                    _refreshUserDataTimer = new Timer(_ => { Common_CheckRefreshUserData(); }, null, 0, (ConfigData.School.SessionTimeOutMins * 60 * 1000));
                    _refreshConfigDataTimer = new Timer(_ => { Common_CheckRefreshConfigData(); }, null, 0, (ConfigData.School.SessionTimeOutMins * 60 * 1000));

                    if (SessionSettings.System_IsDisabled)
                    {
                        // The holding page's menu bar reads the user, so it gets the empty model.
                        LoggedInUser = new UserDataModel();
                        if (SessionSettings.System_SchoolUrn != null && SessionSettings.System_SchoolUrn.Length > 0)
                        {
                            MainPage = new HoldingPage();
                        }
                        else
                        {
                            MainPage = new SetSchoolPage();
                        }
                    }
                    else
                    {
                        // LoggedInUser is null here only when no user JSON was stored.
                        if (LoggedInUser != null)
                        {
                            // The token counts as live until the expiry time plus TimeOutMinutes.
                            // For example, an expiry of 10:00 with 30 minutes stays valid until
                            // 10:30.
                            if (!String.IsNullOrEmpty(LoggedInUser.AccessToken) && (DateTime.Now < LoggedInUser.AccessTokenExpirationDate.AddMinutes(LoggedInUser.TimeOutMinutes)))
                            {
                                // On resume with a live session, the existing page is left in
                                // place.
                                if (!onResume)
                                {
                                    MainPage = new AppShell(libraryCommands);
                                }
                            }
                            else
                            {
                                // A missing or expired token is replaced by an empty user, so the
                                // new shell sees no access token.
                                LoggedInUser = new UserDataModel();
                                MainPage = new AppShell(libraryCommands);
                            }
                        }
                        else
                        {
                            LoggedInUser = new UserDataModel();
                            MainPage = new AppShell(libraryCommands);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string strMsg = ex.Message;
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread every 10 seconds and turns Connectivity.NetworkAccess into
        /// status text. Every case sets IsVisible to false.
        /// </summary>
        private async void Common_NetworkAccess()
        {
            try
            {
                switch (Connectivity.NetworkAccess)
                {
                    case NetworkAccess.Internet:
                        ConnectionStatus = "Connected to the Internet";
                        IsVisible = false;
                        break;
                    case NetworkAccess.None:
                        ConnectionStatus = "No Internet Connection";
                        IsVisible = false;
                        break;
                    case NetworkAccess.ConstrainedInternet:
                        ConnectionStatus = "Limited Internet Access";
                        IsVisible = false;
                        break;
                    case NetworkAccess.Local:
                        ConnectionStatus = "Local Internet Access";
                        IsVisible = false;
                        break;
                    case NetworkAccess.Unknown:
                        ConnectionStatus = "Internet Status Unknown";
                        IsVisible = false;
                        break;
                }
            }
            catch (Exception ex)
            {
                 try
                 {
                        // The failure is reported through the logging service from the locator.
                        // Any exception while building or sending the report, such as reading
                        // UserID when LoggedInUser is null, is swallowed by the inner catch.
                        AuditServiceApiLogModel bodyParam = new AuditServiceApiLogModel
                        {
                             Name = "Common_NetworkAccess Error",
                             UserId = LoggedInUser.UserID,
                             UserCode = LoggedInUser.UserCode,
                             Description = "Exception Error: " + ex.Message + " " + ex.StackTrace,
                             Parameters = $"Connectivity.NetworkAccess: {Connectivity.NetworkAccess}",
                             Guid = Guid.NewGuid().ToString(),
                             DateTimeRecorded = DateTime.Now
                        };
                        var apiRestService = ServiceLocator.Current.GetInstance<IApiServices_Logging>();
                        await apiRestService.AddErrorLoggingAsync(bodyParam);
                 }
                 catch (Exception ex2)
                 {
                     string strMsg = ex2.Message;
                 }
            }
        }
        /// <summary>
        /// Runs only once a school URN and update date are stored. It fetches the school's config
        /// and compares its permissions timestamp with the stored one; when they differ, it clears
        /// the session and rebuilds the page.
        /// </summary>
        private async void Common_CheckRefreshConfigData()
        {
            try
            {
                if (SessionSettings.System_SchoolUrn != null && SessionSettings.System_SchoolUrn.Trim().Length > 0 && SessionSettings.System_UpdatedDateTime != null && SessionSettings.System_UpdatedDateTime.Trim().Length > 0)
                {
                    IApiServices_Accounts apiRestService_Accounts = new ApiServices_Accounts(new ApiServices_Logging());
                    // A failed fetch gives null, which must not replace the config the pages read.
                    ConfigDataModel configData = await apiRestService_Accounts.GetConfigDataAsync(SessionSettings.System_SchoolUrn);
                    if (configData != null)
                    {
                        DateTime parsedSettingDate;
                        DateTime dtSetting = default(DateTime);
                        // Both dates are rebuilt to whole seconds so that a value stored through
                        // ToString, which drops the fraction, still compares equal. For example,
                        // 12:30:45.678 becomes 12:30:45.
                        if (DateTime.TryParse(SessionSettings.System_UpdatedDateTime.Trim(), out parsedSettingDate))
                        {
                            dtSetting = new DateTime(parsedSettingDate.Year, parsedSettingDate.Month, parsedSettingDate.Day, parsedSettingDate.Hour, parsedSettingDate.Minute, parsedSettingDate.Second);
                        }
                        else
                        {
                            // The two fallback dates differ, 1 January against 2 February 1900, so
                            // if neither date parses they still count as changed and force a
                            // refresh.
                            dtSetting = new DateTime(1900, 01, 01, 00, 00, 00);
                        }

                        DateTime parsedConfigDate;
                        DateTime dtConfig = default(DateTime);
                        // Permissions is read without a null check; if it is null, the outer catch
                        // ends this run without a refresh.
                        if (DateTime.TryParse(configData.Permissions.UpdatedDateTime.ToString().Trim(), out parsedConfigDate))
                        {
                            dtConfig = new DateTime(parsedConfigDate.Year, parsedConfigDate.Month, parsedConfigDate.Day, parsedConfigDate.Hour, parsedConfigDate.Minute, parsedConfigDate.Second);
                        }
                        else
                        {
                            dtConfig = new DateTime(1900, 02, 02, 00, 00, 00);
                        }
                        // Set only once both dates are read: the school page's load stores the date
                        // of ConfigData, which would otherwise hide the change from this check.
                        ConfigData = configData;

                        // Any difference triggers the refresh, whether the server date is earlier
                        // or later.
                        if (dtConfig != dtSetting)
                        {
                            //REFRESH
                            SessionSettings.System_UpdatedDateTime = ConfigData.Permissions.UpdatedDateTime.ToString(); ;
                            SessionSettings.System_IsDisabled = ConfigData.Permissions.IsDisabled;
                            SessionSettings.System_IsDisabledMessageHtml = ConfigData.Permissions.IsDisabledMessageHtml;
                            SessionSettings.System_IsDisabledUri = ConfigData.Permissions.IsDisabledUrl;
                            SessionSettings.System_IsDisabledUriText = ConfigData.Permissions.IsDisabledUrlText;
                            
                            // The school must be validated again, and the school's update message
                            // becomes the next alert.
                            SessionSettings.System_IsSchoolValid = false;
                            SessionSettings.System_AlertMessage = ConfigData.School?.UpdatedAlertMessage;
                            // Clearing both the stored JSON and the statics sends SetMainPage into
                            // the no-config branch, which leads to SetSchoolPage or HoldingPage.
                            SessionSettings.LoggedInUser = "";
                            LoggedInUser = null;
                            SessionSettings.ConfigData = "";
                            ConfigData = null;
                            PreOrders_Database = null;
                            PreOrders_Session = null;

                            // The timer fires on a thread-pool thread, so the page rebuild is
                            // marshalled to the main thread. SetMainPage(true) replaces the
                            // running timers with fresh ones.
                            Application.Current.Dispatcher.BeginInvokeOnMainThread(() => { SetMainPage(true); });
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string strMsg = ex.Message;
            }
        }
        /// <summary>
        /// Runs only for a user who has an access token. It asks the server whether that user's
        /// data changed since UpdatedDateTime; when Result is true, it drops the user and
        /// pre-orders, keeps the server message as the alert, and rebuilds the page. A null
        /// response throws and is caught.
        /// </summary>
        private async void Common_CheckRefreshUserData()
        {
            try
            {
                if (LoggedInUser != null)
                {
                    if (!String.IsNullOrEmpty(LoggedInUser.AccessToken))
                    {
                        IApiServices_User apiRestService = new ApiServices_User(new ApiServices_Logging());
                        ResultModel UserChanged = await apiRestService.GetUserConfigChangedAsync(LoggedInUser.AccessToken, LoggedInUser.EstablishmentID, LoggedInUser.UserID, LoggedInUser.Email, LoggedInUser.UpdatedDateTime);
                        if (UserChanged.Result == true)
                        {
                            // Config is kept, so SetMainPage takes the enabled branch and opens
                            // the shell with an empty user.
                            SessionSettings.LoggedInUser = "";
                            LoggedInUser = null;
                            // Both pre-order copies belonged to the dropped user, so they are
                            // cleared with it.
                            PreOrders_Database = null;
                            PreOrders_Session = null;
                            SessionSettings.System_AlertMessage = UserChanged.Message;
                            Application.Current.Dispatcher.BeginInvokeOnMainThread(() => { SetMainPage(true); });
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                string strMsg = ex.Message;
            }
        }
        /// <summary>
        /// Runs every 10 ms. When a submission date is stored and IsReadOnly is still true more
        /// than 5 seconds after it, IsReadOnlyReset is set. For example, a submission at 12:00:00
        /// triggers this at 12:00:05.01. A date that Convert.ToDateTime cannot parse throws and is
        /// ignored by the empty catch.
        /// </summary>
        private void Common_CheckBackEndCompletedFlag()
        {
            try
            {
                //Readonly flag fix
                if (!String.IsNullOrEmpty(SessionSettings.SubmittedDate))
                {
                    if (SessionSettings.IsReadOnly == true)
                    {
                        if ((DateTime.Now - Convert.ToDateTime(SessionSettings.SubmittedDate)).TotalSeconds > 5)
                        {
                            IsReadOnlyReset = true;
                        }
                    }
                }
            }
            catch
            {
            }
        }
    }
}
