/*
 * Builds the About screen's text. The constructor fills three HTML-marked lines from the school
 * name in App.ConfigData and the current app version. LoadAboutCommand later copies the configured
 * About HTML into AboutPage and recomputes the layout bounds. IsBusy keeps loads from overlapping,
 * and a failed load is sent to the logging service along with the user and the page. Orientation
 * changes reuse the same layout calculation.
 */
using MealPreOrder.Services;
using MealPreOrder.Shared.Models;
using System;
using System.Threading.Tasks;
using Prism.Commands;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MealPreOrder.ViewModels
{
    public class AboutViewModel : BaseViewModel
    {
        private readonly IApiServices_Logging _apiServices_Logging;

        private PageAboutModel _aboutPage = new PageAboutModel();
        /// <summary>
        /// The setter raises a change notification only when the whole model is replaced, so
        /// changes made to AboutPage's own members don't pass through here.
        /// </summary>
        public PageAboutModel AboutPage { get => _aboutPage; set { _aboutPage = value; NotifyPropertyChanged("AboutPage"); } }

        public string AboutLine1 { get; set; }
        public string AboutLine2 { get; set; }
        public string AboutLine3 { get; set; }

        public Command LoadAboutCommand { get; set; }

        /// <summary>
        /// Each read of this property creates a new DelegateCommand instance.
        /// </summary>
        public DelegateCommand CmdDeviceOrientationChanged => new DelegateCommand(OnDeviceOrientationChanged);

        public INavigation Navigation { get; set; }

        public AboutViewModel(IApiServices_Logging apiServices_Logging)
        {
            VersionTracking.Track();

            AboutLine1 = "Developed for <strong>" + App.ConfigData.School.SchoolName + "</strong>";
            AboutLine2 = "by <strong>Northwind Labs</strong>";
            AboutLine3 = "Version: <strong>" + VersionTracking.CurrentVersion + "</strong>";

            _apiServices_Logging = apiServices_Logging;
            LoadAboutCommand = new Command(async () => await ExecuteLoadAboutCommandAsync());
        }

        async Task ExecuteLoadAboutCommandAsync()
        {
            Title = "Northwind Labs";

            // A second run of the command while a load is in progress returns at once.
            if (IsBusy)
            {
                return;
            }

            IsBusy = true;

            try
            {
                AbsoluteLayoutLayoutBounds = CalculateScreenPercentage();

                AboutPage.Description = App.ConfigData.Options.PageAboutHtml;

            }
            catch (System.Exception ex)
            {
                IsBusy = false;

                // Logging gets its own try, so an exception while building or sending the log
                // entry, such as a missing logged-in user, never leaves the command.
                try
                {
                    var log = new AuditServiceApiLogModel()
                    {
                        Name = "ExecuteLoadAboutCommandAsync Error",
                        UserId = App.LoggedInUser.UserID,
                        UserCode = App.LoggedInUser.UserCode,
                        Description = "Exception Error: " + ex.Message + " " + ex.StackTrace,
                        Parameters = string.Format("Page Name: {0}", EnumPage.About),
                        Guid = Guid.NewGuid().ToString(),
                        DateTimeRecorded = System.DateTime.Now
                    };

                    await _apiServices_Logging.AddErrorLoggingAsync(log);
                }
                catch (Exception exe)
                {
                    string msg = exe.Message;
                }
            }

            // Both success and a handled failure reach this line, which clears the flag set before
            // the try.
            IsBusy = false;
        }


        void OnDeviceOrientationChanged()
        {
            AbsoluteLayoutLayoutBounds = CalculateScreenPercentage();
        }
    }
}
