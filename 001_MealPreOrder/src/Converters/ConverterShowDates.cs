/*
 * Holds two converters over one PreOrderMealData: one decides whether the dates are shown, the
 * other builds their text. The flag is true when any of the cancelled, collected or paid dates is
 * set, and the text lists each set date, so whenever the flag is true the text is non-empty.
 */
using Xamarin.Forms;
using System;
using System.Globalization;
using MealPreOrder.Shared.Models;

namespace MealPreOrder.Converters
{
    public class ConverterMealShowDateOptions : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {

            bool showHideIndicator = false;

            try
            {
                if (value != null)
                {
                    // A value of another type fails the cast and the catch returns false.
                    PreOrderMealData data = (PreOrderMealData)value;
                    if (data.PreOrderCancelledDate.HasValue || data.PreOrderCollectedDate.HasValue || data.PreOrderPaidDate.HasValue)
                    {
                        showHideIndicator = true;
                    }
                }
            }
            catch
            {
                showHideIndicator = false;
            }
            return showHideIndicator;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("Only one way bindings are supported with this converter");
        }
    }

    public class ConverterMealShowDates : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string returnString = "";
            try
            {
                if (value != null)
                {
                    PreOrderMealData data = (PreOrderMealData)value;
                    // Dates are appended in the order paid, collected, cancelled as dd/MM/yyyy
                    // HH:mm. Paid and Collected entries carry a trailing space and Cancelled does
                    // not, so text without a cancelled date ends in a space.
                    if (data.PreOrderPaidDate.HasValue)
                    {
                        returnString += $"Paid: {data.PreOrderPaidDate:dd/MM/yyyy HH:mm} ";
                    }
                    if (data.PreOrderCollectedDate.HasValue)
                    {
                        returnString += $"Collected: {data.PreOrderCollectedDate:dd/MM/yyyy HH:mm} ";
                    }
                    if (data.PreOrderCancelledDate.HasValue)
                    {
                        returnString += $"Cancelled: {data.PreOrderCancelledDate:dd/MM/yyyy HH:mm}";
                    }
                }
            }
            catch
            {
                returnString = "";
            }
            return returnString;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("Only one way bindings are supported with this converter");
        }
    }
}
