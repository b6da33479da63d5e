/*
 * Contract for user-account calls, each taking access token, establishment id and user id:
 * checking for config changes since a time, reading details, and changing the password.
 */
using MealPreOrder.Shared.Models;
using System;
using System.Threading.Tasks;

namespace MealPreOrder.Services
{
    public interface IApiServices_User
    {
        Task<ResultModel> GetUserConfigChangedAsync(string accessToken, int establishmentId, string userId, string email, DateTime updatedDateTime);
        Task<PageUserDetailsModel> GetUserDetailsAsync(string accessToken, int establishmentId, string userId, string email);
        Task<ResultModel> ChangePasswordAsync(string accessToken, int establishmentId, string userId, PageChangePasswordModel ChangePassword);
    }
}
