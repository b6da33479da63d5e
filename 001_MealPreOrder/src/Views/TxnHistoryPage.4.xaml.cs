using MealPreOrder.Shared.Models;
using Prism.Services;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Xaml;

namespace MealPreOrder.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TxnHistoryPage : ContentPage
    {
        private DataTemplate CreateTxnHistoryItemTemplate()
        {
            // The factory runs once per realized cell, so each list row gets its own fresh set of
            // views; sharing view instances between rows would not work.
            return new DataTemplate(() =>
            {
                var dateCaptionLabel = new Label
                {
                    FontAttributes = FontAttributes.Bold,
                    TextColor = Color.Black,
                    Text = "Pre-order Meal Date: "
                };

                var dateValueLabel = new Label
                {
                    FontAttributes = FontAttributes.Bold,
                    TextColor = Color.Black
                };
                // Formats the date as day/month/year, so 7 March 2024 shows as 07/03/2024.
                dateValueLabel.SetBinding(Label.TextProperty,
                    new Binding(nameof(MealData.PreOrderDate), stringFormat: "{0:dd/MM/yyyy}"));

                var headerLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.Center,
                    Padding = new Thickness(0),
                    Spacing = 0,
                    Margin = new Thickness(0)
                };
                headerLayout.Children.Add(dateCaptionLabel);
                headerLayout.Children.Add(dateValueLabel);

                // Only the top corners are rounded, so the header joins the rest of the card below
                // it without a visible seam.
                var headerPanel = new PancakeView
                {
                    Border = new Border { Color = (Color)FindResource("SoftOrangeColor"), Thickness = 1 },
                    BackgroundColor = (Color)FindResource("SoftOrangeColor"),
                    CornerRadius = new CornerRadius(10, 10, 0, 0),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.End,
                    Margin = new Thickness(0),
                    Padding = new Thickness(5),
                    Content = headerLayout
                };

                var paymentForcedLabel = new Label
                {
                    Text = "(Payment forced - auto collected)",
                    TextColor = Color.Red,
                    BackgroundColor = (Color)FindResource("SecondaryBackColor"),
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    FontAttributes = FontAttributes.Bold,
                    Margin = new Thickness(0),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                // Visibility follows the boolean directly, so the notice appears only for orders
                // whose payment gateway was forced.
                paymentForcedLabel.SetBinding(VisualElement.IsVisibleProperty,
                    nameof(MealData.PreOrderPaymentGatewayForced));

                var detailsLabel = new Label
                {
                    TextType = TextType.Html,
                    VerticalOptions = LayoutOptions.Start,
                    VerticalTextAlignment = TextAlignment.Center,
                    Margin = new Thickness(0),
                    Padding = new Thickness(5, 5, 0, 0),
                    BackgroundColor = (Color)FindResource("SecondaryBackColor"),
                    TextColor = (Color)FindResource("SecondaryForeColor")
                };
                // Binding to "." hands the whole MealData item to the converter, which turns it
                // into the HTML shown by the TextType.Html label.
                detailsLabel.SetBinding(Label.TextProperty,
                    new Binding(".", converter: (IValueConverter)FindResource("ConverterPreOrderHistoryItemToHtml")));

                var cardLayout = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Padding = new Thickness(0),
                    Spacing = 0,
                    Margin = new Thickness(0)
                };
                cardLayout.Children.Add(headerPanel);
                cardLayout.Children.Add(paymentForcedLabel);
                cardLayout.Children.Add(detailsLabel);

                // Clipping to bounds keeps the square corners of the inner labels inside the
                // rounded 10-unit border.
                var cardPanel = new PancakeView
                {
                    BackgroundColor = (Color)FindResource("SecondaryBackColor"),
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Border = new Border { Color = (Color)FindResource("SoftOrangeColor"), Thickness = 3 },
                    CornerRadius = new CornerRadius(10),
                    Padding = new Thickness(0),
                    Margin = new Thickness(0),
                    IsClippedToBounds = true,
                    Content = cardLayout
                };

                // The 10-unit padding spaces the cards apart, since the root and card layouts have
                // zero spacing.
                var rootLayout = new StackLayout
                {
                    Spacing = 0,
                    Margin = new Thickness(0),
                    Padding = new Thickness(10),
                    BackgroundColor = (Color)FindResource("SecondaryBackColor")
                };
                rootLayout.Children.Add(cardPanel);

                // A disabled cell cannot be selected or tapped, so the history stays read-only.
                return new ViewCell
                {
                    IsEnabled = false,
                    View = rootLayout
                };
            });
        }

        /// <summary>
        /// Looks the key up in the page's own resources first, then falls back to the
        /// application-wide dictionary. Application.Current.Resources[key] throws
        /// KeyNotFoundException when the key is in neither, so every key used by the template must
        /// exist in one of them.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }
    }
}
