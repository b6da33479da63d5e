/*
 * Chooses a menu item's text colour: #FFFFFF when the bound flag is true, otherwise #000000, which
 * also covers a null value.
 */
using Xamarin.Forms;
using System;
using System.Globalization;

namespace MealPreOrder.Converters
{
    public class ConverterSelectedMenuForeColor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Color returnColor = Color.FromHex("#000000");

            if (value != null)
            {
                // The direct unbox means a non-null value that is not a bool throws
                // InvalidCastException to the binding.
                bool selected = (bool)value;
                if (selected)
                {
                    return Color.FromHex("#FFFFFF");
                }
            }

            return returnColor;
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("Only one way bindings are supported with this converter");
        }
    }
}
