/*
 * Renders a past meal as nested div markup: one div per product line, then the cancelled,
 * collected and paid dates, each as dd/MM/yyyy HH:mm or NA. A null value gives a no-meal div, and
 * any exception, such as a wrong type or a null product list, gives an error div.
 */
using Xamarin.Forms;
using System;
using System.Globalization;
using MealPreOrder.Shared.Models;

namespace MealPreOrder.Converters
{
    public class ConverterPreOrderHistoryItemToHtml : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string returnString = "";
            try
            {
                if (value != null)
                {
                    MealData data = (MealData)value;
                    if (data != null)
                    {

                        returnString = "<div>";
                        foreach (MealProductData item in data.MealProductList)
                        {
                            // Quantity, price and total go through Math.Abs so negative lines read
                            // as positive. Example: Quantity -2, Price 1.5, Total -3, Name "Soup"
                            // and symbol "$" give "2 x $1.50 Soup ($3.00)".
                            returnString += $"<div>{(Math.Abs(item.Quantity))} x {(data.CurrencySymbol)}{(Math.Abs(item.Price)):0.00} {item.Name.Trim()} ({data.CurrencySymbol}{(Math.Abs(item.Total)):0.00})</div>";
                        }
                        returnString = returnString + $"<div>Date Cancelled: {(data.PreOrderCancelledDate.HasValue ? data.PreOrderCancelledDate.Value.ToString("dd/MM/yyyy HH:mm") : "NA")}</div>";
                        returnString = returnString + $"<div>Date Collected: {(data.PreOrderCollectedDate.HasValue ? data.PreOrderCollectedDate.Value.ToString("dd/MM/yyyy HH:mm") : "NA")}</div>";
                        returnString = returnString + $"<div>Date Paid: {(data.PreOrderPaidDate.HasValue ? data.PreOrderPaidDate.Value.ToString("dd/MM/yyyy HH:mm") : "NA")}</div>";
                        returnString = returnString + $"</div>";
                        return returnString;
                    }
                    else
                    {
                        return "<div>No meal found</div>";
                    }
                }
                else
                {
                    return "<div>No meal found</div>";
                }
            }
            catch
            {
                return "<div>There was an error</div>";
            }
        }


        /// <summary>
        /// Converting back ignores the input and returns an empty string.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return "";
        }
    }
}
