/*
 * Contract for fetching the list of pre-order menus asynchronously, with no arguments.
 */
using MealPreOrder.Shared.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MealPreOrder.Services
{
    public interface IApiServices_Menus
    {
        Task<List<PreOrderMenuData>> GetMenusAsync();
    }
}
