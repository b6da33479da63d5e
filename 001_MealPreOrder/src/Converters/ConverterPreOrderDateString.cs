/*
 * Formats a date value as a long readable string: weekday name, day number with an English ordinal
 * suffix, month name and four-digit year. Anything null or unparsable gives "Date Error".
 */
using Xamarin.Forms;
using System;
using System.Globalization;

namespace MealPreOrder.Converters
{
    public class ConverterPreOrderDateString : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string returnValue = "Date Error";

            if (value != null)
            {
                DateTime dt = new DateTime();
                // The value is turned to text and parsed again, so both parsing and the names
                // below follow the current culture, not the converter's culture argument.
                if (DateTime.TryParse(value.ToString(), out dt))
                {
                    string orderWord = "th";

                    // Only days 1, 21, 31, 2, 22, 3 and 23 get special suffixes; 11, 12 and 13
                    // fall to the default and read 11th, 12th and 13th.
                    switch (dt.Day)
                    {
                        case 1:
                        case 21:
                        case 31:
                            orderWord = "st";
                            break;
                        case 2:
                        case 22:
                            orderWord = "nd";
                            break;
                        case 3:
                        case 23:
                            orderWord = "rd";
                            break;
                        default:
                            break;
                    }

                    return $"{dt:dddd} {dt.Day}{orderWord} {dt:MMMM} {dt:yyyy}";
                }
                else
                {
                    return returnValue;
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
