/*
 * Maps a bound bool to an opacity. True or null gives full opacity 1, and false dims to 0.4.
 * Binding is one way only, so ConvertBack throws NotSupportedException.
 */
using MealPreOrder.Shared.Models;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace MealPreOrder.Converters
{
    public class ConverterCheckBoxOpacity : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                // The value is unboxed with a direct cast, so a non-null value that is not a bool
                // throws InvalidCastException.
                if ((bool)value)
                {
                    return 1;
                }
                else
                {
                    return 0.4;
                }
            }

            return 1;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("Only one way bindings are supported with this converter");
        }
    }
}
