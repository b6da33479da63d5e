/*
 * Bindable models for the client. BaseModel carries display state: version, busy and read-only
 * flags, currency, and the account's balance and spend-limit figures. UserDataModel carries the
 * logged-in session with its token, timeout, sort choices and per-page flags and HTML.
 * ConfigDataModel groups school settings, permissions and options into one object. Each notifying
 * property follows one pattern: its setter stores the value in a private field, then calls the
 * inherited NotifyPropertyChanged with the property name as a literal string. None of the setters
 * validates, compares or derives values. The [Key] and [Required] attributes come from
 * DataAnnotations and take effect only where something reads them.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MealPreOrder.Shared.Models
{
    #region BaseModel

    /// <summary>
    /// Each setter notifies on every assignment, even when the new value equals the old one, so
    /// repeated writes also produce change events. The name strings are not tied to the properties
    /// at compile time, so they must be edited along with any property rename.
    /// </summary>
    [Serializable()]
    public class BaseModel : BaseNotifyPropertyChanged
    {
        /// <summary>
        /// String fields start as empty strings rather than null, so a fresh instance can be bound
        /// or concatenated before any value arrives; a later assignment of null is still accepted.
        /// </summary>
        private string _appVersion = "";
        public string AppVersion
        {
            get { return _appVersion; }
            set
            {
                _appVersion = value;
                NotifyPropertyChanged("AppVersion");
            }
        }

        private string _systemMessage = string.Empty;
        public string SystemMessage
        {
            get { return _systemMessage; }
            set
            {
                _systemMessage = value;
                NotifyPropertyChanged("SystemMessage");
            }
        }

        /// <summary>
        /// IsBusy and IsReadOnly both default to false, and neither setter touches the other.
        /// </summary>
        private bool _isBusy;
        public bool IsBusy
        {
            get { return _isBusy; }
            set
            {
                _isBusy = value;
                NotifyPropertyChanged("IsBusy");
            }
        }

        private bool _isReadOnly;
        public bool IsReadOnly
        {
            get { return _isReadOnly; }
            set
            {
                _isReadOnly = value;
                NotifyPropertyChanged("IsReadOnly");
            }
        }

        private string _currencySymbol = "";
        public string CurrencySymbol 
        {
            get { return _currencySymbol; }
            set
            {
                _currencySymbol = value;
                NotifyPropertyChanged("CurrencySymbol");
            }
        }

        /// <summary>
        /// The money figures are decimal and start at zero. Each is stored on its own: setting
        /// CurrentBalance to 20.00 leaves CurrentAvailableBalance, CurrentSpendLimitAvailable and
        /// the pre-order figures as they were, so whoever updates the account must set each related
        /// figure itself.
        /// </summary>
        private decimal _currentCreditLimit = 0.0M;
        public decimal CurrentCreditLimit
        {
            get { return _currentCreditLimit; }
            set
            {
                _currentCreditLimit = value;
                NotifyPropertyChanged("CurrentCreditLimit");
            }
        }

        private decimal _currentBalance = 0.0M;
        public decimal CurrentBalance
        {
            get { return _currentBalance; }
            set
            {
                _currentBalance = value;
                NotifyPropertyChanged("CurrentBalance");
            }
        }

        /// <summary>
        /// This field has no initializer but still starts at zero, the default for decimal, like
        /// its siblings.
        /// </summary>
        private decimal _currentAvailableBalance;
        public decimal CurrentAvailableBalance
        {
            get { return _currentAvailableBalance; }
            set
            {
                _currentAvailableBalance = value;
                NotifyPropertyChanged("CurrentAvailableBalance");
            }
        }

        private decimal _currentSupplement = 0.0M;
        public decimal CurrentSupplement 
        {
            get { return _currentSupplement; }
            set
            {
                _currentSupplement = value;
                NotifyPropertyChanged("CurrentSupplement");
            }
        }

        /// <summary>
        /// The spend-limit type starts as EnumSpendLimitType.None and is stored independently of
        /// the limit amounts; setting the type neither resets nor recomputes CurrentSpendLimit or
        /// its available and balance figures.
        /// </summary>
        private EnumSpendLimitType _currentSpendLimitType = EnumSpendLimitType.None;
        public EnumSpendLimitType CurrentSpendLimitType 
        {
            get { return _currentSpendLimitType; }
            set
            {
                _currentSpendLimitType = value;
                NotifyPropertyChanged("CurrentSpendLimitType");
            }
        }

        private decimal _currentSpendLimit = 0.0M;
        public decimal CurrentSpendLimit
        {
            get { return _currentSpendLimit; }
            set
            {
                _currentSpendLimit = value;
                NotifyPropertyChanged("CurrentSpendLimit");
            }
        }

        private decimal _currentSpendLimitAvailable = 0.0M;
        public decimal CurrentSpendLimitAvailable 
        {
            get { return _currentSpendLimitAvailable; }
            set
            {
                _currentSpendLimitAvailable = value;
                NotifyPropertyChanged("CurrentSpendLimitAvailable");
            }
        }

        private decimal _currentSpendLimitBalance = 0.0M;
        public decimal CurrentSpendLimitBalance
        {
            get { return _currentSpendLimitBalance; }
            set
            {
                _currentSpendLimitBalance = value;
                NotifyPropertyChanged("CurrentSpendLimitBalance");
            }
        }

        /// <summary>
        /// The pre-order and session totals and balances are four separate values; for example,
        /// assigning PreOrderSessionTotal 7.50 changes neither PreOrderSessionBalance nor
        /// CurrentPreOrderTotal.
        /// </summary>
        private decimal _currentPreOrderTotal = 0.0M;
        public decimal CurrentPreOrderTotal
        {
            get { return _currentPreOrderTotal; }
            set
            {
                _currentPreOrderTotal = value;
                NotifyPropertyChanged("CurrentPreOrderTotal");
            }
        }

        private decimal _currentPreOrderBalance = 0.0M;
        public decimal CurrentPreOrderBalance
        {
            get { return _currentPreOrderBalance; }
            set
            {
                _currentPreOrderBalance = value;
                NotifyPropertyChanged("CurrentPreOrderBalance");
            }
        }

        private decimal _preOrderSessionTotal = 0.0M;
        public decimal PreOrderSessionTotal
        {
            get { return _preOrderSessionTotal; }
            set
            {
                _preOrderSessionTotal = value;
                NotifyPropertyChanged("PreOrderSessionTotal");
            }
        }

        private decimal _preOrderSessionBalance = 0.0M;
        public decimal PreOrderSessionBalance
        {
            get { return _preOrderSessionBalance; }
            set
            {
                _preOrderSessionBalance = value;
                NotifyPropertyChanged("PreOrderSessionBalance");
            }
        }

        /// <summary>
        /// SchoolName and SchoolUrn start empty and are separate from the fields of the same names
        /// in ConfigDataSchoolModel; no code here copies values between the two.
        /// </summary>
        private string _schoolName = "";
        public string SchoolName
        {
            get { return _schoolName; }
            set
            {
                _schoolName = value;
                NotifyPropertyChanged("SchoolName");
            }
        }

        private string _schoolUrn = "";
        public string SchoolUrn
        {
            get { return _schoolUrn; }
            set
            {
                _schoolUrn = value;
                NotifyPropertyChanged("SchoolUrn");
            }
        }
    }

    #endregion


    #region UserDataModel

    /// <summary>
    /// This Data model represents a user logged into service.
    /// The logged-in user's session: identity, access token, timeout and sort preferences, plus
    /// the flags and HTML for each page.
    /// </summary>
    [Serializable()]
    public class UserDataModel : BaseNotifyPropertyChanged
    {
        /// <summary>
        /// Booleans start false and integers at zero, so a new instance describes a logged-out,
        /// non-admin user with no id, establishment or timeout until values are assigned.
        /// </summary>
        private DateTime _updatedDateTime;
        private bool _isLoggedIn;
        private bool _isAdminUser;

        /// <summary>
        /// Text fields start as empty strings, so reads made before login return "" rather than
        /// null.
        /// </summary>
        private string _preOrderHashCode = "";
        private int _id;
        private string _email = "";
        private string _firstname = "";
        private string _lastname = "";
        private string _userID = "";
        private string _userCode = "";
        private int _establishmentID;
        private string _accessToken = "";
        /// <summary>
        /// The expiry starts one day before the moment the object is built, in local time: an
        /// instance created at 10:00 holds 10:00 on the previous day, so any comparison with the
        /// current time sees the token as already expired until a real expiry is assigned.
        /// </summary>
        private DateTime _accessTokenExpirationDate = DateTime.Now.AddDays(-1);
        private int _timeOutMinutes;
        /// <summary>
        /// Both sort directions start as the string "DESC"; the setters accept any string, so
        /// nothing here limits them to a fixed set of values.
        /// </summary>
        private string _preOrdersTransactionHistorySortDirection = "DESC";
        private string _transactionHistorySortDirection = "DESC";
        private string _message = "";
        private string _pageHomeHtml = "";
        private bool _showChangePassword;
        private bool _enableChangePassword;
        private string _pageChangePasswordHtml = "";
        private bool _showUserDetails;
        private string _pageUserDetailsHtml = "";
        private bool _showPreOrders;
        private string _pagePreOrdersHtml = "";
        private bool _showTransactionHistory;
        private bool _showHelp;
        private string _pageTransactionHistoryHtml = "";

        /// <summary>
        /// [Required] only rejects null, which a DateTime never is, so this passes validation even
        /// at its default of DateTime.MinValue.
        /// </summary>
        [Required]
        public DateTime UpdatedDateTime
        {
            get { return _updatedDateTime; }
            set
            {
                _updatedDateTime = value;
                NotifyPropertyChanged("UpdatedDateTime");
            }
        }

        public string PreOrderHashCode 
        {
            get { return _preOrderHashCode; }
            set
            {
                _preOrderHashCode = value;
                NotifyPropertyChanged("PreOrderHashCode");
            }
        }


        /// <summary>
        /// IsLoggedIn and IsAdminUser are independent flags: setting IsLoggedIn to false does not
        /// clear IsAdminUser, the access token or any other session field.
        /// </summary>
        public bool IsLoggedIn
        {
            get { return _isLoggedIn; }
            set
            {
                _isLoggedIn = value;
                NotifyPropertyChanged("IsLoggedIn");
            }
        }


        public bool IsAdminUser
        {
            get { return _isAdminUser; }
            set
            {
                _isAdminUser = value;
                NotifyPropertyChanged("IsAdminUser");
            }
        }


        public string Email
        {
            get { return _email; }
            set
            {
                _email = value;
                NotifyPropertyChanged("Email");
            }
        }

        public string Firstname
        {
            get { return _firstname; }
            set
            {
                _firstname = value;
                NotifyPropertyChanged("Firstname");
            }
        }

        public string Lastname
        {
            get { return _lastname; }
            set
            {
                _lastname = value;
                NotifyPropertyChanged("Lastname");
            }
        }

        /// <summary>
        /// Id is an int while UserID and UserCode are strings; all three are stored separately and
        /// none is derived from another.
        /// </summary>
        public int Id
        {
            get { return _id; }
            set
            {
                _id = value;
                NotifyPropertyChanged("Id");
            }
        }

        public string UserID
        {
            get { return _userID; }
            set
            {
                _userID = value;
                NotifyPropertyChanged("UserID");
            }
        }

        public string UserCode
        {
            get { return _userCode; }
            set
            {
                _userCode = value;
                NotifyPropertyChanged("UserCode");
            }
        }

        public int EstablishmentID
        {
            get { return _establishmentID; }
            set
            {
                _establishmentID = value;
                NotifyPropertyChanged("EstablishmentID");
            }
        }

        public string AccessToken
        {
            get { return _accessToken; }
            set
            {
                _accessToken = value;
                NotifyPropertyChanged("AccessToken");
            }
        }

        public DateTime AccessTokenExpirationDate
        {
            get { return _accessTokenExpirationDate; }
            set
            {
                _accessTokenExpirationDate = value;
                NotifyPropertyChanged("AccessTokenExpirationDate");
            }
        }

        /// <summary>
        /// TimeOutMinutes starts at zero; the 30-minute default of SessionTimeOutMins in the school
        /// settings is not copied into it here.
        /// </summary>
        public int TimeOutMinutes
        {
            get { return _timeOutMinutes; }
            set
            {
                _timeOutMinutes = value;
                NotifyPropertyChanged("TimeOutMinutes");
            }
        }

        public string PreOrdersTransactionHistorySortDirection
        {
            get { return _preOrdersTransactionHistorySortDirection; }
            set
            {
                _preOrdersTransactionHistorySortDirection = value;
                NotifyPropertyChanged("PreOrdersTransactionHistorySortDirection");
            }
        }

        public string TransactionHistorySortDirection
        {
            get { return _transactionHistorySortDirection; }
            set
            {
                _transactionHistorySortDirection = value;
                NotifyPropertyChanged("TransactionHistorySortDirection");
            }
        }

        public string Message
        {
            get { return _message; }
            set
            {
                _message = value;
                NotifyPropertyChanged("Message");
            }
        }

        /// <summary>
        /// Page HTML strings are stored and returned exactly as given; these setters do no encoding
        /// or checking.
        /// </summary>
        public string PageHomeHtml
        {
            get { return _pageHomeHtml; }
            set
            {
                _pageHomeHtml = value;
                NotifyPropertyChanged("PageHomeHtml");
            }
        }

        /// <summary>
        /// The Show and Enable flags for change password are separate, so the option can be visible
        /// but not enabled, or the reverse; both start false, like every page flag here.
        /// </summary>
        public bool ShowChangePassword
        {
            get { return _showChangePassword; }
            set
            {
                _showChangePassword = value;
                NotifyPropertyChanged("ShowChangePassword");
            }
        }

        public bool EnableChangePassword
        {
            get { return _enableChangePassword; }
            set
            {
                _enableChangePassword = value;
                NotifyPropertyChanged("EnableChangePassword");
            }
        }

        public string PageChangePasswordHtml
        {
            get { return _pageChangePasswordHtml; }
            set
            {
                _pageChangePasswordHtml = value;
                NotifyPropertyChanged("PageChangePasswordHtml");
            }
        }

        public bool ShowUserDetails
        {
            get { return _showUserDetails; }
            set
            {
                _showUserDetails = value;
                NotifyPropertyChanged("ShowUserDetails");
            }
        }

        public string PageUserDetailsHtml
        {
            get { return _pageUserDetailsHtml; }
            set
            {
                _pageUserDetailsHtml = value;
                NotifyPropertyChanged("PageUserDetailsHtml");
            }
        }

        public bool ShowPreOrders
        {
            get { return _showPreOrders; }
            set
            {
                _showPreOrders = value;
                NotifyPropertyChanged("ShowPreOrders");
            }
        }

        public string PagePreOrdersHtml
        {
            get { return _pagePreOrdersHtml; }
            set
            {
                _pagePreOrdersHtml = value;
                NotifyPropertyChanged("PagePreOrdersHtml");
            }
        }

        public bool ShowTransactionHistory
        {
            get { return _showTransactionHistory; }
            set
            {
                _showTransactionHistory = value;
                NotifyPropertyChanged("ShowTransactionHistory");
            }
        }

        public bool ShowHelp
        {
            get { return _showHelp; }
            set
            {
                _showHelp = value;
                NotifyPropertyChanged("ShowHelp");
            }
        }

        public string PageTransactionHistoryHtml
        {
            get { return _pageTransactionHistoryHtml; }
            set
            {
                _pageTransactionHistoryHtml = value;
                NotifyPropertyChanged("PageTransactionHistoryHtml");
            }
        }
    }

    #endregion       

    /// <summary>
    /// Groups the school, permissions and options settings under one Id. The child objects are
    /// created along with the instance, so School, Permissions and Options are not null on a fresh
    /// object unless null is assigned later.
    /// </summary>
    [Serializable()]
    public class ConfigDataModel : BaseNotifyPropertyChanged
    {
        private ConfigDataSchoolModel _school = new ConfigDataSchoolModel();
        private ConfigDataPermissionsModel _permissions = new ConfigDataPermissionsModel();
        private ConfigDataOptionsModel _options = new ConfigDataOptionsModel();

        /// <summary>
        /// Id is an auto-property, so unlike the other members it raises no change notification;
        /// [Key] marks it as the entity key for DataAnnotations readers.
        /// </summary>
        [Key]
        [Required]
        public int Id { get; set; }

        /// <summary>
        /// Replacing a child raises a notification for that property only; this object does not
        /// subscribe to its children, so changes made inside a child are reported only by the child
        /// itself.
        /// </summary>
        public ConfigDataSchoolModel School 
        {
            get { return _school; }
            set
            {
                _school = value;
                NotifyPropertyChanged("School");                
            }
        }

        public ConfigDataPermissionsModel Permissions
        {
            get { return _permissions; }
            set
            {
                _permissions = value;
                NotifyPropertyChanged("Permissions");                
            }
        }

        public ConfigDataOptionsModel Options
        {
            get { return _options; }
            set
            {
                _options = value;
                NotifyPropertyChanged("Options");                
            }
        }
    }

    /// <summary>
    /// School-level settings: URN, establishment id and name, relay URL, version, session timeout
    /// and an alert message, each with its own change notification.
    /// </summary>
    [Serializable()]
    public class ConfigDataSchoolModel : BaseNotifyPropertyChanged
    {
        [Key]
        [Required]
        public int Id { get; set; }

        private DateTime _updatedDateTime;
        [Required]
        public DateTime UpdatedDateTime
        {
            get { return _updatedDateTime; }
            set
            {
                _updatedDateTime = value;
                NotifyPropertyChanged("UpdatedDateTime");
            }
        }

        /// <summary>
        /// Defaults to 30 minutes. No range is enforced, so zero or a negative value is stored as
        /// given.
        /// </summary>
        private int _sessionTimeOutMins = 30;
        [Required]
        public int SessionTimeOutMins
        {
            get { return _sessionTimeOutMins; }
            set
            {
                _sessionTimeOutMins = value;
                NotifyPropertyChanged("SessionTimeOutMins");                
            }
        }

        private string _updatedAlertMessage = "";
        public string UpdatedAlertMessage
        {
            get { return _updatedAlertMessage; }
            set
            {
                _updatedAlertMessage = value;
                NotifyPropertyChanged("UpdatedAlertMessage");                
            }
        }

        /// <summary>
        /// [Required] on a string rejects null and, by the attribute's default, empty or
        /// whitespace-only text, so a new instance whose Version, SchoolUrn or SchoolRelayUrl is
        /// still "" fails validation until they are filled in.
        /// </summary>
        private string _version = "";
        [Required]
        public string Version
        {
            get { return _version; }
            set
            {
                _version = value;
                NotifyPropertyChanged("Version");                
            }
        }

        private string _schoolUrn = "";        
        [Required]
        public string SchoolUrn
        {
            get { return _schoolUrn; }
            set
            {
                _schoolUrn = value;
                NotifyPropertyChanged("SchoolUrn");
            }
        }

        
        /// <summary>
        /// [Required] on an int passes for any value, including the default of zero.
        /// </summary>
        private int _schoolEstablishmentId;
        [Required]
        public int SchoolEstablishmentId
        {
            get { return _schoolEstablishmentId; }
            set
            {
                _schoolEstablishmentId = value;
                NotifyPropertyChanged("SchoolEstablishmentId");
            }
        }

        /// <summary>
        /// The name starts as a prompt rather than empty, so it already satisfies [Required]; a
        /// non-empty SchoolName therefore does not show that a school was loaded.
        /// </summary>
        private string _schoolName = "Please enter a valid School URN";

        [Required]
        public string SchoolName
        {
            get { return _schoolName; }
            set
            {
                _schoolName = value;
                NotifyPropertyChanged("SchoolName");                
            }
        }


        private string _schoolRelayUrl = "";

        [Required]
        public string SchoolRelayUrl
        {
            get { return _schoolRelayUrl; }
            set
            {
                _schoolRelayUrl = value;
                NotifyPropertyChanged("SchoolRelayUrl");
            }
        }
    }

    /// <summary>
    /// Switches and texts for what the app allows: read-only and disabled states, the disabled
    /// message with its link and link text, and flags for about, contact, forgotten password and
    /// help.
    /// </summary>
    [Serializable()]
    public class ConfigDataPermissionsModel : BaseNotifyPropertyChanged
    {
        /// <summary>
        /// All flags start false, so a new instance is neither read-only nor disabled and shows
        /// none of the optional items.
        /// </summary>
        private DateTime _updatedDateTime;
        private bool _isReadOnly;
        private bool _isDisabled;
        private string _isDisabledMessageHtml = "";
        private string _isDisabledUrl = "";
        private string _isDisabledUrlText = "";
        private bool _showAbout;
        private bool _showContactUs;
        private bool _showForgottenPassword;
        private bool _enableForgottenPassword;
        private bool _showHelp;

        [Key]
        [Required]
        public int Id { get; set; }

        [Required]
        public DateTime UpdatedDateTime
        {
            get { return _updatedDateTime; }
            set
            {
                _updatedDateTime = value;
                NotifyPropertyChanged("UpdatedDateTime");
            }
        }

        /// <summary>
        /// [Required] never fails on these bools, since a bool is never null; both true and false
        /// validate.
        /// </summary>
        [Required]
        public bool IsReadOnly
        {
            get { return _isReadOnly; }
            set
            {
                _isReadOnly = value;
                NotifyPropertyChanged("IsReadOnly");
            }
        }

        [Required]
        public bool IsDisabled
        {
            get { return _isDisabled; }
            set
            {
                _isDisabled = value;
                NotifyPropertyChanged("IsDisabled");
            }
        }

        /// <summary>
        /// The disabled message is HTML, and its URL and link text are separate strings; all three
        /// keep their values whether or not IsDisabled is true.
        /// </summary>
        public string IsDisabledMessageHtml
        {
            get { return _isDisabledMessageHtml; }
            set
            {
                _isDisabledMessageHtml = value;
                NotifyPropertyChanged("IsDisabledMessageHtml");
            }
        }
        
        public string IsDisabledUrl
        {
            get { return _isDisabledUrl; }
            set
            {
                _isDisabledUrl = value;
                NotifyPropertyChanged("IsDisabledUrl");
            }
        }

        public string IsDisabledUrlText
        {
            get { return _isDisabledUrlText; }
            set
            {
                _isDisabledUrlText = value;
                NotifyPropertyChanged("IsDisabledUrlText");
            }
        }
        [Required]
        public bool ShowAbout
        {
            get { return _showAbout; }
            set
            {
                _showAbout = value;
                NotifyPropertyChanged("ShowAbout");
            }
        }
        [Required]
        public bool ShowContactUs
        {
            get { return _showContactUs; }
            set
            {
                _showContactUs = value;
                NotifyPropertyChanged("ShowContactUs");
            }
        }
        [Required]
        public bool ShowForgottenPassword
        {
            get { return _showForgottenPassword; }
            set
            {
                _showForgottenPassword = value;
                NotifyPropertyChanged("ShowForgottenPassword");
            }
        }

        /// <summary>
        /// ShowForgottenPassword and EnableForgottenPassword are independent, like the
        /// change-password pair on UserDataModel.
        /// </summary>
        [Required]
        public bool EnableForgottenPassword
        {
            get { return _enableForgottenPassword; }
            set
            {
                _enableForgottenPassword = value;
                NotifyPropertyChanged("EnableForgottenPassword");
            }
        }

        [Required]
        public bool ShowHelp
        {
            get { return _showHelp; }
            set
            {
                _showHelp = value;
                NotifyPropertyChanged("ShowHelp");
            }
        }
    }
}
