using System.Threading.Tasks;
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
            Assert.Contains("Menu: Home | Contact | <Log In>", Restart());
        }

        [Fact]
        public void UnknownUrnIsRefusedAndTheHelpLinkOpens()
        {
            Phone.Do("type School URN 999999");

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
            Assert.Contains("closed while the school kitchen is refurbished", Restart());
        }
    }
}
