/*
 * Sets the submit button's caption from the chosen menu product: "Add This Product" once a product
 * with a positive ProductID is bound, "select a product" for null or a ProductID of zero or below.
 */
using Xamarin.Forms;
using System;
using System.Globalization;
using MealPreOrder.Shared.Models;

namespace MealPreOrder.Converters
{
    public class ConverterSetSubmitTextFromMenuProduct : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string returnString = "select a product";

            if (value != null)
            {
                PreOrderMenuProductData menuProduct = (PreOrderMenuProductData) value;
                if(menuProduct!=null)
                {
                    if (menuProduct.ProductID > 0)
                    {
                        returnString = "Add This Product";
                    }
                }
            }
            return returnString;
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Converting back ignores the input and always returns true.
            return true;
        }
    }
}
