using MealPreOrder.Shared.Models;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace MealPreOrder.Converters
{
    public class ConverterShowVisibleIfStringNotNull : IValueConverter
    {
        /// <summary>
        /// A string shows only if it has a non-space character. Null, empty and whitespace-only
        /// strings are hidden.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string returnData = value as string;
            bool returnDataBool = false;
            if (value != null)
            {
                returnDataBool = true;
                if (string.IsNullOrEmpty(returnData.Trim()))
                {
                    returnDataBool = false;
                }
                if (string.IsNullOrWhiteSpace(returnData.Trim()))
                {
                    returnDataBool = false;
                }
            }
            return returnDataBool;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("Only one way bindings are supported with this converter");
        }
    }
}
