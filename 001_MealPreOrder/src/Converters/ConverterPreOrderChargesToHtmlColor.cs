/*
 * Picks the colour for the unsaved-changes notice: red when a BalanceModel with ShowCharges set is
 * bound, green for anything else, including null or another type. It keys on the same ShowCharges
 * flag that the charges-text converter checks.
 */
using System;
using System.Globalization;
using MealPreOrder.Shared.Models;
using MealPreOrder.ViewModels;
using Xamarin.Forms;

namespace MealPreOrder.Converters
{
    public class ConverterPreOrderChargesToHtmlColor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Xamarin.Forms.Color returnColor = Xamarin.Forms.Color.Green;
            if (value != null)
            {
                if (value is BalanceModel balanceModel)
                {
                    if (balanceModel.ShowCharges)
                    {
                        returnColor = Xamarin.Forms.Color.Red;
                    }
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
