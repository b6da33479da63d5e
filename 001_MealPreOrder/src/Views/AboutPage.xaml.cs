/*
 * Shows a page whose view model comes from the service locator and receives the page's Navigation,
 * and forwards each display-info change, such as a rotation, to the view model's orientation
 * command.
 */
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MealPreOrder.ViewModels;
using CommonServiceLocator;
using Xamarin.Essentials;

namespace MealPreOrder.Views
{    
    [DesignTimeVisible(false)]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AboutPage : ContentPage
    {
        public AboutPage()
        {
            InitializeComponent ();
            // The cast on the next line throws unless the locator returns an AboutViewModel.
            BindingContext = ServiceLocator.Current.GetInstance(typeof(AboutViewModel));
            ((AboutViewModel)BindingContext).Navigation = Navigation;
            DeviceDisplay.MainDisplayInfoChanged += DeviceDisplay_MainDisplayInfoChanged;  
            
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
        void DeviceDisplay_MainDisplayInfoChanged(object sender, DisplayInfoChangedEventArgs e)
        {
            AboutViewModel aboutViewModel = (AboutViewModel)BindingContext;

            // Execute runs only when CanExecute reports true.
            if (aboutViewModel.CmdDeviceOrientationChanged.CanExecute())
                aboutViewModel.CmdDeviceOrientationChanged.Execute();
        }

    }
}
