/*
 * A row of two column texts, with a flag that marks it as a header.
 */
namespace MealPreOrder.Models
{
    public class QuickViewProducts
    {
        public bool IsHeader { get; set; }
        public string Column1 { get; set; }
        public string Column2 { get; set; }

    }
}
