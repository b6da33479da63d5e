using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MealPreOrder.ViewModels;
namespace MealPreOrder.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContactPage : ContentPage
    {
        public ContactPage()
        {
            // InitializeComponent runs first so the XAML bindings exist when BindingContext is
            // assigned.
            InitializeComponent();
            // The view model comes from the service locator, so ServiceLocator.Current must be set
            // before this page is constructed.
            BindingContext = CommonServiceLocator.ServiceLocator.Current.GetInstance(typeof(ContactViewModel));
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
    }
}
