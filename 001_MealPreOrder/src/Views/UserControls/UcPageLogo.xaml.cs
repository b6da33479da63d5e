/*
 * A stack layout exposing a header string and a logo-visibility flag as bindable properties that
 * XAML can bind to.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MealPreOrder.Views.UserControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UcPageLogo : StackLayout
    {
        /// <summary>
        /// Defaults to null, and one-way binding passes source changes into the control but never
        /// back.
        /// </summary>
        public static readonly BindableProperty MyHeaderTextProperty = BindableProperty.Create(nameof(MyHeaderText), typeof(string), typeof(UcPageLogo), null, BindingMode.OneWay);
        public string MyHeaderText
        {
            get
            {
                return (string)GetValue(MyHeaderTextProperty);
            }
            set
            {
                SetValue(MyHeaderTextProperty, value);
            }
        }

        /// <summary>
        /// Defaults to true, so the logo shows unless a binding sets it false; two-way binding
        /// writes changes back to the source.
        /// </summary>
        public static readonly BindableProperty MyShowLogoImageProperty = BindableProperty.Create(nameof(MyShowLogoImage), typeof(bool), typeof(UcPageLogo), true, BindingMode.TwoWay);

        public bool MyShowLogoImage
        {
            get
            {
                return (bool)GetValue(MyShowLogoImageProperty);
            }
            set
            {
                SetValue(MyShowLogoImageProperty, value);
            }
        }
        public UcPageLogo()
        {
            // Loads the compiled XAML layout.
            InitializeComponent();
        }
    }
}
