/*
 * Picks a text colour from the sign of a bound decimal. Above zero gives green, below zero gives
 * red, and zero or null stays black. Only one-way binding is supported.
 */
using MealPreOrder.Shared.Models;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace MealPreOrder.Converters
{
    public class ConverterDebitCreditBackColor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Color ResultColor = Color.Black;
            if (value != null)
            {
                // Both checks unbox to decimal, so a boxed int or double throws
                // InvalidCastException instead of giving a colour. For example, -0.01M gives red
                // and 0M keeps black.
                if ((decimal)value > 0.0M)
                {
                    ResultColor = Color.Green;
                }
                if ((decimal)value < 0.0M)
                {
                    ResultColor = Color.Red;
                }
            }
            return ResultColor;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("Only one way bindings are supported with this converter");
        }
    }
}
