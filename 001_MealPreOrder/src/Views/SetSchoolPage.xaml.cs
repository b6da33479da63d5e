/*
 * Loads the page's XAML layout, then binds it to a SetSchoolViewModel taken from the service
 * locator.
 */
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MealPreOrder.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [DesignTimeVisible(false)]
    public partial class SetSchoolPage : ContentPage
    {
        public SetSchoolPage()
        {
            InitializeComponent();
            
            // The cast on the next line works only because this assignment has just set
            // BindingContext; it then gives the view model this page's Navigation.
            BindingContext = CommonServiceLocator.ServiceLocator.Current.GetInstance<ViewModels.SetSchoolViewModel>();
            ((ViewModels.SetSchoolViewModel)BindingContext).Navigation = Navigation;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
    }
}
