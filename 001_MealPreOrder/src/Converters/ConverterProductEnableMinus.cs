/*
 * Enables a minus control only while the bound quantity is above zero; a zero or negative quantity
 * disables it.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace MealPreOrder.Converters
{
    public class ConverterProductEnableMinus : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                try
                {
                    // Unboxing needs an exact int, so any other type, even a boxed decimal, throws
                    // and the catch leaves the control enabled, as a null value does.
                    int quantity = (int)value;
                    if (quantity > 0)
                    {
                        return true;
                    };
                    return false;
                }
                catch
                {
                    return true;
                }
            }
            else
            {
                return true;
            }
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("Only one way bindings are supported with this converter");
        }
    }
}
