/*
 * Talks to the school relay's pre-order and history endpoints over HTTP with a bearer token, and
 * keeps pre-order state in App statics between calls. GetPreOrderAsync has to succeed first. It
 * stores the server copy, works out the money totals and builds the editable session copy. The
 * single-meal update and reset calls then change that session copy in place, matching meals by
 * PreOrderDate. Copies are made by a JSON round trip that drops the menu groups, so the two copies
 * share no meal objects. SubmitPreOrdersAsync posts only the dirty session meals and, on success,
 * clears both copies; the two history calls share one GET helper.
 */
using MealPreOrder.Models;
using MealPreOrder.Shared.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace MealPreOrder.Services
{
    /// <summary>
    /// Wraps the pre-order web calls. The server's copy of the user's pre-orders is kept in
    /// App.PreOrders_Database and the editable copy in App.PreOrders_Session; the meal updates and
    /// resets work on the session copy until everything is submitted. Every method catches its own
    /// errors, logs them and returns a default value, never null.
    /// </summary>
    class ApiServices_PreOrder : IApiServices_PreOrder
    {
        #region Private Members
        /// <summary>
        /// The logging service, used only by AddErrorLogAsync, so it is reached only on failure
        /// paths.
        /// </summary>
        private readonly IApiServices_Logging _apiServices_Logging;
        #endregion

        #region Constructor
        public ApiServices_PreOrder(IApiServices_Logging apiServices_Logging)
        {
            _apiServices_Logging = apiServices_Logging;
        }
        #endregion

        #region Interface Members
        /// <summary>
        /// Get Pre-Order Async
        /// </summary>
        public async Task<PagePreOrderModel> GetPreOrderAsync(string accessToken, int establishmentId, string userId, string email, string hashCode)
        {
            // Starts empty. On a non-success reply only StatusCode is filled in before it is
            // returned, and on an exception it is replaced by a 500 page.
            PagePreOrderModel PreOrderPage = new PagePreOrderModel();

            try
            {
                // A new handler and client are made for each call; the bearer header is set on the
                // client, so it goes with the request it sends.
                var httpClientHandler = new HttpClientHandler();
                var httpClient = new HttpClient(httpClientHandler);
                httpClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", accessToken);

                // Only the email is escaped, and a null email is sent as an empty value; for
                // example "a+b@x" goes out as "a%2Bb%40x". The other values are appended as they
                // are.
                HttpResponseMessage response = await httpClient.GetAsync(App.ConfigData.School.SchoolRelayUrl + "GetPreOrders?establishmentId=" + establishmentId + "&userId=" + userId + "&email=" + Uri.EscapeDataString(email ?? "") + "&hashCode=" + hashCode);

                // On a failed status nothing in App is touched, so an existing session and its
                // edits survive.
                if (!response.IsSuccessStatusCode)
                {
                    PreOrderPage.StatusCode = response.StatusCode;
                    return PreOrderPage;
                }

                // A body that fails to deserialize, or that yields null, throws here or on the
                // lines below and ends in the catch as a 500 page.
                MealDataContainer MealData = JsonConvert.DeserializeObject<MealDataContainer>(await response.Content.ReadAsStringAsync());

                // The server's copy, with the money fields the pages read.
                PagePreOrderModel Database = new PagePreOrderModel
                {
                    CurrencySymbol = MealData.PreOrder.CurrencySymbol,
                    CurrentBalance = MealData.PreOrder.CurrentBalance,
                    CurrentCreditLimit = MealData.PreOrder.CurrentCreditLimit,
                    CurrentSupplement = MealData.PreOrder.CurrentSupplement,
                    CurrentSpendLimit = MealData.PreOrder.CurrentSpendLimit,
                    CurrentSpendLimitAvailable = MealData.PreOrder.CurrentSpendLimitAvailable,
                    CurrentSpendLimitType = MealData.PreOrder.CurrentSpendLimitType,
                    PreOrderMeals = JsonConvert.DeserializeObject<ObservableCollection<PreOrderMealData>>(JsonConvert.SerializeObject(MealData.PreOrder.Meals))
                };

                // Meals not yet paid for are still to be taken from the balance. Available is what
                // is left of balance + credit limit + supplement; the estimated balance is what is
                // left of the balance alone.
                Database.CurrentPreOrderTotal = Database.PreOrderMeals.Where(x => x.PreOrderPaidDate == null).SelectMany(x => x.MealProductList).Sum(s => s.Total);
                // Example: a balance of 10, a credit limit of 5, a supplement of 2 and unpaid
                // meals totalling 8 give an available balance of 10 + 5 + 2 - 8 = 9. Meals with a
                // PreOrderPaidDate add nothing to the total.
                Database.CurrentAvailableBalance = Database.CurrentBalance + Database.CurrentCreditLimit + Database.CurrentSupplement - Database.CurrentPreOrderTotal;
                // The estimated balance for the same figures is 10 - 8 = 2. Nothing clamps it: a
                // balance of 5 against unpaid meals of 8 gives -3.
                Database.CurrentPreOrderBalance = Database.CurrentBalance - Database.CurrentPreOrderTotal;

                // The session is made again from the server's copy when there is none yet, or when
                // the server's pre-orders changed since the session was made.
                bool HasDatabaseChanged = App.PreOrders_Session != null && (MealData.DatabaseHasChanged || hashCode != MealData.HashCode);
                if (App.PreOrders_Session == null || HasDatabaseChanged)
                {
                    // Rebuilding here discards any unsubmitted edits in the old session.
                    // CopyPreOrders gives a separate object graph, so later session edits leave
                    // Database unchanged.
                    App.PreOrders_Session = CopyPreOrders(Database);
                }

                // The server copy is replaced on each successful load even when the session is
                // kept, so a later reset goes back to the newest server data.
                App.PreOrders_Database = Database;
                // Kept for SubmitPreOrdersAsync, which sends it back with the submission.
                App.LoggedInUser.PreOrderHashCode = MealData.HashCode;

                // The money fields come from the server on every load; the meals are the session's.
                PreOrderPage = App.PreOrders_Session;
                // The returned page is the session object itself. These writes therefore land in
                // App.PreOrders_Session, and any caller edit to the returned page is an edit to
                // the session.
                PreOrderPage.HasDatabaseChanged = HasDatabaseChanged;
                PreOrderPage.StatusCode = response.StatusCode;
                PreOrderPage.CurrencySymbol = Database.CurrencySymbol;
                PreOrderPage.CurrentBalance = Database.CurrentBalance;
                PreOrderPage.CurrentCreditLimit = Database.CurrentCreditLimit;
                PreOrderPage.CurrentSupplement = Database.CurrentSupplement;
                PreOrderPage.CurrentSpendLimit = Database.CurrentSpendLimit;
                PreOrderPage.CurrentSpendLimitAvailable = Database.CurrentSpendLimitAvailable;
                PreOrderPage.CurrentSpendLimitType = Database.CurrentSpendLimitType;
                PreOrderPage.CurrentPreOrderTotal = Database.CurrentPreOrderTotal;
                PreOrderPage.CurrentAvailableBalance = Database.CurrentAvailableBalance;
                PreOrderPage.CurrentPreOrderBalance = Database.CurrentPreOrderBalance;

                // The same money values are mirrored into App statics for code that reads them
                // without the page.
                App.CurrencySymbol = Database.CurrencySymbol;
                App.CurrentBalance = Database.CurrentBalance;
                App.CurrentSupplement = Database.CurrentSupplement;
                App.CurrentSpendLimit = Database.CurrentSpendLimit;
                App.CurrentSpendLimitAvailable = Database.CurrentSpendLimitAvailable;
                App.CurrentSpendLimitType = Database.CurrentSpendLimitType;
                App.CurrentPreOrderTotal = Database.CurrentPreOrderTotal;
                App.CurrentAvailableBalance = Database.CurrentAvailableBalance;
                App.CurrentPreOrderBalance = Database.CurrentPreOrderBalance;
            }
            catch (Exception ex)
            {
                // Any exception gives a fresh page with status 500 and no meals. App state already
                // written before the failure stays as written.
                PreOrderPage = new PagePreOrderModel { StatusCode = HttpStatusCode.InternalServerError };

                // Neither the email nor the access token goes into the log parameters.
                await AddErrorLogAsync("GetPreOrderAsync Error", ex, $"establishmentID: {establishmentId}, userId: {userId}, hashCode: {hashCode}");
            }

            return PreOrderPage;
        }

        /// <summary>
        /// Update Pre-Order Meal Async: the date's meal in the session becomes the given one.
        /// </summary>
        public async Task<bool> UpdatePreOrderMealAsync(PreOrderMealData preorderMeal)
        {
            try
            {
                // The caller's object is copied first, so later changes to it do not reach the
                // session. The result is false when no session meal has the same PreOrderDate.
                // With no session loaded, or with a null meal, the call throws into the catch and
                // returns false.
                return ReplaceSessionMeal(CopyMeal(preorderMeal));
            }
            catch (Exception ex)
            {
                // The null-conditional keeps the log call working when the meal itself was null.
                await AddErrorLogAsync("UpdatePreOrderMealAsync Error", ex, $"PreOrderDate: {preorderMeal?.PreOrderDate}");
                return false;
            }
        }

        /// <summary>
        /// Reset Pre-Order Meal Async: the date's meal in the session goes back to the server's copy.
        /// </summary>
        public async Task<bool> ResetPreOrderAsync(PreOrderMealData preorderMeal)
        {
            try
            {
                // The server copy is searched by date; with duplicate dates the first match wins,
                // as in ReplaceSessionMeal.
                PreOrderMealData DatabaseMeal = App.PreOrders_Database.PreOrderMeals.Where(x => x.PreOrderDate == preorderMeal.PreOrderDate).FirstOrDefault();

                // The && stops a missing server meal from touching the session. A copy is put in,
                // so later session edits leave the server copy unchanged.
                return DatabaseMeal != null && ReplaceSessionMeal(CopyMeal(DatabaseMeal));
            }
            catch (Exception ex)
            {
                await AddErrorLogAsync("ResetPreOrderAsync Error", ex, $"PreOrderDate: {preorderMeal?.PreOrderDate}");
                return false;
            }
        }

        /// <summary>
        /// Submit Pre-Orders Async: posts the session's changed meals. On success the app stays
        /// read-only until the school has processed them, and the local copies are dropped so the
        /// next load is the server's.
        /// </summary>
        public async Task<bool> SubmitPreOrdersAsync(string accessToken, int establishmentId, string userId, string email)
        {
            // Stays false unless the server both answers with a success status and reports true in
            // its body.
            bool Result = false;

            try
            {
                // A submit without a loaded session fails on this object and returns false.
                MealDataContainer MealData = new MealDataContainer
                {
                    HashCode = App.LoggedInUser.PreOrderHashCode,
                    UserId = userId,
                    Email = email,
                    EstablishmentId = establishmentId,
                    CurrencySymbol = App.PreOrders_Session.CurrencySymbol
                };
                // Only meals with IsDirtyFlag set are sent. The JSON round trip, with the groups
                // removed, turns PreOrderMealData into the MealData list the container holds. With
                // no dirty meals an empty list is posted.
                MealData.PreOrder.Meals = JsonConvert.DeserializeObject<List<MealData>>(StripGroups(JArray.FromObject(App.PreOrders_Session.PreOrderMeals.Where(x => x.IsDirtyFlag))).ToString());

                var httpRequestMessage = new HttpRequestMessage(HttpMethod.Post, App.ConfigData.School.SchoolRelayUrl + "UpdatePreOrders");
                httpRequestMessage.Content = new StringContent(JsonConvert.SerializeObject(MealData), Encoding.UTF8, "application/json");

                var httpClientHandler = new HttpClientHandler();
                var httpClient = new HttpClient(httpClientHandler);
                httpClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", accessToken);

                HttpResponseMessage response = await httpClient.SendAsync(httpRequestMessage);

                // The body is read only on a success status; any other status leaves Result false
                // and the session intact for another try.
                if (response.IsSuccessStatusCode)
                {
                    UpdatePreOrdersReturnData ReturnData = JsonConvert.DeserializeObject<UpdatePreOrdersReturnData>(await response.Content.ReadAsStringAsync());
                    Result = ReturnData.UpdatePreOrdersResult;
                }

                if (Result)
                {
                    // The submission time is recorded from local time in the round-trip "o"
                    // format.
                    SessionSettings.IsReadOnly = true;
                    SessionSettings.SubmittedDate = DateTime.Now.ToString("o");

                    // Clearing both copies and the hash makes the next GetPreOrderAsync build a
                    // new session from the server. Until then the meal update and reset calls fail
                    // and return false.
                    App.PreOrders_Session = null;
                    App.PreOrders_Database = null;
                    App.LoggedInUser.PreOrderHashCode = "";
                }
            }
            catch (Exception ex)
            {
                // An exception raised after the server confirmed, such as one while clearing App
                // state, still turns the result into false.
                Result = false;

                await AddErrorLogAsync("SubmitPreOrdersAsync Error", ex, $"establishmentID: {establishmentId}, userId: {userId}");
            }

            return Result;
        }

        /// <summary>
        /// Reset Pre-Orders Async: the whole session goes back to the server's copy.
        /// </summary>
        public async Task<bool> ResetPreOrdersAsync(string accessToken, int establishmentId, string userId, string email, string hashcode)
        {
            try
            {
                // Only local state changes; the token, establishment, user and hash are used only
                // in the error log. With no loaded server copy the copy throws and the call
                // returns false.
                App.PreOrders_Session = CopyPreOrders(App.PreOrders_Database);
                return true;
            }
            catch (Exception ex)
            {
                await AddErrorLogAsync("ResetPreOrdersAsync Error", ex, $"establishmentID: {establishmentId}, userId: {userId}, hashCode: {hashcode}");
                return false;
            }
        }

        /// <summary>
        /// Get Pre-Orders Transaction History Async
        /// </summary>
        public async Task<PagePreOrdersHistoryModel> GetPreOrdersTransactionHistoryAsync(string accessToken, int establishmentId, string userId, string email, DateTime TxnDateFrom, DateTime TxnDateTo, string SortDirection)
        {
            PagePreOrdersHistoryModel PreOrdersHistoryPage = new PagePreOrdersHistoryModel();

            try
            {
                // Shares GetHistoryAsync with GetTransactionHistoryAsync; only the endpoint name
                // and the reply type differ.
                HttpResponseMessage response = await GetHistoryAsync("GetPreOrdersTransactionHistory", accessToken, establishmentId, userId, email, TxnDateFrom, TxnDateTo, SortDirection);

                if (response.IsSuccessStatusCode)
                {
                    MealDataContainer MealData = JsonConvert.DeserializeObject<MealDataContainer>(await response.Content.ReadAsStringAsync());

                    PreOrdersHistoryPage.CurrencySymbol = MealData.PreOrder.CurrencySymbol;
                    PreOrdersHistoryPage.CurrentBalance = MealData.PreOrder.CurrentBalance;
                    PreOrdersHistoryPage.CurrentCreditLimit = MealData.PreOrder.CurrentCreditLimit;
                    PreOrdersHistoryPage.CurrentSupplement = MealData.PreOrder.CurrentSupplement;
                    // The deserialized meal list is stored as is, without the copying used for the
                    // session.
                    PreOrdersHistoryPage.MealTransactions = MealData.PreOrder.Meals;
                }

                // Set for failed replies too, so the caller gets an empty page that carries the
                // server's status.
                PreOrdersHistoryPage.StatusCode = response.StatusCode;
            }
            catch (Exception ex)
            {
                PreOrdersHistoryPage.StatusCode = HttpStatusCode.InternalServerError;

                await AddErrorLogAsync("GetPreOrdersTransactionHistoryAsync Error", ex, $"establishmentID: {establishmentId}, userId: {userId}");
            }

            return PreOrdersHistoryPage;
        }

        /// <summary>
        /// Get Transaction History Async
        /// </summary>
        public async Task<PageTransactionsHistoryModel> GetTransactionHistoryAsync(string accessToken, int establishmentId, string userId, string email, DateTime TxnDateFrom, DateTime TxnDateTo, string SortDirection)
        {
            PageTransactionsHistoryModel TransactionsHistoryPage = new PageTransactionsHistoryModel();

            try
            {
                HttpResponseMessage response = await GetHistoryAsync("GetTransactionHistory", accessToken, establishmentId, userId, email, TxnDateFrom, TxnDateTo, SortDirection);

                if (response.IsSuccessStatusCode)
                {
                    TransactionHistoryDataContainer TransactionData = JsonConvert.DeserializeObject<TransactionHistoryDataContainer>(await response.Content.ReadAsStringAsync());

                    TransactionsHistoryPage.CurrencySymbol = TransactionData.CurrencySymbol;
                    TransactionsHistoryPage.CurrentBalance = TransactionData.CurrentBalance;
                    TransactionsHistoryPage.CurrentCreditLimit = TransactionData.CurrentCreditLimit;
                    TransactionsHistoryPage.CurrentSupplement = TransactionData.CurrentSupplement;
                    TransactionsHistoryPage.Transactions = TransactionData.TransactionHistory;
                }

                TransactionsHistoryPage.StatusCode = response.StatusCode;
            }
            catch (Exception ex)
            {
                TransactionsHistoryPage.StatusCode = HttpStatusCode.InternalServerError;

                await AddErrorLogAsync("GetTransactionHistoryAsync Error", ex, $"establishmentID: {establishmentId}, userId: {userId}");
            }

            return TransactionsHistoryPage;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Sends an authorized GET with the shared query and leaves reading and deserializing the
        /// reply to the caller. Both dates are written in the round-trip "o" format, and only the
        /// email is escaped.
        /// </summary>
        private async Task<HttpResponseMessage> GetHistoryAsync(string path, string accessToken, int establishmentId, string userId, string email, DateTime TxnDateFrom, DateTime TxnDateTo, string SortDirection)
        {
            var httpClientHandler = new HttpClientHandler();
            var httpClient = new HttpClient(httpClientHandler);
            httpClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", accessToken);

            return await httpClient.GetAsync(App.ConfigData.School.SchoolRelayUrl + path + "?establishmentId=" + establishmentId + "&userId=" + userId + "&email=" + Uri.EscapeDataString(email ?? "") +
                                             "&txnDateFrom=" + TxnDateFrom.ToString("o") + "&txnDateTo=" + TxnDateTo.ToString("o") + "&sortDirection=" + SortDirection);
        }

        /// <summary>
        /// Swaps the matching session meal at the same index, so list order is kept and
        /// ObservableCollection raises a Replace change for bound lists. Returns false without
        /// changes when no date matches; if dates repeat, the first match is replaced.
        /// </summary>
        private static bool ReplaceSessionMeal(PreOrderMealData preorderMeal)
        {
            ObservableCollection<PreOrderMealData> SessionMeals = App.PreOrders_Session.PreOrderMeals;
            PreOrderMealData SessionMeal = SessionMeals.Where(x => x.PreOrderDate == preorderMeal.PreOrderDate).FirstOrDefault();
            if (SessionMeal == null)
                return false;

            SessionMeals[SessionMeals.IndexOf(SessionMeal)] = preorderMeal;
            return true;
        }

        /// <summary>
        /// The meal page's menu groups are left out of copies: they are rebuilt from the products,
        /// and Newtonsoft can't read a Grouping back.
        /// </summary>
        private static JToken StripGroups(JToken meals)
        {
            // Works in place and returns the same token. Each element must be an object or the
            // cast throws, and a meal without the key is left as is.
            foreach (JObject meal in meals)
                meal.Remove("GroupMealProducts");
            return meals;
        }

        private static PreOrderMealData CopyMeal(PreOrderMealData preorderMeal)
        {
            // The meal is wrapped in an array only so StripGroups can be reused, and First takes
            // it back out.
            return StripGroups(new JArray(JObject.FromObject(preorderMeal))).First.ToObject<PreOrderMealData>();
        }

        private static PagePreOrderModel CopyPreOrders(PagePreOrderModel preOrders)
        {
            // The whole page model is copied, money fields included, with the groups removed from
            // its meals.
            JObject Copy = JObject.FromObject(preOrders);
            StripGroups(Copy["PreOrderMeals"]);
            return Copy.ToObject<PagePreOrderModel>();
        }

        /// <summary>
        /// Sends the exception's message and stack trace, with the current user's ids, to the
        /// logging service. Any failure while doing so, including a missing logged-in user, is
        /// swallowed, so the caller's catch path still returns normally.
        /// </summary>
        private async Task AddErrorLogAsync(string name, Exception ex, string parameters)
        {
            try
            {
                AuditServiceApiLogModel AuditData = new AuditServiceApiLogModel()
                {
                    Name = name,
                    UserId = App.LoggedInUser.UserID,
                    UserCode = App.LoggedInUser.UserCode,
                    Description = $"Exception Error: {ex.Message} {ex.StackTrace}",
                    Parameters = parameters,
                    Guid = Guid.NewGuid().ToString(),
                    DateTimeRecorded = DateTime.Now
                };
                await _apiServices_Logging.AddErrorLoggingAsync(AuditData);
            }
            catch (Exception exc)
            {
                string strErr = exc.Message;
            }
        }
        #endregion
    }
}
