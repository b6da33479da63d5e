using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CommonServiceLocator;

using MealPreOrder.ViewModels;

namespace MealPreOrder.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PreOrderPage : ContentPage
    {
        /// <summary>
        /// The view model is taken from the container and given this page's Navigation, so it can
        /// push and pop screens.
        /// </summary>
        public PreOrderPage()
        {
            InitializeComponent();
            // BindingContext is set only after InitializeComponent, so XAML bindings resolve
            // against the view model once the controls exist.
            BindingContext = ServiceLocator.Current.GetInstance<PreOrderViewModel>();
            ((PreOrderViewModel)BindingContext).Navigation = this.Navigation;
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
    }
}
