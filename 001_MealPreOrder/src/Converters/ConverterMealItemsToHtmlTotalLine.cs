/*
 * Builds an HTML total line for a bound list of meal products. It sums each item's Total and puts
 * the converter parameter in front as the currency symbol. Binding is one way only.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;
using MealPreOrder.Shared.Models;

namespace MealPreOrder.Converters
{
    public class ConverterMealItemsToHtmlTotalLine : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string returnData = "<font color='black'><strong>Total: ?.??</strong></font>";
            try
            {
                string currencySymbol = "";
                if (parameter != null)
                {
                    currencySymbol = parameter.ToString();
                };
                // This placeholder is kept when the value is null, empty, or not an
                // ObservableCollection<PreOrderMealProductData>. With parameter "£" it reads
                // "Total: £?.??".
                returnData = $"<font color='black'><strong>Total: {currencySymbol}?.??</strong></font>";
                if (value != null)
                {
                    if (value is ObservableCollection<PreOrderMealProductData> data && data.Count > 0)
                    {
                        // For two items with Total 2.50 and 1.75 and parameter "£", this gives
                        // "Total: £4.25" inside the black bold tags.
                        returnData = $"<font color='black'><strong>Total: {currencySymbol}{data.Sum(x => x.Total):0.00}</strong></font>";
                    }
                }

            }
            catch
            {
                // Any exception falls back to the line without the currency symbol.
                returnData = "<font color='black'><strong>Total: ?.??</strong></font>";
            }
            return returnData;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("Only one way bindings are supported with this converter");
        }
    }
}
