/*
 * Login page code-behind that builds its XAML layout, then binds to a LogInViewModel taken from
 * the global service locator.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using MealPreOrder.ViewModels;
using CommonServiceLocator;
using Autofac;
using Autofac.Extras.CommonServiceLocator;
using MealPreOrder.Models;

namespace MealPreOrder.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LogInPage : ContentPage
    {
        public LogInPage()
        {            
            InitializeComponent();
            // The cast below needs this context set first, and it hands the view model this page's
            // Navigation.
            BindingContext = ServiceLocator.Current.GetInstance<LogInViewModel>();
            ((LogInViewModel)BindingContext).Navigation = Navigation;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
    }
}
