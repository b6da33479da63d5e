/*
 * Tests of the Home, Your Details and Change Password pages. Home shows the school's text until
 * someone logs in, and after that the user's balance and tiles. Clearing the server's tokens
 * leaves the app holding a token the server no longer knows, and the details page and the password
 * page each handle that in their own way.
 */
using System.Threading.Tasks;
using Xunit;

namespace MealPreOrder.Tests
{
    public class HomeAndDetailsTests : AppSession
    {
        [Fact]
        public void HomeShowsTheSchoolTextThenTheUsersBalanceAndTiles()
        {
            SetSchool("100001");
            // Before anyone logs in, Home shows the school's text and a Log In tile.
            Assert.Contains("Log in to pre-order.", Phone.Do("menu Home"));
            Assert.Contains("Menu: Home | Contact | <Log In>", Phone.Do("tap Log In"));

            Phone.Do("type Email parent@example.org");
            Phone.Do("type Password Parent123");
            string home = Phone.Do("tap Log In");

            // The balance and the available amount come from the fixture user; carriage returns
            // are removed so the line breaks match on any platform.
            Assert.Contains("Welcome\nOliver\n£25.50\nBalance\n£32.50\nAvailable", home.Replace("\r", ""));
            // Each tile is tapped by its name and opens its page, which is then marked in angle
            // brackets in the menu line.
            Assert.Contains("<Your Details>", Phone.Do("tap MenuBar_UserDetails"));
            Assert.Contains("<Pre-order Meal>", Phone.Do("tap MenuBar_PreOrder"));
            Assert.Contains("<Home>", Phone.Do("tap MenuBar_Home"));
            Assert.Contains("<Transaction History>", Phone.Do("tap MenuBar_Transactions"));
        }

        [Fact]
        public void AUserWithoutDetailsHasNoDetailsTileOrButtonAndKeepsHome()
        {
            string home = LogIn("nodetails@example.org", "Details123");

            Assert.DoesNotContain("MenuBar_UserDetails", home);
            Assert.DoesNotContain("Your Details", home);
            // This user has no details tile or menu entry, while the Home tile is still there
            // under this name.
            Assert.Contains("[MenuBar_Home_1]", home);
        }

        [Fact]
        public void DetailsShowTheUsersRecordAndAnUnknownTokenLogsOut()
        {
            LogIn("parent@example.org", "Parent123");

            string details = Phone.Do("menu Your Details").Replace("\r", "");
            Assert.Contains("First Name:\nOliver\nLast Name:\nJones", details);
            Assert.Contains("User Code:\nNWA0001", details);
            Assert.Contains("Email:\nparent@example.org", details);
            Assert.Contains("Current Balance:\n25.50", details);

            Phone.Do("menu Home");
            // Clearing the tokens under the server's lock leaves the app's saved token unknown to
            // the server.
            lock (Server.State)
                Server.State.Tokens.Clear();
            Assert.Contains("There was an authorisation error getting your details", Phone.Do("menu Your Details"));
            // Closing the authorisation error logs the user out.
            Assert.Contains("Menu: Home | Contact | <Log In>", Phone.Do("answer Close"));
        }

        [Fact]
        public void ChangePasswordKeepsTheRuleAndTheNewPasswordReplacesTheOld()
        {
            LogIn("parent@example.org", "Parent123", rememberMe: true);

            // With Remember Me ticked, the current-password field is filled with the kept password
            // and shown masked.
            Assert.Contains("[Current Password: *********]", Phone.Do("menu Change Password"));
            // The rule is checked as the field is typed, so a password with no capital letter
            // shows an error at once.
            Assert.Contains("New password invalid", Phone.Do("type New Password parent456"));
            Phone.Do("type New Password Parent456");
            Phone.Do("type Confirm New Password Parent457");
            // A confirmation that does not match keeps the button disabled.
            Assert.Contains("[Change Password] (disabled)", Phone.Screen);
            Phone.Do("type Confirm New Password Parent456");
            Assert.Contains("Your password has been changed.", Phone.Do("tap Change Password"));
            Phone.Do("answer Close");

            Phone.Do("menu Log Out");
            Phone.Do("answer Yes");
            // The kept password is still filled in after logging out, but it is now the old one.
            Assert.Contains("[Password: *********]", Phone.Screen);
            Phone.Do("type Password Parent123");
            Assert.Contains("There was an error logging you in.", Phone.Do("tap Log In"));
            // Cancel empties the form, so the email has to be typed again.
            Phone.Do("tap Cancel");
            Phone.Do("type Email parent@example.org");
            Phone.Do("type Password Parent456");
            Assert.Contains("Welcome", Phone.Do("tap Log In"));
        }

        [Fact]
        public void WithoutRememberMeTheCurrentPasswordIsTypedAndCheckedByTheServer()
        {
            LogIn("parent@example.org", "Parent123");

            Assert.Contains("[Current Password: ]", Phone.Do("menu Change Password"));
            Phone.Do("type New Password Parent456");
            Phone.Do("type Confirm New Password Parent456");
            // Without Remember Me the current-password field starts empty, and the server refuses
            // the change.
            Assert.Contains("Your current password is incorrect.", Phone.Do("tap Change Password"));
            Phone.Do("answer Close");
            Phone.Do("type Current Password Parent123");
            Assert.Contains("Your password has been changed.", Phone.Do("tap Change Password"));
            Phone.Do("answer Close");

            Phone.Do("menu Log Out");
            Phone.Do("answer Yes");
            Phone.Do("type Email parent@example.org");
            Phone.Do("type Password Parent123");
            // After the change the old password no longer logs in.
            Assert.Contains("There was an error logging you in.", Phone.Do("tap Log In"));
        }

        [Fact]
        public void APasswordChangeRefusedForAnUnknownTokenIsShownAndTheAppKeepsRunning()
        {
            LogIn("parent@example.org", "Parent123", rememberMe: true);
            Phone.Do("menu Change Password");
            Phone.Do("type New Password Parent456");
            Phone.Do("type Confirm New Password Parent456");
            // The tokens are cleared after the form is filled, so only the final tap meets the
            // unknown token.
            lock (Server.State)
                Server.State.Tokens.Clear();

            string screen = Phone.Do("tap Change Password");
            Assert.Contains("*** Alert: Change Password ***", screen);
            // The refusal shows as an alert titled Change Password, and the app keeps running
            // instead of printing its stop message.
            Assert.DoesNotContain("The app stopped", screen);
        }
    }
}
