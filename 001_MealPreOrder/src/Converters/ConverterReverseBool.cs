/*
 * Inverts a bound bool for XAML bindings. Null gives false, not true. Binding is one way only.
 */
using MealPreOrder.Shared.Models;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace MealPreOrder.Converters
{
    //Called from XAML
    public class ConverterReverseBool : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                // The as-cast gives null for a value that is not a bool. Null is not equal to
                // true, so such a value, for example a string, gives true.
                if ((value as bool?) == true)
                    return false;
                else
                    return true;
            }
            else
                return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("Only one way bindings are supported with this converter");
        }
    }
}
