/*
 * Turns a signed decimal balance into text that shows its absolute value to two places, tagged by
 * its sign. A null value gives "?.??". Binding is one way only.
 */
using MealPreOrder.Shared.Models;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace MealPreOrder.Converters
{
    public class ConverterDebitCreditCostText : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string ResultText = "?.??";
            if (value != null)
            {
                // Only zero keeps this plain amount. For example, -12.5M becomes "12.50 - DEBIT"
                // and 3M becomes "3.00 - CREDIT". string.Format here picks the decimal separator
                // from the current thread culture, not from the culture argument.
                ResultText = string.Format("{0:0.00}", Math.Abs((decimal)value));
                if ((decimal)value < 0.0M)
                {
                    ResultText = string.Format("{0:0.00} - DEBIT", Math.Abs((decimal)value));
                }
                if ((decimal)value > 0.0M)
                {
                    ResultText = string.Format("{0:0.00} - CREDIT", Math.Abs((decimal)value));
                }
                return ResultText;
            }
            return ResultText;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("Only one way bindings are supported with this converter");
        }
    }
}
