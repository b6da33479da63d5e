using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MealPreOrder.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PreOrderDetailMenuPage : ContentPage
    {
        public PreOrderDetailMenuPage()
        {
            InitializeComponent();
        }

        private DataTemplate CreateMenuButtonTemplate()
        {
            // A new button is built for each item shown.
            return new DataTemplate(() =>
            {
                var button = new Button
                {
                    CornerRadius = 20,
                    HorizontalOptions = LayoutOptions.Center,
                    HeightRequest = 40,
                    Padding = new Thickness(20, 5, 20, 5),
                    Margin = new Thickness(10, 0, 10, 0)
                };

                button.SetBinding(Button.TextProperty, "Name");
                // Each button's own context is its menu item, so the command is bound through the
                // page's context; the menu item itself goes in as the parameter.
                button.SetBinding(Button.CommandProperty,
                    new Binding("BindingContext.MenuChangedCommand", source: MyPreOrderDetailMenuPage));
                button.SetBinding(VisualElement.BackgroundColorProperty,
                    new Binding("IsSelected", converter: FindConverter("ConverterSelectedMenuBackColor")));
                button.SetBinding(Button.TextColorProperty,
                    new Binding("IsSelected", converter: FindConverter("ConverterSelectedMenuForeColor")));
                button.SetBinding(Button.CommandParameterProperty, ".");

                return button;
            });
        }

        /// <summary>
        /// Page resources are checked before application resources, so a page-level converter with
        /// the same key wins. Null is returned when neither has the key or the entry is not an
        /// IValueConverter, and the binding then passes IsSelected through unconverted.
        /// </summary>
        private IValueConverter FindConverter(string key)
        {
            object value;
            if (Resources != null && Resources.TryGetValue(key, out value))
                return value as IValueConverter;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value as IValueConverter;
            return null;
        }
    }
}
