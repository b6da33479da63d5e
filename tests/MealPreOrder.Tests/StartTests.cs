using System.Threading.Tasks;
using Xunit;

namespace MealPreOrder.Tests
{
    public class StartTests : IAsyncLifetime
    {
        private readonly AppSession _session = new AppSession();

        public Task InitializeAsync() => _session.InitializeAsync();

        public Task DisposeAsync() => _session.DisposeAsync();

        [Fact]
        public void KnownUrnSetsTheSchoolAndTheShellShowsAgainAfterARestart()
        {
            Assert.Contains("[Find School]", _session.Phone.Screen);

            string screen = _session.SetSchool("100001");

            Assert.Contains("Menu: Home | Contact | <Log In> | Reset School | Forgotten Password | About | Help", screen);
            Assert.Contains("Menu: Home | Contact | <Log In>", _session.Restart());
        }

        [Fact]
        public void UnknownUrnIsRefusedAndTheHelpLinkOpens()
        {
            _session.Phone.Do("type School URN 999999");

            Assert.Contains("No school found school URN 999999", _session.Phone.Do("tap Find School"));

            _session.Phone.Do("answer Close");
            _session.Phone.Do("tap ?");
            Assert.Contains("Opens: https://", _session.Phone.Do("tap Go to website"));
        }

        [Fact]
        public void DisabledSchoolShowsTheHoldingPageWithItsMessageAndLink()
        {
            string screen = _session.SetSchool("100002");

            Assert.Contains("Menu: <Holding>", screen);
            Assert.Contains("closed while the school kitchen is refurbished", screen);
            Assert.Contains("Opens: https://www.southfield.example.org/news/kitchen", _session.Phone.Do("tap Read the school's news"));
            Assert.Contains("closed while the school kitchen is refurbished", _session.Restart());
        }
    }
}
