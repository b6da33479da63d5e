/*
 * Pairs a pre-order meal date with a DataTable of items that starts empty, with no columns.
 */
using System;
using System.Data;

namespace MealPreOrder.Shared.Models
{
    public class TransactionSqlItem
    {
        public DateTime PreOrderMealDate { get; set; }
        public DataTable TxnItems { get; set; } = new DataTable();
    }
}
