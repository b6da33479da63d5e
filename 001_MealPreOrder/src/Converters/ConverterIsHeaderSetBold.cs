/*
 * Maps a bound bool to a font weight. True gives Bold, and false or null gives None.
 */
using MealPreOrder.Shared.Models;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace MealPreOrder.Converters
{
    public class ConverterIsHeaderSetBold : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                // This unboxes directly, so a non-bool value throws InvalidCastException.
                if ((bool)value)
                {
                    return FontAttributes.Bold;
                }
                else
                {
                    return FontAttributes.None;
                }
            }

            return FontAttributes.None;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only exactly Bold converts back to true. A combined value such as Bold | Italic, or
            // any value that is not FontAttributes, gives false.
            return value is FontAttributes attributes && attributes == FontAttributes.Bold;
        }
    }
}
