/*
 * Loads the logged-in user's details from the user API into a bound page model, then fills in the
 * page HTML and the school name and URN from app configuration. An IsBusy guard stops overlapping
 * loads. A non-OK response raises an alert, and Unauthorized also logs the user out and resets the
 * main page to a new AppShell. Exceptions are sent to the logging API.
 */
using MealPreOrder.Common;
using MealPreOrder.Services;
using MealPreOrder.Shared.Models;
using MvvmHelpers;
using System;
using System.Net;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace MealPreOrder.ViewModels
{
    public class UserDetailsViewModel : BaseViewModel
    {
        private readonly IApiServices_User _apiServices_User;
        private readonly ILibraryCommands _libraryCommands;
        private readonly IApiServices_Logging _apiServices_Logging;

        private PageUserDetailsModel _userDetailsPage = new PageUserDetailsModel();
        public PageUserDetailsModel UserDetailsPage
        {
            get { return _userDetailsPage; }
            set
            {
                _userDetailsPage = value;
                NotifyPropertyChanged("UserDetailsPage");
            }
        }

        /// <summary>
        /// Created in the constructor and bound to the page so the view can start a load.
        /// </summary>
        public Command LoadUserDetailsCommand { get; set; }

        public UserDetailsViewModel(IApiServices_Logging apiServices_Logging, IApiServices_User apiServices_User, ILibraryCommands libraryCommands)
        {
            _apiServices_Logging = apiServices_Logging;
            _apiServices_User = apiServices_User;
            _libraryCommands = libraryCommands;
            LoadUserDetailsCommand = new Command(async () => await ExecuteLoadUserCommandAsync());
        }

        private async Task ExecuteLoadUserCommandAsync()
        {
            Title = "SelvoNor";

            // Returns at once while a load is running; the flag is cleared at the end on both the
            // success and the error path.
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;

            try
            {
                // The service result replaces the whole page model, so the fields set below must
                // be applied after this call.
                UserDetailsPage = await _apiServices_User.GetUserDetailsAsync(App.LoggedInUser.AccessToken, App.LoggedInUser.EstablishmentID, App.LoggedInUser.UserID, App.LoggedInUser.Email);
                UserDetailsPage.Description = App.LoggedInUser.PageUserDetailsHtml;

                // School name and URN come from App.ConfigData, not from the user response.
                UserDetailsPage.SchoolName = App.ConfigData.School.SchoolName;
                UserDetailsPage.SchoolUrn = App.ConfigData.School.SchoolUrn;

                // On an error status the fields above are still set before the alert is shown.
                if (UserDetailsPage.StatusCode != HttpStatusCode.OK)
                {
                    if (UserDetailsPage.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        await Application.Current.MainPage.DisplayAlert(
                           "Alert",
                           "There was an authorisation error getting your details",
                           "Close");
                        // After the alert closes, logs out and replaces the main page with a new
                        // AppShell.
                        _libraryCommands.LogOut();
                        Application.Current.MainPage = new AppShell(_libraryCommands);
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert(
                           "Alert",
                           "There was an error getting your details",
                           "Close");
                    }
                }
            }
            catch (Exception ex)
            {
                // Clears busy before the logging call; the inner try swallows a failure of the
                // logging itself, and the record is tagged with the Home page name.
                IsBusy = false;
                try
                {
                    AuditServiceApiLogModel auditServiceApiLogModel = new AuditServiceApiLogModel
                    {
                        Name = "ExecuteLoadHomeCommandAsync Error",
                        UserId = App.LoggedInUser.UserID,
                        UserCode = App.LoggedInUser.UserCode,
                        Description = "Exception Error: " + ex.Message + " " + ex.StackTrace,
                        Parameters = $"Page Name: {EnumPage.Home}",
                        Guid = Guid.NewGuid().ToString(),
                        DateTimeRecorded = DateTime.Now
                    };

                    await _apiServices_Logging.AddErrorLoggingAsync(auditServiceApiLogModel);
                }
                catch (Exception ex2)
                {
                    string strEx = ex2.Message;
                }
            }
            IsBusy = false;
        }
    }
}
