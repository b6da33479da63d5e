/*
 * Maps a spend limit type to a visibility flag: true for EnumSpendLimitType.None and false for
 * every other member, for null, or for a value that cannot be cast.
 */
using Xamarin.Forms;
using System;
using System.Globalization;
using MealPreOrder.Shared.Models;

namespace MealPreOrder.Converters
{
    /// <summary>
    /// True only for the None (unlimited) spend limit type.
    /// </summary>
    public class ConverterSpendLimitTypeVisibility : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool returnValue = false;

            if (value != null)
            {

                try
                {
                    // Unboxing throws for a value of an unrelated type; the catch turns that into
                    // false rather than passing the error to the binding.
                    EnumSpendLimitType spendType = (EnumSpendLimitType) value;
                    if(spendType == EnumSpendLimitType.None)
                    {
                        returnValue = true;
                    }

                }
                catch
                {
                    returnValue = false;
                }
            }
            return returnValue;
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("Only one way bindings are supported with this converter");
        }
    }
}
