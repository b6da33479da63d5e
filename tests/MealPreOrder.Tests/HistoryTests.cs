/*
 * Tests of the Transaction History page: the period picker, the sort buttons and the pre-orders
 * tab, with dates written day first.
 */
using System;
using System.Threading.Tasks;
using Xunit;

namespace MealPreOrder.Tests
{
    public class HistoryTests : AppSession
    {
        [Fact]
        public void TransactionsFollowTheRangeAndTheSortDirection()
        {
            LogIn("parent@example.org", "Parent123");

            string week = Phone.Do("menu Transaction History");
            Assert.Contains("Transactions (3)", week);
            // The default range holds three transactions, newest first, so 5101 comes before 5103.
            Assert.True(week.IndexOf("5101") < week.IndexOf("5103"));
            Assert.Contains("1 x £1.95 Tomato Pasta (£1.95)", week);

            // Longer periods take in more of the fixture's transactions: 3, then 6, then 10.
            Assert.Contains("Transactions (6)", Phone.Do("pick Select Period 1 Month"));
            Assert.Contains("Transactions (10)", Phone.Do("pick Select Period 2 Months"));

            string oldestFirst = Phone.Do("tap Sort ASC");
            Assert.True(oldestFirst.IndexOf("5110") < oldestFirst.IndexOf("5101"));
            string newestFirst = Phone.Do("tap Sort DESC");
            Assert.True(newestFirst.IndexOf("5101") < newestFirst.IndexOf("5110"));
        }

        [Fact]
        public void PreOrderHistoryShowsASubmittedMealWithItsDates()
        {
            LogIn("parent@example.org", "Parent123");
            Phone.Do("menu Pre-order Meal");
            // The pre-order is deleted and then submitted, which is what makes the history show it
            // as cancelled today.
            Phone.Do("tap Delete");
            Phone.Do("answer Yes");
            Phone.Do("tap Submit All");
            Phone.Do("answer Yes");

            Phone.Do("menu Transaction History");
            string history = Phone.Do("tap Pre-orders").Replace("\r", "");

            Assert.Contains("Pre-order History", history);
            Assert.Contains($"Date Cancelled: {DateTime.Today:dd/MM/yyyy}", history);
            // Double spaces are removed so the match ignores the padding between labels and
            // values.
            Assert.Contains("Date Collected: NA\nDate Paid: NA", history.Replace("  ", ""));
        }

        [Fact]
        public void AUserWhoMayNotPreOrderHasNoPreOrdersTab()
        {
            string screen = LogIn("nopreorder@example.org", "NoOrder123");

            Assert.DoesNotContain("Pre-order Meal", screen);
            // A user without pre-order rights has neither the menu entry nor the history tab.
            Assert.DoesNotContain("[Pre-orders]", Phone.Do("menu Transaction History"));
        }
    }
}
