/*
 * Supplies the display text for a menu in a picker: the PreOrderMenuData's Name, an empty string
 * when Name is null, or "error" when nothing is bound.
 */
using Xamarin.Forms;
using System;
using System.Globalization;
using MealPreOrder.Shared.Models;

namespace MealPreOrder.Converters
{
    public class ConverterMenuPickerMenuText : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string returnValue = "error";

            if (value != null)
            {
                // A direct cast, so a non-null value of another type throws InvalidCastException
                // to the binding rather than returning "error".
                PreOrderMenuData data = (PreOrderMenuData)value;
                if(data != null)
                {
                    returnValue = data.Name ?? "";
                }
            }

            return returnValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("Only one way bindings are supported with this converter");
        }
    }
}
