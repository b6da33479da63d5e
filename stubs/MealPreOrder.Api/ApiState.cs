// Replacement for the school's backend (the real one can't be had here): the in-memory state,
// loaded from the JSON data file at start. Changes live in memory only; the file is never written.
// Lock the ApiState instance (lock (state) { ... }) when reading or changing it.
using MealPreOrder.Shared.Models;
using Newtonsoft.Json;

namespace MealPreOrder.Api
{
    public class ApiState
    {
        /// <summary>Answer of GetSchoolUrnUrl: where a parent can look up a school URN.</summary>
        public string SchoolUrnUrl { get; set; } = "";

        /// <summary>A token's life: valid while now &lt; Expiration + TimeOutMinutes.</summary>
        public int TokenLifetimeMinutes { get; set; } = 60;

        public List<SchoolRecord> Schools { get; set; } = new List<SchoolRecord>();

        /// <summary>Issued bearer tokens, by token.</summary>
        [JsonIgnore] public Dictionary<string, IssuedToken> Tokens { get; } = new Dictionary<string, IssuedToken>();

        /// <summary>Mails the server "sent" (printed to standard output too).</summary>
        [JsonIgnore] public List<SentMail> SentMails { get; } = new List<SentMail>();

        /// <summary>Device error logs received through LogDeviceErrors.</summary>
        [JsonIgnore] public List<AuditServiceApiLogModel> ReceivedLogs { get; } = new List<AuditServiceApiLogModel>();

        [JsonIgnore] public int LastTransactionId { get; set; }
        [JsonIgnore] public int LastTransactionItemId { get; set; }

        public SchoolRecord FindSchool(string urn) =>
            Schools.FirstOrDefault(s => string.Equals(s.Urn, (urn ?? "").Trim(), StringComparison.OrdinalIgnoreCase));

        public static ApiState Load(string dataFile)
        {
            ApiState state = JsonConvert.DeserializeObject<ApiState>(File.ReadAllText(dataFile))
                             ?? throw new InvalidDataException("Empty data file: " + dataFile);
            DateTime now = DateTime.Now;
            foreach (SchoolRecord school in state.Schools)
            {
                foreach (UserRecord user in school.Users)
                {
                    foreach (PreOrderRecord meal in user.PreOrders)
                        meal.Resolve(school, now);
                    foreach (TransactionRecord txn in user.Transactions)
                        txn.Resolve(now);
                }
            }
            var meals = state.Schools.SelectMany(s => s.Users).SelectMany(u => u.PreOrders).ToList();
            var txns = state.Schools.SelectMany(s => s.Users).SelectMany(u => u.Transactions).ToList();
            state.LastTransactionId = meals.Select(m => m.TransactionID).Concat(txns.Select(t => t.TransactionID)).DefaultIfEmpty(0).Max();
            state.LastTransactionItemId = meals.SelectMany(m => m.Lines).Select(l => l.TransactionItemID).DefaultIfEmpty(0).Max();
            // Lines in the data file may leave their ids out.
            foreach (PreOrderRecord meal in meals)
                foreach (PreOrderLineRecord line in meal.Lines.Where(l => l.TransactionItemID == 0))
                    line.TransactionItemID = ++state.LastTransactionItemId;
            return state;
        }
    }

    public class SchoolRecord
    {
        public string Urn { get; set; } = "";
        public int EstablishmentId { get; set; }
        public string Name { get; set; } = "";
        public string Version { get; set; } = "";
        public int SessionTimeOutMins { get; set; } = 20;
        /// <summary>School.UpdatedDateTime in GetConfigData (absolute).</summary>
        public DateTime UpdatedDateTime { get; set; }
        public string UpdatedAlertMessage { get; set; } = "";
        public string CurrencySymbol { get; set; } = "£";
        /// <summary>A pre-order date earlier than today + this many days can no longer be changed.</summary>
        public int PreOrderCutOffDays { get; set; } = 2;
        /// <summary>The pre-order window: NumberOfDays calendar days starting DayCountFromToday days from today.</summary>
        public int DayCountFromToday { get; set; } = 1;
        public int NumberOfDays { get; set; } = 21;

        public ConfigDataPermissionsModel Permissions { get; set; } = new ConfigDataPermissionsModel();
        public ConfigDataOptionsModel Options { get; set; } = new ConfigDataOptionsModel();
        /// <summary>Page HTML handed to every user of the school at log-in.</summary>
        public UserPagesRecord UserPages { get; set; } = new UserPagesRecord();

        public List<MenuRecord> Menus { get; set; } = new List<MenuRecord>();
        public List<UserRecord> Users { get; set; } = new List<UserRecord>();

        public UserRecord FindUserByEmail(string email) =>
            Users.FirstOrDefault(u => string.Equals(u.Email, (email ?? "").Trim(), StringComparison.OrdinalIgnoreCase));

        public MenuProductRecord FindProduct(int menuId, int productId, out MenuRecord menu)
        {
            menu = Menus.FirstOrDefault(m => m.MenuID == menuId);
            return menu?.Products.FirstOrDefault(p => p.ProductID == productId);
        }

        /// <summary>The Mon–Fri dates of the pre-order window, in order.</summary>
        public List<DateTime> WindowDates(DateTime today)
        {
            var dates = new List<DateTime>();
            for (int i = 0; i < NumberOfDays; i++)
            {
                DateTime d = today.AddDays(DayCountFromToday + i);
                if (d.DayOfWeek != DayOfWeek.Saturday && d.DayOfWeek != DayOfWeek.Sunday)
                    dates.Add(d);
            }
            return dates;
        }

        public bool IsCutOff(DateTime date, DateTime today) => date.Date < today.AddDays(PreOrderCutOffDays);
    }

    public class UserPagesRecord
    {
        public string PageHomeHtml { get; set; } = "";
        public string PageChangePasswordHtml { get; set; } = "";
        public string PageUserDetailsHtml { get; set; } = "";
        public string PagePreOrdersHtml { get; set; } = "";
        public string PageTransactionHistoryHtml { get; set; } = "";
    }

    public class MenuRecord
    {
        public int MenuID { get; set; }
        public string Name { get; set; } = "";
        public string Notes { get; set; } = "";
        public List<MenuProductRecord> Products { get; set; } = new List<MenuProductRecord>();
    }

    public class MenuProductRecord
    {
        public int ProductID { get; set; }
        public string Name { get; set; } = "";
        public string Notes { get; set; } = "";
        public decimal Price { get; set; }
    }

    public class UserRecord
    {
        public int Id { get; set; }
        public string UserId { get; set; } = "";
        public string UserCode { get; set; } = "";
        public string Email { get; set; } = "";
        public string Password { get; set; } = "";
        /// <summary>Log-in answers SuccessAndResetPassword until a new password is set.</summary>
        public bool MustResetPassword { get; set; }
        public bool IsLocked { get; set; }
        /// <summary>The user's record time (absolute); later than the app's copy → GetUserConfigChanged says log in again.</summary>
        public DateTime UpdatedDateTime { get; set; }

        public string Title { get; set; } = "";
        public string FirstName { get; set; } = "";
        public string LastName { get; set; } = "";
        public DateTime? DateOfBirth { get; set; }
        public string GenderName { get; set; } = "";
        public string RegGroupName { get; set; } = "";
        public string RegGroupYear { get; set; } = "";
        public string AccountTypeName { get; set; } = "";
        public int PricingBandId { get; set; }
        public string PricingBandName { get; set; } = "";
        public string Notes { get; set; } = "";

        public decimal CurrentBalance { get; set; }
        public decimal CurrentCreditLimit { get; set; }
        public decimal CurrentSupplement { get; set; }
        public decimal CurrentSpendLimit { get; set; }
        public EnumSpendLimitType CurrentSpendLimitType { get; set; } = EnumSpendLimitType.None;

        public bool ShowUserDetails { get; set; } = true;
        public bool ShowPreOrders { get; set; } = true;
        public bool ShowTransactions { get; set; } = true;
        public bool ShowChangePassword { get; set; } = true;
        public bool EnableChangePassword { get; set; } = true;

        public List<PreOrderRecord> PreOrders { get; set; } = new List<PreOrderRecord>();
        public List<TransactionRecord> Transactions { get; set; } = new List<TransactionRecord>();
    }

    /// <summary>One pre-ordered meal (one date). Cancelled meals are kept for the pre-order history.</summary>
    public class PreOrderRecord
    {
        public int TransactionID { get; set; }

        // Relative dates in the data file, resolved at load.
        /// <summary>The nth (1-based) school day of the pre-order window.</summary>
        public int? SchoolDay { get; set; }
        /// <summary>A past meal: today minus this many days (a weekend moves back to Friday).</summary>
        public int? MealDaysAgo { get; set; }
        /// <summary>Order time: today minus this many days, at OrderedAtTime.</summary>
        public int? DaysAgo { get; set; }
        public string OrderedAtTime { get; set; } = "18:30";
        /// <summary>Collected / paid on the meal date at 12:15.</summary>
        public bool Collected { get; set; }
        public bool Paid { get; set; }
        /// <summary>Cancelled today minus this many days, at 09:00.</summary>
        public int? CancelledDaysAgo { get; set; }

        // Resolved values (may also be given absolutely in the data file).
        public DateTime PreOrderDate { get; set; }
        public DateTime OrderedAt { get; set; }
        public DateTime? PreOrderCollectedDate { get; set; }
        public DateTime? PreOrderPaidDate { get; set; }
        public DateTime? PreOrderCancelledDate { get; set; }
        public bool PreOrderPaymentGatewayForced { get; set; }

        public List<PreOrderLineRecord> Lines { get; set; } = new List<PreOrderLineRecord>();

        [JsonIgnore] public bool IsCancelled => PreOrderCancelledDate != null;

        internal void Resolve(SchoolRecord school, DateTime now)
        {
            DateTime today = now.Date;
            if (SchoolDay is int n && n >= 1)
            {
                DateTime d = today.AddDays(school.DayCountFromToday - 1);
                for (int found = 0; found < n;)
                {
                    d = d.AddDays(1);
                    if (d.DayOfWeek != DayOfWeek.Saturday && d.DayOfWeek != DayOfWeek.Sunday)
                        found++;
                }
                PreOrderDate = d;
            }
            else if (MealDaysAgo is int m)
            {
                // A weekend date moves back to the Friday before.
                DateTime d = today.AddDays(-m);
                if (d.DayOfWeek == DayOfWeek.Saturday) d = d.AddDays(-1);
                if (d.DayOfWeek == DayOfWeek.Sunday) d = d.AddDays(-2);
                PreOrderDate = d;
            }
            PreOrderDate = DateTime.SpecifyKind(PreOrderDate.Date, DateTimeKind.Unspecified);

            if (DaysAgo is int a)
                OrderedAt = today.AddDays(-a).Add(TimeSpan.Parse(OrderedAtTime ?? "18:30"));
            if (Collected && PreOrderCollectedDate == null)
                PreOrderCollectedDate = PreOrderDate.AddHours(12).AddMinutes(15);
            if (Paid && PreOrderPaidDate == null)
                PreOrderPaidDate = PreOrderDate.AddHours(12).AddMinutes(15);
            if (CancelledDaysAgo is int c)
                PreOrderCancelledDate = today.AddDays(-c).AddHours(9);
        }
    }

    public class PreOrderLineRecord
    {
        public int TransactionItemID { get; set; }
        public int MenuID { get; set; }
        public int ProductID { get; set; }
        public int Quantity { get; set; }
    }

    public class TransactionRecord
    {
        public int TransactionID { get; set; }
        public int TransactionTypeId { get; set; }
        public string TransactionTypeName { get; set; } = "";
        public string TransactionName { get; set; } = "";
        /// <summary>Relative date in the data file: today minus this many days, at Time.</summary>
        public int? DaysAgo { get; set; }
        public string Time { get; set; } = "12:15";
        public DateTime TransactionDate { get; set; }
        /// <summary>Total for a transaction without lines (a top-up, positive = credit); with lines the total is minus their sum.</summary>
        public decimal? Amount { get; set; }
        public List<TransactionLineRecord> Lines { get; set; } = new List<TransactionLineRecord>();

        [JsonIgnore] public decimal Total => Amount ?? -Lines.Sum(l => l.Quantity * l.Price);

        internal void Resolve(DateTime now)
        {
            if (DaysAgo is int a)
                TransactionDate = now.Date.AddDays(-a).Add(TimeSpan.Parse(Time ?? "12:15"));
        }
    }

    public class TransactionLineRecord
    {
        public string Name { get; set; } = "";
        public int Quantity { get; set; }
        public decimal Price { get; set; }
    }

    public class IssuedToken
    {
        public string Token { get; set; } = "";
        public string SchoolUrn { get; set; } = "";
        public int UserRecordId { get; set; }
        public DateTime Expiration { get; set; }
        public int TimeOutMinutes { get; set; }

        public bool IsValid(DateTime now) => now < Expiration.AddMinutes(TimeOutMinutes);
    }

    public class SentMail
    {
        public DateTime SentAt { get; set; }
        public string From { get; set; } = "";
        public string To { get; set; } = "";
        public string Subject { get; set; } = "";
        public string Body { get; set; } = "";
    }
}
