/*
 * Builds the holding page, binding it to a view model taken from the service locator and giving
 * that view model the page's Navigation.
 */
using CommonServiceLocator;
using MealPreOrder.ViewModels;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MealPreOrder.Views
{
    [DesignTimeVisible(false)]
    public partial class HoldingPage : ContentPage
    {
        public HoldingPage()
        {
            InitializeComponent();
            // The next line casts BindingContext back to HoldingViewModel to set Navigation, so
            // the instance resolved here must be of that type.
            BindingContext = ServiceLocator.Current.GetInstance<HoldingViewModel>();
            ((HoldingViewModel)BindingContext).Navigation = Navigation;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
    }
}
