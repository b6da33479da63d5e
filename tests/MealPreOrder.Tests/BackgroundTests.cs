/*
 * Tests of what the app does when it is sent to sleep and resumed, along with the Audit Logs
 * page's submit and delete buttons. On resume the app posts the audit logs it has kept and notices
 * a school or user that the server has changed since. Each test starts logged in, and changes to
 * the server's data are made under its state lock.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xunit;

namespace MealPreOrder.Tests
{
    public class BackgroundTests : AppSession
    {
        /// <summary>
        /// Runs after AppSession has started the server and the app, so every test begins on Home
        /// as a logged-in user.
        /// </summary>
        public override async Task InitializeAsync()
        {
            await base.InitializeAsync();
            LogIn("parent@example.org", "Parent123");
        }

        /// <summary>
        /// Copies, under the lock, the names of the logs the server has received, in the order it
        /// took them.
        /// </summary>
        private string[] ReceivedLogNames()
        {
            lock (Server.State)
                return Server.ReceivedLogs.Select(x => x.Name).ToArray();
        }

        /// <summary>
        /// Returns the single "Error N" label that is on screen after adding an error but was not
        /// there before. For example, "Error 1" before and "Error 1" and "Error 2" after gives
        /// "Error 2". Single throws unless exactly one label is new.
        /// </summary>
        private string AddSimulatedError()
        {
            string before = Phone.Do("tap Add Simulated Error");
            string after = Phone.Do("answer Yes");
            return Regex.Matches(after, @"Error \d+").Select(x => x.Value).Except(Regex.Matches(before, @"Error \d+").Select(x => x.Value)).Single();
        }

        [Fact]
        public void AuditLogsAreListedSubmittedAndDeleted()
        {
            Phone.Do("menu Audit Logs");
            string first = AddSimulatedError();
            string second = AddSimulatedError();
            Assert.Contains(first, Phone.Screen);

            Phone.Do("tap Summit ALL Errors To Backend");
            string screen = Phone.Do("answer Yes");
            // Both logs reach the server in the order they were added, and the page's list is then
            // empty.
            Assert.Equal(new[] { first, second }, ReceivedLogNames());
            Assert.DoesNotMatch(@"Error \d+", screen);

            AddSimulatedError();
            // Deleting empties the list without posting anything.
            Phone.Do("tap Delete ALL Errors");
            Assert.DoesNotMatch(@"Error \d+", Phone.Do("answer Yes"));
        }

        [Fact]
        public async Task KeptLogsArePostedOnResumeAndKeptOnceWhileTheServerIsDown()
        {
            Phone.Do("menu Audit Logs");
            string posted = AddSimulatedError();
            // Resuming posts the kept logs to the server.
            Phone.Do("sleep");
            Phone.Do("resume");
            Assert.Contains(posted, ReceivedLogNames());

            await StopServerAsync();
            // With the server stopped, the post on resume fails and the log stays on the device.
            string kept = AddSimulatedError();
            Phone.Do("sleep");
            Phone.Do("resume");
            // Restart keeps the data folder, so the log must survive on disk. The word boundary
            // stops "Error 1" from also matching "Error 10", and Single shows the failed post did
            // not store the log twice.
            Restart();
            Assert.Single(Regex.Matches(Phone.Do("menu Audit Logs"), kept + "\\b"));

            // A restarted server has forgotten the log posted earlier, so after this resume it
            // holds only the kept log, and only once.
            await StartServerAsync();
            Phone.Do("resume");
            Assert.Single(ReceivedLogNames(), kept);
            Restart();
            // After it has been posted, the log is removed from the device's store.
            Assert.DoesNotContain(kept, Phone.Do("menu Audit Logs"));
        }

        [Fact]
        public void AChangedSchoolSendsTheAppBackToTheSchoolPageOrTheHoldingPage()
        {
            lock (Server.State)
            {
                var school = Server.State.FindSchool("100001");
                // A newer permissions time marks the school as changed, so on resume the app shows
                // the school's alert message and goes back to the Set School page.
                school.Permissions.UpdatedDateTime = DateTime.Now;
                school.UpdatedAlertMessage = "The school has moved its meal times.";
            }
            Phone.Do("sleep");
            string screen = Phone.Do("resume");
            Assert.Contains("The school has moved its meal times.", screen);
            Assert.Contains("[Find School]", screen);

            Phone.Do("answer Close");
            lock (Server.State)
            {
                var school = Server.State.FindSchool("100001");
                // This is a minute later, so the change is newer than the one the app has just
                // taken in; because the school is now disabled, resume shows its message.
                school.Permissions.UpdatedDateTime = DateTime.Now.AddMinutes(1);
                school.Permissions.IsDisabled = true;
                school.Permissions.IsDisabledMessageHtml = "Pre-ordering is closed for the holidays.";
            }
            Phone.Do("sleep");
            Assert.Contains("Pre-ordering is closed for the holidays.", Phone.Do("resume"));
        }

        [Fact]
        public void AChangedUserIsLoggedOutWithTheServersMessage()
        {
            lock (Server.State)
                Server.State.FindSchool("100001").FindUserByEmail("parent@example.org").UpdatedDateTime = DateTime.Now;
            Phone.Do("sleep");
            string screen = Phone.Do("resume");

            // On resume a changed user is logged out and shown an alert with this title.
            Assert.Contains("*** Alert: Alert Message ***", screen);
            Assert.Contains("Menu: Home | Contact | <Log In>", screen);
        }

        [Fact]
        public void AChangedUserIsFoundWhateverSeparatorsThePhonesLanguageWritesDatesWith()
        {
            // Deleting the folder and restarting in a Finnish locale makes the app start afresh,
            // so it has to set the school and log in again before the user is changed.
            Phone.Dispose();
            Directory.Delete(Phone.DataFolder, true);
            Restart("fi_FI.UTF-8");
            LogIn("parent@example.org", "Parent123");
            lock (Server.State)
                Server.State.FindSchool("100001").FindUserByEmail("parent@example.org").UpdatedDateTime = DateTime.Now;
            Phone.Do("sleep");

            // The app still reads the user's change time in that locale, so resume logs the user
            // out.
            Assert.Contains("Menu: Home | Contact | <Log In>", Phone.Do("resume"));
        }
    }
}
