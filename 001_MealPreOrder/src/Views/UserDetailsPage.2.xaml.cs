using MealPreOrder.Shared.Models;
using MealPreOrder.Shared.Models.Responses;
using MealPreOrder.Shared.Validators;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MealPreOrder.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserDetailsPage : ContentPage
    {
        public UserDetailsPage()
        {
            // Builds the XAML-defined layout; named page elements stay null until this call runs.
            InitializeComponent();
        }
    }
}
