/*
 * Maps a flag to a source label: true shows "Server", false shows "Local" and null shows nothing.
 */
using Xamarin.Forms;
using System;
using System.Globalization;

namespace MealPreOrder.Converters
{
    public class ConverterReloadFromServerStatusText : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string returnValue = "";

            if (value != null)
            {
                // The value is unboxed straight to bool, so a non-null value of any other type
                // throws InvalidCastException to the binding.
                if ((bool)value == true)
                {
                    returnValue = "Server";
                }
                else
                {
                    returnValue = "Local";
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
