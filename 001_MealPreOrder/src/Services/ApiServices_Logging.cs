/*
 * Reports app errors to the school relay server and keeps a small local backlog of the ones that
 * could not be sent. A single report is stamped with the device's details and posted as a one-item
 * JSON array. If the server does not answer with a true body, the report is appended to a JSON
 * list held in SessionSettings.AuditLogging. The list overload posts a whole backlog the same way
 * and clears that setting only on success. The stored backlog is capped at the ten newest entries,
 * both when adding and when trimming.
 */
using MealPreOrder.Models;
using MealPreOrder.Shared.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Essentials;


namespace MealPreOrder.Services
{
    class ApiServices_Logging : IApiServices_Logging
    {
        #region Constructor
        public ApiServices_Logging()
        {
        }
        #endregion

        #region Interface Members        
        /// <summary>
        /// Posts one report and returns true only when the server replies with a success status and
        /// a body that parses as true; every other outcome stores the report locally.
        /// </summary>
        public async Task<bool> AddErrorLoggingAsync(AuditServiceApiLogModel ErrorLog)
        {
            bool Result = false;
            List<AuditServiceApiLogModel> ErrorLogs = new List<AuditServiceApiLogModel>();

            try
            {
                AddDeviceInfoToErrorLog(ErrorLog);
                ErrorLogs.Add(ErrorLog);

                var requestJWT = new HttpRequestMessage(HttpMethod.Post, App.ConfigData.School.SchoolRelayUrl + "LogDeviceErrors");

                JsonSerializerSettings _jsonSetting = new JsonSerializerSettings
                {
                    DateFormatHandling = DateFormatHandling.IsoDateFormat
                };

                string _json = JsonConvert.SerializeObject(ErrorLogs, _jsonSetting);

                requestJWT.Content = new StringContent(_json, Encoding.UTF8, "application/json");
                var clientHandler = new HttpClientHandler();

                var clientJWT = new HttpClient(clientHandler);

                var responseJWT = await clientJWT.SendAsync(requestJWT);
                var resultContentJWT = await responseJWT.Content.ReadAsStringAsync();

                if (responseJWT.IsSuccessStatusCode)
                {
                    if ((resultContentJWT) != null)
                    {
                        // Convert.ToBoolean accepts only true or false text, in any letter case;
                        // any other body throws, and the catch below treats that as a failed send.
                        Result = Convert.ToBoolean(resultContentJWT);
                    }
                }
                else
                {
                    Result = false;
                }

                // A successful send leaves the stored reports for the next start or resume.
                if (!Result)
                {
                    AddErrorsLogs(ErrorLogs);
                }
            }
            catch (Exception ex)
            {
                // Any failure ends here, including a body that is not a boolean or a null report.
                // The report is stored if it reached the list; a null report fails before that, so
                // an empty list is appended.
                var msg = ex.Message;
                Result = false;

                AddErrorsLogs(ErrorLogs);
            }

            return Result;
        }
        
        /// <summary>
        /// Sends the reports read back from local storage in one request.
        /// </summary>
        public async Task<bool> AddErrorLoggingAsync(List<AuditServiceApiLogModel> ErrorLogs)
        {
            bool Result = false;

            try
            {
                // Device details are stamped again on each stored report, so they describe the
                // device at send time rather than when the error was recorded.
                foreach (AuditServiceApiLogModel _ErrorLog in ErrorLogs)
                {
                    AddDeviceInfoToErrorLog(_ErrorLog);
                }

                var requestJWT = new HttpRequestMessage(HttpMethod.Post, App.ConfigData.School.SchoolRelayUrl + "LogDeviceErrors");

                JsonSerializerSettings _jsonSetting = new JsonSerializerSettings
                {
                    DateFormatHandling = DateFormatHandling.IsoDateFormat
                };

                string _json = JsonConvert.SerializeObject(ErrorLogs, _jsonSetting);

                requestJWT.Content = new StringContent(_json, Encoding.UTF8, "application/json");
                var clientHandler = new HttpClientHandler();

                var clientJWT = new HttpClient(clientHandler);

                var responseJWT = await clientJWT.SendAsync(requestJWT);
                var resultContentJWT = await responseJWT.Content.ReadAsStringAsync();

                if (responseJWT.IsSuccessStatusCode)
                {
                    if ((resultContentJWT) != null)
                    {
                        Result = Convert.ToBoolean(resultContentJWT);
                    }
                }
                else
                {
                    Result = false;
                }

                // The batch is the stored list itself, so a failed send leaves it stored as it
                // is rather than storing it a second time.
                if (Result)
                {
                    SessionSettings.AuditLogging = "";
                }
            }
            catch (Exception ex)
            {
                // A failed send or a null list leaves the stored backlog untouched and returns
                // false.
                var msg = ex.Message;
                Result = false;
            }

            return Result;
        }
        
        /// <summary>
        /// Appends reports to the stored backlog; when the setting is null nothing is stored and
        /// the new reports are dropped.
        /// </summary>
        public void AddErrorsLogs(List<AuditServiceApiLogModel> ErrorLogs)
        {
            try
            {
                if (SessionSettings.AuditLogging != null)
                {
                    List<AuditServiceApiLogModel> _ErrorLogs = JsonConvert.DeserializeObject<List<AuditServiceApiLogModel>>(SessionSettings.AuditLogging);

                    // A stored value that deserializes to null starts a fresh list.
                    if (_ErrorLogs == null)
                        _ErrorLogs = new List<AuditServiceApiLogModel>();

                    _ErrorLogs.AddRange(ErrorLogs);

                    // Keeps the ten newest by removing from the front: 8 stored plus 5 new gives
                    // 13, so RemoveRange(0, 3) drops the three oldest.
                    if (_ErrorLogs.Count > 10)
                    {
                        _ErrorLogs.RemoveRange(0, (_ErrorLogs.Count - 10));
                    }

                    SessionSettings.AuditLogging = JsonConvert.SerializeObject(_ErrorLogs);
                }
            }
            catch(Exception ex)
            {
                // Unreadable stored JSON resets the backlog to empty, discarding both the stored
                // and the new reports.
                SessionSettings.AuditLogging = "";

                var m = ex.Message;
            }
        }

        /// <summary>
        /// Applies the same ten-entry cap without adding anything; for example, 14 stored entries
        /// lose the 4 oldest. An unreadable stored value is reset to empty.
        /// </summary>
        public void TrimErrorsLogs()
        {
            try
            {
                if (SessionSettings.AuditLogging != null)
                {
                    List<AuditServiceApiLogModel> _ErrorLogs = JsonConvert.DeserializeObject<List<AuditServiceApiLogModel>>(SessionSettings.AuditLogging);

                    if (_ErrorLogs == null)
                        _ErrorLogs = new List<AuditServiceApiLogModel>();

                    if (_ErrorLogs.Count > 10)
                    {
                        _ErrorLogs.RemoveRange(0, (_ErrorLogs.Count - 10));
                    }

                    SessionSettings.AuditLogging = JsonConvert.SerializeObject(_ErrorLogs);
                }
            }
            catch (Exception ex)
            {
                SessionSettings.AuditLogging = "";

                var m = ex.Message;
            }
        }

        /// <summary>
        /// Overwrites the report's device fields with the current device's model, manufacturer,
        /// name, OS version, platform, idiom and device type, turning the last three into strings.
        /// </summary>
        public void AddDeviceInfoToErrorLog(AuditServiceApiLogModel errorLog)
        {
            errorLog.DeviceInfoModel = DeviceInfo.Model;
            errorLog.DeviceInfoManufacturer = DeviceInfo.Manufacturer;
            errorLog.DeviceInfoName = DeviceInfo.Name;
            errorLog.DeviceInfoVersionString = DeviceInfo.VersionString;
            errorLog.DeviceInfoPlatform = DeviceInfo.Platform.ToString();
            errorLog.DeviceInfoIdiom = DeviceInfo.Idiom.ToString();
            errorLog.DeviceInfoDeviceType = DeviceInfo.DeviceType.ToString();
        }
        #endregion
    }
}
