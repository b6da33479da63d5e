/*
 * Drives the pre-order list through text commands sent to Phone.Do and checks the screen text each
 * command returns. Setup cuts off the first school day and logs in the parent account. Carriage
 * returns are removed so the newline-joined expectations match, and Server.State is changed under
 * a lock before the step that reaches the server.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace MealPreOrder.Tests
{
    public class PreOrderListTests : AppSession
    {
        public override async Task InitializeAsync()
        {
            await base.InitializeAsync();
            CutOffFirstSchoolDay();
            LogIn("parent@example.org", "Parent123");
        }

        [Fact]
        public void TheListShowsEachComingDateWithItsMealAndTheBalances()
        {
            string screen = Phone.Do("menu Pre-order Meal").Replace("\r", "");

            // The estimate is £7.00 below the available balance: 19.95 - 7.00 = 12.95.
            Assert.Contains("£19.95\nAvailable Balance\n£12.95\nEstimated Balance", screen);
            Assert.Contains("You don't have any unsaved changes.", screen);
            // The first date is past its cut-off: its meal shows, with no button.
            Assert.Matches(@"Total: £3\.20\n\w+day \d+\w\w \w+ \d{4}\nPre-order your meal now\nTotal: £\?\.\?\?\n\[Add\]", screen);
            Assert.Contains("1\nx Roast Chicken Dinner\n£2.60\n1\nx Fruit Crumble and Custard\n£0.90\nTotal: £3.50\n[Edit]\n[Delete]", screen);
            // Counting whole lines equal to [Delete] gives the number of deletable dates, which
            // leaves out the date past its cut-off.
            Assert.Equal(3, screen.Split('\n').Count(x => x == "[Delete]"));
        }

        [Fact]
        public void ADeletedMealIsSubmittedAndTheListIsReadOnlyUntilProcessed()
        {
            Phone.Do("menu Pre-order Meal");
            // With nothing changed, Submit All only reports that there are no updates, and the
            // dialog must be closed before the next tap.
            Assert.Contains("No submission because no pre-order updates have been detected", Phone.Do("tap Submit All"));
            Phone.Do("answer Close");

            Phone.Do("tap Delete");
            // Deleting the £3.50 meal and submitting raises both balances: 19.95 + 3.50 = 23.45
            // and 12.95 + 3.50 = 16.45.
            Assert.Contains("Pre-orders total will be REFUNDED £3.50", Phone.Do("answer Yes"));
            Assert.Contains("£3.50 CREDIT", Phone.Do("tap Submit All"));
            string screen = Phone.Do("answer Yes").Replace("\r", "");
            Assert.Contains("£23.45\nAvailable Balance\n£16.45\nEstimated Balance", screen);
            Assert.DoesNotContain("Roast Chicken Dinner", screen);

            // Straight after submitting, Delete and Edit are refused; after six seconds Edit opens
            // again.
            Assert.Contains("In ReadOnly Mode", Phone.Do("tap Delete"));
            Phone.Do("answer Close");
            Assert.Contains("In ReadOnly Mode", Phone.Do("tap Edit"));
            Phone.Do("answer Close");
            Phone.Do("wait 6");
            Assert.Contains("[Update]", Phone.Do("tap Edit"));

            Restart();
            Assert.Contains("£23.45\nAvailable Balance", Phone.Do("menu Pre-order Meal").Replace("\r", ""));
        }

        [Fact]
        public void ASubmissionTheServerRefusesLeavesTheListUsable()
        {
            Phone.Do("menu Pre-order Meal");
            Phone.Do("tap Delete");
            Phone.Do("answer Yes");
            Phone.Do("tap Submit All");
            // The cut-off is moved while the confirm dialog is open, so the confirmed submission
            // is refused.
            lock (Server.State)
                Server.State.FindSchool("100001").PreOrderCutOffDays = 60;

            Assert.Contains("There was an error", Phone.Do("answer Yes"));
            string screen = Phone.Do("answer Close");
            // After the error closes, the list must leave its submitting message and show Submit
            // All again.
            Assert.DoesNotContain("Submiting your Pre-orders", screen);
            Assert.Contains("[Submit All]", screen);
        }

        [Fact]
        public void SubmittingMoreThanTheAvailableBalanceWarnsFirst()
        {
            // A balance of -10.00 means that adding two Hot Meals items makes Submit All warn
            // before it sends.
            lock (Server.State)
                Server.State.FindSchool("100001").FindUserByEmail("parent@example.org").CurrentBalance = -10.00M;
            Phone.Do("menu Pre-order Meal");
            Phone.Do("tap Add");
            Phone.Do("tap Add Products");
            Phone.Do("tap Hot Meals");
            Phone.Do("tap Plus_Sign");
            Phone.Do("tap Plus_Sign");
            Phone.Do("tap Save");
            Phone.Do("tap Update");

            Assert.Contains("You currently do not have enough funds for these pre-orders.", Phone.Do("tap Submit All"));
        }

        [Fact]
        public void ResetAllPutsTheListBackToTheServersCopy()
        {
            Phone.Do("menu Pre-order Meal");
            Phone.Do("tap Delete");
            Assert.Contains("REFUNDED £3.50", Phone.Do("answer Yes"));

            // Answering Yes brings back the deleted meal and clears the unsaved-change state.
            Assert.Contains("Confirm you wish to reset all your pre-order changes?", Phone.Do("tap Reset All"));
            string screen = Phone.Do("answer Yes").Replace("\r", "");

            Assert.Contains("You don't have any unsaved changes.", screen);
            Assert.Contains("1\nx Roast Chicken Dinner", screen);
        }
    }
}
