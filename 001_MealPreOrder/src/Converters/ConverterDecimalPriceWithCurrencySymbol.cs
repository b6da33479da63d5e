/*
 * Formats a bound decimal as a price and puts the converter parameter's text in front of it as the
 * currency symbol.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace MealPreOrder.Converters
{
    public class ConverterDecimalPriceWithCurrencySymbol : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string currencySymbol = "";
            try
            {
                if (parameter != null)
                    currencySymbol = parameter.ToString();
                if (value != null)
                {
                    // With parameter "£" and value 4.5M this gives "£4.50". A null value gives
                    // "£0.00".
                    return $"{currencySymbol}{(decimal)value:0.00}";
                }
                else
                    return currencySymbol + "0.00";
            }
            catch
            {
                // This is reached when the value is not a boxed decimal, so the unboxing cast
                // throws. The symbol is kept here, giving "£?.??".
                return currencySymbol + "?.??";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("Only one way bindings are supported with this converter");
        }
    }
}
