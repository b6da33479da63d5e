using Xamarin.Forms;

namespace MealPreOrder.Views
{
    public partial class PreOrderDetailMenuPage : ContentPage
    {
        /// <summary>
        /// Builds one two-column row; text comes from Column1 and Column2 of the binding context.
        /// </summary>
        private View CreateMenuLineView()
        {
            var grid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                ColumnSpacing = 5,
                RowSpacing = 5
            };
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            // Star column takes the leftover width after the Auto column, so long menu text wraps
            // on the left while the right value keeps its natural width.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var firstColumnLabel = new Label
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Start,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
            };
            Grid.SetRow(firstColumnLabel, 0);
            Grid.SetColumn(firstColumnLabel, 0);
            // Font weight comes from IsHeader through the converter; if no converter is found the
            // raw bool is bound directly.
            firstColumnLabel.SetBinding(Label.FontAttributesProperty,
                new Binding("IsHeader", converter: FindConverter("ConverterIsHeaderSetBold")));
            firstColumnLabel.SetBinding(Label.TextProperty, "Column1");
            grid.Children.Add(firstColumnLabel);

            var secondColumnLabel = new Label
            {
                HorizontalOptions = LayoutOptions.End,
                HorizontalTextAlignment = TextAlignment.End,
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label))
            };
            Grid.SetRow(secondColumnLabel, 0);
            Grid.SetColumn(secondColumnLabel, 1);
            secondColumnLabel.SetBinding(Label.TextProperty, "Column2");
            grid.Children.Add(secondColumnLabel);

            return grid;
        }

        /// <summary>
        /// Page resources are searched before application resources, so a page-level entry with the
        /// same key wins. Returns null when the key is absent or the entry is not an
        /// IValueConverter.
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
