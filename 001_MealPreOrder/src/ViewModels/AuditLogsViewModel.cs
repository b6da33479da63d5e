/*
 * Keeps a device-local log of audit entries as JSON text in SessionSettings.AuditLogging and shows
 * it in two collections: a plain list used for counting and saving, and an observable copy for the
 * list view. The constructor loads both collections from the stored text. The add command reloads
 * them, appends one sample entry and writes the plain list back. The submit command sends the
 * stored entries to the logging service and empties storage only when the service reports success.
 * The delete command empties both collections and storage after confirmation, so the stored string
 * is the shared state that every change rewrites.
 */
using MealPreOrder.Models;
using MealPreOrder.Services;
using MealPreOrder.Shared.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MealPreOrder.ViewModels
{
    public class AuditLogsViewModel : BaseViewModel
    {
        /// <summary>
        /// Logging service that sends the stored entries and fills device details on new sample
        /// entries.
        /// </summary>
        IApiServices_Logging _apiServices_Logging;

        #region Publics

        /// <summary>
        /// The list that gets saved: AddErrorCommand serializes it back to storage, and
        /// DeleteAllErrorsCommand checks its Count.
        /// </summary>
        private List<AuditServiceApiLogModel> _errors = new List<AuditServiceApiLogModel>();
        public List<AuditServiceApiLogModel> Errors
        {
            get { return _errors; }
            set { _errors = value; NotifyPropertyChanged("Errors"); }
        }
        /// <summary>
        /// Replacing this property raises a change for the whole collection, while Add and Clear on
        /// it raise the collection's own events for the list view.
        /// </summary>
        private ObservableCollection<AuditServiceApiLogModel> _listErrors = new ObservableCollection<AuditServiceApiLogModel>();// For list template
        public ObservableCollection<AuditServiceApiLogModel> ListErrors
        {
            get { return _listErrors; }
            set { _listErrors = value; NotifyPropertyChanged("ListErrors"); }
        }

        #endregion Publics

        public AuditLogsViewModel(IApiServices_Logging apiServices_Logging)
        {
            this.Title = "Logging";
            _apiServices_Logging = apiServices_Logging;

            // Must be done LAST!
            ExecuteLoadErrorCommandAsync();
        }

        #region Command Events

        // Load Error
        private void ExecuteLoadErrorCommandAsync()
        {
            // With nothing stored, Errors ends up empty and ListErrors keeps whatever collection
            // it already holds.
            Errors.Clear();

            if (!string.IsNullOrEmpty(SessionSettings.AuditLogging))
            {
                // Both collections are deserialized from the same text, so they hold separate
                // object instances with equal data.
                Errors = JsonConvert.DeserializeObject<List<AuditServiceApiLogModel>>(SessionSettings.AuditLogging);
                ListErrors = JsonConvert.DeserializeObject<ObservableCollection<AuditServiceApiLogModel>>(SessionSettings.AuditLogging);// Separate copy for the list view
            }
        }

        #endregion Command Events

        #region Utils

        /// <summary>
        /// Copies the Xamarin.Essentials device details into the entry and turns the platform,
        /// idiom and device type values into their string forms.
        /// </summary>
        private void AddDeviceInfoToErrorLog(AuditServiceApiLogModel errorLog)
        {
            errorLog.DeviceInfoModel = DeviceInfo.Model;
            errorLog.DeviceInfoManufacturer = DeviceInfo.Manufacturer;
            errorLog.DeviceInfoName = DeviceInfo.Name;
            errorLog.DeviceInfoVersionString = DeviceInfo.VersionString;
            errorLog.DeviceInfoPlatform = DeviceInfo.Platform.ToString();
            errorLog.DeviceInfoIdiom = DeviceInfo.Idiom.ToString();
            errorLog.DeviceInfoDeviceType = DeviceInfo.DeviceType.ToString();
        }

        #endregion Utils

        #region Commands

        public ICommand SubmitAllErrorsCommand => new Command(async () =>
        {
            bool confirm = await Application.Current.MainPage.DisplayAlert("Submit Test Errors", "Confirm you wish submit all errors to the backend database?", "Yes", "No");
            if (confirm)
            {
                // A null store ends the command with no message. An empty store deserializes to
                // null in Json.NET and reaches the not-found alert below.
                if (SessionSettings.AuditLogging != null)
                {
                    var errorsList = JsonConvert.DeserializeObject<List<AuditServiceApiLogModel>>(SessionSettings.AuditLogging);
                    if (errorsList != null)
                    {
                        // The whole list goes in one call. Storage and both collections are
                        // cleared only when the call returns true, so a failed send keeps every
                        // entry for a later try.
                        var success = await _apiServices_Logging.AddErrorLoggingAsync(errorsList);
                        if (success)
                        {
                            Errors.Clear();
                            ListErrors.Clear();
                            SessionSettings.AuditLogging = "";
                        }
                        else
                        {
                            await Application.Current.MainPage.DisplayAlert("Submit Test Errors", "There was an error", "Close");
                        }
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert("Submit Test Errors", "Did not find an test errors to send to backend", "Close");
                    }
                }
            }
        });

        public ICommand AddErrorCommand => new Command(async () =>
        {
            bool confirm = await Application.Current.MainPage.DisplayAlert("Add Simulated Error", "Confirm you wish to add a simulated error to the error log?", "Yes", "No");
            if (confirm)
            {
                // Name, Description and Parameters carry the current millisecond, so an entry made
                // at 10:15:02.347 is named "Error 347". The millisecond alone does not make names
                // unique.
                var testError = new AuditServiceApiLogModel()//Create some sample data to test the table and templates
                {
                    Name = $"Error {DateTime.Now.Millisecond}",
                    UserId = App.LoggedInUser.UserID,
                    UserCode = App.LoggedInUser.UserCode,
                    Description = $"Test Error Description {DateTime.Now.Millisecond}",
                    Parameters = $"para1: test {DateTime.Now.Millisecond}",
                    Guid = System.Guid.NewGuid().ToString(),
                    DateTimeRecorded = System.DateTime.Now,
                };
                // Device fields are filled by the logging service, not by the local helper above.
                _apiServices_Logging.AddDeviceInfoToErrorLog(testError);

                // Reloading before appending rebuilds the saved list from storage plus the new
                // entry, so entries already in storage are kept.
                if (SessionSettings.AuditLogging != null)
                {
                    Errors = JsonConvert.DeserializeObject<List<AuditServiceApiLogModel>>(SessionSettings.AuditLogging);
                    ListErrors = JsonConvert.DeserializeObject<ObservableCollection<AuditServiceApiLogModel>>(SessionSettings.AuditLogging);
                }
                // Covers an empty stored string, which deserializes to null.
                if (Errors == null)
                {
                    Errors = new List<AuditServiceApiLogModel>();// In case storage was null
                    ListErrors = new ObservableCollection<AuditServiceApiLogModel>();// In case storage was null
                }
                Errors.Add(testError);

                ListErrors.Add(testError);// Also update the ListErrors for ListView
                
                // Only Errors is written. ListErrors gets the same entry so the view updates
                // without another reload.
                SessionSettings.AuditLogging = JsonConvert.SerializeObject(Errors); // Save

            }
        });

        public ICommand DeleteAllErrorsCommand => new Command(async () =>
        {
            // The count comes from Errors, so an empty log shows a notice instead of a
            // confirmation.
            if (Errors.Count > 0)
            {
                bool confirm = await Application.Current.MainPage.DisplayAlert("Delete All Log Errors", "Confirm you wish to delete all the errros in the error log?", "Yes", "No");
                if (confirm)
                {
                    // New instances are assigned rather than cleared, so the property setters
                    // notify the view of both collections.
                    Errors = new List<AuditServiceApiLogModel>();
                    ListErrors = new ObservableCollection<AuditServiceApiLogModel>();
                    SessionSettings.AuditLogging = "";
                }
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert("Delete All Log Errors", "No errors to delete", "Close");
            }
        });

        #endregion Commands
    }
}
