/*
 * A collection view that raises its Loaded event each time DidLoad is called.
 */
using System;
using Xamarin.Forms;

namespace MealPreOrder.CustomRenderers
{
    public class CustomCollectionView : CollectionView
    {
        public event EventHandler Loaded;

        public void DidLoad()
        {
            Loaded?.Invoke(this, new EventArgs());
        }

    }
}
