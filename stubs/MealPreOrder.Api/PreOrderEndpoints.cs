// Replacement for the school's backend (the real one can't be had here): menus, pre-orders and
// the two history calls.
using System.Collections.ObjectModel;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using MealPreOrder.Shared.Models;

namespace MealPreOrder.Api
{
    internal class PreOrderEndpoints
    {
        private readonly ApiState _state;

        public PreOrderEndpoints(ApiState state) { _state = state; }

        // GET relay/{urn}/GetMenus?establishmentId=&userId=&email= → [PreOrderMenuData]
        public IResult GetMenus(HttpContext ctx, string urn)
        {
            lock (_state)
            {
                IResult refused = ApiServer.Resolve(_state, ctx, urn, out SchoolRecord school, out _);
                if (refused != null)
                    return refused;

                var menus = school.Menus.Select(m => new PreOrderMenuData
                {
                    MenuID = m.MenuID,
                    Name = m.Name,
                    Notes = m.Notes,
                    CurrencySymbol = school.CurrencySymbol,
                    MenuProductList = new ObservableCollection<PreOrderMenuProductData>(m.Products.Select(p => new PreOrderMenuProductData
                    {
                        MenuID = m.MenuID,
                        ProductID = p.ProductID,
                        Name = p.Name,
                        Notes = p.Notes,
                        Price = p.Price,
                        Quantity = 0,
                        IsEnabled = true,
                        CurrencySymbol = school.CurrencySymbol
                    }))
                }).ToList();
                return ApiServer.Json(menus);
            }
        }

        // GET relay/{urn}/GetPreOrders?establishmentId=&userId=&email=&hashCode= → MealDataContainer
        public IResult GetPreOrders(HttpContext ctx, string urn)
        {
            lock (_state)
            {
                IResult refused = ApiServer.Resolve(_state, ctx, urn, out SchoolRecord school, out UserRecord user);
                if (refused != null)
                    return refused;

                DateTime today = DateTime.Today;
                string given = ctx.Request.Query["hashCode"].ToString();
                string hash = HashOf(user);
                MealDataContainer container = NewContainer(school, user, hash);
                container.DatabaseHasChanged = !string.IsNullOrEmpty(given) && given != hash;
                foreach (DateTime date in school.WindowDates(today))
                {
                    PreOrderRecord ordered = user.PreOrders.FirstOrDefault(m => !m.IsCancelled && m.PreOrderDate.Date == date);
                    MealData meal = ordered != null
                        ? ToMealData(school, ordered)
                        : new MealData
                        {
                            HasPreOrderedMeal = false,
                            CurrencySymbol = school.CurrencySymbol,
                            PreOrderDate = DateTime.SpecifyKind(date, DateTimeKind.Unspecified),
                            IsDisabled = school.IsCutOff(date, today),
                            MealProductList = new List<MealProductData>()
                        };
                    container.PreOrder.Meals.Add(meal);
                }
                return ApiServer.Json(container);
            }
        }

        // POST relay/{urn}/UpdatePreOrders, body MealDataContainer (the changed meals) → UpdatePreOrdersReturnData
        public async Task<IResult> UpdatePreOrders(HttpContext ctx, string urn)
        {
            MealDataContainer body = await ApiServer.ReadBodyAsync<MealDataContainer>(ctx.Request);
            lock (_state)
            {
                IResult refused = ApiServer.Resolve(_state, ctx, urn, out SchoolRecord school, out UserRecord user);
                if (refused != null)
                    return refused;

                if (body?.PreOrder?.Meals == null)
                    return Refuse("Your pre-orders could not be read.");
                if (!user.ShowPreOrders)
                    return Refuse("Pre-ordering is not available for this account.");

                // Check every meal first, so a refusal changes nothing.
                DateTime today = DateTime.Today;
                List<DateTime> window = school.WindowDates(today);
                foreach (MealData meal in body.PreOrder.Meals)
                {
                    if (meal.PreOrderDate == null)
                        return Refuse("A pre-order meal has no date.");
                    DateTime date = meal.PreOrderDate.Value.Date;
                    if (!window.Contains(date) || school.IsCutOff(date, today))
                        return Refuse($"Meals for {date:dddd d MMMM yyyy} can no longer be pre-ordered or changed.");
                    foreach (MealProductData line in (meal.MealProductList ?? new List<MealProductData>()).Where(l => l.Quantity > 0))
                    {
                        if (school.FindProduct(line.MenuID, line.ProductID, out _) == null)
                            return Refuse($"Menu {line.MenuID} has no product {line.ProductID} ({line.Name}).");
                    }
                }

                DateTime now = DateTime.Now;
                int changed = 0;
                foreach (MealData meal in body.PreOrder.Meals)
                {
                    DateTime date = DateTime.SpecifyKind(meal.PreOrderDate.Value.Date, DateTimeKind.Unspecified);
                    // The meal's lines as they should now be: a line with quantity 0 is removed.
                    var wanted = (meal.MealProductList ?? new List<MealProductData>())
                        .Where(l => l.Quantity > 0)
                        .GroupBy(l => (l.MenuID, l.ProductID))
                        .Select(g => (g.Key.MenuID, g.Key.ProductID, Quantity: g.Sum(l => l.Quantity)))
                        .ToList();
                    PreOrderRecord existing = user.PreOrders.FirstOrDefault(m => !m.IsCancelled && m.PreOrderDate.Date == date);

                    if (wanted.Count == 0)
                    {
                        if (existing != null)
                        {
                            existing.PreOrderCancelledDate = now;
                            existing.OrderedAt = now;
                            changed++;
                        }
                        continue;
                    }

                    if (existing == null)
                    {
                        existing = new PreOrderRecord { TransactionID = ++_state.LastTransactionId, PreOrderDate = date };
                        user.PreOrders.Add(existing);
                    }
                    else if (existing.Lines.Count == wanted.Count
                             && wanted.All(w => existing.Lines.Any(l => l.MenuID == w.MenuID && l.ProductID == w.ProductID && l.Quantity == w.Quantity)))
                    {
                        continue;   // nothing really changed
                    }

                    existing.Lines = wanted.Select(w => new PreOrderLineRecord
                    {
                        TransactionItemID = existing.Lines.FirstOrDefault(l => l.MenuID == w.MenuID && l.ProductID == w.ProductID)?.TransactionItemID
                                            ?? ++_state.LastTransactionItemId,
                        MenuID = w.MenuID,
                        ProductID = w.ProductID,
                        Quantity = w.Quantity
                    }).ToList();
                    existing.OrderedAt = now;
                    changed++;
                }

                return ApiServer.Json(new UpdatePreOrdersReturnData
                {
                    UpdatePreOrdersResult = true,
                    UpdatePreOrdersResultMessage = changed == 0 ? "There were no changes to your pre-orders." : $"Your pre-orders have been updated ({changed} meal(s) changed)."
                });
            }
        }

        private static IResult Refuse(string message) =>
            ApiServer.Json(new UpdatePreOrdersReturnData { UpdatePreOrdersResult = false, UpdatePreOrdersResultMessage = message });

        // GET relay/{urn}/GetTransactionHistory?establishmentId=&userId=&email=&txnDateFrom=&txnDateTo=&sortDirection= → TransactionHistoryDataContainer
        public IResult GetTransactionHistory(HttpContext ctx, string urn)
        {
            lock (_state)
            {
                IResult refused = ApiServer.Resolve(_state, ctx, urn, out SchoolRecord school, out UserRecord user);
                if (refused != null)
                    return refused;

                ReadRange(ctx.Request, out DateTime from, out DateTime to, out bool ascending);
                var found = user.Transactions.Where(t => t.TransactionDate >= from && t.TransactionDate <= to);
                found = ascending ? found.OrderBy(t => t.TransactionDate) : found.OrderByDescending(t => t.TransactionDate);

                return ApiServer.Json(new TransactionHistoryDataContainer
                {
                    UserId = user.UserId,
                    EstablishmentId = school.EstablishmentId,
                    CurrencySymbol = school.CurrencySymbol,
                    CurrentBalance = user.CurrentBalance,
                    CurrentCreditLimit = user.CurrentCreditLimit,
                    CurrentSupplement = user.CurrentSupplement,
                    CurrentSpendLimit = user.CurrentSpendLimit,
                    CurrentSpendLimitAvailable = user.CurrentSpendLimit,
                    CurrentSpendLimitType = user.CurrentSpendLimitType,
                    AccountTypeName = user.AccountTypeName,
                    TransactionHistory = found.Select(t => new TransactionHistoryData
                    {
                        EstablishmentId = school.EstablishmentId,
                        UserId = user.Id,
                        TransactionTypeId = t.TransactionTypeId,
                        TransactionTypeName = t.TransactionTypeName,
                        TransactionID = t.TransactionID,
                        TransactionName = t.TransactionName,
                        TransactionDate = t.TransactionDate,
                        TransactionNumberOfItems = t.Lines.Sum(l => l.Quantity),
                        TransactionCurrencySymbol = school.CurrencySymbol,
                        TransactionTotal = t.Total,
                        TransactionProductList = t.Lines.Select((l, i) => new TransactionHistoryProductData
                        {
                            TransactionID = t.TransactionID,
                            TransactionItemID = t.TransactionID * 100 + i + 1,
                            Name = l.Name,
                            Quantity = l.Quantity,
                            CurrencySymbol = school.CurrencySymbol,
                            Price = l.Price,
                            Total = l.Quantity * l.Price
                        }).ToList()
                    }).ToList()
                });
            }
        }

        // GET relay/{urn}/GetPreOrdersTransactionHistory?… (as above) → MealDataContainer
        public IResult GetPreOrdersTransactionHistory(HttpContext ctx, string urn)
        {
            lock (_state)
            {
                IResult refused = ApiServer.Resolve(_state, ctx, urn, out SchoolRecord school, out UserRecord user);
                if (refused != null)
                    return refused;

                ReadRange(ctx.Request, out DateTime from, out DateTime to, out bool ascending);
                var found = user.PreOrders.Where(m => m.OrderedAt >= from && m.OrderedAt <= to);
                found = ascending ? found.OrderBy(m => m.OrderedAt) : found.OrderByDescending(m => m.OrderedAt);

                MealDataContainer container = NewContainer(school, user, HashOf(user));
                container.PreOrder.Meals = found.Select(m => ToMealData(school, m)).ToList();
                return ApiServer.Json(container);
            }
        }

        /// <summary>txnDateFrom / txnDateTo (ISO 8601 "o", as local times) and sortDirection ("ASC", else descending).</summary>
        private static void ReadRange(HttpRequest request, out DateTime from, out DateTime to, out bool ascending)
        {
            from = ParseTime(request.Query["txnDateFrom"], DateTime.MinValue);
            to = ParseTime(request.Query["txnDateTo"], DateTime.MaxValue);
            ascending = string.Equals(request.Query["sortDirection"], "ASC", StringComparison.OrdinalIgnoreCase);
        }

        private static DateTime ParseTime(string text, DateTime fallback)
        {
            // The app does not escape the query, so an offset's "+" arrives as a space.
            text = (text ?? "").Trim().Replace(' ', '+');
            if (!DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out DateTime value))
                return fallback;
            return value.Kind == DateTimeKind.Utc ? value.ToLocalTime() : value;
        }

        private static MealDataContainer NewContainer(SchoolRecord school, UserRecord user, string hash) => new MealDataContainer
        {
            HashCode = hash,
            UserId = user.UserId,
            Email = user.Email,
            EstablishmentId = school.EstablishmentId,
            CurrencySymbol = school.CurrencySymbol,
            DayCountFromToday = school.DayCountFromToday,
            NumberOfDays = school.NumberOfDays,
            PreOrder = new PreOrderDataContainer
            {
                CurrencySymbol = school.CurrencySymbol,
                CurrentBalance = user.CurrentBalance,
                CurrentCreditLimit = user.CurrentCreditLimit,
                CurrentSupplement = user.CurrentSupplement,
                CurrentSpendLimit = user.CurrentSpendLimit,
                CurrentSpendLimitAvailable = user.CurrentSpendLimit,
                CurrentSpendLimitType = user.CurrentSpendLimitType,
                Meals = new List<MealData>()
            }
        };

        private static MealData ToMealData(SchoolRecord school, PreOrderRecord m)
        {
            DateTime date = DateTime.SpecifyKind(m.PreOrderDate.Date, DateTimeKind.Unspecified);
            return new MealData
            {
                TransactionID = m.TransactionID,
                HasPreOrderedMeal = true,
                CurrencySymbol = school.CurrencySymbol,
                PreOrderDate = date,
                PreOrderCollectedDate = m.PreOrderCollectedDate,
                PreOrderPaidDate = m.PreOrderPaidDate,
                PreOrderCancelledDate = m.PreOrderCancelledDate,
                PreOrderPaymentGatewayForced = m.PreOrderPaymentGatewayForced,
                IsDisabled = school.IsCutOff(date, DateTime.Today),
                MealProductList = m.Lines.Select(l =>
                {
                    MenuProductRecord product = school.FindProduct(l.MenuID, l.ProductID, out MenuRecord menu);
                    return new MealProductData
                    {
                        TransactionID = m.TransactionID,
                        TransactionItemID = l.TransactionItemID,
                        PreOrderDate = date,
                        MenuID = l.MenuID,
                        MenuName = menu?.Name ?? "",
                        ProductID = l.ProductID,
                        Name = product?.Name ?? "",
                        Notes = product?.Notes ?? "",
                        Quantity = l.Quantity,
                        Price = product?.Price ?? 0m,
                        CurrencySymbol = school.CurrencySymbol
                    };
                }).ToList()
            };
        }

        /// <summary>A hash of all the user's pre-orders; changes whenever any of them changes.</summary>
        private static string HashOf(UserRecord user)
        {
            var text = new StringBuilder();
            foreach (PreOrderRecord m in user.PreOrders.OrderBy(m => m.TransactionID))
            {
                text.Append($"{m.TransactionID}|{m.PreOrderDate.Ticks}|{m.OrderedAt.Ticks}|{m.PreOrderCancelledDate?.Ticks}|{m.PreOrderCollectedDate?.Ticks}|{m.PreOrderPaidDate?.Ticks}|{m.PreOrderPaymentGatewayForced}");
                foreach (PreOrderLineRecord l in m.Lines)
                    text.Append($";{l.TransactionItemID}:{l.MenuID}:{l.ProductID}:{l.Quantity}");
                text.Append('\n');
            }
            return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(text.ToString()))).ToLowerInvariant();
        }
    }
}
