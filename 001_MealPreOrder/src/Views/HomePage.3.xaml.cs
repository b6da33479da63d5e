using MvvmHelpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MealPreOrder.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : ContentPage
    {
        /// <summary>
        /// Code-behind for MyHomePage; layout comes from the matching markup file.
        /// </summary>
        public HomePage()
        {
            // Must run first; it builds the page from the compiled markup.
            InitializeComponent();
        }
    }
}
