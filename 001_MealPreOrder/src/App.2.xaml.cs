using System;
using System.Collections.Generic;

using MealPreOrder.Shared.Models;

namespace MealPreOrder
{
    public partial class App : Xamarin.Forms.Application
    {
        /// <summary>
        /// Built once, when the App type is first initialised, so the text shows the running
        /// version with the number wrapped in markup for a rich-text label.
        /// </summary>
        public static string AppVersion { get; set; } = "App Version: <strong>" + Xamarin.Essentials.VersionTracking.CurrentVersion + "</strong>";
        public static bool LogOutAndResetSchool { get; set; } = false;
        public static int DefaultMenubarHeight { get; set; } = 70;
        /// <summary>
        /// Null until menus are loaded; readers must check for null before use.
        /// </summary>
        public static List<PreOrderMenuData> BaseMenus { get; set; } = null;
        public static PagePreOrderModel PreOrders_Database { get; set; } = null;
        /// <summary>
        /// Kept apart from PreOrders_Database so edits can be compared with, or dropped back to,
        /// the saved orders.
        /// </summary>
        public static PagePreOrderModel PreOrders_Session { get; set; } = null; // similiar to the drag + drop 'add to cart' concept to allow editing and global access
        public static PreOrderMealData SelectedMeal { get; set; } = null; // this is the current meal, each menu holds this order_status etc and is used to determine if it has been changed (matches hho id if original, none if new)
        public static PreOrderMealData OriginalMeal { get; set; } = null; // useful for those menuitems that can change primary mealid and chmoices, i.e. sandwich and drinks
        public static PreOrderMealData DatabaseMeal { get; set; } = null;

        public static string CurrencySymbol { get; set; } = "";

        /// <summary>
        /// All money values start at zero and hold no currency; CurrencySymbol is empty until set,
        /// so amounts shown before then carry no symbol.
        /// </summary>
        public static decimal CurrentSpendLimit { get; set; } = 0.0M; // final spendlimit amount (including household inheritance)
        public static decimal CurrentSpendLimitAvailable { get; set; } = 0.0M; // initally: balance + spendlimit, reduced by spend limit per day
        public static decimal CurrentSpendLimitBalance { get; set; } = 0.0M; // initally: balance + spendlimit, reduced by spend limit per day
        public static EnumSpendLimitType CurrentSpendLimitType { get; set; } = EnumSpendLimitType.Day;

        public static decimal CurrentBalance { get; set; } = 0.0M;
        public static decimal CurrentAvailableBalance { get; set; } = 0.0M; // balance - outstanding pre-orders
        public static decimal CurrentSupplement { get; set; } = 0.0M;

        public static decimal CurrentPreOrderBalance { get; set; } = 0.0M;
        public static decimal CurrentPreOrderTotal { get; set; } = 0.0M;

        /// <summary>
        /// Each shell id starts as Guid.Empty until a page assigns it, so comparing against
        /// Guid.Empty tells whether that page has been registered yet.
        /// </summary>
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

        public static bool IsReadOnlyReset { get; set; } = false;
    }
}
