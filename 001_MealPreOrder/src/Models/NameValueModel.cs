/*
 * A serializable pair of an integer value and its display name.
 */
using System;

namespace MealPreOrder.Models
{
    [Serializable]
    public class NameValueModel
    {
        public int Value { get; set; }
        public string Name { get; set; }
    }
}
