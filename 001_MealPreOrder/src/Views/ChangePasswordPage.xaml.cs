/*
 * Builds the password-change page, binds it to a view model taken from the service locator, and
 * gives that view model the page's navigation.
 */
using System.ComponentModel;
using MealPreOrder.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MealPreOrder.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [DesignTimeVisible(false)]
    public partial class ChangePasswordPage : ContentPage
    {
        public ChangePasswordPage()
        {
            InitializeComponent ();
            // Set this before the next line, which reads the context back to hand it the page's
            // Navigation.
            BindingContext = CommonServiceLocator.ServiceLocator.Current.GetInstance<ChangePasswordViewModel>();
            ((ChangePasswordViewModel)BindingContext).Navigation = Navigation;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
    }
}
