/*
 * Counts the items in any bound IEnumerable for display. Null or a value that is not enumerable
 * gives 0.
 */
using MealPreOrder.Shared.Models;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Xamarin.Forms;

namespace MealPreOrder.Converters
{
    //Called from XAML
    public class ConverterListCollectionCount : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                var count = 0;
                // Counting walks the whole sequence. A string counts its characters, so "abc"
                // gives 3, and a lazy sequence is enumerated again on every conversion.
                if (value is IEnumerable enumerable)
                    foreach (var _ in enumerable)
                        count++;
                return count;
            }
            else
                return 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Converting back returns the value's text, and null becomes an empty string.
            if (value != null)
                return value.ToString();
            else
                return "";
        }
    }
}
