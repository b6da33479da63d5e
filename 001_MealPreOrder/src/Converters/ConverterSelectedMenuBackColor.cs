/*
 * Chooses a menu item's background: the #F59F3D colour when the bound flag is true, otherwise the
 * #E5E8E8 colour, which also covers null.
 */
using Xamarin.Forms;
using System;
using System.Globalization;

namespace MealPreOrder.Converters
{
    public class ConverterSelectedMenuBackColor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Color returnColor = Color.FromHex("#E5E8E8");

            if (value != null)
            {
                // A non-null value that is not a bool throws InvalidCastException, since there is
                // no catch here.
                bool selected = (bool)value;
                if (selected)
                {
                    return Color.FromHex("#F59F3D");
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
