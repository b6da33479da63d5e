using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MealPreOrder.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PreOrderPage : ContentPage
    {
        /// <summary>
        /// Compiled XAML is checked at build time, so markup errors fail the build.
        /// </summary>
        public PreOrderPage()
        {
            // Must run first; named XAML elements are null until this loads them.
            InitializeComponent();
        }
    }
}
