/*
 * Fills a PageHoldingModel from the System_IsDisabled message, link and link text kept in
 * SessionSettings, and lets the page open that link through Xamarin.Essentials. Unlike the
 * configuration-driven loaders, this one reads session storage, and the title is set once in the
 * constructor. An IsBusy check stops overlapping loads, and load failures are reported to the
 * logging service as audit entries.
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
    public class HoldingViewModel : BaseViewModel
    {
        IApiServices_Logging _apiServices_Logging;

        PageHoldingModel _holdingPage = new PageHoldingModel();
        public PageHoldingModel HoldingPage
        {
            get { return _holdingPage; }
            set { _holdingPage = value; NotifyPropertyChanged("HoldingPage"); }
        }

        public Command LoadHoldingCommand { get; set; }
        /// <summary>
        /// Opens the stored disabled-system link; a link that is not an absolute address opens nothing.
        /// </summary>
        public ICommand OpenWebCommand => new Command(async () => { if (Uri.TryCreate(HoldingPage.WebUri, UriKind.Absolute, out Uri uri)) await Launcher.OpenAsync(uri); });
        public INavigation Navigation { get; set; }

        public HoldingViewModel(IApiServices_Logging apiServices_Logging)
        {
            // Set here rather than in the loader, so the title is in place even if no load ever
            // runs.
            Title = "Northwind Academy";
            _apiServices_Logging = apiServices_Logging;

            // NOTE - You cannot await in constructor, this can be assigned to gloval Command
            LoadHoldingCommand = new Command(async () => await ExecuteLoadHoldingCommandAsync());

        }

        private async Task ExecuteLoadHoldingCommandAsync()
        {
            // Returns at once if a load is already running.
            if (IsBusy)
                return;

            IsBusy = true;

            try
            {
                // Each value is copied straight from session storage, so the page shows whatever
                // was last saved there.
                HoldingPage.Description = SessionSettings.System_IsDisabledMessageHtml; ;
                HoldingPage.WebUri = SessionSettings.System_IsDisabledUri;
                HoldingPage.WebUriText = SessionSettings.System_IsDisabledUriText;
            }
            catch (Exception ex)
            {
                // Cleared before the awaited log call, so a new load can start while the report is
                // sent.
                IsBusy = false;

                try
                {
                    AuditServiceApiLogModel auditServiceApiLog = new AuditServiceApiLogModel()
                    {
                        Name = "ExecuteLoadHoldingCommandAsync Error",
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
                    // A logging failure is caught and discarded, so the loader itself never
                    // throws.
                    string errMesg = exc.Message;
                }
            }

            // Ends the busy state on both the normal path and the failure path.
            IsBusy = false;

        }
    }
}
