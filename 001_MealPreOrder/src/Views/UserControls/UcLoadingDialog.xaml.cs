/*
 * Stack layout control, built from its compiled XAML, that exposes one bindable string status
 * message for callers to set or bind.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MealPreOrder.Views.UserControls
{ 
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UcLoadingDialog : StackLayout
    {
        /// <summary>
        /// No default value or change callback is given, so the message starts null.
        /// </summary>
        public static readonly BindableProperty MyStatusMessageProperty =  BindableProperty.Create(nameof(MyStatusMessage), typeof(string), typeof(UcLoadingDialog), propertyChanged:null);
        public string MyStatusMessage
        {
            get => (string)GetValue(MyStatusMessageProperty);
            set => SetValue(MyStatusMessageProperty, value);
        }
        public UcLoadingDialog()
        {
            InitializeComponent();
        }
    }
}
