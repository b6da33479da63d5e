/*
 * A serializable row with a line, three column texts and a text colour, which defaults to
 * System.Drawing black.
 */
using System;
using System.Drawing;

namespace MealPreOrder.Models
{
    [Serializable]
    public class BulletList
    {
        public string Line { get; set; }
        public string Column1 { get; set; }
        public string Column2 { get; set; }
        public string Column3 { get; set; }
        public Color TextColor { get; set; } = Color.Black;
    }
}
