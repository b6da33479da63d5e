using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MealPreOrder.Models;
using MealPreOrder.Services;
using Plugin.Settings;
using MealPreOrder.Services.Models;
using System.Security.Cryptography;
using MealPreOrder.Services.Helpers;
using MealPreOrder.Services.ApiServices;

namespace MealPreOrder.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LogInPage : ContentPage
    {
        /// <summary>
        /// Code-behind for the login page; the XamlCompilation attribute makes its markup compile
        /// ahead of time instead of being parsed at runtime.
        /// </summary>
        public LogInPage()
        {
            // Must run before any named element from the markup is used, since it builds the page
            // from the compiled layout.
            InitializeComponent();
        }
    }
}
