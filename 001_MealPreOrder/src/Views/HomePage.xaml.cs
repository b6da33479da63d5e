using CommonServiceLocator;
using MealPreOrder.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MealPreOrder.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : ContentPage
    {
        public HomePage()
        {
            InitializeComponent();

            // The cast below needs BindingContext to be a HomeViewModel; if the container resolves
            // another type, the constructor throws InvalidCastException.
            BindingContext = ServiceLocator.Current.GetInstance(typeof(HomeViewModel));
            ((HomeViewModel)BindingContext).Navigation = Navigation;
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
    }
}
