/*
 * Pairs a meal or menu product with a sign string for a quantity change.
 */
using MealPreOrder.Shared.Models;

namespace MealPreOrder.Models
{
    public class IncrementQuantity
    {
        public PreOrderMealProductData MealProduct { get; set; }
        public PreOrderMenuProductData MenuProduct { get; set; }
        public string Sign { get; set; }
    }
}
