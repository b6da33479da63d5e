using System;
using System.IO;
using System.Threading.Tasks;
using MealPreOrder.Api;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MealPreOrder.Tests
{
    /// <summary>
    /// The base of the tests: a run as a user makes it: the replacement server on the address the app's settings name,
    /// started on its data file, and the app on the device stand-in with a new data folder.
    /// </summary>
    public abstract class AppSession : IAsyncLifetime
    {
        public ApiServer Server { get; private set; }

        public PhoneProcess Phone { get; private set; }

        /// <summary>Makes only the first school day of the pre-order window past its cut-off, whatever the weekday.</summary>
        public void CutOffFirstSchoolDay()
        {
            lock (Server.State)
            {
                var school = Server.State.FindSchool("100001");
                school.PreOrderCutOffDays = (school.WindowDates(DateTime.Today)[0] - DateTime.Today).Days + 1;
            }
        }

        public virtual async Task InitializeAsync()
        {
            await StartServerAsync();
            Phone = new PhoneProcess(Directory.CreateTempSubdirectory("mealpreorder-device-").FullName);
        }

        /// <summary>Starts the server on its data file: a server started again has forgotten what was done.</summary>
        public async Task StartServerAsync()
        {
            Server = await ApiServer.StartAsync("http://localhost:5080", Path.Combine(AppContext.BaseDirectory, "data.json"));
        }

        public async Task StopServerAsync()
        {
            await Server.DisposeAsync();
            Server = null;
        }

        /// <summary>Quits the app and starts it again on the same device, in the phone's language if one is given.</summary>
        public string Restart(string language = null)
        {
            Phone.Dispose();
            Phone = new PhoneProcess(Phone.DataFolder, language);
            return Phone.Screen;
        }

        /// <summary>Sets the school as a new user does on the Set School page.</summary>
        public string SetSchool(string urn)
        {
            Phone.Do("type School URN " + urn);
            Phone.Do("tap Find School");
            Phone.Do("answer Yes");
            return Phone.Do("tap Confirm this school and continue to log in?");
        }

        /// <summary>Sets the open school and logs in from the Log In page.</summary>
        public string LogIn(string email, string password, bool rememberMe = false)
        {
            SetSchool("100001");
            Phone.Do("menu Log In");
            Phone.Do("type Email " + email);
            Phone.Do("type Password " + password);
            if (rememberMe)
                Phone.Do("check Remember Me");
            return Phone.Do("tap Log In");
        }

        public async Task DisposeAsync()
        {
            Phone?.Dispose();
            if (Phone != null)
                Directory.Delete(Phone.DataFolder, true);
            if (Server != null)
                await Server.DisposeAsync();
        }
    }
}
