/*
 * Drives the pre-order page: it loads the user's pre-orders and the menus from the API services,
 * brings each ordered product's name, price and notes into line with the current menus, and works
 * out the balance figures the page binds to. Commands let the user open a meal's detail page,
 * delete a meal, submit or reset all pending changes, and go home, and every one except home and
 * the help alert stops with an alert while IsReadOnly is set. On success, the submit, reset and
 * delete paths rerun ExecuteLoadPreOrderCommandAsync, so the page is rebuilt from the server after
 * any change. State is shared through static App members (LoggedInUser, PreOrders_Database,
 * PreOrders_Session, BaseMenus) and through IsBusy, which the load method uses as a guard, so
 * IsBusy must be cleared before a reload is asked for.
 */
#region Using Directives

using MealPreOrder.Common;
using MealPreOrder.Models;
using MealPreOrder.Services;
using MealPreOrder.Shared.Models;
using MealPreOrder.Views;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

#endregion

namespace MealPreOrder.ViewModels
{
    /// <summary>
    /// Uses IsBusy, IsReadOnly, PageLoadingMessage, Title and NotifyPropertyChanged from
    /// BaseViewModel; the commands and the load method below both read and set these shared
    /// members.
    /// </summary>
    public class PreOrderViewModel : BaseViewModel
    {
        #region Private Variable Declarations

        /// <summary>
        /// The three service fields are set once in the constructor; the logging and pre-order
        /// services are also handed on to each PreOrderDetailViewModel that is opened.
        /// </summary>
        private readonly IApiServices_Menus _apiServices_Menus;
        private readonly IApiServices_PreOrder _apiServices_PreOrder;
        private readonly IApiServices_Logging _apiServices_Logging;

        /// <summary>
        /// Used only to log the user out and to build a fresh AppShell when the pre-order request
        /// comes back Unauthorized.
        /// </summary>
        private readonly ILibraryCommands _libraryCommands;

        private bool _paymentGateWayEnabled = false;

        /// <summary>
        /// Recomputed on every load: it is true when any loaded meal or any of its products carries
        /// its own IsDirtyFlag.
        /// </summary>
        private bool _isDirtyFlag = false;

        // Held so the read-only poll below lives as long as the view model; an unreferenced timer
        // is collected and stops.
        private readonly Timer _timer;

        #endregion


        #region Public Control Property Declarations


        /// <summary>
        /// Starts as an empty model so bindings have a non-null target before the first load; each
        /// load replaces the whole object rather than changing it in place.
        /// </summary>
        private PagePreOrderModel _preOrderPage = new PagePreOrderModel();
        public PagePreOrderModel PreOrderPage
        {
            get => _preOrderPage;
            // Each public setter here raises NotifyPropertyChanged on every assignment, even when
            // the value is unchanged, so a bound view refreshes each time.
            set { _preOrderPage = value; NotifyPropertyChanged(nameof(PreOrderPage)); }
        }

        public bool PaymentGateWayEnabled
        {
            get => _paymentGateWayEnabled;
            set { _paymentGateWayEnabled = value; NotifyPropertyChanged(nameof(PaymentGateWayEnabled)); }
        }

        public bool IsDirtyFlag
        {
            get => _isDirtyFlag;
            set { _isDirtyFlag = value; NotifyPropertyChanged(nameof(IsDirtyFlag)); }
        }

        /// <summary>
        /// Filled from GetMenusAsync on each load, searched to refresh product data, and then
        /// copied to App.BaseMenus.
        /// </summary>
        private List<PreOrderMenuData> _menus = new List<PreOrderMenuData>();
        public List<PreOrderMenuData> Menus
        {
            get => _menus;
            set { _menus = value; NotifyPropertyChanged(nameof(Menus)); }
        }

        private bool _reloadFromServer = true;
        public bool ReloadFromServer
        {
            get => _reloadFromServer;
            set { _reloadFromServer = value; NotifyPropertyChanged(nameof(ReloadFromServer)); }
        }

        /// <summary>
        /// Rebuilt at the end of every successful load; ShowCharges is true only when the loaded
        /// data has unsubmitted changes.
        /// </summary>
        private BalanceModel _balanceParameter = new BalanceModel();
        public BalanceModel BalanceParameter
        {
            get => _balanceParameter;
            set { _balanceParameter = value; NotifyPropertyChanged(nameof(BalanceParameter)); }
        }

        #endregion


        #region CommandsList Public Property Declaration

        public INavigation Navigation { get; set; }

        /// <summary>
        /// Created once in the constructor. The expression-bodied commands below build a new
        /// Command object each time their property is read.
        /// </summary>
        public Command LoadPreOrderCommand { get; set; }

        public ICommand CollectionViewLoadedCommand =>  new Command(async () => 
                                                        {
                                                            await Application.Current.MainPage.DisplayAlert("Test", "Loaded.", "Close");

                                                        });

        public ICommand EstimatedBalanceHelpCommand =>  new Command(async () => 
                                                        {
                                                            await Application.Current.MainPage.DisplayAlert("Pre-order Estimated Balance", "Because pre-orders don't debit your account until you collect and pay for them at the till, the estimated balance just gives you an indication of the money that you need to credit to your account to cover these future pre-order meal purchases.", "Close");
                                                        });

        /// <summary>
        /// The sender is expected to be the tapped PreOrderMealData. Disabled meals and read-only
        /// sessions only get an alert; otherwise the detail page is pushed modally with a new
        /// PreOrderDetailViewModel built from this model's services and that meal.
        /// </summary>
        public ICommand SelectMealDetailCommand =>   new Command(async (sender) =>
                                                    {
                                                        // IsBusy is raised before any branch, and every path
                                                        // falls through to the IsBusy = false at the end of
                                                        // the lambda.
                                                        IsBusy = true;
                                                        PageLoadingMessage = "Please wait .. loading page ...";

                                                        if (sender != null)
                                                        {
                                                            if (IsReadOnly)
                                                            {
                                                                await Application.Current.MainPage.DisplayAlert("Select Pre-order Meal", SessionSettings.AlertReadOnlyText, "Close");
                                                            }
                                                            else
                                                            {
                                                                var preOrderMeal = (PreOrderMealData)sender;
                                                                if (preOrderMeal != null) 
                                                                { 
                                                                    if (preOrderMeal.IsDisabled)
                                                                    {
                                                                        await Application.Current.MainPage.DisplayAlert("Select Pre-order Meal", "Meals for todays date has been disabled", "Close");
                                                                    }
                                                                    else
                                                                    {
                                                                        await Navigation.PushModalAsync(new Views.PreOrderDetailPage(new PreOrderDetailViewModel(_apiServices_Logging, _apiServices_PreOrder, preOrderMeal)));

                                                                        IsBusy = false;
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    await Application.Current.MainPage.DisplayAlert("Select Pre-order Meal", "There has been an error", "Close");
                                                                }
                                                            }
                                                        }
                                                        else
                                                        {
                                                            await Application.Current.MainPage.DisplayAlert("Select Pre-order Meal", "There has been an error", "Close");
                                                        }

                                                        IsBusy = false;
                                                    });

        /// <summary>
        /// Goes ahead only when at least one meal in App.PreOrders_Session has IsDirtyFlag set;
        /// otherwise an alert says that nothing was sent.
        /// </summary>
        public ICommand SubmitAllPreOrdersCommand => new Command(async () =>
                                                    {
                                                        if (IsReadOnly)
                                                        {
                                                            await Application.Current.MainPage.DisplayAlert("Submit All Pre-order Meals", SessionSettings.AlertReadOnlyText, "Close");
                                                        }
                                                        else if(App.PreOrders_Session.PreOrderMeals.Any(x => x.IsDirtyFlag ))
                                                        {
                                                            var jsonDatabase = JsonConvert.SerializeObject(App.PreOrders_Database.PreOrderMeals, Formatting.Indented);
                                                            var jsonSession = JsonConvert.SerializeObject(App.PreOrders_Session.PreOrderMeals, Formatting.Indented);

                                                            decimal charges = 0.00M;
                                                            string chargesPrefix = "DEBIT";
                                                            string currencySymbol = App.PreOrders_Session.CurrencySymbol;

                                                            // Positive is what the session's changes cost, and
                                                            // more than the available balance is warned about;
                                                            // negative is shown as a credit. Example: available
                                                            // 10.00, session 12.00 gives 2.00 CREDIT.
                                                            charges = PreOrderPage.CurrentAvailableBalance - PreOrderPage.PreOrderSessionBalance;
                                                            // The warning branch can only be reached when
                                                            // PreOrderSessionBalance is negative. For example,
                                                            // available 10.00 and session -3.00 give charges of
                                                            // 13.00, which is more than 10.00, so the alert
                                                            // shows and the text reads 13.00 DEBIT.
                                                            if (charges < 0) 
                                                            {
                                                                chargesPrefix = "CREDIT";
                                                                charges = Math.Abs(charges);
                                                            }
                                                            else if (charges > PreOrderPage.CurrentAvailableBalance)               // want to show warning to user if there is not enough funds for any pre-ordered meals
                                                            {
                                                                await Application.Current.MainPage.DisplayAlert("Submit All Pre-order Meals", $"Warning! You currently do not have enough funds for these pre-orders. Please ensure that you top up your credit before you reach the till.", "Close");
                                                            }

                                                            // The format rounds to two decimals. With symbol "$"
                                                            // and charges of 2 it produces "$2.00 CREDIT".
                                                            string chargesText = $"{currencySymbol}{charges:0.00} {chargesPrefix}";

                                                            // The [CHARGES] placeholder in the configured alert
                                                            // text is filled with the figure above; answering No
                                                            // leaves everything unsent and the page unchanged.
                                                            if (await Application.Current.MainPage.DisplayAlert("Submit All Pre-order Meal Updates", SessionSettings.AlertSummitUpdatesText.Replace("[CHARGES]", chargesText), "Yes", "No"))
                                                            {
                                                                PageLoadingMessage = "Please wait.<br/><br/>Submiting your Pre-orders ...";

                                                                IsBusy = true;

                                                                // The call is given only the access token and user
                                                                // identity values; a false result is treated as
                                                                // failure and reported with an alert.
                                                                if (await _apiServices_PreOrder.SubmitPreOrdersAsync(App.LoggedInUser.AccessToken, App.LoggedInUser.EstablishmentID, App.LoggedInUser.UserID, App.LoggedInUser.Email))
                                                                {
                                                                    PageLoadingMessage = "Please wait.<br/><br/>Loading Pre-orders Page ...";

                                                                    // IsBusy has to be cleared before the reload,
                                                                    // because ExecuteLoadPreOrderCommandAsync returns at
                                                                    // once while IsBusy is true and the page would not
                                                                    // refresh.
                                                                    IsBusy = false;
                                                                    await ExecuteLoadPreOrderCommandAsync();
                                                                }
                                                                else
                                                                {
                                                                    IsBusy = false;
                                                                    await Application.Current.MainPage.DisplayAlert("Submit All Pre-order Meals", "There was an error", "Close");
                                                                }
                                                            }
                                                        }
                                                        else
                                                        {
                                                            await Application.Current.MainPage.DisplayAlert("Submit All Pre-order Meals", "No submission because no pre-order updates have been detected", "Close");
                                                        }
                                                    });

        /// <summary>
        /// After confirmation, the reset call also sends the user's PreOrderHashCode; on success
        /// the page is reloaded from the server, and on failure an alert is shown.
        /// </summary>
        public ICommand ResetAllPreOrdersCommand => new Command(async () =>
                                                    {
                                                        if (IsReadOnly)
                                                        {
                                                            await Application.Current.MainPage.DisplayAlert("Reset All Updates", SessionSettings.AlertReadOnlyText, "Close");
                                                        }
                                                        else if (await Application.Current.MainPage.DisplayAlert("Reset All Updates", SessionSettings.AlertResetUpdatesText, "Yes", "No"))
                                                        {
                                                            if (await _apiServices_PreOrder.ResetPreOrdersAsync(App.LoggedInUser.AccessToken, App.LoggedInUser.EstablishmentID, App.LoggedInUser.UserID, App.LoggedInUser.Email, App.LoggedInUser.PreOrderHashCode))
                                                            {
                                                                await ExecuteLoadPreOrderCommandAsync();
                                                            }
                                                            else
                                                            {
                                                                await Application.Current.MainPage.DisplayAlert("Reset All Updates", "There was an error", "Close");
                                                            }
                                                        }
                                                    });

        /// <summary>
        /// The whole body is wrapped in a try, so any exception clears IsBusy and shows a reload
        /// alert instead of escaping the command.
        /// </summary>
        public ICommand DeleteMealDetailCommand => new Command(async (sender) =>
            {
                try
                {
                    if (sender != null)
                    {
                        if (IsReadOnly)
                        {
                            await Application.Current.MainPage.DisplayAlert("Delete Pre-order Meal", SessionSettings.AlertReadOnlyText, "Close");
                        }
                        else
                        {
                            // Needs the sender to be a PreOrderMealData with at least one product;
                            // a meal with no products, or another type, does nothing beyond
                            // clearing IsBusy.
                            if (sender is PreOrderMealData PreOrderMeal && PreOrderMeal?.MealProductList != null && PreOrderMeal?.MealProductList.Count > 0 )
                            {
                                if (await Application.Current.MainPage.DisplayAlert("Delete Pre-order Meal", "Confirm you wish to delete this meal?", "Yes", "No"))
                                {
                                    IsBusy = true;

                                    // The meal is matched to the stored copy in
                                    // App.PreOrders_Database by PreOrderDate alone, taking the
                                    // first match.
                                    var PreOrderMealDB = (from x in App.PreOrders_Database.PreOrderMeals
                                                            where x.PreOrderDate == PreOrderMeal.PreOrderDate
                                                            select x).FirstOrDefault();

                                    // A meal that already exists on the server is kept, but each
                                    // product's quantity is set to 0 and flagged dirty, so the
                                    // deletion stays a pending change until it is submitted or
                                    // reset.
                                    if (PreOrderMealDB != null)      // check if date already exists
                                    {
                                        foreach (var product in PreOrderMeal.MealProductList)
                                        {
                                            PreOrderMeal.IsDirtyFlag = true;

                                            product.IsDirtyFlag= true;
                                            product.Quantity = 0;
                                        }
                                    }
                                    else
                                    {
                                        // A meal that exists only in this session has its product
                                        // totals added back to the session balance, and then its
                                        // product list is emptied and left clean. Example: a
                                        // balance of 5.00 and products totalling 3.50 give 8.50.
                                        PreOrderPage.PreOrderSessionBalance = PreOrderPage.PreOrderSessionBalance + PreOrderMeal.MealProductList.Sum(s => s.Total);

                                        PreOrderMeal.HasPreOrderedMeal = false;
                                        PreOrderMeal.IsDirtyFlag = false;
                                        PreOrderMeal.MealProductList = new ObservableCollection<PreOrderMealProductData>();
                                    }

                                    // Only a true result triggers the reload. IsBusy is cleared
                                    // first so the load guard lets it run; a false result ends
                                    // silently.
                                    if (await _apiServices_PreOrder.UpdatePreOrderMealAsync(PreOrderMeal))
                                    {
                                        IsBusy = false;

                                        LoadPreOrderCommand.Execute(null);
                                    }
                                }
                            }

                            IsBusy = false;
                        }
                    }
                    else
                    {
                        IsBusy = false;

                        await Application.Current.MainPage.DisplayAlert("Delete Pre-order Meal", "There has been an error", "Close");
                    }
                }
                catch
                {
                    IsBusy = false;

                    await Application.Current.MainPage.DisplayAlert("Pre-order Page Error", "There was an error reloading this page. Please reload the page and try and again.", "Close");
                }

                IsBusy = false;
            });

        /// <summary>
        /// Switches the shell to the item whose Id equals App.shell_HomeId.
        /// </summary>
        public ICommand HomeCommand =>  new Command(() =>
                                        {
                                            // Set Home Page as Current Page
                                            var item = Shell.Current.Items.Where(x => x.Id == App.shell_HomeId).FirstOrDefault();
                                            Shell.Current.CurrentItem = item;
                                        });
        #endregion


        #region Constructors

        /// <summary>
        /// The timer's due time of 0 fires the first callback straight away, on a thread-pool
        /// thread, possibly before the rest of the constructor has run.
        /// </summary>
        public PreOrderViewModel(IApiServices_Logging apiServices_Logging, IApiServices_Menus apiServices_Menus, IApiServices_PreOrder apiServices_PreOrder, ILibraryCommands libraryCommands)
        {
            _timer = new Timer(_ =>
            {
                Common_CheckBackEndCompletedFlag();
            }, null, 0, 10);  // every 10 milliseconds

            Title = "Brightfield Schools";

            _apiServices_Menus = apiServices_Menus;
            _apiServices_PreOrder = apiServices_PreOrder;
            _apiServices_Logging = apiServices_Logging;

            _libraryCommands = libraryCommands;

            // Command.Execute starts the async load without awaiting it, so callers such as the
            // delete command continue before the load finishes.
            LoadPreOrderCommand = new Command(async () => await ExecuteLoadPreOrderCommandAsync());
        }
        #endregion


        #region Private Methods

        /// <summary>
        /// The menus and pre-orders are requested together, the returned data is brought into line
        /// with the menus, and the balance summary is rebuilt. Errors are shown to the user and
        /// sent to the logging service rather than thrown.
        /// </summary>
        private async Task ExecuteLoadPreOrderCommandAsync()
        {
            PageLoadingMessage = "Loading Pre-orders Page";

            // This guard prevents overlapping loads: a call made while any busy operation is
            // running is dropped rather than queued.
            if (IsBusy) { return; }

            IsBusy = true;

            try
            {
                // Replaces the page with an empty meal list first, so the view does not keep
                // showing the previous data while the requests are running.
                PreOrderPage = new PagePreOrderModel()
                {
                    PreOrderMeals = new ObservableCollection<PreOrderMealData>()
                };

                // Both requests are started before either is awaited, so they run at the same
                // time.
                var menusTask = _apiServices_Menus.GetMenusAsync();
                var preOrderTask = _apiServices_PreOrder.GetPreOrderAsync(App.LoggedInUser.AccessToken, App.LoggedInUser.EstablishmentID, App.LoggedInUser.UserID, App.LoggedInUser.Email, App.LoggedInUser.PreOrderHashCode);

                Menus = await menusTask;

                PreOrderPage = await preOrderTask;

                // An Unauthorized status logs the user out and replaces the main page, ending the
                // load. Any other non-OK status shows an alert but carries on with whatever model
                // came back.
                if (PreOrderPage.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    if (PreOrderPage.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    {
                        await Application.Current.MainPage.DisplayAlert("Alert", $"There was an authorisation error getting your Pre-order Meal Details", "Close");

                        _libraryCommands.LogOut();

                        Application.Current.MainPage = new AppShell(_libraryCommands);

                        return;
                    }
                    else 
                    {
                        await Application.Current.MainPage.DisplayAlert("Alert", $"There was an error getting your Pre-order Meal Details", "Close");
                    }
                }

                // When the server reports that its data has changed, the returned model already
                // holds the server's data, and this only warns that unsubmitted edits are gone.
                if (PreOrderPage.HasDatabaseChanged)
                {
                    await Application.Current.MainPage.DisplayAlert("Pre-order Database Mismatch", "A database mismatch has been detected. To ensure there is no data loss your pre-orders will be reset to the current data stored on our server. This is not an error, just a warning and the probable cause is that the app has detected a meal has been collected. Any changes that has not been submitted will have been lost and will need to be entered again.", "Close");
                }

                PreOrderPage.Description = App.LoggedInUser.PagePreOrdersHtml;   // Admin customisable Html Page
                App.PreOrders_Database.Description = App.LoggedInUser.PagePreOrdersHtml;   // Admin customisable Html Page

                // The view model's read-only state comes from SessionSettings, while the page
                // model's flag further down comes from App.ConfigData permissions.
                IsReadOnly = SessionSettings.IsReadOnly;

                IsDirtyFlag = false;

                // The loop does two things: it collects the dirty state, and it refreshes each
                // ordered product from the current menus.
                foreach (var PreOrderMeal in PreOrderPage.PreOrderMeals)
                {
                    if (PreOrderMeal.IsDirtyFlag)
                    {
                        IsDirtyFlag = true;
                    }

                    foreach (var MealProduct in PreOrderMeal.MealProductList)
                    {
                        if (MealProduct.IsDirtyFlag)
                        {
                            IsDirtyFlag = true;
                        }

                        // A product is matched by both MenuID and ProductID across every menu; a
                        // product with no match keeps its loaded values.
                        var objProductData = (from x in Menus from y in x.MenuProductList where y.MenuID == MealProduct.MenuID && y.ProductID == MealProduct.ProductID select y).FirstOrDefault();

                        if (objProductData != null)
                        {
                            // A name or price difference is copied in and marked with HasChanged
                            // but not with IsDirtyFlag, so a menu update by itself never counts as
                            // a user change to submit.
                            if (MealProduct.Name != objProductData.Name)
                            {
                                // data update - no need to set the IsDirtyFlag

                                MealProduct.Name = objProductData.Name;
                                MealProduct.HasChanged = true;
                            }

                            if (MealProduct.Price != objProductData.Price)
                            {
                                // data update - no need to set the IsDirtyFlag

                                MealProduct.Price = objProductData.Price;
                                MealProduct.HasChanged = true;
                            }

                            // A notes difference is copied in without setting HasChanged.
                            if (MealProduct.Notes != objProductData.Notes)
                            {
                                MealProduct.Notes = objProductData.Notes;
                            }
                        }
                    }
                }

                App.BaseMenus = Menus;

                PreOrderPage.IsReadOnly = App.ConfigData.Permissions.IsReadOnly;

                // Only unpaid meals (PreOrderPaidDate null) are summed. Example: database totals
                // 20.00, session totals 25.00, giving sumDiff -5.00; with an available balance of
                // 30.00, PreOrderSessionBalance becomes 25.00.
                if (IsDirtyFlag)                // only do this if the user has altered their Meals
                {
                    decimal databaseBalance = App.PreOrders_Database.PreOrderMeals.Where(x => x.PreOrderPaidDate == null).SelectMany(x => x.MealProductList).Sum(s => s.Total);

                    decimal sessionBalance = PreOrderPage.PreOrderMeals.Where(x => x.PreOrderPaidDate == null).SelectMany(x => x.MealProductList).Sum(s => s.Total);

                    decimal sumDiff = databaseBalance - sessionBalance;

                    PreOrderPage.PreOrderSessionBalance = PreOrderPage.CurrentAvailableBalance + sumDiff;

                    // The summary's SessionBalance starts from CurrentPreOrderBalance, while
                    // PreOrderSessionBalance above starts from CurrentAvailableBalance; both add
                    // the same sumDiff.
                    BalanceParameter = new BalanceModel()
                    {
                        ShowCharges = true,

                        CurrencySymbol = PreOrderPage.CurrencySymbol,

                        SumDiff = sumDiff,

                        CurrentBalance = PreOrderPage.CurrentAvailableBalance,

                        SessionBalance = PreOrderPage.CurrentPreOrderBalance + sumDiff
                    };
                }
                else
                {
                    // With no user changes the charges panel is hidden and every figure is zeroed,
                    // keeping only the currency symbol.
                    BalanceParameter = new BalanceModel()
                    {
                        ShowCharges = false,

                        CurrencySymbol = PreOrderPage.CurrencySymbol,

                        SumDiff = 0,

                        CurrentBalance = 0,

                        SessionBalance = 0
                    };
                }
            }
            catch (Exception exc)
            {
                // IsBusy is cleared before the alert so the user can retry the load at once.
                IsBusy = false;

                await Application.Current.MainPage.DisplayAlert("Pre-order Page Error", "There was an error loading this page. Please reload the page and try and again.", "Close");

                // The log entry records the exception message and stack trace with the user and
                // page. A failure while logging is caught here so it cannot escape the outer
                // handler.
                try
                {
                    var objAuditServiceApiLogModel = new AuditServiceApiLogModel()
                    {
                        Name = $"ExecuteLoadPreOrderCommandAsync Error",
                        UserId = App.LoggedInUser.UserID,
                        UserCode = App.LoggedInUser.UserCode,
                        Description = $"Exception Error: {exc.Message} {exc.StackTrace}",
                        Parameters = $"Page Name: {EnumPage.PreOrder}",
                        Guid = Guid.NewGuid().ToString(),
                        DateTimeRecorded = DateTime.Now

                    };

                    await _apiServices_Logging.AddErrorLoggingAsync(objAuditServiceApiLogModel);
                }
                catch (Exception excError)
                {
                    var exMsg = excError.Message;
                }
            }

            // This is reached after a normal pass or a handled exception, and it releases the
            // guard for the next load.
            IsBusy = false;
        }
        #endregion

    }
}
