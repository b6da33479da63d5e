/*
 * Checks the meal page: adding products from menu categories, editing and resetting an existing
 * meal, and the limits a spend-limited account sees. Each test logs in itself because the accounts
 * differ, then walks the screens with Phone.Do and reads quantities and totals from the text. The
 * first test ends by reading Server.State under a lock to confirm the submitted lines.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace MealPreOrder.Tests
{
    public class PreOrderMealTests : AppSession
    {
        public override async Task InitializeAsync()
        {
            await base.InitializeAsync();
            CutOffFirstSchoolDay();
        }

        [Fact]
        public void ProductsAddedFromTheMenuPageAreUpdatedIntoTheListAndSubmitted()
        {
            LogIn("parent@example.org", "Parent123");
            Phone.Do("menu Pre-order Meal");
            Phone.Do("tap Add");
            Phone.Do("tap Add Products");
            Phone.Do("tap Jacket Potatoes and Pasta");
            Phone.Do("tap Plus_Sign");
            Phone.Do("tap Plus_Sign");
            Phone.Do("tap Hot Meals");
            // The #2 suffix aims the tap at a later Plus_Sign on the page; the quick view shows
            // that it added one Vegetable Lasagne.
            Phone.Do("tap Plus_Sign#2");

            string quickView = Phone.Do("tap Quick View").Replace("\r", "");
            // 1 x £2.40 + 2 x £2.10 = £2.40 + £4.20 = £6.60.
            Assert.Contains("Hot Meals\nVegetable Lasagne\n1 x £2.40 = £2.40\nJacket Potatoes and Pasta\nJacket Potato with Cheese\n2 x £2.10 = £4.20\nTotal\n£6.60", quickView);

            string meal = Phone.Do("tap Save").Replace("\r", "");
            Assert.Contains("* Hot Meals\n  * [Minus_Sign]\n    1\n    [Plus_Sign]\n    Vegetable Lasagne", meal);
            Assert.Contains("* Jacket Potatoes and Pasta\n  * [Minus_Sign]\n    2\n    [Plus_Sign]\n    Jacket Potato with Cheese", meal);
            Assert.Contains("Total =\n£\n6.60", meal);

            string list = Phone.Do("tap Update").Replace("\r", "");
            // The meal was added to a date through Add, so the update message charges the full
            // £6.60.
            Assert.Contains("Pre-orders total will be CHARGED £6.60", list);
            Assert.Contains("Total: £6.60\n[Edit]\n[Delete]", list);

            Phone.Do("tap Submit All");
            Phone.Do("answer Yes");
            lock (Server.State)
            {
                var orders = Server.State.FindSchool("100001").FindUserByEmail("parent@example.org").PreOrders;
                // Quantity 2 can only come from the two Plus_Sign taps on Jacket Potatoes and
                // Pasta.
                Assert.Contains(orders, x => x.Lines.Any(l => l.ProductID == 201 && l.Quantity == 2));
            }
        }

        [Fact]
        public void AnEditedMealCanBeResetAndEditedAgain()
        {
            LogIn("parent@example.org", "Parent123");
            Phone.Do("menu Pre-order Meal");
            Assert.Contains("Total =\n£\n3.50", Phone.Do("tap Edit").Replace("\r", ""));
            // Minus on the £2.60 dinner takes the total from 3.50 to 0.90, and deleting the second
            // line removes the £0.90 crumble, leaving 0.00.
            Assert.Contains("Total =\n£\n0.90", Phone.Do("tap Minus_Sign").Replace("\r", ""));
            Assert.Contains("Total =\n£\n0.00", Phone.Do("tap PreOrder_Delete#2").Replace("\r", ""));

            Assert.Contains("Confirm you wish to cancel any pre-order meal changes you have made?", Phone.Do("tap Cancel"));
            // Answering No keeps the edits, so Reset still has changes to undo.
            Phone.Do("answer No");
            Assert.Contains("Confirm you wish to reset your pre-order meal changes?", Phone.Do("tap Reset"));
            Assert.Contains("Total =\n£\n3.50", Phone.Do("answer Yes").Replace("\r", ""));

            // After a reset the server's copy stays as it was: a new change still counts.
            Phone.Do("tap Plus_Sign");
            // The reset restored the 3.50 meal, and one more roast dinner adds only its £2.60.
            Assert.Contains("Pre-orders total will be CHARGED £2.60", Phone.Do("tap Update"));
        }

        [Fact]
        public void SpendLimitsShowWhatRemainsAndStopPlusPastIt()
        {
            LogIn("mealspend@example.org", "Meal123");
            Phone.Do("menu Pre-order Meal");
            Phone.Do("tap Add");
            Phone.Do("tap Add Products");
            Phone.Do("tap Sandwiches and Snacks");
            // The third Plus_Sign leaves £2.10 of the meal spend limit. Afterwards only items
            // costing at most £2.10 keep a Plus_Sign: Jacket Potato with Cheese at £2.10 keeps
            // one, while the £2.60 and £2.40 hot meals lose theirs.
            Assert.Contains("£2.10\nMealSpend Limit Remaining", Phone.Do("tap Plus_Sign#3").Replace("\r", ""));

            string menu = Phone.Do("tap Jacket Potatoes and Pasta").Replace("\r", "");
            Assert.Contains("Jacket Potato with Cheese\n0\n[Plus_Sign]\n£2.10", menu);
            menu = Phone.Do("tap Hot Meals").Replace("\r", "");
            Assert.Contains("Roast Chicken Dinner\n0\n£2.60", menu);
            Assert.Contains("Vegetable Lasagne\n0\n£2.40", menu);
        }
    }
}
