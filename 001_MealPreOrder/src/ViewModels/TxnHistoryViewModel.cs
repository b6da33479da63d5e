/*
 * Drives a screen with two histories for the logged-in user: all paid or collected transactions,
 * and pre-order meal transactions. Each list is loaded from the pre-order API for a chosen day
 * range and can be sorted by date. Loading the page picks the first transaction range, and that
 * range's setter starts the fetch; the pre-order list loads when its range is set while the
 * pre-order screen is showing. Both fetches run on the main thread, replace the bound page model,
 * and add a date-range message and formatted balances. A non-OK status shows an alert, and
 * Unauthorized also logs the user out. Sort direction is stored on App.LoggedInUser, so it carries
 * into the next fetch, and exceptions are sent to the logging API.
 */
using MealPreOrder.Common;
using MealPreOrder.Models;
using MealPreOrder.Services;
using MealPreOrder.Shared.Models;
using MvvmHelpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace MealPreOrder.ViewModels
{
    /// <summary>
    /// Bound as the page's view model; the constructor fills both range lists and wires up the
    /// page-load command.
    /// </summary>
    public class TxnHistoryViewModel : BaseViewModel
    {
        /// <summary>
        /// Fetches both histories; each result object replaces its page model wholesale.
        /// </summary>
        private readonly IApiServices_PreOrder _apiServices_PreOrder;
        /// <summary>
        /// Used only to log the user out after an Unauthorized response, before a new AppShell
        /// replaces the main page.
        /// </summary>
        private readonly ILibraryCommands _libraryCommands;
        /// <summary>
        /// Receives the error audit records built in each catch block.
        /// </summary>
        private readonly IApiServices_Logging _apiServices_Logging;

        private bool _isPreOrderVisible;
        /// <summary>
        /// Switches the view between the all-transactions screen (false) and the pre-order screen
        /// (true); it also decides whether setting SelectedPreOrdersRange fetches data.
        /// </summary>
        public bool IsPreOrderVisible
        {
            get { return _isPreOrderVisible; }
            set
            {
                _isPreOrderVisible = value;
                NotifyPropertyChanged("IsPreOrderVisible");
            }
        }

        private bool _isPreOrderEnabled;
        /// <summary>
        /// Copied from App.LoggedInUser.ShowPreOrders on every page load.
        /// </summary>
        public bool IsPreOrderEnabled
        {
            get { return _isPreOrderEnabled; }
            set
            {
                _isPreOrderEnabled = value;
                NotifyPropertyChanged("IsPreOrderEnabled");
            }
        }

        /// <summary>
        /// Assigned in the constructor and bound to the page's load trigger.
        /// </summary>
        public Command LoadTransactionHistoryPageCommand { get; set; }
        /// <summary>
        /// Each get returns a new Command; hiding the pre-order screen does not reload the
        /// transaction list.
        /// </summary>
        public ICommand ShowAllTransactionsScreenCommand
        {
            get
            {
                return new Command(() =>
                {
                    IsPreOrderVisible = false;
                });
            }
        }
        public ICommand ShowPreOrderScreenCommand
        {
            get
            {
                return new Command(() =>
                {
                    // Visibility must be set before the range, because the SelectedPreOrdersRange
                    // setter fetches only while this screen is visible. On the first show the
                    // range is null, so setting the first entry (7 days) starts the initial load;
                    // later shows keep the previous range and do not refetch.
                    IsPreOrderVisible = true;
                    if (SelectedPreOrdersRange == null)
                    {
                        SelectedPreOrdersRange = PreOrdersRange.First();
                    }
                });
            }
        }

        /// <summary>
        /// Initialised so bindings have a non-null object before the first fetch.
        /// </summary>
        private PageTransactionsHistoryModel _transactionsHistoryPage = new PageTransactionsHistoryModel();
        public PageTransactionsHistoryModel TransactionsHistoryPage
        {
            get { return _transactionsHistoryPage; }
            set
            {
                _transactionsHistoryPage = value;
                NotifyPropertyChanged("TransactionsHistoryPage");
            }
        }

        /// <summary>
        /// Shown until the first fetch sets a date-range or error message.
        /// </summary>
        private string _transactionsMessage = "Loading All Transaction History";
        public string TransactionsMessage
        {
            get { return _transactionsMessage; }
            set
            {
                _transactionsMessage = value;
                NotifyPropertyChanged("TransactionsMessage");
            }
        }

        private List<NameValueModel> _transactionsRange = new List<NameValueModel>();
        /// <summary>
        /// Options for the day-range picker; Value is the number of days back from now that a fetch
        /// covers.
        /// </summary>
        public List<NameValueModel> TransactionsRange
        {
            get { return _transactionsRange; }
            set
            {
                _transactionsRange = value;
                NotifyPropertyChanged("TransactionsRange");
            }
        }

        private NameValueModel _selectedTransactionsRange;
        public NameValueModel SelectedTransactionsRange
        {
            get { return _selectedTransactionsRange; }
            set
            {
                bool isChanged = false;
                // The new value is compared with != before it is assigned, so setting a range that
                // compares equal skips the reload; PropertyChanged is still raised either way.
                if (_selectedTransactionsRange != value)
                {
                    isChanged = true;
                }
                _selectedTransactionsRange = value;
                NotifyPropertyChanged("SelectedTransactionsRange");
                if (isChanged)
                {
                    // The setter blocks until the load task completes, but that task only posts
                    // work to the main thread, so the wait returns before the API call finishes
                    // and the list fills in later.
                    Task.Run(async () =>
                    {
                        await ExecuteLoadTransactionsHistoryCommandAsync();
                    }).Wait();
                }
            }
        }

        public ICommand ChangeTransactionSortDirectionCommand
        {
            get
            {
                return new Command(() =>
                {
                    // Toggles the stored direction: only "DESC" becomes "ASC", and any other
                    // value, null included, becomes "DESC". The current list is re-sorted locally
                    // by TransactionDate with no new fetch, and a null list becomes an empty one.
                    // The stored value is also passed to the API on the next fetch.
                    if (App.LoggedInUser.TransactionHistorySortDirection == "DESC")
                    {
                        App.LoggedInUser.TransactionHistorySortDirection = "ASC";
                        TransactionsHistoryPage.Transactions = new List<TransactionHistoryData>((from x in TransactionsHistoryPage.Transactions ?? new List<TransactionHistoryData>() orderby x.TransactionDate select x).ToList());
                    }
                    else
                    {
                        App.LoggedInUser.TransactionHistorySortDirection = "DESC";
                        TransactionsHistoryPage.Transactions = new List<TransactionHistoryData>((from x in TransactionsHistoryPage.Transactions ?? new List<TransactionHistoryData>() orderby x.TransactionDate descending select x).ToList());
                    }

                    // Keeps the page model's own direction in step with the user setting for the
                    // bound view.
                    TransactionsHistoryPage.SortDirection = App.LoggedInUser.TransactionHistorySortDirection;
                });
            }
        }

        /// <summary>
        /// Replaced by each pre-order fetch; initialised so bindings have a non-null object
        /// beforehand.
        /// </summary>
        private PagePreOrdersHistoryModel _preOrdersHistoryPage = new PagePreOrdersHistoryModel();
        public PagePreOrdersHistoryModel PreOrdersHistoryPage
        {
            get { return _preOrdersHistoryPage; }
            set
            {
                _preOrdersHistoryPage = value;
                NotifyPropertyChanged("PreOrdersHistoryPage");
            }
        }

        private string _preOrdersMessage = "Loading Pre-order Meal Transaction History";
        public string PreOrdersMessage
        {
            get { return _preOrdersMessage; }
            set
            {
                _preOrdersMessage = value;
                NotifyPropertyChanged("PreOrdersMessage");
            }
        }

        private List<NameValueModel> _preOrdersRange = new List<NameValueModel>();
        /// <summary>
        /// Holds the same 7, 31 and 62 day options as TransactionsRange, as a separate list so each
        /// screen keeps its own selection.
        /// </summary>
        public List<NameValueModel> PreOrdersRange
        {
            get { return _preOrdersRange; }
            set
            {
                _preOrdersRange = value;
                NotifyPropertyChanged("PreOrdersRange");
            }
        }

        private NameValueModel _selectedPreOrdersRange;
        public NameValueModel SelectedPreOrdersRange
        {
            get { return _selectedPreOrdersRange; }
            set
            {
                // Unlike SelectedTransactionsRange, there is no change check here. Every set
                // reloads while the pre-order screen is visible, even when the same range is set
                // again; while the screen is hidden, the value is stored but nothing is fetched.
                _selectedPreOrdersRange = value;
                NotifyPropertyChanged("SelectedPreOrdersRange");
                if (IsPreOrderVisible)
                {
                    Task.Run(async () =>
                    {
                        await ExecuteLoadPreOrdersHistoryCommandAsync();
                    }).Wait();
                }
            }
        }

        public ICommand ChangePreOrderSortDirectionCommand
        {
            get
            {
                return new Command(() =>
                {
                    // Same toggle as ChangeTransactionSortDirectionCommand, but it uses the
                    // pre-order direction and sorts MealTransactions by PreOrderDate.
                    if (App.LoggedInUser.PreOrdersTransactionHistorySortDirection == "DESC")
                    {
                        App.LoggedInUser.PreOrdersTransactionHistorySortDirection = "ASC";
                        PreOrdersHistoryPage.MealTransactions = new List<MealData>((from x in PreOrdersHistoryPage.MealTransactions ?? new List<MealData>() orderby x.PreOrderDate select x).ToList());
                    }
                    else
                    {
                        App.LoggedInUser.PreOrdersTransactionHistorySortDirection = "DESC";
                        PreOrdersHistoryPage.MealTransactions = new List<MealData>((from x in PreOrdersHistoryPage.MealTransactions ?? new List<MealData>() orderby x.PreOrderDate descending select x).ToList());
                    }

                    PreOrdersHistoryPage.SortDirection = App.LoggedInUser.PreOrdersTransactionHistorySortDirection;
                });
            }
        }

        public TxnHistoryViewModel(IApiServices_Logging apiServices_Logging, IApiServices_PreOrder apiServices_PreOrder, ILibraryCommands libraryCommands)
        {
            // Values are days (7, 31 and 62); the first entry is the default picked on the first
            // load.
            TransactionsRange = new List<NameValueModel>
            {
                new NameValueModel() { Value = 7, Name = "1 Week" },
                new NameValueModel() { Value = 31, Name = "1 Month" },
                new NameValueModel() { Value = 62, Name = "2 Months" }
            };

            PreOrdersRange = new List<NameValueModel>
            {
                new NameValueModel() { Value = 7, Name = "1 Week" },
                new NameValueModel() { Value = 31, Name = "1 Month" },
                new NameValueModel() { Value = 62, Name = "2 Months" }
            };

            _apiServices_PreOrder = apiServices_PreOrder;
            _apiServices_Logging = apiServices_Logging;
            _libraryCommands = libraryCommands;

            // Only the page-load command is created here; the history fetches are started by the
            // range setters.
            LoadTransactionHistoryPageCommand = new Command(async () => await ExecuteLoadTransactionHistoryPageCommandAsync());
        }

        private async Task ExecuteLoadTransactionHistoryPageCommandAsync()
        {
            // These assignments run before the IsBusy guard, so even a call skipped as busy resets
            // the view to the all-transactions screen.
            Title = "SelvoNor";
            IsPreOrderEnabled = App.LoggedInUser.ShowPreOrders;
            IsPreOrderVisible = false;
            PageLoadingMessage = "Loading Transaction History Page";

            // Guards against overlapping loads; the flag is cleared at the end on both the normal
            // and the exception path.
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;

            try
            {
                // Only the first load selects a range, and the setter then fetches the list; later
                // page loads keep the existing selection and do not refetch here.
                if (SelectedTransactionsRange == null)
                {
                    SelectedTransactionsRange = TransactionsRange.First();
                }  
            }
            catch (Exception ex)
            {
                // IsBusy is cleared before logging, so the UI is not left busy while the logging
                // call runs.
                if (IsBusy)
                {
                    IsBusy = false;
                }
                // Any failure of the logging call itself is swallowed, so the command never throws
                // from its catch.
                try
                {
                    AuditServiceApiLogModel auditServiceApiLogModel = new AuditServiceApiLogModel
                    {
                        Name = "ExecuteLoadTransactionHistoryPageCommandAsync Error",
                        UserId = App.LoggedInUser.UserID,
                        UserCode = App.LoggedInUser.UserCode,
                        Description = "Exception Error: " + ex.Message + " " + ex.StackTrace,
                        Parameters = $"Page Name: {EnumPage.TransactionHistory}",
                        Guid = Guid.NewGuid().ToString(),
                        DateTimeRecorded = DateTime.Now
                    };

                    await _apiServices_Logging.AddErrorLoggingAsync(auditServiceApiLogModel);
                }
                catch (Exception ex2)
                {
                    string strEx = ex2.Message;
                }
            }

            if (IsBusy)
            {
                IsBusy = false;
            }
        }

        private async Task ExecuteLoadTransactionsHistoryCommandAsync()
        {
            try
            {
                // The whole load runs as an async lambda posted to the main thread, so the API
                // call and all property updates happen there. Posting returns at once, so this
                // method's task completes before the data arrives, and the surrounding catch
                // covers only the posting step.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    // Clears the bound list with an empty placeholder page while the fetch runs.
                    TransactionsHistoryPage = new PageTransactionsHistoryModel
                    {
                        Transactions = new List<TransactionHistoryData>(),
                        Description = "List of all transactions"
                    };
                    // The range ends at the current UTC time and starts the selected number of
                    // days earlier; for "1 Month" (31), the fetch covers the last 31 days up to
                    // now.
                    DateTime TxnDateTo = DateTime.UtcNow;
                    DateTime TxnDateFrom = TxnDateTo.AddDays(-SelectedTransactionsRange.Value);

                    // The service result replaces the placeholder entirely, so every display field
                    // is set on it afterwards; Description is overwritten with the user's page
                    // HTML.
                    TransactionsHistoryPage = await _apiServices_PreOrder.GetTransactionHistoryAsync(App.LoggedInUser.AccessToken, App.LoggedInUser.EstablishmentID, App.LoggedInUser.UserID, App.LoggedInUser.Email, TxnDateFrom, TxnDateTo, App.LoggedInUser.TransactionHistorySortDirection);
                    TransactionsHistoryPage.Description = App.LoggedInUser.PageTransactionHistoryHtml;

                    if (TransactionsHistoryPage.Transactions != null && TransactionsHistoryPage.Transactions.Count > 0)
                    {
                        // The message embeds <br/> breaks and shows both dates as short day name,
                        // day, short month name and year, plus the row count when rows came back.
                        TransactionsMessage = $"Paid/Collected Pre-order Meal Transactions ({TransactionsHistoryPage.Transactions.Count})<br/>from: { TxnDateFrom:ddd dd MMM yyyy}<br/>to: { TxnDateTo:ddd dd MMM yyyy}";
                    }
                    else
                    {
                        TransactionsMessage = $"No Paid/Collected Pre-order Meal Transactions found<br/>from: { TxnDateFrom:ddd dd MMM yyyy}<br/>to: { TxnDateTo:ddd dd MMM yyyy}";
                    }
                    TransactionsHistoryPage.TxnDateFrom = TxnDateFrom;
                    TransactionsHistoryPage.TxnDateTo = TxnDateTo;
                    TransactionsHistoryPage.SortDirection = App.LoggedInUser.TransactionHistorySortDirection;
                    // Balance is shown with the currency symbol and two decimals. Available adds
                    // balance, credit limit and supplement, so 12.50 + 5.00 + 2.25 shows as 19.75
                    // after the symbol.
                    TransactionsHistoryPage.FormattedBalance = TransactionsHistoryPage.CurrencySymbol + TransactionsHistoryPage.CurrentBalance.ToString("0.00");
                    TransactionsHistoryPage.FormattedAvailableLabel = "Available";
                    TransactionsHistoryPage.FormattedAvailable = TransactionsHistoryPage.CurrencySymbol + (TransactionsHistoryPage.CurrentBalance + TransactionsHistoryPage.CurrentCreditLimit + TransactionsHistoryPage.CurrentSupplement).ToString("0.00");

                    // The fields above are set before the status check, so on an error the page
                    // still carries the dates and balances from whatever the service returned, and
                    // the message is then replaced by the error text.
                    if (TransactionsHistoryPage.StatusCode != System.Net.HttpStatusCode.OK)
                    {
                        if (TransactionsHistoryPage.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                        {
                            TransactionsMessage = $"There was an authorisation error getting Transactions History ({TransactionsHistoryPage.StatusCode})";
                            await Application.Current.MainPage.DisplayAlert(
                              "Alert",
                              TransactionsMessage,
                              "Close");
                            // After the alert is closed, the user is logged out and the main page
                            // is replaced with a new AppShell, leaving this page.
                            _libraryCommands.LogOut();
                            Application.Current.MainPage = new AppShell(_libraryCommands);
                        }
                        else
                        {
                            TransactionsMessage = $"There was an error getting your Transactions History ({TransactionsHistoryPage.StatusCode})";
                            await Application.Current.MainPage.DisplayAlert(
                              "Alert",
                              TransactionsMessage,
                              "Close");
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                // Sends the exception message and stack trace to the logging API; a failure of
                // that call is swallowed.
                try
                {
                    AuditServiceApiLogModel auditServiceApiLogModel = new AuditServiceApiLogModel
                    {
                        Name = "ExecuteLoadTransactionsHistoryCommandAsync Error",
                        UserId = App.LoggedInUser.UserID,
                        UserCode = App.LoggedInUser.UserCode,
                        Description = "Exception Error: " + ex.Message + " " + ex.StackTrace,
                        Parameters = $"Page Name: {EnumPage.TransactionHistory}",
                        Guid = Guid.NewGuid().ToString(),
                        DateTimeRecorded = DateTime.Now
                    };

                    await _apiServices_Logging.AddErrorLoggingAsync(auditServiceApiLogModel);
                }
                catch (Exception ex2)
                {
                    string strEx = ex2.Message;
                }
            }
        }

        private async Task ExecuteLoadPreOrdersHistoryCommandAsync()
        {
            try
            {
                // Follows the same flow as ExecuteLoadTransactionsHistoryCommandAsync, but for
                // pre-order meal transactions over the SelectedPreOrdersRange window and with the
                // pre-order sort direction. It too only posts the work, so the caller's wait ends
                // before the data arrives.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    PreOrdersHistoryPage = new PagePreOrdersHistoryModel
                    {
                        MealTransactions = new List<MealData>(),
                        Description = "List of pre-orders"
                    };
                    DateTime TxnDateTo = DateTime.UtcNow;
                    DateTime TxnDateFrom = TxnDateTo.AddDays(-SelectedPreOrdersRange.Value);

                    PreOrdersHistoryPage = await _apiServices_PreOrder.GetPreOrdersTransactionHistoryAsync(App.LoggedInUser.AccessToken, App.LoggedInUser.EstablishmentID, App.LoggedInUser.UserID, App.LoggedInUser.Email, TxnDateFrom, TxnDateTo, App.LoggedInUser.PreOrdersTransactionHistorySortDirection);
                    // Description uses the same PageTransactionHistoryHtml as the transactions
                    // list.
                    PreOrdersHistoryPage.Description = App.LoggedInUser.PageTransactionHistoryHtml;

                    if (PreOrdersHistoryPage.MealTransactions != null && PreOrdersHistoryPage.MealTransactions.Count > 0)
                    {
                        PreOrdersMessage = $"Paid/Collected Pre-order Meal Transactions ({PreOrdersHistoryPage.MealTransactions.Count})<br/>from: { TxnDateFrom:ddd dd MMM yyyy}<br/>to: { TxnDateTo:ddd dd MMM yyyy}";
                    }
                    else
                    {
                        PreOrdersMessage = $"No Paid/Collected Pre-order Meal Transactions found<br/>from: { TxnDateFrom:ddd dd MMM yyyy}<br/>to: { TxnDateTo:ddd dd MMM yyyy}";
                    }
                    PreOrdersHistoryPage.TxnDateFrom = TxnDateFrom;
                    PreOrdersHistoryPage.TxnDateTo = TxnDateTo;
                    PreOrdersHistoryPage.SortDirection = App.LoggedInUser.PreOrdersTransactionHistorySortDirection;
                    PreOrdersHistoryPage.FormattedBalance = PreOrdersHistoryPage.CurrencySymbol + PreOrdersHistoryPage.CurrentBalance.ToString("0.00");
                    PreOrdersHistoryPage.FormattedAvailableLabel = "Available";
                    // Available is balance plus credit limit plus supplement, formatted to two
                    // decimals after the currency symbol.
                    PreOrdersHistoryPage.FormattedAvailable = PreOrdersHistoryPage.CurrencySymbol + (PreOrdersHistoryPage.CurrentBalance + PreOrdersHistoryPage.CurrentCreditLimit + PreOrdersHistoryPage.CurrentSupplement).ToString("0.00");

                    if (PreOrdersHistoryPage.StatusCode != System.Net.HttpStatusCode.OK)
                    {
                        if (PreOrdersHistoryPage.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                        {
                            PreOrdersMessage = $"There was an authorisation error getting your Pre-order Meal Transactions History ({PreOrdersHistoryPage.StatusCode})";
                            await Application.Current.MainPage.DisplayAlert(
                              "Alert",
                              PreOrdersMessage,
                              "Close");
                            // On Unauthorized the user is logged out after the alert and returned
                            // to a new AppShell.
                            _libraryCommands.LogOut();
                            Application.Current.MainPage = new AppShell(_libraryCommands);
                        }
                        else
                        {
                            PreOrdersMessage = $"There was an error getting your Pre-order Meal Transactions History ({PreOrdersHistoryPage.StatusCode})";
                            await Application.Current.MainPage.DisplayAlert(
                              "Alert",
                              PreOrdersMessage,
                              "Close");
                        }
                    }

                });
            }
            catch (Exception ex)
            {
                // Logging failures are swallowed, so the exception does not propagate from the
                // catch.
                try
                {
                    AuditServiceApiLogModel auditServiceApiLogModel = new AuditServiceApiLogModel
                    {
                        Name = "LoadTransactionHistoryCommand Error",
                        UserId = App.LoggedInUser.UserID,
                        UserCode = App.LoggedInUser.UserCode,
                        Description = "Exception Error: " + ex.Message + " " + ex.StackTrace,
                        Parameters = $"Page Name: {EnumPage.TransactionHistory}",
                        Guid = Guid.NewGuid().ToString(),
                        DateTimeRecorded = DateTime.Now
                    };

                    await _apiServices_Logging.AddErrorLoggingAsync(auditServiceApiLogModel);
                }
                catch (Exception ex2)
                {
                    string strEx = ex2.Message;
                }
            }
        }
    }
}
