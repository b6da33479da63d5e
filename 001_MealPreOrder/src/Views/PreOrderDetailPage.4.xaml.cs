using MealPreOrder.Shared.Models;
using MealPreOrder.ViewModels.Secure;
using MealPreOrder.Views.PopupViews;
using Prism.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MealPreOrder.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PreOrderDetailPage : ContentPage
    {
        private readonly PreOrderDetailPageViewModel _preOrderDetailPageViewModel;
       
        public PreOrderDetailPage(PreOrderDetailPageViewModel preOrderDetailPageViewModel)
        {
            // InitializeComponent must run first: it creates PreOrderDetailPageView and
            // TitleBarUserControl from the XAML, and assigning their Content before then would hit
            // null fields.
            InitializeComponent();

            _preOrderDetailPageViewModel = preOrderDetailPageViewModel;

            // The view model supplies both the page body and the title bar, so the page shows
            // whatever views it holds at construction time.
            this.PreOrderDetailPageView.Content = _preOrderDetailPageViewModel.View;
            this.TitleBarUserControl.Content = _preOrderDetailPageViewModel.ViewHeaderUserControl;
        }
    }
}
