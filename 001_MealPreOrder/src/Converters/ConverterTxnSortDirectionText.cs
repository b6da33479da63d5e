/*
 * Labels the sort button with the opposite of the current direction: "DESC" shows "Sort ASC", any
 * other non-null value shows "Sort DESC", and null shows plain "Sort".
 */
using Xamarin.Forms;
using System;
using System.Globalization;

namespace MealPreOrder.Converters
{
    public class ConverterTxnSortDirectionText : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string returnValue = "Sort";


            if (value != null)
            {
                // The match is exact and case-sensitive, so "desc" also shows "Sort DESC".
                if(value.ToString()=="DESC")
                {
                    returnValue = "Sort ASC";
                }
                else
                {
                    returnValue = "Sort DESC";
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
