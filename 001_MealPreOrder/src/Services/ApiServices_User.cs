/*
 * Calls the school relay web API for user data. It checks whether a user's configuration has
 * changed, fetches user details, and changes a password. Each method builds its own HttpClient
 * with a bearer token and a URL based on App.ConfigData.School.SchoolRelayUrl, then turns the JSON
 * reply into a model. Exceptions do not leave these methods: each returns a failure model and
 * sends an error entry through the injected logging service, and a failure while logging is
 * dropped. The error entries read user fields from App.LoggedInUser.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using MealPreOrder.Shared.Models;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MealPreOrder.Services
{
    internal class ApiServices_User : IApiServices_User
    {
        /// <summary>
        /// This service is used only to record exceptions caught by the three methods.
        /// </summary>
        private readonly IApiServices_Logging _apiServices_Logging;

        public ApiServices_User(IApiServices_Logging apiServices_Logging)
        {
            _apiServices_Logging = apiServices_Logging;
        }
        /// <summary>
        /// Asks the relay, through a GET to GetUserConfigChanged, whether the user's configuration
        /// changed since updatedDateTime. A reply with a non-success status gives Result false with
        /// an empty Message.
        /// </summary>
        public async Task<ResultModel> GetUserConfigChangedAsync(string accessToken, int establishmentId, string userId, string email, DateTime updatedDateTime)
        {
            ResultModel ResultData = new ResultModel();

            try
            {
                var httpClientHandler = new HttpClientHandler();
                var httpClient = new HttpClient(httpClientHandler);
                HttpResponseMessage response = null;
                // The token is sent as an Authorization Bearer header on this client only.
                httpClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", accessToken);
                // The date goes out month first with a 24-hour clock. It is formatted with the
                // invariant culture, so '/' and ':' stay as written whatever the phone's culture.
                FormattableString url = ($"{App.ConfigData.School.SchoolRelayUrl}GetUserConfigChanged?establishmentId={establishmentId}&userId={userId}&email={Uri.EscapeDataString(email ?? "")}&updatedDateTime={updatedDateTime:MM/dd/yyyy HH:mm:ss}");
                // The email in the query is escaped, so a+b goes out as a%2Bb, and a null email
                // becomes an empty parameter.
                response = await httpClient.GetAsync(FormattableString.Invariant(url));
                if (response.IsSuccessStatusCode)
                {
                    Task<string> readResult = response.Content.ReadAsStringAsync();
                    readResult.Wait();
                    // The reply body has to be ResultModel JSON. Text that is not ResultModel JSON
                    // throws into the catch below.
                    ResultData = JsonConvert.DeserializeObject<ResultModel>(readResult.Result);
                }
                else
                    ResultData = new ResultModel { Result = false, Message = "" };
            }
            catch (Exception ex)
            {
                // Any exception ends here with Result false and an empty Message, whether from the
                // network, the URL or the reply body.
                ResultData = new ResultModel { Result = false, Message = "" };

                //save error exception
                try
                {
                    // The entry is named "GetPageAsync Error" as it stands. It records the
                    // establishment and user ids that were passed in, and its user fields come
                    // from App.LoggedInUser.
                    AuditServiceApiLogModel AuditData = new AuditServiceApiLogModel()
                    {
                        Name = "GetPageAsync Error",
                        UserId = App.LoggedInUser.UserID,
                        UserCode = App.LoggedInUser.UserCode,
                        Description = $"Exception Error: {ex.Message} {ex.StackTrace}",
                        Parameters = $"establishmentID: {establishmentId}, userId: {userId}",
                        Guid = Guid.NewGuid().ToString(),
                        DateTimeRecorded = DateTime.Now
                    };
                    await _apiServices_Logging.AddErrorLoggingAsync(AuditData);
                }
                catch (Exception exc)
                {
                    // A failure while building or sending the log entry is only kept in a local
                    // variable, so the method still returns the failure model.
                    string strErr = exc.Message;
                }
            }

            return ResultData;
        }
        /// <summary>
        /// Fetches the user through a GET to GetUser. A success fills User from the JSON body, and
        /// a non-success status gives an empty UserModel with SystemMessage "Error".
        /// </summary>
        public async Task<PageUserDetailsModel> GetUserDetailsAsync(string accessToken, int establishmentId, string userId, string email)
        {
            PageUserDetailsModel ThisUserPage = new PageUserDetailsModel();
            try
            {
                var httpClientHandler = new HttpClientHandler();
                var httpClient = new HttpClient(httpClientHandler);
                HttpResponseMessage response = null;
                httpClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", accessToken);
                FormattableString url = ($"{App.ConfigData.School.SchoolRelayUrl}GetUser?establishmentId={establishmentId}&userId={userId}&email={Uri.EscapeDataString(email ?? "")}");
                // url.ToString() formats with the current culture. The only values interpolated
                // here are an int and strings, and the email is escaped the same way as in the
                // config-change call.
                response = await httpClient.GetAsync(url.ToString());
                if (response.IsSuccessStatusCode)
                {
                    Task<string> readResult = response.Content.ReadAsStringAsync();
                    readResult.Wait();
                    ThisUserPage.User = JsonConvert.DeserializeObject<UserModel>(readResult.Result);
                }
                else
                {
                    ThisUserPage.User = new UserModel();
                    ThisUserPage.SystemMessage = "Error";
                }

                // StatusCode is copied for both success and failure replies, so callers can tell,
                // for example, a 401 from a 500.
                ThisUserPage.StatusCode = response.StatusCode;
            }
            catch (Exception ex)
            {
                //save error exception
                try
                {
                    // After an exception the page model comes back as it was constructed, and this
                    // method sets neither User nor StatusCode on it. The error is logged under the
                    // same name as the config-change call.
                    AuditServiceApiLogModel AuditData = new AuditServiceApiLogModel()
                    {
                        Name = "GetPageAsync Error",
                        UserId = App.LoggedInUser.UserID,
                        UserCode = App.LoggedInUser.UserCode,
                        Description = $"Exception Error: {ex.Message} {ex.StackTrace}",
                        Parameters = $"establishmentID: {establishmentId}, userId: {userId}",
                        Guid = Guid.NewGuid().ToString(),
                        DateTimeRecorded = DateTime.Now
                    };
                    await _apiServices_Logging.AddErrorLoggingAsync(AuditData);
                }
                catch (Exception exc)
                {
                    string strErr = exc.Message;
                }
            }

            return ThisUserPage;
        }
        /// <summary>
        /// Posts the current password, the new password with its confirmation, the email and a
        /// device description as UTF-8 JSON to ChangePassword. establishmentId and userId reach
        /// only the error log, not the request.
        /// </summary>
        public async Task<ResultModel> ChangePasswordAsync(string accessToken, int establishmentId, string userId, PageChangePasswordModel ChangePassword)
        {
            ResultModel ApiReturnData = new ResultModel { Result = false, Message = "" };
            try
            {
                HttpRequestMessage request = null;
                request = new HttpRequestMessage(HttpMethod.Post, App.ConfigData.School.SchoolRelayUrl + "ChangePassword");
                // The device description joins Xamarin.Essentials DeviceInfo fields, each labelled
                // and separated by " | ".
                string DeviceDetails = $"Model: {DeviceInfo.Model} | Manufacturer: {DeviceInfo.Manufacturer} | Phone Name: {DeviceInfo.Name} | OS Version: {DeviceInfo.VersionString} | Platform: {DeviceInfo.Platform} | Idiom: {DeviceInfo.Idiom} | DeviceType: {DeviceInfo.DeviceType}";
                string ApiData = JsonConvert.SerializeObject(new ChangePasswordData
                {
                    NewPassword = ChangePassword.NewPassword,
                    NewPasswordConfirm = ChangePassword.NewPasswordConfirm,
                    Email = ChangePassword.Email,
                    Password = ChangePassword.Password,
                    DeviceInfo = DeviceDetails
                });
                request.Content = new StringContent(ApiData, Encoding.UTF8, "application/json");
                var httpClientHandler = new HttpClientHandler();
                var httpClient = new HttpClient(httpClientHandler);
                httpClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", accessToken);
                var response = await httpClient.SendAsync(request);
                // The status code is not checked. The reply body alone decides the result: an
                // empty body keeps the failure above, and one that isn't ResultModel JSON falls
                // into the catch.
                var result = await response.Content.ReadAsStringAsync();
                ApiReturnData = JsonConvert.DeserializeObject<ResultModel>(result) ?? ApiReturnData;
            }
            catch (Exception ex)
            {
                // Exceptions report Message "Exception error", unlike the config-change call,
                // whose failure message is empty.
                ApiReturnData = new ResultModel { Result = false, Message = "Exception error" };

                //save error exception
                try
                {
                    AuditServiceApiLogModel AuditData = new AuditServiceApiLogModel()
                    {
                        Name = "ChangePasswordAsync Error",
                        UserId = App.LoggedInUser.UserID,
                        UserCode = App.LoggedInUser.UserCode,
                        Description = $"Exception Error: {ex.Message} {ex.StackTrace}",
                        Parameters = $"establishmentID: {establishmentId}, userId: {userId}",
                        Guid = Guid.NewGuid().ToString(),
                        DateTimeRecorded = DateTime.Now
                    };
                    await _apiServices_Logging.AddErrorLoggingAsync(AuditData);
                }
                catch (Exception exc)
                {
                    string strErr = exc.Message;
                }
            }
            return ApiReturnData;
        }
    }
}
