/*
 * Code-behind for a Xamarin.Forms page that builds its XAML controls and binds them to a
 * UserDetailsViewModel from the service locator.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using MealPreOrder.ViewModels;

using CommonServiceLocator;

namespace MealPreOrder.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class UserDetailsPage : ContentPage
	{
		public UserDetailsPage()
		{

			InitializeComponent();
			// Whether this view model is shared or new depends on the locator's registration.
			this.BindingContext = ServiceLocator.Current.GetInstance<UserDetailsViewModel>();
		}

		protected override void OnAppearing()
		{

			base.OnAppearing();

		}

	}
}
