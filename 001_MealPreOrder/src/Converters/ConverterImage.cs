/*
 * Turns bound image bytes into an ImageSource. Null gives null, and binding is one way only.
 */
using MealPreOrder.Shared.Models;
using System;
using System.Globalization;
using System.IO;
using Xamarin.Forms;

namespace MealPreOrder.Converters
{
    public class ConverterImage : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            ImageSource returnData;
            if (value != null)
            {
                try
                {
                    // FromStream takes a factory. This lambda builds a new MemoryStream over the
                    // same array each time it is called, so the image can be loaded more than
                    // once. The byte[] cast runs inside the lambda when a stream is requested, not
                    // at this line.
                    returnData = ImageSource.FromStream(() => new MemoryStream((byte[])value));
                }
                catch
                {
                    returnData = null;
                }
            }
            else
                return null;
            return returnData;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("Only one way bindings are supported with this converter");
        }
    }
}
