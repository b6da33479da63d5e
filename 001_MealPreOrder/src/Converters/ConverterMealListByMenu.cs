/*
 * Filters a meal's product collection down to the products whose MenuID equals the fixed value
 * 2342, returned as a new List; a null, wrong-typed or empty value yields null.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Globalization;
using Xamarin.Forms;
using MealPreOrder.Shared.Models;
using MealPreOrder.Models;

namespace MealPreOrder.Converters
{
    public class ConverterMealListByMenu : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                if (value is ObservableCollection<PreOrderMealProductData> mealProducts)
                {
                    if (mealProducts.Count > 0)
                    {
                        return mealProducts.Where(x => x.MenuID == 2342).ToList();
                    }
                }
            }

            return null;
        }
        /// <summary>
        /// The reverse direction does not rebuild a collection: it returns the value's ToString
        /// text, or an empty string for null.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                return value.ToString();
            }
            return "";
        }
    }
}
