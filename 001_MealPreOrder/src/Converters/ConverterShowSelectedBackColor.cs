/*
 * Gives a selected item its background colour from the ConverterParameter while the bound flag is
 * true; unselected, null or parameterless cases get #F1F1F1.
 */
using Xamarin.Forms;
using System;
using System.Globalization;

namespace MealPreOrder.Converters
{
    public class ConverterShowSelectedBackColor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Color returnColor = Color.FromHex("#F1F1F1");

            if (value != null)
            {
                bool selected = (bool)value;
                if (selected)
                {
                    if(parameter != null)
                    {
                        // Both the flag and the parameter are cast directly, so a non-bool value
                        // or a non-Color parameter throws to the binding.
                        return (Color)parameter;
                    }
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
