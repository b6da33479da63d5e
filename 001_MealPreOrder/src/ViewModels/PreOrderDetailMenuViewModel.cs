/*
 * Backs a modal page where the user picks products and quantities from the app's base menus for a
 * pre-order meal, then copies the picks back into the app's selected meal. The load command builds
 * the page model from app-wide balance and spend-limit values, wraps App.BaseMenus, marks products
 * already in MealData as chosen, and shows the first menu. Quantity changes go through
 * ReCalculateTotalCommand, which updates the product and then runs Common_Recalculate before
 * Common_UpdateQuickView, because the summary rows read the TotalLine that the recalculation sets.
 * Add rebuilds App.SelectedMeal.MealProductList from the chosen products, Cancel clears the
 * choices, and both close the modal through Navigation.
 */
using MealPreOrder.Models;
using MealPreOrder.Services;
using MealPreOrder.Shared.Models;
using MvvmHelpers;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MealPreOrder.ViewModels
{
    public class PreOrderDetailMenuViewModel : BaseViewModel
    {
        /// <summary>
        /// Used only in the load command's error handler to send an error record when loading
        /// fails.
        /// </summary>
        readonly IApiServices_Logging _apiServices_Logging;

        #region Fields
        /// <summary>
        /// Holds the menu list and the formatted balance texts; the load command replaces it, so
        /// anything bound to it is refreshed through the property's change notification.
        /// </summary>
        PagePreOrderDetailMenuModel _preOrderDetailMenuPage = new PagePreOrderDetailMenuModel();
        private ObservableCollection<PreOrderMenuProductData> _selectedMenuProductList = new ObservableCollection<PreOrderMenuProductData>();
        private ObservableCollection<QuickViewProducts> quickViewProductsList = new ObservableCollection<QuickViewProducts>();

        PreOrderMenuData _selectedMenu = new PreOrderMenuData();

        private string _totalLine = "";
        private string _preOrderDate = "";
        private string _selectedMenuText = "";
        decimal _totalCost = 0.00m;
        private int _totalQuantity = 0;
        private bool _scrollRight = true;
        private bool _scrollLeft = false;
        private bool _showQuickView;
        #endregion


        #region Properties
        /// <summary>
        /// The menus and their products hang off MenuList here, and every command and helper below
        /// walks that list, so the load command must have run before they are used.
        /// </summary>
        public PagePreOrderDetailMenuModel PreOrderDetailMenuPage
        {
            get
            {
                return _preOrderDetailMenuPage;
            }
            set
            {
                _preOrderDetailMenuPage = value;
                NotifyPropertyChanged(nameof(PreOrderDetailMenuPage));
            }
        }
        /// <summary>
        /// Replaced as a whole by Common_MenuChanged rather than edited, so the bound list redraws
        /// with the newly chosen menu's products.
        /// </summary>
        public ObservableCollection<PreOrderMenuProductData> SelectedMenuProductList
        {
            get
            {
                return _selectedMenuProductList;
            }
            set
            {
                _selectedMenuProductList = value;
                NotifyPropertyChanged(nameof(SelectedMenuProductList));
            }
        }
        /// <summary>
        /// Rebuilt from scratch by Common_UpdateQuickView on every change; rows are never edited in
        /// place.
        /// </summary>
        public ObservableCollection<QuickViewProducts> QuickViewProductsList
        {
            get
            {
                return quickViewProductsList;
            }
            set
            {
                quickViewProductsList = value;
                NotifyPropertyChanged(nameof(QuickViewProductsList));
            }
        }
        public PreOrderMenuData SelectedMenu
        {
            get
            {
                return _selectedMenu;
            }
            set
            {
                _selectedMenu = value;
                NotifyPropertyChanged(nameof(SelectedMenu));
            }
        }
        /// <summary>
        /// The meal being edited; it supplies the products to pre-mark, the date and the currency
        /// symbol, and has no change notification, so it must be set before the load command runs.
        /// </summary>
        public PreOrderMealData MealData { get; set; }
        public bool ScrollRight
        {
            get
            {
                return _scrollRight;
            }
            set
            {
                _scrollRight = value;
                NotifyPropertyChanged(nameof(ScrollRight));
            }
        }

        public bool ScrollLeft
        {
            get
            {
                return _scrollLeft;
            }
            set
            {
                _scrollLeft = value;
                NotifyPropertyChanged(nameof(ScrollLeft));
            }
        }

        public bool ShowQuickView
        {
            get
            {
                return _showQuickView;
            }
            set
            {
                _showQuickView = value;
                NotifyPropertyChanged(nameof(ShowQuickView));
            }
        }

        /// <summary>
        /// Worked out on each read from the app-wide spend-limit type, with no change notification;
        /// true only for the MealSpend type.
        /// </summary>
        public bool EnableSpendLimitCheck
        {
            get
            {
                return App.CurrentSpendLimitType == EnumSpendLimitType.MealSpend;
            }
        }

        public string SelectedMenuText
        {
            get
            {
                return _selectedMenuText;
            }
            set
            {
                _selectedMenuText = value;
                NotifyPropertyChanged(nameof(SelectedMenuText));
            }
        }

        public string TotalLine
        {
            get
            {
                return _totalLine;
            }
            set
            {
                _totalLine = value;
                NotifyPropertyChanged(nameof(TotalLine));
            }
        }

        public string PreOrderDate
        {
            get
            {
                return _preOrderDate;
            }
            set
            {
                _preOrderDate = value;
                NotifyPropertyChanged(nameof(PreOrderDate));
            }
        }

        public int TotalQuantity
        {
            get
            {
                return _totalQuantity;
            }
            set
            {
                _totalQuantity = value;
                NotifyPropertyChanged(nameof(TotalQuantity));
            }
        }

        public decimal TotalCost
        {
            get
            {
                return _totalCost;
            }
            set
            {
                _totalCost = value;
                NotifyPropertyChanged(nameof(TotalCost));
            }
        }

        /// <summary>
        /// Set in the constructor to run ExecuteLoadPreOrderPageDetailMenuCommandAsync; the page is
        /// expected to run it to fill the view model.
        /// </summary>
        public Command LoadPreOrderPageDetailMenuCommand { get; set; }
        #endregion

        #region Commands
        /// <summary>
        /// Each read of this property creates a new Command; a null parameter is ignored, and any
        /// other value must be a PreOrderMenuData or the cast throws.
        /// </summary>
        public ICommand MenuChangedCommand
        {
            get
            {
                return new Command((sender) =>
                {
                    if (sender != null)
                    {
                        Common_MenuChanged((PreOrderMenuData)sender);
                    }

                });
            }
        }

        /// <summary>
        /// The menu objects in MenuList are the same ones held in App.BaseMenus, so the resets here
        /// are what stop a cancelled selection from showing up the next time the page loads.
        /// </summary>
        public ICommand CancelMenuDetailCommand
        {
            get
            {
                return (new Command(async () =>
                    {
                        // Every menu loses its selected mark, but only products already marked as
                        // selected get their flag and quantity reset to zero.
                        foreach (PreOrderMenuData ThisMenu in PreOrderDetailMenuPage.MenuList)
                        {
                            ThisMenu.IsSelected = false;
                            foreach (PreOrderMenuProductData ThisProduct in ThisMenu.MenuProductList.Where(x => x.IsSelected).Select(c => c))
                            {
                                ThisProduct.IsSelected = false;
                                ThisProduct.Quantity = 0;
                            }
                        }
                        await Navigation.PopModalAsync();
                    })
                );
            }
        }

        /// <summary>
        /// Replaces App.SelectedMeal.MealProductList outright, so meal products whose menu product
        /// is no longer selected are dropped from the meal.
        /// </summary>
        public ICommand AddMenuDetailCommand
        {
            get
            {
                return (new Command(async () =>
                    {
                        App.SelectedMeal.MealProductList = new ObservableCollection<PreOrderMealProductData>();

                        foreach (PreOrderMenuData ThisMenu in PreOrderDetailMenuPage.MenuList)
                        {
                            // Each selected product becomes a new meal product carrying its
                            // transaction IDs, so existing order lines can be matched later, plus
                            // the date and currency symbol taken from MealData.
                            foreach (PreOrderMenuProductData ThisProduct in ThisMenu.MenuProductList.Where(x => x.IsSelected).Select(c => c))
                            {
                                PreOrderMealProductData ThisMealProduct = new PreOrderMealProductData();
                                ThisMealProduct.TransactionID = ThisProduct.TransactionID;
                                ThisMealProduct.TransactionItemID = ThisProduct.TransactionItemID;
                                ThisMealProduct.PreOrderDate = MealData.PreOrderDate;
                                ThisMealProduct.MenuID = ThisProduct.MenuID;
                                ThisMealProduct.ProductID = ThisProduct.ProductID;
                                ThisMealProduct.Name = ThisProduct.Name;
                                ThisMealProduct.Quantity = Convert.ToInt32(ThisProduct.Quantity);
                                ThisMealProduct.Price = ThisProduct.Price;
                                ThisMealProduct.CurrencySymbol = MealData.CurrencySymbol;
                                ThisMealProduct.Notes = ThisProduct.Notes; 
                                // Marked dirty so the new meal product can be told apart from an
                                // unchanged one.
                                ThisMealProduct.IsDirtyFlag = true;
                                // Clearing the flag here leaves the quantity on the shared menu
                                // product, but the product no longer counts as chosen.
                                ThisProduct.IsSelected = false;
                                App.SelectedMeal.MealProductList.Add(ThisMealProduct);
                            }
                        }
                        await Navigation.PopModalAsync();
                    })
               );
            }
        }

        /// <summary>
        /// Expects an object array whose first item is the product and whose second item's text is
        /// "+" or "-"; any other sender throws on the cast, and a non-product first item only skips
        /// the quantity change.
        /// </summary>
        public ICommand ReCalculateTotalCommand
        {
            get
            {
                return (new Command((sender) =>
                    {
                        var parameters = ((Object[])sender);
                        var ThisProduct = parameters[0] as PreOrderMenuProductData;
                        var calculationType = parameters[1].ToString();

                        if (ThisProduct != null)
                        {
                            // A "+" raises the quantity by one.
                            if (calculationType == "+")
                            {
                                if (App.CurrentSpendLimitType == EnumSpendLimitType.MealSpend && ThisProduct.Price <= PreOrderDetailMenuPage.CurrentSpendLimitBalance)
                                {
                                    ThisProduct.Quantity += 1;
                                }
                                else
                                {
                                    ThisProduct.Quantity += 1;
                                }
                            }
                            // A "-" never takes the quantity below zero; at zero the step is
                            // skipped.
                            if (calculationType == "-" && ThisProduct.Quantity > 0)
                            {
                                ThisProduct.Quantity -= 1;
                            }
                            // Selection follows the quantity, e.g. quantity 1 with "-" gives 0 and
                            // the product is unselected, so it drops out of the totals and the
                            // quick view.
                            if (ThisProduct.Quantity > 0)
                            {
                                ThisProduct.IsSelected = true;
                            }
                            else
                            {
                                ThisProduct.IsSelected = false;
                            }
                        }
                        // Totals first, because the quick view's Total row reads TotalLine set by
                        // the recalculation.
                        Common_Recalculate();
                        Common_UpdateQuickView();

                    })
               );
            }
        }
        /// <summary>
        /// Toggles the quick-view panel by comparing MenubarHeight with the app default, so any
        /// other height counts as open and the next tap closes it.
        /// </summary>
        public ICommand QuickViewCommand
        {
            get
            {
                return (new Command(() =>
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        if (MenubarHeight == App.DefaultMenubarHeight)
                        {
                            var DeviceHeight = DeviceDisplay.MainDisplayInfo.Height;
                            // Works out to three times the display height, e.g. 1000 gives 2000 +
                            // 1000 = 3000.
                            MenubarHeight = (DeviceHeight * 2.00) + (DeviceHeight / 1.00);
                            // The rows are rebuilt before the panel is shown, so it opens with
                            // current data.
                            Common_UpdateQuickView();
                            ShowQuickView = true;
                        }
                        else
                        {
                            MenubarHeight = App.DefaultMenubarHeight;
                            ShowQuickView = false;
                        }
                    });
                })
               );
            }
        }
        #endregion

        /// <summary>
        /// Must be set by the page before Add, Cancel or an empty-menu load, since each of them
        /// pops the modal through it.
        /// </summary>
        public INavigation Navigation { get; set; }

        public PreOrderDetailMenuViewModel(IApiServices_Logging apiServices_Logging)
        {
            Title = "Menu Selection";
            _apiServices_Logging = apiServices_Logging;
            LoadPreOrderPageDetailMenuCommand = new Command(async () => await ExecuteLoadPreOrderPageDetailMenuCommandAsync());
        }

        /// <summary>
        /// The IsBusy guard drops a second run that starts while one is still in progress.
        /// </summary>
        async Task ExecuteLoadPreOrderPageDetailMenuCommandAsync()
        {
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;

            try
            {
                // Copies the app-wide currency, balance and spend-limit values into a fresh page
                // model, so the page starts from the current account state.
                PreOrderDetailMenuPage = new PagePreOrderDetailMenuModel()
                {
                    Description = "",
                    CurrencySymbol = App.CurrencySymbol,
                    CurrentBalance = App.CurrentAvailableBalance,
                    CurrentSpendLimit = App.CurrentSpendLimit,
                    CurrentSpendLimitAvailable = App.CurrentSpendLimitAvailable,
                    CurrentSpendLimitType = App.CurrentSpendLimitType,
                    CurrentSpendLimitBalance = App.CurrentSpendLimitBalance                        
                };

                // A new collection over the same menu objects, so marks and quantities set here
                // change App.BaseMenus as well.
                PreOrderDetailMenuPage.MenuList = new ObservableCollection<PreOrderMenuData>(App.BaseMenus);
                if (PreOrderDetailMenuPage.MenuList != null && PreOrderDetailMenuPage.MenuList.Count > 0)
                {
                    if (MealData != null)
                    {
                        // For each product already in the meal, its match in every menu, found by
                        // menu ID and product ID, is marked selected and takes the meal's quantity
                        // and transaction IDs.
                        foreach (PreOrderMealProductData ThisProduct in MealData.MealProductList)
                        {
                            foreach (PreOrderMenuData ThisMenu in PreOrderDetailMenuPage.MenuList)
                            {
                                // Select is lazy, so ToList is what forces the currency symbol to
                                // be written onto every product of the matching menu ID; without
                                // it nothing would be assigned.
                                ThisMenu.MenuProductList.Where(x => x.MenuID == ThisProduct.MenuID).Select(c => { c.CurrencySymbol = ThisProduct.CurrencySymbol; return c; }).ToList();
                                var product = ThisMenu.MenuProductList.FirstOrDefault(x => x.MenuID == ThisProduct.MenuID && x.ProductID == ThisProduct.ProductID);

                                if (product != null)
                                {
                                    product.IsSelected = true;
                                    product.CurrencySymbol = ThisProduct.CurrencySymbol;
                                    product.Quantity = ThisProduct.Quantity;
                                    product.TransactionID = ThisProduct.TransactionID;
                                    product.TransactionItemID = ThisProduct.TransactionItemID;
                                }
                            }
                        }
                    }
                    // The list is known to be non-empty here, so the first menu is never null.
                    SelectedMenu = PreOrderDetailMenuPage.MenuList.FirstOrDefault();
                    SelectedMenuText = SelectedMenu.Name;
                    Common_MenuChanged(SelectedMenu);

                    if (MealData != null && MealData.PreOrderDate != null)
                    {
                        // PreOrderDate is nullable; it is only shown when set, and ToString uses
                        // the current culture's format.
                        PreOrderDate = MealData.PreOrderDate.Value.ToString();
                    }
                    Common_Recalculate();
                    Common_UpdateQuickView();
                }
                else
                {
                    // With no menus there is nothing to pick, so the user is told and the modal
                    // closes.
                    await Application.Current.MainPage.DisplayAlert("Menu Error", "No menus have been set.", "Close");
                    await Navigation.PopModalAsync();
                }
            }
            catch (Exception ex)
            {
                // Cleared here as well so the page is not left busy while the log call is awaited.
                IsBusy = false;

                try
                {

                    // Records the error with the logged-in user, exception text and page name,
                    // plus a new GUID and the local time.
                    AuditServiceApiLogModel log = new AuditServiceApiLogModel
                    {
                        Name = "ExecuteLoadPreOrderPageDetailMenuCommandAsync Error",
                        UserId = App.LoggedInUser.UserID,
                        UserCode = App.LoggedInUser.UserCode,
                        Description = $"Exception Error: {ex.Message} {ex.StackTrace}",
                        Parameters = $"Page Name: {EnumPage.PreOrderMenu}",
                        Guid = Guid.NewGuid().ToString(),
                        DateTimeRecorded = DateTime.Now,
                    };

                    await _apiServices_Logging.AddErrorLoggingAsync(log);
                }
                catch (Exception e2)
                {
                    // A failure while logging is caught here, so it does not escape the command.
                    string ThisMessage = e2.Message;
                }
            }
            IsBusy = false;
        }
        /// <summary>
        /// Sums quantity and line total over the selected products of every menu. After the loop,
        /// TotalLine holds the grand total with the last menu's currency symbol, and the
        /// spend-limit balance is the limit minus that total, e.g. a limit of 10.00 with totals of
        /// 3.50 and 2.00 gives 4.50.
        /// </summary>
        void Common_Recalculate()
        {
            TotalQuantity = 0;
            TotalCost = 0.00m;

            foreach (PreOrderMenuData ThisMenu in PreOrderDetailMenuPage.MenuList)
            {
                TotalQuantity += ThisMenu.MenuProductList.Where(x => x.IsSelected).Sum(x => x.Quantity);
                TotalCost += ThisMenu.MenuProductList.Where(x => x.IsSelected).Sum(x => x.Total);
                TotalLine = $"{ThisMenu.CurrencySymbol}{TotalCost}";
                PreOrderDetailMenuPage.CurrentSpendLimitBalance = App.CurrentSpendLimit - TotalCost;
            }
            PreOrderDetailMenuPage.FormattedBalance = string.Concat(App.CurrencySymbol, App.CurrentAvailableBalance.ToString("0.00"));

            // Under MealSpend the remaining figure is the spend-limit balance worked out above;
            // otherwise it is the app's pre-order balance, which this recalculation does not
            // change.
            if (App.CurrentSpendLimitType == EnumSpendLimitType.MealSpend)
            {
                PreOrderDetailMenuPage.FormattedAvailableLabel = $"{EnumSpendLimitType.MealSpend} Limit Remaining";
                PreOrderDetailMenuPage.FormattedAvailable = string.Concat(App.CurrencySymbol, PreOrderDetailMenuPage.CurrentSpendLimitBalance.ToString("0.00"));
            }
            else
            {
                PreOrderDetailMenuPage.FormattedAvailableLabel = $"Balance Remaining";
                PreOrderDetailMenuPage.FormattedAvailable = string.Concat(App.CurrencySymbol, App.CurrentPreOrderBalance.ToString("0.00"));
            }
        }
        /// <summary>
        /// Clears the selected mark on every menu, then marks the given one.
        /// </summary>
        void Common_MenuChanged(PreOrderMenuData menu)
        {
            foreach(PreOrderMenuData ThisMenu in PreOrderDetailMenuPage.MenuList)
            {                
                ThisMenu.IsSelected = false;
            }
            menu.IsSelected = true;
            // The product list and heading change only when the menu has products, so choosing an
            // empty menu leaves the previous menu's products on screen.
            if (menu != null && menu.MenuProductList != null && menu.MenuProductList.Count > 0)
            {
                SelectedMenuProductList = new ObservableCollection<PreOrderMenuProductData>(menu.MenuProductList);
                SelectedMenuText = menu.Name;
            }
        }

        /// <summary>
        /// Lays out a two-column summary: for each menu with a selected product, a blank header row
        /// and a header row with the menu name, then one row per selected product.
        /// </summary>
        void Common_UpdateQuickView()
        {
            QuickViewProductsList = new ObservableCollection<QuickViewProducts>();
            bool ShowHeader = true;

            foreach (var ThisMenu in PreOrderDetailMenuPage.MenuList)
            {
                // Reset for each menu so a menu's header rows appear once, before its first
                // selected product, and not at all for menus with nothing selected.
                ShowHeader = true;
                foreach (var ThisP in ThisMenu.MenuProductList.Where(x => x.IsSelected).ToList())
                {
                    if (ShowHeader)
                    {
                        QuickViewProductsList.Add(new QuickViewProducts { IsHeader = ShowHeader, Column1 = "", Column2 = "" });
                        QuickViewProductsList.Add(new QuickViewProducts { IsHeader = ShowHeader, Column1 = ThisMenu.Name, Column2 = "" });
                    }
                    ShowHeader = false;
                    // Reads MealData.CurrencySymbol, so MealData must be set once any product is
                    // selected, e.g. quantity 2 at 3.50 gives "2 x 3.50 = 7.00" with the symbol
                    // before each amount.
                    QuickViewProductsList.Add(new QuickViewProducts { IsHeader = ShowHeader, Column1 = ThisP.Name, Column2 = $"{ThisP.Quantity} x {MealData.CurrencySymbol}{ThisP.Price} = {MealData.CurrencySymbol}{Convert.ToDecimal(ThisP.Quantity) * ThisP.Price}" });                              
                }
            }

            // Closes the list with a blank row, a Total header row carrying TotalLine, and a blank
            // row, so these three rows appear even when nothing is selected.
            QuickViewProductsList.Add(new QuickViewProducts { IsHeader = false, Column1 = "", Column2 = "" });
            QuickViewProductsList.Add(new QuickViewProducts { IsHeader = true, Column1 = "Total", Column2 = TotalLine });
            QuickViewProductsList.Add(new QuickViewProducts { IsHeader = false, Column1 = "", Column2 = "" });
        }
    }
}
