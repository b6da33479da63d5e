/*
 * Backs the help page. The loader copies the help HTML, link address and link text from
 * App.ConfigData into a PageHelpModel, and OpenWebCommand opens that address through
 * Xamarin.Essentials. An IsBusy check stops loads from overlapping, and a load failure is sent to
 * the logging service as an audit entry.
 */
using MealPreOrder.Models;
using MealPreOrder.Services;
using MealPreOrder.Shared.Models;
using Xamarin.Forms;
using System;
using System.Windows.Input;
using Xamarin.Essentials;
using System.Threading.Tasks;

namespace MealPreOrder.ViewModels
{
    public class HelpViewModel : BaseViewModel
    {
        IApiServices_Logging _apiServices_Logging;

        PageHelpModel _helpPage = new PageHelpModel();
        public PageHelpModel HelpPage
        {
            get { return _helpPage; }
            set { _helpPage = value; NotifyPropertyChanged("HelpPage"); }
        }

        public Command LoadHelpCommand { get; set; }
        /// <summary>
        /// Only an absolute address is opened; an empty, null or relative link does nothing.
        /// </summary>
        public ICommand OpenWebCommand => new Command(async () => { if (Uri.TryCreate(HelpPage.WebUri, UriKind.Absolute, out Uri uri)) await Launcher.OpenAsync(uri); });
        public INavigation Navigation { get; set; }

        public HelpViewModel(IApiServices_Logging apiServices_Logging)
        {
            _apiServices_Logging = apiServices_Logging;

            // NOTE - You cannot await in constructor, this can be assigned to gloval Command
            LoadHelpCommand = new Command(async () => await ExecuteLoadHelpCommandAsync());
        }

        async private Task ExecuteLoadHelpCommandAsync()
        {
            Title = "Northwind Academy";

            // A second load while one is running returns at once, after the title has been set.
            if (IsBusy)
                return;

            IsBusy = true;

            try
            {
                HelpPage.Description = App.ConfigData.Options.PageHelpHtml;
                HelpPage.WebUri = App.ConfigData.Options.PageHelpUrl;
                HelpPage.WebUriText = App.ConfigData.Options.PageHelpUrlText;
            }
            catch (Exception ex)
            {
                // Cleared before the awaited log call, so another load can start while the report
                // is sent.
                IsBusy = false;

                try
                {
                    AuditServiceApiLogModel auditServiceApiLog = new AuditServiceApiLogModel()
                    {
                        Name = "ExecuteLoadAboutCommandAsync Error",
                        UserId = App.LoggedInUser.UserID,
                        UserCode = App.LoggedInUser.UserCode,
                        Description = "Exception Error: " + ex.Message + " " + ex.StackTrace,
                        Parameters = $"Page Name: {EnumPage.About}",
                        Guid = System.Guid.NewGuid().ToString(),
                        DateTimeRecorded = System.DateTime.Now,
                    };
                    await _apiServices_Logging.AddErrorLoggingAsync(auditServiceApiLog);
                }
                catch (Exception exc)
                {
                    // A failed report is caught and discarded, so the loader never throws.
                    string errMesg = exc.Message;
                }
            }

            // Ends the busy state on both the normal path and the failure path.
            IsBusy = false;

        }

    }
}
