/*
 * Fetches the signed-in user's pre-order menus from the school relay server and hands any failure
 * to the logging service. The request carries the user's access token and identifying query
 * values. A success status yields the deserialized list with every menu unselected, while any
 * other status gives an empty list. An exception is logged, and the list is returned as it stood
 * at that point.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using MealPreOrder.Models;
using MealPreOrder.Shared.Models;
using Newtonsoft.Json;
using Xamarin.Essentials;

namespace MealPreOrder.Services
{
    class ApiServices_Menus : IApiServices_Menus
    {
        #region Private Members
        /// <summary>
        /// Logging service used only for exception reports; it stores a report locally when it
        /// cannot send it.
        /// </summary>
        private readonly IApiServices_Logging _apiServices_Logging;
        #endregion
        #region Constructor
        public ApiServices_Menus(IApiServices_Logging apiServices_Logging)
        {
            _apiServices_Logging = apiServices_Logging;
        }
        #endregion

        #region CallingExternalWebServices
        public async Task<List<PreOrderMenuData>> GetMenusAsync()
        {
            List<PreOrderMenuData> Menus = new List<PreOrderMenuData>();

            try
            {
                var clientHandler = new HttpClientHandler();

                var apiClient = new HttpClient(clientHandler);

                var response = new HttpResponseMessage();

                apiClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", App.LoggedInUser.AccessToken);
                // The email is escaped so characters such as + or & cannot break the query string;
                // a null email is sent as an empty value.
                response = await apiClient.GetAsync(App.ConfigData.School.SchoolRelayUrl + "GetMenus?establishmentId=" + App.LoggedInUser.EstablishmentID + "&userId=" + App.LoggedInUser.UserID + "&email=" + Uri.EscapeDataString(App.LoggedInUser.Email ?? ""));

                if(response.IsSuccessStatusCode)
                { 
                    var content = response.Content.ReadAsStringAsync();
                    // The body is read by blocking on the task rather than awaiting it.
                    content.Wait();

                    // A body of "null" yields a null list, which is returned as an empty one.
                    Menus = JsonConvert.DeserializeObject<List<PreOrderMenuData>>(content.Result) ?? new List<PreOrderMenuData>();
                }

                // Sorting here only sets the order in which IsSelected is cleared; the returned
                // list keeps the order the server sent.
                foreach(PreOrderMenuData _Menu in Menus.OrderByDescending(x => x.Name))
                {
                    _Menu.IsSelected = false;
                }
                
                return Menus;
            }
            catch (Exception ex)
            {
                // Building or sending the report can itself fail, for example when
                // App.LoggedInUser is null; that failure is swallowed so the method still returns
                // the list.
                try
                {
                    AuditServiceApiLogModel _ErrorLog = new AuditServiceApiLogModel
                    {
                        Name = "GetPageAsync Error",
                        UserId = App.LoggedInUser.UserID,
                        UserCode = App.LoggedInUser.UserCode,
                        Description = "Exception Error: " + ex.Message + " " + ex.StackTrace,
                        Parameters = "establishmentID: " + App.LoggedInUser.EstablishmentID + ", userId: " + App.LoggedInUser.UserID + "",
                        Guid = Guid.NewGuid().ToString(),
                        DateTimeRecorded = DateTime.Now
                    };
                    await _apiServices_Logging.AddErrorLoggingAsync(_ErrorLog);
                }
                catch (Exception e)
                {
                    var m = e.Message;
                }
            }

            return Menus;
        }
        #endregion
    }
}
