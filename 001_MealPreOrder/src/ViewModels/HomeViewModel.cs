/*
 * Drives the home screen. LoadHomeCommand reads the log-in state from App and fills HomePage with
 * the app version and a description. Logged-in users get their own home HTML, while others get the
 * config's home HTML or an empty string. For a logged-in user it also fetches account details to
 * build the balance and available-funds strings. The navigation commands switch the Shell's
 * current item to the section whose Id matches an App-level constant, and the Show flags read
 * permissions directly so the view can hide sections. Load failures go to the logging API.
 */
using System;
using System.ComponentModel.DataAnnotations;
using MealPreOrder.Services;
using MealPreOrder.Shared.Models;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using MealPreOrder.Common;
using System.Net.Http;

namespace MealPreOrder.ViewModels
{
    public class HomeViewModel : BaseViewModel
    {
        #region Global Variables

        /// <summary>
        /// Created inline, so HomePage is never null before the first load.
        /// </summary>
        private PageHomeModel _homePage = new PageHomeModel();
        private readonly IApiServices_Logging _apiServices_Logging;
        private readonly IApiServices_User _apiServices_User;

        /// <summary>
        /// Replaced wholesale by the API result. Its setter raises PropertyChanged so the view
        /// rebinds to the new details.
        /// </summary>
        PageUserDetailsModel _userDetailsPage = new PageUserDetailsModel();

        #endregion Global Variables

        #region New Code

        public PageHomeModel HomePage
        {
            get
            {
                return _homePage;
            }
            set
            {
                _homePage = value;
                base.NotifyPropertyChanged("HomePage");
            }
        }

        public PageUserDetailsModel UserDetailsPage
        {
            get
            {
                return _userDetailsPage;
            }
            set
            {
                _userDetailsPage = value;
                base.NotifyPropertyChanged("UserDetailsPage");
            }
        }

        /// <summary>
        /// These flags read App state live on every get and raise no change notification of their
        /// own.
        /// </summary>
        public bool ShowUserDetails
        {
            get { return App.LoggedInUser.ShowUserDetails; }
        }

        public bool ShowPreOrders
        {
            get { return App.LoggedInUser.ShowPreOrders; }
        }

        public bool ShowTransactionHistory
        {
            get { return App.LoggedInUser.ShowTransactionHistory; }
        }

        public bool ShowHelp
        {
            get { return App.ConfigData.Permissions.ShowHelp; }
        }

        /// <summary>
        /// Assigned in the constructor; it wraps ExecuteLoadHomeCommandAsync.
        /// </summary>
        public Command LoadHomeCommand { get; set; }

        #endregion New Code

        #region Commands

        /// <summary>
        /// This command and HelpCommand set CurrentItem on the calling thread. The other three post
        /// the change through BeginInvokeOnMainThread.
        /// </summary>
        public System.Windows.Input.ICommand LoginCommand
        {
            get
            {
                return new Command(() =>
                {
                    // The Shell item is picked by comparing its Id with the App constant for the
                    // log-in section.
                    Shell.Current.CurrentItem = Shell.Current.Items.Where(x => x.Id == App.shell_LogInId).FirstOrDefault();
                });
            }
        }

        public System.Windows.Input.ICommand UserDetailsCommand
        {
            get
            {
                return new Command(() =>
                {
                    // The section switch is posted to the UI thread instead of running inline in
                    // the command.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        Shell.Current.CurrentItem = Shell.Current.Items.Where(x => x.Id == App.shell_UserDetailsId).FirstOrDefault();
                    });
                });
            }
        }

        public System.Windows.Input.ICommand PreOrderMealsCommand
        {
            get
            {
                return new Command(() =>
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        Shell.Current.CurrentItem = Shell.Current.Items.Where(x => x.Id == App.shell_PreOrderId).FirstOrDefault();
                    });
                });
            }
        }

        public System.Windows.Input.ICommand TransactionsCommand
        {
            get
            {
                return new Command(() =>
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        Shell.Current.CurrentItem = Shell.Current.Items.Where(x => x.Id == App.shell_TransactionsId).FirstOrDefault();
                    });
                });
            }
        }

        public System.Windows.Input.ICommand HelpCommand
        {
            get
            {
                return new Command(() =>
                {
                    Shell.Current.CurrentItem = Shell.Current.Items.Where(x => x.Id == App.shell_HelpId).FirstOrDefault();
                });
            }
        }

        #endregion Commands

        #region Page

        public INavigation Navigation { get; set; }

        #endregion Page

        #region Constructor

        /// <summary>
        /// Stores both services; no data is loaded until LoadHomeCommand runs.
        /// </summary>
        public HomeViewModel(IApiServices_Logging apiServices_Logging, IApiServices_User apiServices_User)
        {
            _apiServices_User = apiServices_User;
            _apiServices_Logging = apiServices_Logging;
            LoadHomeCommand = new Command(async () => await ExecuteLoadHomeCommandAsync());
        }

        /// <summary>
        /// IsLoggedIn and Title are refreshed before the busy guard, so they update even when a
        /// load already in progress makes this call return early.
        /// </summary>
        private async Task ExecuteLoadHomeCommandAsync()
        {
            IsLoggedIn = App.LoggedInUser.IsLoggedIn;

            Title = "";

            if (IsLoggedIn == true)
            {
                Title = "Example Learning";
            }
            
            if (IsBusy)
                return;

            IsBusy = true;

            try
            {
                HomePage.AppVersion = App.AppVersion;

                if (App.LoggedInUser.IsLoggedIn)
                {
                    HomePage.Description = App.LoggedInUser.PageHomeHtml;

                    // The fetch is posted to the main thread and not awaited. Execution carries on
                    // and clears IsBusy straight away, so the balance fields fill in later, once
                    // the API call returns.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        UserDetailsPage = await _apiServices_User.GetUserDetailsAsync(App.LoggedInUser.AccessToken, App.LoggedInUser.EstablishmentID, App.LoggedInUser.UserID, App.LoggedInUser.Email);

                        // Two decimals are always shown. For example, with CurrencySymbol "£" and
                        // CurrentBalance 12.5 the text is "£12.50".
                        HomePage.FormattedBalance = UserDetailsPage.User.CurrencySymbol + UserDetailsPage.User.CurrentBalance.ToString("0.00");
                        HomePage.FormattedAvailableLabel = "Available";
                        // Available is balance + credit limit + supplement. For example, 12.5 + 20
                        // + 2.25 = 34.75 gives "£34.75", and a balance of -5 with credit 20 and no
                        // supplement gives "£15.00".
                        HomePage.FormattedAvailable = UserDetailsPage.User.CurrencySymbol + (UserDetailsPage.User.CurrentBalance + UserDetailsPage.User.CurrentCreditLimit + UserDetailsPage.User.CurrentSupplement).ToString("0.00");
                    });

                    IsBusy = false;
                }
                else
                {
                    // Guards against missing config or options; without them the description falls
                    // back to an empty string.
                    if (App.ConfigData != null && App.ConfigData.Options != null)
                    {
                        HomePage.Description = App.ConfigData.Options.PageHomeHtml;
                    }
                    else
                    {
                        HomePage.Description = "";
                    }

                    IsBusy = false;
                }
            }
            catch (Exception ex)
            {
                // Busy is released before logging. Any exception from the logging call is caught
                // and ignored.
                IsBusy = false;

                try
                {
                    AuditServiceApiLogModel al = new AuditServiceApiLogModel
                    {
                        Name = "ExecuteLoadHomeCommandAsync Error",
                        UserId = App.LoggedInUser.UserID,
                        UserCode = App.LoggedInUser.UserCode,
                        Description = "Exception Error: " + ex.Message + " " + ex.StackTrace,
                        Parameters = string.Format("Page Name: {0}", EnumPage.Home),
                        Guid = Guid.NewGuid().ToString(),
                        DateTimeRecorded = DateTime.Now
                    };
                    await _apiServices_Logging.AddErrorLoggingAsync(al);
                }
                catch (Exception exc) { var msg = exc.Message; }
            }
        }

        #endregion Constructor
    }
}
