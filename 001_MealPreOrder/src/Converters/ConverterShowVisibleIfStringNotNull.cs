/*
 * Returns true only for a string with at least one character that is not whitespace. Null, empty
 * or blank strings give false. Binding is one way only.
 */
using MealPreOrder.Shared.Models;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace MealPreOrder.Converters
{
    public class ConverterShowVisibleIfStringNotNull : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string text = value as string;
            bool isVisible = false;
            if (value != null)
            {
                isVisible = true;
                // The text is trimmed first, so "  " becomes "" and gives false, while " a " gives
                // true.
                if (string.IsNullOrEmpty(text.Trim()))
                {
                    isVisible = false;
                }
                if (string.IsNullOrWhiteSpace(text.Trim()))
                {
                    isVisible = false;
                }
            }
            return isVisible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("Only one way bindings are supported with this converter");
        }
    }
}
