/*
 * Declares an empty Xamarin.Forms IVisual implementation with only a parameterless constructor.
 */
using Xamarin.Forms;

namespace MealPreOrder
{
    public class CustomVisual : IVisual
    {
        public CustomVisual()
        {
        }
    }
}
