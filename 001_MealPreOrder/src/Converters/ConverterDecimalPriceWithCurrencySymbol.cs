using System;
using System.Globalization;
using Xamarin.Forms;

namespace MealPreOrder.Converters
{
    public class ConverterDecimalPriceWithCurrencySymbol : IValueConverter
    {
        /// <summary>
        /// The parameter is a currency symbol placed before the amount. With "£", 2.5 gives
        /// "£2.50", null gives "£0.00", and a non-decimal value gives "£?.??".
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string returnData = "";
            try
            {
                if (parameter != null)
                    returnData = parameter.ToString();
                if (value != null)
                {
                    return $"{returnData}{(decimal)value:0.00}";
                }
                else
                    return returnData + "0.00";
            }
            catch
            {
                return returnData + "?.??";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("Only one way bindings are supported with this converter");
        }
    }
}
