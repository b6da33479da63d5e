/*
 * Builds the page from its compiled XAML, then binds it to a view model fetched from the service
 * locator.
 */
using MealPreOrder.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MealPreOrder.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AuditLogsPage : ContentPage
    {
        public AuditLogsPage()
        {
            InitializeComponent();

            // Whether this is a new or shared AuditLogsViewModel depends on how the locator
            // registered it.
            BindingContext = CommonServiceLocator.ServiceLocator.Current.GetInstance<AuditLogsViewModel>();
        }
    }
}
