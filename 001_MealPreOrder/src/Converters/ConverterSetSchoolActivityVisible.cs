/*
 * Decides whether an element is visible from a whole PageSetSchoolModel bound as the value. The
 * result is true only when IsSchoolValid and IsBusy are both true at the same time. Null, any
 * other type, or any exception gives false.
 */
using MealPreOrder.Shared.Models;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace MealPreOrder.Converters
{
    //Called from XAML
    public class ConverterSetSchoolActivityVisible : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool returnData = false;
            try
            {
                if (value != null)
                {
                    // The direct cast throws InvalidCastException for any other type, and the
                    // catch below turns that into false.
                    PageSetSchoolModel ThisPageData = (PageSetSchoolModel)value;
                    if (ThisPageData != null)
                    {
                        //Show in FrontEnd
                        if (ThisPageData.IsSchoolValid == true && ThisPageData.IsBusy == true)
                            returnData = true;
                        else
                            returnData = false;
                    }
                    else
                        returnData = false;
                }
                else
                    returnData = false;
            }
            catch
            {
                returnData = false;
                //Anything goes wrong, hide this...
            }
            return returnData;
        }

        /// <summary>
        /// ConvertBack returns an empty string whatever it is given.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return "";
        }
    }
}
