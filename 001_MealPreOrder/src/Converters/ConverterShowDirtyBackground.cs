/*
 * Gives an item a highlight background while its dirty flag is true, taking that colour from the
 * ConverterParameter; a false or null flag, or a missing parameter, gives the #E5E8E8 default.
 */
using Xamarin.Forms;
using System;
using System.Globalization;

namespace MealPreOrder.Converters
{
    public class ConverterShowDirtyBackground : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Color returnColor = Color.FromHex("#E5E8E8");

            if (value != null)
            {
                bool dirtyFlag = (bool)value;
                if (dirtyFlag)
                {
                    if(parameter != null)
                    {
                        // The parameter must already be a Color; a string such as a hex code
                        // throws InvalidCastException here.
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
