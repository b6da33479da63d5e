/*
 * Declares asynchronous account operations: fetching the school Urn URL and config data, logging
 * in, sending a contact message and requesting a forgotten password.
 */
using MealPreOrder.Shared.Models;
using System.Net.Http;
using System.Threading.Tasks;

namespace MealPreOrder.Services
{
    public interface IApiServices_Accounts
    {
        Task<string> GetSchoolUrnUrlAsync();

        Task<ConfigDataModel> GetConfigDataAsync(string schoolUrn);

        Task<EnumLogInResult> LoginAsync(PageLogInModel LogIn);

        Task<bool> ContactAsync(PageContactModel Contact);

        Task<ResultModel> ForgottenPasswordAsync(int establishmentId, string email, string contactEmail, string contactName);
    }
}
