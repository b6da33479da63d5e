/*
 * Enables a plus control from three bound values: a quantity, an in-hand amount and a flag that
 * switches the in-hand limit on. Only a set flag with the quantity above the in-hand amount
 * disables it; every missing, null or unreadable input leaves the control enabled.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace MealPreOrder.Converters
{
    public class ConverterProductEnablePlus : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values != null)
            {
                if (values.Length > 0)
                {
                    try
                    {
                        // The values are read by position: 0 is the quantity, 1 the in-hand amount
                        // and 2 the flag, so the MultiBinding must list them in that order.
                        if (values[0] != null && values[1] != null && values[2] != null)
                        {
                            bool limitToInHand = (bool)values[2];

                            // With the flag on, plus stays enabled while quantity is within
                            // the in-hand value, as the view models allow. At 5 of 5 it is enabled.
                            if (limitToInHand)
                            {
                                // Both unboxes need exact decimal values; a boxed int or double
                                // throws and the catch returns true. Example: quantity 6 with
                                // in-hand 5 returns false.
                                decimal inHandValue = (decimal)values[1];
                                decimal quantity = (decimal)values[0];

                                if (quantity <= inHandValue)
                                {
                                    return true;
                                }
                                else
                                {
                                    return false;
                                }

                            }
                            else
                            {
                                return true;
                            }
                        }
                        else
                        {
                            return true;
                        }
                    }
                    catch
                    {
                        return true;
                    }
                }
                else
                {
                    return true;
                }
            }
            else
            {
                return true;
            }
        }
        public object[] ConvertBack(object value, Type[] targetTypes,  object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("Only one way bindings are supported with this converter");
        }
    }
}
