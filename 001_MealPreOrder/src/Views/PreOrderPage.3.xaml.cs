using MealPreOrder.Shared.Models;


using Autofac;
using Plugin.Settings.Abstractions;
using Xamarin.Forms.Xaml;

namespace MealPreOrder.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PreOrderPage : Xamarin.Forms.ContentPage
    {
    }
}
