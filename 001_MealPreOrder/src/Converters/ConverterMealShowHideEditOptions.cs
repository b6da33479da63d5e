/*
 * Decides whether one of the pre-order add, edit or delete buttons is visible for a meal. The
 * bound value must be a PreOrderMealData and the ConverterParameter names the button; any failed
 * check along the nested chain, or any exception, leaves the result false. Only a meal that is
 * enabled, has a product list, and has no cancelled, collected or paid date reaches the per-button
 * choice.
 */
using Xamarin.Forms;
using System;
using System.Globalization;
using System.Linq;
using MealPreOrder.Shared.Models;

namespace MealPreOrder.Converters
{
    public class ConverterMealShowHideEditOptions : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool showHideIndicator = false;
            try
            {
                // Both the meal and the button name are needed; a binding without a
                // ConverterParameter always hides the button.
                if (value != null && parameter != null)
                {
                    if (value is PreOrderMealData data)
                    {
                        // A null product list is treated like a disabled meal, so the Count and
                        // Any calls below never see null.
                        if (!data.IsDisabled && data.MealProductList != null)
                        {
                            // Once a pre-order has been cancelled, collected or paid, all three
                            // buttons are hidden, checked in that order.
                            if (!data.PreOrderCancelledDate.HasValue)
                            {
                                if (!data.PreOrderCollectedDate.HasValue)
                                {
                                    if (!data.PreOrderPaidDate.HasValue)
                                    {
                                        // The parameter's text is matched case-sensitively against
                                        // the three button names; any other text falls to default
                                        // and hides the button.
                                        switch (parameter.ToString())
                                        {
                                            case "PreOrderAddButton":

                                                // Add shows only while the meal has no products, so
                                                // it and Edit are never visible together.
                                                if (data.MealProductList.Count == 0)
                                                {
                                                    showHideIndicator = true;
                                                }
                                                break;

                                            case "PreOrderEditButton":

                                                if (data.MealProductList.Count > 0)
                                                {
                                                    showHideIndicator = true;
                                                }
                                                break;

                                            case "PreOrderDeleteButton":
                                                // Delete needs at least one line with a positive
                                                // quantity. Example: a single product with Quantity
                                                // 0 shows Edit but hides Add and Delete.
                                                if (data.MealProductList.Count > 0)
                                                {
                                                    if (data.MealProductList.Any(x => x.Quantity > 0))
                                                    {
                                                        showHideIndicator = true;
                                                    }
                                                    else
                                                    {
                                                        showHideIndicator = false;
                                                    }
                                                }
                                                break;

                                            default:
                                                showHideIndicator = false;
                                                break;

                                        }
                                    }
                                    else
                                    {
                                        showHideIndicator = false;
                                    }
                                }
                                else
                                {
                                    showHideIndicator = false;
                                }
                            }
                            else
                            {
                                showHideIndicator = false;
                            }
                        }
                        else
                        {
                            showHideIndicator = false;
                        }
                    }
                    else
                    {
                        showHideIndicator = false;
                    }
                }
                else
                {
                    showHideIndicator = false;
                }
            }
            catch (Exception ex)
            {
                string message = ex.Message;
                showHideIndicator = false;
            }
            return showHideIndicator;
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("Only one way bindings are supported with this converter");
        }
    }
}
