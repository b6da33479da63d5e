/*
 * Tests of logging in, a forced password change, logging out and the forgotten-password form, each
 * driven through the app's process by typed commands and checked against the printed screen text.
 * AppSession gives every test its own server on the fixture data and its own device folder, so a
 * password changed in one test does not carry into the next. A page name in angle brackets in the
 * "Menu:" line marks the page on show.
 */
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace MealPreOrder.Tests
{
    public class AccountTests : AppSession
    {
        [Fact]
        public void LogInRebuildsTheShellForTheUsersPages()
        {
            string screen = LogIn("parent@example.org", "Parent123");

            // After a successful log in the menu lists the user's pages in this order, and Home is
            // the page shown.
            Assert.Contains("Menu: <Home> | Your Details | Pre-order Meal | Transaction History | Audit Logs | Contact | Change Password | Log Out | Reset School | About | Help", screen);
        }

        [Fact]
        public void RefusedLogInShowsTheErrorDialogAndClosingItClearsTheForm()
        {
            SetSchool("100001");
            Phone.Do("menu Log In");
            // Fields are checked as they are typed, so an email without an at sign shows its error
            // before any tap.
            Phone.Do("type Email parent.example.org");
            Assert.Contains("Invalid Email", Phone.Screen);
            Phone.Do("type Email parent@example.org");
            // An all-lowercase password breaks the form rule, which needs a capital letter, so the
            // button stays disabled.
            Assert.Contains("Invalid Password", Phone.Do("type Password parent123"));
            Assert.Contains("[Log In] (disabled)", Phone.Screen);

            // This password meets the form rule, so the tap reaches the server, and the server
            // refuses it.
            Phone.Do("type Password Wrong1234");
            Assert.Contains("There was an error logging you in.", Phone.Do("tap Log In"));

            // Cancel on the error dialog empties both fields and leaves the app on the Log In
            // page.
            string screen = Phone.Do("tap Cancel");
            Assert.Contains("[Email: ]", screen);
            Assert.Contains("[Password: ]", screen);
            Assert.Contains("Menu: Home | Contact | <Log In>", screen);
        }

        [Fact]
        public void ForcedNewPasswordMustKeepTheRuleAndReplacesTheOldOne()
        {
            // The server marks this account as needing a new password, so logging in shows the
            // new-password fields instead of Home.
            string screen = LogIn("reset@example.org", "Reset123");
            Assert.Contains("[New Password: ]", screen);

            Phone.Do("type New Password newpass");
            // The error shows once the confirmation is typed, because lowercase letters alone
            // break the rule.
            Assert.Contains("Invalid New Password", Phone.Do("type Confirm New Password newpass"));
            Assert.Contains("[Log In] (disabled)", Phone.Screen);

            Phone.Do("type New Password NewPass9");
            Phone.Do("type Confirm New Password NewPass9");
            Assert.Contains("Menu: <Home> | Your Details", Phone.Do("tap Log In"));

            // Logging out and in again shows the server stored the new password: the old one is
            // refused, and after Cancel clears the form the new one works.
            Phone.Do("menu Log Out");
            Phone.Do("answer Yes");
            Phone.Do("menu Log In");
            Phone.Do("type Email reset@example.org");
            Phone.Do("type Password Reset123");
            Assert.Contains("There was an error logging you in.", Phone.Do("tap Log In"));
            Phone.Do("tap Cancel");
            Phone.Do("type Email reset@example.org");
            Phone.Do("type Password NewPass9");
            Assert.Contains("Menu: <Home> | Your Details", Phone.Do("tap Log In"));
        }

        [Fact]
        public void LogOutAsksFirstAndRememberMeKeepsTheForm()
        {
            LogIn("parent@example.org", "Parent123", rememberMe: true);

            Phone.Do("menu Log Out");
            // Log Out asks first, and answering No leaves the user logged in on Home.
            Assert.Contains("Menu: <Home> | Your Details", Phone.Do("answer No"));

            Phone.Do("menu Log Out");
            Assert.Contains("Menu: Home | Contact | <Log In>", Phone.Do("answer Yes"));
            // With Remember Me ticked, the email stays on the form after logging out.
            Assert.Contains("[Email: parent@example.org]", Phone.Screen);

            Phone.Do("check Remember Me");
            // The form still holds the credentials, so this tap logs in without retyping; Reset
            // School is only in the logged-in menu.
            Phone.Do("tap Log In");
            Phone.Do("menu Reset School");
            string screen = Phone.Do("answer Yes");
            Assert.Contains("<Reset School>", screen);
            Assert.Contains("[Find School]", screen);
            // Resetting the school also clears the remembered email.
            Assert.Contains("[Email: ]", Phone.Do("menu Log In"));
        }

        [Fact]
        public void ForgottenPasswordMailsAKnownUserAndSaysSoForAnUnknownOne()
        {
            SetSchool("100001");
            Phone.Do("menu Forgotten Password");
            Phone.Do("type Email nobody.example.org");
            // Submit stays disabled for an email without an at sign, and again after typing
            // nothing empties the field.
            Assert.Contains("[Submit] (disabled)", Phone.Screen);
            Phone.Do("type Email parent@example.org");
            Assert.Contains("[Submit] (disabled)", Phone.Do("type Email "));

            Phone.Do("type Email nobody@example.org");
            // For an address with no account the server's message names the address, and no mail
            // is sent.
            Assert.Contains("No account was found for nobody@example.org", Phone.Do("tap Submit"));
            Phone.Do("answer Close");

            Phone.Do("type Email parent@example.org");
            Assert.Contains("A temporary password has been emailed to parent@example.org.", Phone.Do("tap Submit"));
            // The server works on its own threads, so its mail list is read under the state lock;
            // Single also shows that the refused request sent no mail.
            lock (Server.State)
                Assert.Equal("parent@example.org", Server.SentMails.Single().To);
        }
    }
}
