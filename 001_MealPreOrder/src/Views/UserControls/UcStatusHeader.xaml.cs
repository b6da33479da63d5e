/*
 * A Grid-based header control whose XAML can show a bindable MyStatusMessage string, bound one-way
 * by default. The constructor loads the compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MealPreOrder.Views.UserControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UcStatusHeader : Grid
    {
        public static readonly BindableProperty MyStatusMessageProperty =
            BindableProperty.Create(propertyName: "MyStatusMessage",
                returnType: typeof(string),
                declaringType: typeof(UcStatusHeader),
                defaultBindingMode: BindingMode.OneWay,
                propertyChanged: null);

        /// <summary>
        /// A CLR wrapper that reads and writes the value through the bindable property store.
        /// </summary>
        public string MyStatusMessage
        {
            get { return (string)GetValue(MyStatusMessageProperty); }
            set { SetValue(MyStatusMessageProperty, value); }
        }

        public UcStatusHeader()
        {
            InitializeComponent();
        }
    }
}
