/*
 * Builds the plain-text notice about unsaved pre-order changes from a BalanceModel. Only when
 * ShowCharges is set does it report whether the total will be charged or refunded and the
 * estimated session balance; every other case, including a failure, gives the no-changes message.
 */
using System;
using System.Globalization;
using MealPreOrder.Shared.Models;
using MealPreOrder.ViewModels;
using Xamarin.Forms;

namespace MealPreOrder.Converters
{
    public class ConverterPreOrderChargesToHtml : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string returnString = "You don't have any unsaved changes.";
            try
            {
                if (value != null)
                {
                    if (value is BalanceModel balanceModel)
                    {
                        if (balanceModel.ShowCharges)
                        {
                            string currencySymbol = balanceModel.CurrencySymbol;
                            // The difference is shown unsigned with two decimals; its sign only
                            // picks the wording below.
                            string sumDiffFormatted = $"{currencySymbol}{Math.Abs(balanceModel.SumDiff):0.00}";
                            string chargedRefundMessage = "(NO CHANGE)";

                            // Negative SumDiff reads as CHARGED and positive as REFUNDED, while
                            // zero keeps (NO CHANGE). Example: SumDiff -3.5 with symbol "$" gives
                            // "CHARGED $3.50".
                            if (balanceModel.SumDiff < 0)
                            {
                                chargedRefundMessage = "CHARGED";
                            }

                            if (balanceModel.SumDiff > 0)
                            {
                                chargedRefundMessage = "REFUNDED";
                            }


                            // The balance is inserted with its default formatting, not the
                            // two-decimal pattern used for the difference.
                            returnString = $"You have unsaved changes.\nPre-orders total will be {chargedRefundMessage} {sumDiffFormatted}\nNew ESTIMATED balance will be {currencySymbol}{balanceModel.SessionBalance}\nClick on submit to save your changes or remove to undo all your new changes.";
                        }
                    }
                }
            }
            catch
            {
                returnString = "You don't have any unsaved changes.";
            }

            return returnString;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("Only one way bindings are supported with this converter");
        }
    }
}
