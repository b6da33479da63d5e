/*
 * Tests of the Contact, Help and About pages, which show text the school sets on the server and
 * pass mail drafts and links to the phone.
 */
using System.Threading.Tasks;
using Xunit;

namespace MealPreOrder.Tests
{
    public class ContactHelpAboutTests : AppSession
    {
        [Fact]
        public void ContactOpensAMailDraftToTheSchoolOnlyForAValidForm()
        {
            LogIn("parent@example.org", "Parent123");
            string form = Phone.Do("menu Contact");
            // The form is filled from the logged-in user's record, and Send stays disabled until a
            // subject and a message are typed.
            Assert.Contains("[email: parent@example.org]", form);
            Assert.Contains("[name: Oliver Jones]", form);
            Assert.Contains("[Send Email] (disabled)", form);

            Phone.Do("type subject Lunch on Friday");
            // When both are typed, no "(disabled)" follows the button; carriage returns are
            // removed so the match holds with any line endings.
            Assert.Contains("[Send Email]\n", Phone.Do("type message Can Oliver have a packed lunch?").Replace("\r", ""));
            Assert.Contains("Launching your email client to send this email", Phone.Do("tap Send Email"));
            // Closing the dialog prints the draft, addressed to the school with a prefixed
            // subject, and empties the subject field.
            string sent = Phone.Do("answer Close").Replace("\r", "");
            Assert.Contains("Mail draft:\nTo: office@northwind.example.org\nSubject: [PreOrder] Lunch on Friday", sent);
            Assert.Contains("Can Oliver have a packed lunch?", sent);
            Assert.Contains("[subject: ]", sent);

            Phone.Do("type subject Menus");
            Phone.Do("type message Next week?");
            // An invalid email disables sending even when a subject and a message are filled in.
            string invalid = Phone.Do("type email parent.example.org");
            Assert.Contains("Invalid Email", invalid);
            Assert.Contains("[Send Email] (disabled)", invalid);
        }

        [Fact]
        public void HelpShowsTheSchoolsTextAndOpensItsLink()
        {
            SetSchool("100001");
            Assert.Contains("Choose a date, pick the meals from the menus", Phone.Do("menu Help"));

            Assert.Contains("Opens: https://", Phone.Do("tap Meal pre-ordering help on the school website"));
        }

        [Fact]
        public void AboutShowsTheSchoolsTextWhoItIsForAndTheVersion()
        {
            SetSchool("100001");
            string about = Phone.Do("menu About").Replace("\r", "");

            Assert.Contains("Meal pre-ordering for Northwind Academy.", about);
            Assert.Contains("Developed for Northwind Academy\nby Northwind Labs\nVersion: 1.0.0", about);
            // Rotating redraws the page, and the version is still shown.
            Assert.Contains("Version: 1.0.0", Phone.Do("rotate"));
        }
    }
}
