using MealPreOrder.Shared.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MealPreOrder.Views {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TxnHistoryPage : ContentPage
    {
        public TxnHistoryPage()
        {
            InitializeComponent();
            // Two-way bindings write the edited date and gateway switch back to the bound
            // MealData, so edits change the order object itself, not a copy.
            dPreOrderDate_TH.SetBinding(DatePicker.DateProperty, nameof(MealData.PreOrderDate), BindingMode.TwoWay);
            // Binding path "." shows the whole binding context via its string form.
            labelTxnID_TH.SetBinding(Label.TextProperty, ".");
            flagPreOrderPaymentGatewayForced.SetBinding(Switch.IsToggledProperty, nameof(MealData.PreOrderPaymentGatewayForced), BindingMode.TwoWay);
            labelPaymentType_TH.SetBinding(Label.TextProperty, ".");
        }
    }
}
