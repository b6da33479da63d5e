/*
 * Contract for a user's meal pre-orders: loading the pre-order page, updating or resetting one
 * meal, submitting or resetting all, and reading pre-order or transaction history over a date
 * range. Most calls identify the user by access token, establishment id, user id and email, while
 * single-meal calls take only the meal data.
 */
using MealPreOrder.Shared.Models;
using System;
using System.Threading.Tasks;

namespace MealPreOrder.Services
{
    public interface IApiServices_PreOrder
    {
        Task<PagePreOrderModel> GetPreOrderAsync(string accessToken, int establishmentId, string userId, string email, string hashCode);
        Task<bool> UpdatePreOrderMealAsync(PreOrderMealData preorderMeal);
        Task<bool> SubmitPreOrdersAsync(string accessToken, int establishmentId, string userId, string email);
        Task<bool> ResetPreOrderAsync(PreOrderMealData preorderMeal);
        Task<bool> ResetPreOrdersAsync(string accessToken, int establishmentId, string userId, string email, string hashcode);
        Task<PagePreOrdersHistoryModel> GetPreOrdersTransactionHistoryAsync(string accessToken, int establishmentId, string userId, string email, DateTime TxnDateFrom, DateTime TxnDateTo, string SortDirection);
        Task<PageTransactionsHistoryModel> GetTransactionHistoryAsync(string accessToken, int establishmentId, string userId, string email, DateTime TxnDateFrom, DateTime TxnDateTo, string SortDirection);
    }
}
