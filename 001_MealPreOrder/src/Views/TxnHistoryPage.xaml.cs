using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MealPreOrder.ViewModels;
using CommonServiceLocator;

namespace MealPreOrder.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TxnHistoryPage : ContentPage
    {
        public TxnHistoryPage()
        {
            // Runs before the binding context is set, so the XAML bindings attach to the resolved
            // view model.
            InitializeComponent();
            // Resolved from the service locator, so the registry must already be set up when this
            // page is constructed.
            BindingContext = ServiceLocator.Current.GetInstance<TxnHistoryViewModel>();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();            
        }
    }
}
