/*
 * Turns a meal's product collection into rows for a bullet list: each product becomes a BulletList
 * row with quantity, name and total columns plus a combined Line, red when the product is dirty
 * and black otherwise. A null, wrong-typed or empty value gives a single grey prompt row, and any
 * exception adds a red error row, so the bound list always gets at least one row.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using MealPreOrder.Models;
using MealPreOrder.Shared.Models;
using MealPreOrder.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;

namespace MealPreOrder.Converters
{
    public class ConverterMealItemsToLabelList : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            List<BulletList> returnData = new List<BulletList>();
            try
            {
                if (value != null)
                {
                    if (value is ObservableCollection<PreOrderMealProductData> mealData)
                    {
                        if (mealData.Count > 0)
                        {
                            // The binding's ConverterParameter, if given, is the currency symbol
                            // placed before each total.
                            string currencySymbol = "";
                            if (parameter != null)
                            {
                                currencySymbol = parameter.ToString();
                            }

                            foreach (PreOrderMealProductData item in mealData)
                            {
                                if (item.IsDirtyFlag)
                                {
                                    // Example: Quantity 2, Name " Soup ", Total 3.5 and parameter
                                    // "$" give Column1 "2", Column2 "x Soup", Column3 "$3.50" and
                                    // Line "2 x Soup ($3.50)".
                                    returnData.Add(new BulletList() { Column1 = $"{item.Quantity}", Column2 = $"x {item.Name.Trim()}", Column3 = $"{currencySymbol}{item.Total:0.00}", Line = $"{item.Quantity} x {item.Name.Trim()} ({currencySymbol}{item.Total:0.00})", TextColor = Xamarin.Forms.Color.Red });
                                }
                                else
                                {
                                    returnData.Add(new BulletList() { Column1 = $"{item.Quantity}", Column2 = $"x {item.Name.Trim()}", Column3 = $"{currencySymbol}{item.Total:0.00}", Line = $"{item.Quantity} x {item.Name.Trim()} ({currencySymbol}{item.Total:0.00})", TextColor = Xamarin.Forms.Color.Black });
                                }
                            }
                        }
                    }
                }

                // Reached with no rows for a null value, a value of another type or an empty
                // collection; the prompt row keeps the list from rendering empty.
                if (returnData.Count == 0)
                {
                    returnData.Add(new BulletList() { Column1 = "", Column2 = "Pre-order your meal now", Column3 = "", Line = "Pre-order your meal now", TextColor = Xamarin.Forms.Color.Gray });
                }
            }
            catch (Exception ex)
            {
                string message = ex.Message;
                // Rows built before the exception stay, so the error row is appended after them; a
                // null Name, for example, throws at Trim.
                returnData.Add(new BulletList() { Column1 = "", Column2 = "Pre-order error", Column3 = "", Line = "Pre-order error", TextColor = Xamarin.Forms.Color.Red });
            }

            return returnData;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException("Only one way bindings are supported with this converter");
        }
    }
}
