/*
 * Covers the start of the app: finding a school by URN, the menu shell shown once a school is set,
 * and the holding page for a disabled school. Tests use SetSchool and Restart from the shared
 * session. Two of them alter state first, one by editing the stored settings file and one by
 * changing Server.State under a lock.
 */
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace MealPreOrder.Tests
{
    public class StartTests : AppSession
    {
        [Fact]
        public void KnownUrnSetsTheSchoolAndTheShellShowsAgainAfterARestart()
        {
            Assert.Contains("[Find School]", Phone.Screen);

            string screen = SetSchool("100001");

            Assert.Contains("Menu: Home | Contact | <Log In> | Reset School | Forgotten Password | About | Help", screen);
            // Restart returns its screen text, so the shell is expected to come back without
            // searching for the school again.
            Assert.Contains("Menu: Home | Contact | <Log In>", Restart());
        }

        [Fact]
        public void AStoredSchoolConfigWithoutItsSchoolStillOpensTheShell()
        {
            SetSchool("100001");
            Phone.Dispose();
            string file = Path.Combine(Phone.DataFolder, "settings.json");
            JObject settings = JObject.Parse(File.ReadAllText(file));
            // ConfigData is held as a JSON string inside settings.json. It is parsed, its School
            // is set to null, and it is written back as compact text.
            JObject config = JObject.Parse((string)settings["ConfigData"]);
            config["School"] = null;
            settings["ConfigData"] = config.ToString(Formatting.None);
            File.WriteAllText(file, settings.ToString());

            Assert.Contains("Menu: Home | Contact | <Log In>", Restart());
        }

        [Fact]
        public void UnknownUrnIsRefusedAndTheHelpLinkOpens()
        {
            Phone.Do("type School URN 999999");

            // URN 999999 gets a refusal, and that dialog must be closed before help is opened.
            Assert.Contains("No school found school URN 999999", Phone.Do("tap Find School"));

            Phone.Do("answer Close");
            Phone.Do("tap ?");
            Assert.Contains("Opens: https://", Phone.Do("tap Go to website"));
        }

        [Fact]
        public void DisabledSchoolShowsTheHoldingPageWithItsMessageAndLink()
        {
            string screen = SetSchool("100002");

            Assert.Contains("Menu: <Holding>", screen);
            Assert.Contains("closed while the school kitchen is refurbished", screen);
            Assert.Contains("Opens: https://www.southfield.example.org/news/kitchen", Phone.Do("tap Read the school's news"));
            // The disabled message also returns after a restart.
            Assert.Contains("closed while the school kitchen is refurbished", Restart());
        }

        [Fact]
        public void AHoldingLinkThatIsNoAddressOpensNothing()
        {
            lock (Server.State)
                Server.State.FindSchool("100002").Permissions.IsDisabledUrl = "news/kitchen";
            SetSchool("100002");

            string screen = Phone.Do("tap Read the school's news");
            Assert.DoesNotContain("Opens:", screen);
            Assert.DoesNotContain("The app stopped", screen);
        }
    }
}
