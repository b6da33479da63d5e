using MealPreOrder.Shared.Models;
using MealPreOrder.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MealPreOrder.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PreOrderDetailMenuPage : ContentPage
    {
        public PreOrderDetailMenuPage(PreOrderMealData PreOrderMeal)
        {
            InitializeComponent();
            // The view model comes from the service locator, so Navigation and MealData are set
            // after it is resolved.
            BindingContext = CommonServiceLocator.ServiceLocator.Current.GetInstance(typeof(PreOrderDetailMenuViewModel));
            (BindingContext as PreOrderDetailMenuViewModel).Navigation = Navigation;
            (BindingContext as PreOrderDetailMenuViewModel).MealData = PreOrderMeal;
        }

        protected override void OnAppearing()
        {
            

            base.OnAppearing();
        }
        public event EventHandler<object> CallbackEvent;
        protected override void OnDisappearing()
        {
            // Fires on every disappearance, including when another page is pushed on top, not only
            // when this page closes.
            CallbackEvent?.Invoke(this, EventArgs.Empty);
        }

        private void ScrollView_Scrolled(object sender, ScrolledEventArgs e)
        {
            // ScrollRight stays true until the offset reaches ContentSize.Width minus the viewport
            // width. Example: content 1000 wide in a 400 view sets it false at ScrollX 600 or
            // more.
            if ((sender as ScrollView).ContentSize.Width - (sender as ScrollView).Width <= e.ScrollX)
            {
                (BindingContext as PreOrderDetailMenuViewModel).ScrollRight = false;
            }

            else
            {
                (BindingContext as PreOrderDetailMenuViewModel).ScrollRight = true;
            }

            // ScrollLeft turns false only when the offset is exactly zero, at the left edge.
            if(e.ScrollX == 0)
            {
                (BindingContext as PreOrderDetailMenuViewModel).ScrollLeft = false;
            }
            else
            {
                (BindingContext as PreOrderDetailMenuViewModel).ScrollLeft = true;
            }
                
        }
    }
}
