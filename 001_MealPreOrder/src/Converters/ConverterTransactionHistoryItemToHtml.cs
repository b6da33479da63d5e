/*
 * Renders a transaction's product lines as nested div markup, one div per product showing absolute
 * quantity, unit price and line total with the transaction's currency symbol. Null gives a
 * no-product div, and any exception, such as a null product list or name, gives an error div.
 */
using Xamarin.Forms;
using System;
using System.Globalization;
using MealPreOrder.Shared.Models;

namespace MealPreOrder.Converters
{
    public class ConverterTransactionHistoryItemToHtml : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string returnString = "";
            try
            {
                if (value != null)
                {
                    TransactionHistoryData transaction = (TransactionHistoryData)value;
                    if (transaction != null)
                    {
                        returnString = "<div>";
                        // An empty product list still yields an outer div with nothing inside, not
                        // the no-product message.
                        foreach (TransactionHistoryProductData item in transaction.TransactionProductList)
                        {
                            returnString += $"<div>{(Math.Abs(item.Quantity))} x {(transaction.TransactionCurrencySymbol)}{(Math.Abs(item.Price)):0.00} {item.Name.Trim()} ({transaction.TransactionCurrencySymbol}{(Math.Abs(item.Total)):0.00})</div>";
                        }
                        returnString += "</div>";
                        return returnString;
                    }
                    else
                    {
                        return "<div>No product found</div>";
                    }
                }
                else
                {
                    return "<div>No product found</div>";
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
