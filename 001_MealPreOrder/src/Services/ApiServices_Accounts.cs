/*
 * Talks to the web API and to the school's relay service for account tasks: fetching the URL of a
 * page for looking up a school URN, fetching a school's configuration by URN, signing in, opening
 * a contact email on the device, and asking for a password reset. The two lookups build their URLs
 * from App.AppSettings. Sign-in and reset post JSON to App.ConfigData.School.SchoolRelayUrl, so a
 * configuration from GetConfigDataAsync must already be stored in App.ConfigData before either can
 * work. LoginAsync writes its outcome into the shared App.LoggedInUser, which every method also
 * reads when it logs an error. Each method catches its own exceptions, sends a log entry through
 * the injected logging service, and returns a default value instead of throwing.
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
    /// <summary>
    /// Keeps no HTTP state between calls: every request builds its own HttpClientHandler and
    /// HttpClient.
    /// </summary>
    class ApiServices_Accounts : IApiServices_Accounts
    {
        /// <summary>
        /// Used only inside the catch blocks, to send an AuditServiceApiLogModel describing the
        /// failure.
        /// </summary>
        private readonly IApiServices_Logging _apiServices_Logging;

        public ApiServices_Accounts(IApiServices_Logging apiServices_Logging)
        {
            _apiServices_Logging = apiServices_Logging;
        }

        /// <summary>
        /// Get School Urn Url
        /// </summary>
        public async Task<string> GetSchoolUrnUrlAsync()
        {
            // set default
            string SchoolUrnUrl = "";

            // get url
            string url = "";

            // Any failure returns the empty default. This covers the request, a non-success status
            // (which GetStringAsync raises as an exception) and the JSON read. SetSchoolViewModel
            // treats a blank value as "no URL".
            try
            {
                #region Get School Urn Url
                HttpClientHandler httpClientHandler = new HttpClientHandler();

                HttpClient httpClient = new HttpClient(httpClientHandler);

                // The endpoint name is appended with no separator, so WebApiVersionUrl has to end
                // with one. For example, base B and version V give the URL BVGetSchoolUrnUrl.
                url = App.AppSettings.WebApiBaseUrl + App.AppSettings.WebApiVersionUrl + "GetSchoolUrnUrl";

                string apiResult = await httpClient.GetStringAsync(url);

                // The response is parsed without a type, and schoolurnurl is looked up by name at
                // runtime, with no compile-time check on the response shape.
                dynamic dynObj = JsonConvert.DeserializeObject(apiResult);
                SchoolUrnUrl = dynObj.schoolurnurl;
                #endregion Get School Urn Url
            }
            catch (Exception ex)
            {
                try
                {
                    #region Add Audit Service Api Log Model
                    // The URL is logged as built. If the failure came before it was set, the
                    // parameter reads "[url: ]".
                    string parameters = string.Format("[url: {0}]", url);

                    // App.LoggedInUser is read here. If it is null, the resulting exception is
                    // caught by the inner handler, and the error goes unlogged.
                    AuditServiceApiLogModel log = new AuditServiceApiLogModel
                    {
                        Name = "GetSchoolUrnUrlAsync Error",
                        UserId = App.LoggedInUser.UserID,
                        UserCode = App.LoggedInUser.UserCode,
                        Description = string.Concat("Exception Error: ", ex.Message, " ", ex.StackTrace),
                        Parameters = parameters,
                        Guid = Guid.NewGuid().ToString(),
                        DateTimeRecorded = DateTime.Now
                    };

                    await _apiServices_Logging.AddErrorLoggingAsync(log);
                    #endregion Add Audit Service Api Log Model
                }
                catch (Exception exc)
                {
                    string strErr = exc.Message;
                }
            }

            // The URL read from the response, or the empty default after any failure.
            return SchoolUrnUrl;
        }

        /// <summary>
        /// Get Config Data Async
        /// </summary>
        public async Task<ConfigDataModel> GetConfigDataAsync(string schoolUrn)
        {
            // set default
            ConfigDataModel ConfigData = null;

            // get url
            string url = "";

            try
            {
                #region Get School Config Data
                HttpClientHandler httpClientHandler = new HttpClientHandler();

                HttpClient httpClient = new HttpClient(httpClientHandler);

                // The URN is placed in the query string as it was typed, with no escaping, so it
                // is expected to be a plain URN.
                url = App.AppSettings.WebApiBaseUrl + App.AppSettings.WebApiVersionUrl + "GetConfigData?schoolUrn=" + schoolUrn;

                string apiResult = await httpClient.GetStringAsync(url);

                ConfigData = new ConfigDataModel();
                // A body of JSON null, or an empty body, gives null here. That is the same value
                // the catch path returns, so callers need only a null test.
                ConfigData = JsonConvert.DeserializeObject<ConfigDataModel>(apiResult);
                #endregion Get School Config Data
            }
            catch (Exception ex)
            {
                // set default
                ConfigData = null;

                try
                {
                    #region Add Audit Service Api Log Model
                    string parameters = "";
                    // Both the URN and the final URL are logged, so a failed lookup can be matched
                    // to its input.
                    parameters = "[schoolUrn: " + schoolUrn + "]" +
                                    "[url: " + url + "]";

                    AuditServiceApiLogModel log = new AuditServiceApiLogModel
                    {
                        Name = "GetConfigDataAsync Error",
                        UserId = App.LoggedInUser.UserID,
                        UserCode = App.LoggedInUser.UserCode,
                        Description = string.Concat("Exception Error: ", ex.Message, " ", ex.StackTrace),
                        Parameters = parameters,
                        Guid = Guid.NewGuid().ToString(),
                        DateTimeRecorded = DateTime.Now
                    };

                    await _apiServices_Logging.AddErrorLoggingAsync(log);
                    #endregion Add Audit Service Api Log Model
                }
                catch (Exception exc)
                {
                    string strErr = exc.Message;
                }
            }

            // Null means not found or failed. FindSchoolCommand shows "No school found" for
            // either.
            return ConfigData;
        }

        /// <summary>
        /// Log In Async
        /// </summary>
        public async Task<EnumLogInResult> LoginAsync(PageLogInModel LogIn)
        {
            // The result defaults to Failure, so any path that does not set it counts as a failed
            // sign-in.
            EnumLogInResult LogInResult = EnumLogInResult.Failure;

            // set logged in user
            App.LoggedInUser = new UserDataModel();

            // App.LoggedInUser was reset just above, so an error logged below carries the empty
            // user's ID and code, not those of an earlier session.
            try
            {
                #region LogIn
                // get http request
                HttpRequestMessage httpRequestMessage = null;

                // post http request
                httpRequestMessage = new HttpRequestMessage(HttpMethod.Post, App.ConfigData.School.SchoolRelayUrl + "LogIn");

                // set device info
                string deviceInfo = string.Format("Model: {0} | Manufacturer: {1} | Phone Name: {2} | OS Version: {3} | Platform: {4} | Idiom: {5} | DeviceType: {6}",
                                                    DeviceInfo.Model, DeviceInfo.Manufacturer,
                                                    DeviceInfo.Name, DeviceInfo.VersionString,
                                                    DeviceInfo.Platform, DeviceInfo.Idiom, DeviceInfo.DeviceType);

                // set data
                LoginData loginData = new LoginData
                {
                    ResetPassword = LogIn.ResetPassword,
                    NewPassword = LogIn.NewPassword,
                    NewPasswordConfirm = LogIn.NewPasswordConfirm,
                    Email = LogIn.Email,
                    Password = LogIn.Password,
                    DeviceInfo = deviceInfo,
                    JWT = null
                };

                // Sends the email, the password and reset fields, and the device description as
                // one JSON body. JWT goes out as null, and the token comes back in the response.
                string data = JsonConvert.SerializeObject(loginData);

                httpRequestMessage.Content = new StringContent(data, Encoding.UTF8, "application/json");

                HttpClientHandler httpClientHandler = new HttpClientHandler();

                HttpClient httpClient = new HttpClient(httpClientHandler);

                // The HTTP status is not checked; an error body gives a missing JWT, which throws
                // below and is logged as a Failure.
                HttpResponseMessage httpResponseMessage = await httpClient.SendAsync(httpRequestMessage);

                // set return data
                LoginReturnData returnData = JsonConvert.DeserializeObject<LoginReturnData>(await httpResponseMessage.Content.ReadAsStringAsync());

                // save logged in user
                DateTime TokenExpirationDate = returnData.JWT.Expiration;
                string AccessToken = returnData.JWT.Token;
                int AccessTokenTimeOutMinutes = returnData.JWT.TimeOutMinutes;

                // save user preferences
                App.LoggedInUser = new UserDataModel();

                // A response whose JWT holds a null token is a refused sign-in. Only
                // AccountIsLocked is passed through; any other server result becomes Failure.
                if (returnData.JWT.Token == null)
                {
                    if (returnData.LogInResult == EnumLogInResult.AccountIsLocked)
                        LogInResult = EnumLogInResult.AccountIsLocked;
                    else
                        LogInResult = EnumLogInResult.Failure;
                }
                else
                {
                    // The success branch copies the token, its expiry and timeout, the user's
                    // identity and the per-page flags and HTML into App.LoggedInUser. The rest of
                    // the app reads the session from there.
                    App.LoggedInUser.UpdatedDateTime = returnData.UpdatedDateTime;

                    App.LoggedInUser.AccessTokenExpirationDate = TokenExpirationDate;
                    App.LoggedInUser.AccessToken = AccessToken;
                    App.LoggedInUser.TimeOutMinutes = AccessTokenTimeOutMinutes;

                    // The names and user code must be non-null, or Trim throws and the whole
                    // sign-in becomes a Failure.
                    App.LoggedInUser.Firstname = returnData.FirstName.Trim();
                    App.LoggedInUser.Lastname = returnData.LastName.Trim();
                    // The email comes from what the user typed, trimmed, not from the response.
                    App.LoggedInUser.Email = LogIn.Email.Trim();
                    App.LoggedInUser.EstablishmentID = returnData.EstablishmentId;
                    App.LoggedInUser.Id = returnData.Id;
                    // Signing in through this method never marks the user as an admin.
                    App.LoggedInUser.IsAdminUser = false;
                    App.LoggedInUser.IsLoggedIn = true;
                    App.LoggedInUser.UserCode = returnData.UserCode.Trim();
                    App.LoggedInUser.UserID = returnData.UserId;
                    // Session state starts fresh: an empty pre-order hash and a descending sort
                    // for transaction history.
                    App.LoggedInUser.PreOrderHashCode = "";
                    App.LoggedInUser.PreOrdersTransactionHistorySortDirection = "DESC";
                    App.LoggedInUser.Message = "Log In successful";
                    App.LoggedInUser.PageHomeHtml = returnData.PageHomeHtml;

                    App.LoggedInUser.ShowChangePassword = returnData.ShowChangePassword;
                    App.LoggedInUser.EnableChangePassword = returnData.EnableChangePassword;
                    App.LoggedInUser.PageChangePasswordHtml = returnData.PageChangePasswordHtml;

                    App.LoggedInUser.ShowUserDetails = returnData.ShowUserDetails;
                    App.LoggedInUser.PageUserDetailsHtml = returnData.PageUserDetailsHtml;

                    App.LoggedInUser.ShowPreOrders = returnData.ShowPreOrders;
                    App.LoggedInUser.PagePreOrdersHtml = returnData.PagePreOrdersHtml;

                    // The server's ShowTransactions flag controls the transaction history page.
                    App.LoggedInUser.ShowTransactionHistory = returnData.ShowTransactions;
                    App.LoggedInUser.PageTransactionHistoryHtml = returnData.PageTransactionHistoryHtml;

                    // The outcome is whatever result the server reported alongside the token, and
                    // the token is stored whichever result that is.
                    LogInResult = returnData.LogInResult;
                }
                #endregion LogIn
            }
            catch (Exception ex)
            {
                // set logged in user
                App.LoggedInUser = new UserDataModel();

                // set result
                LogInResult = EnumLogInResult.Failure;

                try
                {
                    #region Add Audit Service Api Log Model
                    string parameters = "";
                    // Only the email is logged, never the password fields.
                    if (LogIn != null)
                    {
                        parameters = "Email: " + LogIn.Email;
                    }

                    AuditServiceApiLogModel log = new AuditServiceApiLogModel
                    {
                        Name = "LoginAsync Error",
                        UserId = App.LoggedInUser.UserID,
                        UserCode = App.LoggedInUser.UserCode,
                        Description = string.Concat("Exception Error: ", ex.Message, " ", ex.StackTrace),
                        Parameters = parameters,
                        Guid = Guid.NewGuid().ToString(),
                        DateTimeRecorded = DateTime.Now
                    };

                    await _apiServices_Logging.AddErrorLoggingAsync(log);
                    #endregion Add Audit Service Api Log Model
                }
                catch (Exception exc)
                {
                    string strErr = exc.Message;
                }
            }

            // Failure by default and after any exception. AccountIsLocked only when the server
            // says so and sent no token. Otherwise, the server's own result.
            return LogInResult;
        }
        /// <summary>
        /// Contact Async
        /// </summary>
        public async Task<bool> ContactAsync(PageContactModel Contact)
        {
            // Assigned on every path before the return, as the compiler requires.
            bool result;

            try
            {
                // FeatureNotSupportedException from Xamarin.Essentials marks a device with no
                // email support. That case and any other error here both return false without
                // logging.
                try
                {
                    List<string> recipients = new List<string>();
                    // The only recipient is the EmailTo address from the contact page. The page's
                    // Email and Name fields are not put into the message.
                    recipients.Add(Contact.EmailTo);
                    // ComposeAsync opens the device's mail app with the message filled in. True
                    // means the composer opened, not that an email was sent.
                    await Email.ComposeAsync(new EmailMessage
                    {
                        Subject = Contact.Subject,
                        Body = Contact.Message,
                        To = recipients
                    });
                    result = true;
                }
                catch (FeatureNotSupportedException fbsEx)
                {
                    string strMsg = "Email is not supported on this device: " + fbsEx.Message;
                    result = false;
                }
                catch (Exception ex)
                {
                    string strMsg = "Exception Error: " + ex.Message;
                    result = false;
                }
            }
            catch (Exception ex)
            {

                // set result
                result = false;

                try
                {
                    #region Add Audit Service Api Log Model
                    string parameters = "";
                    if (Contact != null)
                    {
                        // Logs the addresses, name, subject and full message text together.
                        parameters = "Email To: " + Contact.EmailTo +
                                        " | Email: " + Contact.Email +
                                        " | Name: " + Contact.Name +
                                        " | Subject: " + Contact.Subject +
                                        " | Message: " + Contact.Message;
                    }

                    AuditServiceApiLogModel log = new AuditServiceApiLogModel
                    {
                        Name = "ContactAsync Error",
                        UserId = App.LoggedInUser.UserID,
                        UserCode = App.LoggedInUser.UserCode,
                        Description = string.Concat("Exception Error: ", ex.Message, " ", ex.StackTrace),
                        Parameters = parameters,
                        Guid = Guid.NewGuid().ToString(),
                        DateTimeRecorded = DateTime.Now
                    };

                    await _apiServices_Logging.AddErrorLoggingAsync(log);
                    #endregion Add Audit Service Api Log Model
                }
                catch (Exception exc)
                {
                    string strErr = exc.Message;
                }
            }

            return result;
        }

        /// <summary>
        /// Forgotten Password Async
        /// </summary>
        public async Task<ResultModel> ForgottenPasswordAsync(int establishmentId, string email, string contactEmail, string contactName)
        {
            // set default api return data
            ResultModel ApiReturnData = new ResultModel()
            {
                Result = false,
                Message = ""
            };

            // The default failure result with an empty message stays the answer if the body parses
            // to null.
            try
            {
                #region Forgotten Password
                // get http request
                HttpRequestMessage httpRequestMessage = null;

                // post http request
                httpRequestMessage = new HttpRequestMessage(HttpMethod.Post, App.ConfigData.School.SchoolRelayUrl + "ForgottenPassword");

                // set device info
                string deviceInfo = string.Format("Model: {0} | Manufacturer: {1} | Phone Name: {2} | OS Version: {3} | Platform: {4} | Idiom: {5} | DeviceType: {6}",
                                                   DeviceInfo.Model, DeviceInfo.Manufacturer,
                                                   DeviceInfo.Name, DeviceInfo.VersionString,
                                                   DeviceInfo.Platform, DeviceInfo.Idiom, DeviceInfo.DeviceType);

                // set data
                ForgottenPasswordData forgottenPasswordData = new ForgottenPasswordData
                {
                    EstablishmentId = establishmentId,
                    Email = email,
                    ContactEmail = contactEmail,
                    ContactName = contactName,
                    DeviceInfo = deviceInfo
                };

                // Besides the user's email, the body carries the establishment ID, a contact email
                // and name, and the same device description that sign-in sends.
                string data = JsonConvert.SerializeObject(forgottenPasswordData);

                httpRequestMessage.Content = new StringContent(data,
                                                                Encoding.UTF8,
                                                                "application/json");

                HttpClientHandler httpClientHandler = new HttpClientHandler();

                HttpClient httpClient = new HttpClient(httpClientHandler);

                // The HTTP status is not checked. The body is parsed whatever the status, and a
                // body that is not ResultModel JSON throws into the catch.
                HttpResponseMessage httpResponseMessage = await httpClient.SendAsync(httpRequestMessage);

                string strResult = await httpResponseMessage.Content.ReadAsStringAsync();

                // set api return data; an empty body keeps the default failure
                ApiReturnData = JsonConvert.DeserializeObject<ResultModel>(strResult) ?? ApiReturnData;
                #endregion Forgotten Password
            }
            catch (Exception ex)
            {
                // set api return data
                ApiReturnData = new ResultModel()
                {
                    Result = false,
                    Message = "Exception error"
                };

                try
                {
                    #region Add Audit Service Api Log Model
                    // Records the establishment ID and email, but not the contact fields.
                    AuditServiceApiLogModel log = new AuditServiceApiLogModel
                    {
                        Name = "ForgottenPasswordAsync Error",
                        UserId = App.LoggedInUser.UserID,
                        UserCode = App.LoggedInUser.UserCode,
                        Description = string.Concat("Exception Error: ", ex.Message, " ", ex.StackTrace),
                        Parameters = string.Format("establishmentId: {0}, email: {1}", establishmentId, email),
                        Guid = Guid.NewGuid().ToString(),
                        DateTimeRecorded = DateTime.Now
                    };

                    await _apiServices_Logging.AddErrorLoggingAsync(log);
                    #endregion Add Audit Service Api Log Model
                }
                catch (Exception exc)
                {
                    string strErr = exc.Message;
                }
            }

            // The message "Exception error" marks a failure on the device side. A refusal from the
            // server carries the server's own message.
            return ApiReturnData;
        }
    }
}
