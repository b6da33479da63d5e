using MealPreOrder.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace MealPreOrder.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PreOrderDetailPage : ContentPage
    {
        /// <summary>
        /// Takes the view model from the caller, so whoever creates the page must pass a non-null
        /// instance.
        /// </summary>
        public PreOrderDetailPage(PreOrderDetailViewModel viewModel)
        {
            InitializeComponent();
            // Binding precedes the Navigation assignment because the cast reads the view model
            // back out of BindingContext.
            BindingContext = viewModel;
            ((PreOrderDetailViewModel)(BindingContext)).Navigation = Navigation;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
   
    }
}
