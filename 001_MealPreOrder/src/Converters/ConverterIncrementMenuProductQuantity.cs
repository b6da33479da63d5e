/*
 * This multi-binding converter returns the values array it was given on every path, including a
 * null array, so the bound target sees the binding's own object[]. ConvertBack throws
 * NotImplementedException.
 */
using MealPreOrder.Models;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace MealPreOrder.Converters
{
    public class ConverterIncrementMenuProductQuantity : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            IncrementQuantity incrementQuantity = new IncrementQuantity();
            //First convet the object back to real type
            if (values != null && values.Length > 0)
            {
                try
                {
                    // The first value has to be a PreOrderMenuProductData. Anything else makes the
                    // as-cast null, and nothing further happens before the return.
                    var MenuProductData = values[0] as Shared.Models.PreOrderMenuProductData;
                    if (MenuProductData != null)
                    {
                        //Now grab the second value
                        var ValueAsString = values[1].ToString();
                        if (values[1] != null)
                        {
                            incrementQuantity.MenuProduct = MenuProductData;
                            incrementQuantity.Sign = ValueAsString;
                        }
                    }
                }
                catch
                {
                    // Reading values[1] throws when the array holds a single element or the second
                    // entry is null. That exception lands here and values is returned unchanged.
                    return values;
                }
            }
            return values;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
