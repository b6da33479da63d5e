/*
 * View model behind the pre-order meal detail page, which lets the user edit a meal's product
 * quantities, remove products, reset the meal, or save it and close the modal page. The
 * constructor stores two independent JSON copies of the incoming meal in App.OriginalMeal and
 * App.SelectedMeal. It also looks up the stored meal for the same date as App.DatabaseMeal. The
 * load method rebuilds the page model, groups products by menu name and recalculates totals. Each
 * command changes App.SelectedMeal or the page's meal and then reloads the page or saves through
 * the pre-order API service. IsBusy is shared by all commands, and the load method returns early
 * while it is true.
 */
using MealPreOrder.Services;
using MealPreOrder.Shared.Models;
using MealPreOrder.Views;
using MvvmHelpers;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MealPreOrder.ViewModels
{
    public class PreOrderDetailViewModel : BaseViewModel
    {
        private readonly IApiServices_Logging _apiServices_Logging;
        private readonly IApiServices_PreOrder _apiServices_PreOrder;
        /// <summary>
        /// Starts as a fresh page model so bindings and commands have an object to read before the
        /// first load replaces it.
        /// </summary>
        private PagePreOrderDetailModel _preOrderDetailPage = new PagePreOrderDetailModel();
        public PagePreOrderDetailModel PreOrderDetailPage
        {
            get { return _preOrderDetailPage; }
            set
            {
                _preOrderDetailPage = value;
                NotifyPropertyChanged("PreOrderDetailPage");
            }
        }

        /// <summary>
        /// Set only through Total, which Common_ReCalculateTotal assigns from the sum of product
        /// totals; UpdateMealDetailCommand checks this value against the spend limit.
        /// </summary>
        private decimal _total = 0.0M;

        private string _preOrderDate = "";
        public string PreOrderDate
        {
            get { return _preOrderDate; }
            set
            {
                _preOrderDate = value;
                NotifyPropertyChanged("PreOrderDate");
            }
        }

        public decimal Total
        {
            get { return _total; }
            set
            {
                _total = value;
                NotifyPropertyChanged("Total");
            }
        }
        /// <summary>
        /// Evaluated from App.CurrentSpendLimitType on every read; no change notification is raised
        /// for it.
        /// </summary>
        public bool EnableSpendLimitCheck
        {
            get { return App.CurrentSpendLimitType == EnumSpendLimitType.SpendLimit; }
        }
        /// <summary>
        /// Reloads from the meal currently held by the page model, whereas
        /// LoadPreOrderDetailCommand loads from App.SelectedMeal; the getter builds a new Command
        /// on each access.
        /// </summary>
        public ICommand RefreshCommand => new Command(async () => await ExecuteLoadPreOrderDetailCommandAsync(PreOrderDetailPage.PreOrderMeal));
        public Command LoadPreOrderDetailCommand { get; set; }

        public Xamarin.Forms.INavigation Navigation { get; set; }

        /// <summary>
        /// PreOrder Meal Details Update Command
        /// </summary>
        /// <returns></returns>
        public ICommand UpdateMealDetailCommand => new Command(async (sender) =>
        {
            // Blocks saving before any busy state is set, e.g. a limit of 10.00 with a Total of
            // 12.50 shows the alert and sends nothing.
            if (PreOrderDetailPage.CurrentSpendLimitType == EnumSpendLimitType.SpendLimit && Total > PreOrderDetailPage.CurrentSpendLimit)
            {
                await Application.Current.MainPage.DisplayAlert("Update this pre-order meal", "Your preorder meal total is more than your pre-order spend limit. Please remove item(s) to reduce your pre-order meal total.", "Close");
                return;
            }

            // The command parameter is expected to be the page's PreOrderMealData and is cast
            // directly.
            if (sender != null)
            {
                PageLoadingMessage = "";
                IsBusy = true;
                // Retrieve pre-order meal data
                PreOrderMealData PreOrderMeal = (PreOrderMealData)sender;

                if (PreOrderMeal != null)
                {
                    // The meal to send is chosen by comparing JSON of three projections holding
                    // only menu, product and quantity, in list order. The current projection drops
                    // zero-quantity products. For example, current [A×2, B×0] against original
                    // [A×2] matches, so the untouched original snapshot is sent.
                    PreOrderMealData PreOrderMealUpdate = new PreOrderMealData();

                    // Current Query
                    var CurrentQuery =
                        from product in PreOrderMeal.MealProductList
                        where product.Quantity > 0
                        select new
                        {
                            menuid = product.MenuID,
                            productid = product.ProductID,
                            qty = product.Quantity
                        };

                    // Original Query
                    var OriginalQuery =
                        from product in App.OriginalMeal.MealProductList
                        select new
                        {
                            menuid = product.MenuID,
                            productid = product.ProductID,
                            qty = product.Quantity
                        };

                    // Database Query
                    var DatabaseQuery = from product in App.DatabaseMeal?.MealProductList ?? new ObservableCollection<PreOrderMealProductData>()
                                        select new
                                        {
                                            // An empty collection stands in when no stored meal
                                            // exists so the query can be built; the following
                                            // branch still requires App.DatabaseMeal to be
                                            // non-null before it can match.
                                            menuid = product.MenuID,
                                            productid = product.ProductID,
                                            qty = product.Quantity
                                        };

                    // Check the this is the original pre-order meal
                    if (JsonConvert.SerializeObject(CurrentQuery) == JsonConvert.SerializeObject(OriginalQuery))
                    {
                        // No effective change from what the page opened with, so the original
                        // snapshot is sent with its own flags unchanged.
                        PreOrderMealUpdate = App.OriginalMeal;
                    }
                    // Check if this is the database pre-order meal
                    else if (App.DatabaseMeal != null && JsonConvert.SerializeObject(CurrentQuery) == JsonConvert.SerializeObject(DatabaseQuery))
                    {
                        PreOrderMealUpdate = App.DatabaseMeal;
                    }
                    // Recalculate the Pre-Order Meal Total
                    else
                    {
                        // Iterating a ToList copy allows removal from the live list. Only new
                        // lines, those with TransactionItemID 0, that have quantity zero are
                        // dropped. Existing lines at zero stay in the list.
                        foreach(var item in PreOrderMeal.MealProductList.ToList().Where(x=>x.TransactionItemID == 0 && x.Quantity ==0))
                        {
                            PreOrderMeal.MealProductList.Remove(item);
                            PreOrderMeal.IsDirtyFlag = true;
                        }

                        // Derived from the remaining count, which can include existing lines whose
                        // quantity is zero.
                        if (PreOrderMeal.MealProductList.Count > 0)
                        {
                            PreOrderMeal.HasPreOrderedMeal = true;
                        }
                        else
                        {
                            PreOrderMeal.HasPreOrderedMeal = false;
                        }

                        PreOrderMealUpdate = PreOrderMeal;
                    }
                    // Call Meal Update
                    var response = await _apiServices_PreOrder.UpdatePreOrderMealAsync(PreOrderMealUpdate);
                    // On success the three shared meal references are cleared before the modal
                    // closes; on failure the page stays open with the user's edits.
                    if (response)
                    {
                        App.DatabaseMeal = null;
                        App.SelectedMeal = null;
                        App.OriginalMeal = null;

                        IsBusy = false;

                        await Navigation.PopModalAsync();
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert("Update this pre-order meal", "There was an error", "Close");
                    }
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Update Pre-order Meal", "There has been an error", "Close");
                }
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert("Update Pre-order Meal", "There has been an error", "Close");
            }
            // Runs on every path, including after the modal has been popped.
            IsBusy = false;
        });

        /// <summary>
        /// PreOrder Meal Details Cancel Command
        /// </summary>
        /// <returns></returns>
        public ICommand CancelMealDetailCommand => new Command(async () =>
        {
            PageLoadingMessage = "";
            IsBusy = true;

            // Back button
            if (PreOrderDetailPage.PreOrderMeal.MealProductList != null && PreOrderDetailPage.PreOrderMeal.MealProductList.Count > 0)
            {
                // is dirty flag
                if (PreOrderDetailPage.PreOrderMeal.MealProductList.Any(x => x.IsDirtyFlag == true))
                {
                    // The prompt appears only when some product carries IsDirtyFlag. Answering No
                    // leaves the page open, and IsBusy is cleared at the end. A null or empty
                    // product list closes the page without asking.
                    bool response = await Application.Current.MainPage.DisplayAlert("Reset this pre-order meal", "Confirm you wish to cancel any pre-order meal changes you have made?", "Yes", "No");
                    if (response)
                    {
                        IsBusy = false;
                        await Navigation.PopModalAsync();
                    }
                }
                else
                {
                    IsBusy = false;
                    await Navigation.PopModalAsync();
                }
            }
            else
            {
                IsBusy = false;
                await Navigation.PopModalAsync();
            }
            IsBusy = false;
        });

        public ICommand ResetMealDetailCommand => new Command(async (sender) =>
        {
            // Reset PreOrder Meal
            if (sender != null)
            {
                PageLoadingMessage = "";
                IsBusy = true;

                // Retrieve pre-order meal data
                PreOrderMealData PreOrderMeal = (PreOrderMealData)sender;

                if (PreOrderMeal != null)
                {
                    bool response = await Application.Current.MainPage.DisplayAlert("Reset this pre-order meal", "Confirm you wish to reset your pre-order meal changes?", "Yes", "No");
                    if (response)
                    {
                        // The server reset runs only after the user confirms; a false result shows
                        // an error and keeps the current edits.
                        var resetSucceeded = await _apiServices_PreOrder.ResetPreOrderAsync(PreOrderMeal);
                        if (resetSucceeded)
                        {
                            // Must be false before the reload below, because
                            // ExecuteLoadPreOrderDetailCommandAsync returns immediately while
                            // IsBusy is true.
                            IsBusy = false;
                            // After a reset, a copy of the stored meal becomes the working meal
                            // and its total is shown; the stored meal itself is left as it is.
                            App.SelectedMeal = JsonConvert.DeserializeObject<PreOrderMealData>(JsonConvert.SerializeObject(App.DatabaseMeal));
                            // Shows the stored total at once. The reload then calls
                            // Common_ReCalculateTotal, which recomputes Total from the copied
                            // products.
                            Total = App.DatabaseMeal.Total;

                            await ExecuteLoadPreOrderDetailCommandAsync(App.SelectedMeal);
                        }
                        else
                        {
                            await Application.Current.MainPage.DisplayAlert("Reset this pre-order meal", "There was an error", "Close");
                        }
                    }
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Reset this pre-order meal", "There has been an error", "Close");
                }
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert("Reset this pre-order meal", "There has been an error", "Close");
            }

            IsBusy = false;
        });

        public ICommand DeleteMealDetailCommand => new Command(async () =>
        {
            PageLoadingMessage = "";
            IsBusy = true;

            // A null or empty list only shows a message. Otherwise, after confirmation, every
            // product is set to quantity zero and marked dirty.
            if (PreOrderDetailPage.PreOrderMeal.MealProductList != null && PreOrderDetailPage.PreOrderMeal.MealProductList.Count > 0)
            {
                bool response = await Application.Current.MainPage.DisplayAlert("Delete Pre-order Meal", "Confirm you wish to delete all products in the meal?", "Yes", "No");
                if (response)
                {
                    // Remove 
                    List<PreOrderMealProductData> objectsToRemove = new List<PreOrderMealProductData>();

                    // Products with no match in App.DatabaseMeal are collected and removed after
                    // the loop, since removing from the collection being enumerated would break
                    // the foreach. When App.DatabaseMeal is null, every product is removed.
                    foreach (var Product in PreOrderDetailPage.PreOrderMeal.MealProductList)
                    {
                        PreOrderDetailPage.PreOrderMeal.IsDirtyFlag = true;
                        // The lookup takes the first product with the same ProductID, so with
                        // repeated ProductIDs the first match is the one changed each time.
                        PreOrderDetailPage.PreOrderMeal.MealProductList.Where(x => x.ProductID == Product.ProductID).FirstOrDefault().IsDirtyFlag = true;
                        PreOrderDetailPage.PreOrderMeal.MealProductList.Where(x => x.ProductID == Product.ProductID).FirstOrDefault().Quantity = 0;

                        var databaseProduct = App.DatabaseMeal?.MealProductList.Where(x => x.ProductID == Product.ProductID).FirstOrDefault();
                        if (databaseProduct == null)
                        {
                            objectsToRemove.Add(Product);
                        }
                    }

                    foreach (var item in objectsToRemove)
                    {
                        PreOrderDetailPage.PreOrderMeal.MealProductList.Remove(item);
                    }

                    // Cleared before RefreshCommand so the reload it triggers is not skipped by
                    // the IsBusy guard.
                    IsBusy = false;
                    RefreshCommand.Execute(null);
                }
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert("Delete Pre-order Meal", "Pre-order meal doesn't contain any products yet!", "Close");
            }
            IsBusy = false;
        });


        /// <summary>
        /// PreOrder Meal Details Remove Item Command
        /// </summary>
        /// <returns></returns>
        public ICommand DeleteProductDetailCommand => new Command((sender) =>
        {
            // Update PreOrder Meal
            if (sender != null)
            {
                // Retrieve product
                PreOrderMealProductData Product = sender as PreOrderMealProductData;
                // The parameter is converted with "as", so a value of another type leaves the meal
                // unchanged. A product that exists in the stored meal is kept at quantity zero. A
                // product that does not is removed outright.
                if (Product != null)
                {
                    IsBusy = true;
                    PreOrderDetailPage.PreOrderMeal.IsDirtyFlag = true;
                    PreOrderDetailPage.PreOrderMeal.MealProductList.Where(x => x.ProductID == Product.ProductID).FirstOrDefault().IsDirtyFlag = true;
                    PreOrderDetailPage.PreOrderMeal.MealProductList.Where(x => x.ProductID == Product.ProductID).FirstOrDefault().Quantity = 0;

                    var databaseProduct = App.DatabaseMeal?.MealProductList.Where(x => x.ProductID == Product.ProductID).FirstOrDefault();
                    if (databaseProduct == null)
                    {
                        PreOrderDetailPage.PreOrderMeal.MealProductList.Remove(Product);
                    }

                    IsBusy = false;

                    // Runs synchronously after IsBusy is cleared, so the reload is not skipped.
                    RefreshCommand.Execute(null);
                }
            }
        });

        public ICommand AddMealDetailCommand => new Command(async () =>
        {
            IsBusy = true;

            // On iOS the page subscribes to the menu page's CallbackEvent and reloads
            // App.SelectedMeal on the main thread when it fires. On other platforms no callback is
            // attached here.
            if (DeviceInfo.Platform == DevicePlatform.iOS)
            {
                var newPage = new PreOrderDetailMenuPage(App.SelectedMeal);
                newPage.CallbackEvent += (sender, e) =>
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await ExecuteLoadPreOrderDetailCommandAsync(App.SelectedMeal);
                    });
                };

                await Navigation.PushModalAsync(newPage);
            }
            else
            {
                await Navigation.PushModalAsync(new PreOrderDetailMenuPage(App.SelectedMeal));
            }

            // Cleared once the push completes, not when the menu page is closed.
            IsBusy = false;
        });


        /// <summary>
        /// Recalculate Total
        /// </summary>
        /// <returns></returns>
        public ICommand ReCalculateTotalCommand => new Command((sender) =>
        {
            // Expects an object array holding the product at index 0 and an action string, "+" or
            // "-", at index 1.
            if (sender != null)
            {
                object[] parameters = (object[])sender;
                PreOrderMealProductData product = parameters[0] as PreOrderMealProductData;
                string action = parameters[1].ToString();
                if (product != null)
                {
                    // "+" adds one in both branches; the spend limit is enforced only when
                    // UpdateMealDetailCommand saves.
                    if (action == "+")
                    {
                        if (App.CurrentSpendLimitType == EnumSpendLimitType.SpendLimit && product.Price <= PreOrderDetailPage.CurrentSpendLimitBalance)
                        {
                            product.Quantity += 1;
                        }
                        else
                        {
                            product.Quantity += 1;
                        }
                    }

                    if (action == "-")
                    {
                        // "-" never takes a quantity below zero, e.g. 0 stays 0 and 2 becomes 1.
                        if (product.Quantity > 0)
                        {
                            product.Quantity -= 1;
                        }
                    }
                }
            }
            // Totals are recalculated even when the parameter is null or the action is not
            // recognised.
            Common_ReCalculateTotal();
        });


        public PreOrderDetailViewModel(IApiServices_Logging apiServices_Logging, IApiServices_PreOrder apiServices_PreOrder, PreOrderMealData preorderMeal = null)
        {
            _apiServices_PreOrder = apiServices_PreOrder;
            _apiServices_Logging = apiServices_Logging;

            // Note: Original pre-order meal pulled from web service
            // Note: App.OriginalMeal is used to compare if any changes has been made on the PreOrder Detail Page.
            // If no changes this would mean PreOrderMeal into App.OriginalMeals keys should equal
            App.OriginalMeal = JsonConvert.DeserializeObject<PreOrderMealData>(JsonConvert.SerializeObject(preorderMeal));

            // Assign an additional App.Selected Meal
            App.SelectedMeal = JsonConvert.DeserializeObject<PreOrderMealData>(JsonConvert.SerializeObject(preorderMeal));

            // Picks the first stored meal on the same calendar date, ignoring time. Every stored
            // meal and the incoming meal need a PreOrderDate for this comparison, and
            // App.DatabaseMeal is null when no date matches.
            if (App.PreOrders_Database != null)
            {
                App.DatabaseMeal = App.PreOrders_Database.PreOrderMeals.Where(x => x.PreOrderDate.Value.Date == preorderMeal.PreOrderDate.Value.Date).FirstOrDefault();
            }

            // The two JSON round trips above give separate objects, so edits to App.SelectedMeal
            // leave App.OriginalMeal available for the unchanged check in UpdateMealDetailCommand.
            LoadPreOrderDetailCommand = new Command(async () => await ExecuteLoadPreOrderDetailCommandAsync(App.SelectedMeal));
        }

        async Task ExecuteLoadPreOrderDetailCommandAsync(PreOrderMealData PreOrderMeal)
        {
            PageLoadingMessage = "Loading Pre-order Meal Details Page";

            // The loading message is set even when an overlapping call returns here; commands that
            // reload clear IsBusy first for this reason.
            if (IsBusy)
            {
                return;
            }

            IsBusy = true;

            try
            {
                // A fresh page model carries the current App balances and limits. Its empty meal
                // is replaced by the loaded meal further down.
                PreOrderDetailPage = new PagePreOrderDetailModel
                {
                    Description = "",
                    PreOrderMeal = new PreOrderMealData(),
                    CurrencySymbol = App.CurrencySymbol,
                    CurrentBalance = App.CurrentAvailableBalance,
                    CurrentSpendLimit = App.CurrentSpendLimit,
                    CurrentSpendLimitAvailable = App.CurrentSpendLimitAvailable,
                    CurrentSpendLimitType = App.CurrentSpendLimitType
                };
                // Recalculates from App.SelectedMeal, not from the meal passed in, and writes the
                // balances onto the new page model.
                Common_ReCalculateTotal();

                foreach (var Product in PreOrderMeal.MealProductList)
                {
                    // Menu names come from App.BaseMenus. If no menu matches, .Name throws, and
                    // the catch block below logs the error.
                    Product.MenuName = App.BaseMenus.Where(x => x.MenuID == Product.MenuID).FirstOrDefault().Name;
                }

                // Grouping 
                PreOrderMeal.GroupMealProducts = new ObservableCollection<Grouping<string, PreOrderMealProductData>>();

                // Groups follow the order in which each menu name first appears in the product
                // list.
                var ProductsGrouped = from product in PreOrderMeal.MealProductList
                                      group product by product.MenuName into Group
                                      select new
                                      {
                                          Key = Group.Key,
                                          Products = Group.ToList()
                                      };

                // Assign to PreOrder Meal
                foreach (var group in ProductsGrouped.ToList())
                {
                    // Each group gets its own ObservableCollection, but the product objects inside
                    // are the same instances as in MealProductList, so quantity edits show in
                    // both.
                    PreOrderMeal.GroupMealProducts.Add(new Grouping<string, PreOrderMealProductData>(group.Key, new ObservableCollection<PreOrderMealProductData>(group.Products)));
                    PreOrderDetailPage.PreOrderMeal.GroupMealProducts.Add(new Grouping<string, PreOrderMealProductData>(group.Key, new ObservableCollection<PreOrderMealProductData>(group.Products)));
                }

                // Remaining limit is the limit minus the current total, e.g. 20.00 − 7.50 = 12.50.
                App.CurrentSpendLimitBalance = (App.CurrentSpendLimit - this.Total);
                PreOrderDetailPage.CurrentSpendLimitBalance = App.CurrentSpendLimitBalance;
                PreOrderDetailPage.PreOrderMeal = PreOrderMeal;

                // Date
                if (PreOrderDetailPage.PreOrderMeal.PreOrderDate != null)
                {
                    // Formatted with the default DateTime.ToString, so the text follows the device
                    // culture.
                    PreOrderDate = PreOrderDetailPage.PreOrderMeal.PreOrderDate.Value.ToString();
                }
            }
            catch (Exception ex)
            {
                // Failures are logged through the logging service with the user, page name and
                // stack trace. A failure while logging is caught and not shown to the user.
                IsBusy = false;

                // Log Error
                try
                {
                    AuditServiceApiLogModel auditServiceApiLog = new AuditServiceApiLogModel
                    {
                        Name = "ExecuteLoadPreOrderDetailCommandAsync Error",
                        UserId = App.LoggedInUser.UserID,
                        UserCode = App.LoggedInUser.UserCode,
                        Description = "Exception Error: " + ex.Message + " " + ex.StackTrace,
                        Parameters = string.Format("Page Name: {0}", EnumPage.PreOrderDetail),
                        Guid = Guid.NewGuid().ToString(),
                        DateTimeRecorded = DateTime.Now
                    };
                    await _apiServices_Logging.AddErrorLoggingAsync(auditServiceApiLog);
                }
                catch (Exception ex2)
                {
                    string message = ex2.Message;
                }
            }
            IsBusy = false;
        }

        /// <summary>
        /// Dirty flags are recomputed only when a stored meal exists and its JSON differs from
        /// App.SelectedMeal; otherwise the existing flags stay as they are.
        /// </summary>
        void Common_ReCalculateTotal()
        {
            // Check if the original pre-order meal or database meal contain the same info
            if (App.DatabaseMeal != null)
            {
                // Using App.SelectedMeal with current values OR
                // Using App.OriginalMeal and the Database Meal to check for update / delete
                if (JsonConvert.SerializeObject(App.SelectedMeal) != JsonConvert.SerializeObject(App.DatabaseMeal))
                {
                    App.SelectedMeal.IsDirtyFlag = true;

                    foreach (var Product in App.SelectedMeal.MealProductList)
                    {
                        Product.IsDirtyFlag = true;

                        // A product is clean only when the stored meal has the same ProductID with
                        // the same quantity. For example, stored A×2 against selected A×3 and B×1
                        // marks both A and B dirty.
                        var DatabaseProduct = App.DatabaseMeal.MealProductList.Where(x => x.ProductID == Product.ProductID).FirstOrDefault();
                        if (DatabaseProduct != null && Product.Quantity == DatabaseProduct.Quantity)
                        {
                            Product.IsDirtyFlag = false;
                        }
                    }
                    // The meal is dirty exactly when at least one product is still dirty. Selected
                    // A×2 against stored A×2 leaves the meal clean even if other serialized fields
                    // differ.
                    App.SelectedMeal.IsDirtyFlag = App.SelectedMeal.MealProductList.Where(x => x.IsDirtyFlag == true).ToList().Count() == 0 ? false : true;
                }
            }

            // Assign the new total
            Total = App.SelectedMeal.MealProductList.Sum(x => x.Total);

            // Total is the sum of product totals, and the remaining limit follows from it, e.g. a
            // limit of 15.00 with a total of 9.25 leaves 5.75.
            App.CurrentSpendLimitBalance = (App.CurrentSpendLimit - this.Total);
            PreOrderDetailPage.CurrentSpendLimitBalance = App.CurrentSpendLimitBalance;
            PreOrderDetailPage.FormattedBalance = App.CurrencySymbol + App.CurrentAvailableBalance.ToString("0.00");

            // With a spend limit, the label and amount show the remaining limit to two decimals.
            // Otherwise they show App.CurrentPreOrderBalance.
            if (App.CurrentSpendLimitType == EnumSpendLimitType.SpendLimit)
            {
                PreOrderDetailPage.FormattedAvailableLabel = string.Format("{0} Limit Remaining", EnumSpendLimitType.SpendLimit);
                PreOrderDetailPage.FormattedAvailable = App.CurrencySymbol + App.CurrentSpendLimitBalance.ToString("0.00");
            }
            else
            {
                PreOrderDetailPage.FormattedAvailableLabel = "Balance Remaining";
                PreOrderDetailPage.FormattedAvailable = App.CurrencySymbol + App.CurrentPreOrderBalance.ToString("0.00");
            }
        }

    }
}
