/*
 * Gives a selected item its border colour from the ConverterParameter while the bound flag is
 * true; unselected, null or parameterless cases get #A0A0A0.
 */
using Xamarin.Forms;
using System;
using System.Globalization;

namespace MealPreOrder.Converters
{
    public class ConverterShowSelectedBorderColor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Color returnColor = Color.FromHex("#A0A0A0");

            if (value != null)
            {
                bool selected = (bool)value;
                if (selected)
                {
                    if(parameter != null) 
                    {
                        // There is no catch, so a parameter that is not already a Color, or a
                        // value that is not a bool, throws InvalidCastException.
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
