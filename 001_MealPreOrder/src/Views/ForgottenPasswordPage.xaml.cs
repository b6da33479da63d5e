/*
 * Shows the forgotten-password screen, binding it to a view model taken from the service locator
 * and giving that view model this page's navigation.
 */
using System.ComponentModel;
using CommonServiceLocator;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MealPreOrder.ViewModels;

namespace MealPreOrder.Views
{
    [DesignTimeVisible(false)]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ForgottenPasswordPage : ContentPage
    {
        public ForgottenPasswordPage()
        {
            InitializeComponent();
            
            BindingContext = ServiceLocator.Current.GetInstance<ForgottenPasswordViewModel>();
            ((ForgottenPasswordViewModel)BindingContext).Navigation = Navigation;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
    }
}
