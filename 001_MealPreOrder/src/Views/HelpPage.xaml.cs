/*
 * Xamarin.Forms help page whose binding context is a HelpViewModel taken from the service locator.
 */
using System.ComponentModel;
using CommonServiceLocator;
using MealPreOrder.ViewModels;
using Xamarin.Forms;

namespace MealPreOrder.Views
{
    [DesignTimeVisible(false)]
    public partial class HelpPage : ContentPage
    {
        public HelpPage()
        {
            InitializeComponent();
            // The cast on the next line cannot fail, since GetInstance is typed to HelpViewModel.
            BindingContext = ServiceLocator.Current.GetInstance<HelpViewModel>();
            ((HelpViewModel)BindingContext).Navigation = Navigation;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
    }
}
