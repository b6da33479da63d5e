/*
 * Builds a page that shows two lists, transaction history and meal pre-order history, and defines
 * their row templates in code rather than in XAML. The constructor lets the XAML create the named
 * list views, gives each a template, and then sets the view model from the service locator as the
 * binding context. Each template factory runs once per cell and looks up its colors and converters
 * through FindResource, which checks page resources before application resources. Every cell is a
 * rounded card with an orange border, a date header and details bound to the list item. Part of
 * each card is an HTML label whose text a converter builds from the whole item.
 */
using MealPreOrder.Shared.Models;
using System;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Xaml;
using MealPreOrder.ViewModels;
using CommonServiceLocator;

namespace MealPreOrder.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TxnHistoryPage : ContentPage
    {
        public TxnHistoryPage()
        {
            // Must run first: listViewTransactions and listViewPreOrders are set from the XAML
            // here and are null before this call.
            InitializeComponent();
            // The templates are assigned before the binding context, so the lists already have
            // their cell layouts when the view model supplies items.
            listViewTransactions.ItemTemplate = CreateTransactionItemTemplate();
            listViewPreOrders.ItemTemplate = CreatePreOrderItemTemplate();
            // ServiceLocator.Current needs a locator provider to be set before this page is built,
            // and the container must be able to resolve TxnHistoryViewModel.
            BindingContext = ServiceLocator.Current.GetInstance<TxnHistoryViewModel>();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();            
        }

        /// <summary>
        /// Looks in the page's own ResourceDictionary first, then in the application's. For
        /// example, "SoftOrangeColor" defined on both levels resolves to the page's value.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            // The application indexer throws if the key is in neither dictionary, so every key the
            // templates use must exist at one of the two levels.
            return Application.Current.Resources[key];
        }

        /// <summary>
        /// Fixed caption text, black on the given background. Margin 0 keeps captions flush against
        /// their value labels.
        /// </summary>
        private static Label CreateCaptionLabel(string text, Color backColor, double fontSize)
        {
            return new Label
            {
                Text = text,
                TextColor = Color.Black,
                BackgroundColor = backColor,
                FontSize = fontSize,
                Margin = 0
            };
        }

        /// <summary>
        /// The label's Text is bound to the path on the cell's binding context, which is the list
        /// item. With a null stringFormat the raw value is shown, and FillAndExpand lets the value
        /// take the leftover width.
        /// </summary>
        private static Label CreateValueLabel(string path, Color backColor, double fontSize, string stringFormat = null)
        {
            var label = new Label
            {
                TextColor = Color.Black,
                BackgroundColor = backColor,
                FontSize = fontSize,
                Margin = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Start
            };
            // For example, TransactionTotal 7.5 with "{0:0.00}" shows "7.50".
            label.SetBinding(Label.TextProperty, path, stringFormat: stringFormat);
            return label;
        }

        private DataTemplate CreateTransactionItemTemplate()
        {
            // The factory lambda runs every time the list needs a new cell, so each cell gets its
            // own views and repeats the resource lookups.
            return new DataTemplate(() =>
            {
                // The direct casts throw if a resource exists but is not a Color.
                var secondaryBackColor = (Color)FindResource("SecondaryBackColor");
                var softOrangeColor = (Color)FindResource("SoftOrangeColor");
                // Small is a platform-dependent font size, and every caption and value in the grid
                // below shares it.
                var smallFontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label));

                // Header with the transaction date
                var dateValueLabel = new Label { FontAttributes = FontAttributes.Bold, TextColor = Color.Black };
                // Shows the day, month and year, then the time in 24-hour hours and minutes.
                dateValueLabel.SetBinding(Label.TextProperty, nameof(TransactionHistoryData.TransactionDate), stringFormat: "{0:dd/MM/yyyy HH:mm}");

                // Only the top corners are rounded (10, 10, 0, 0), matching the card's radius of
                // 10, so the header caps the card while the grid continues below it without a
                // seam.
                var header = new PancakeView
                {
                    Border = new Border { Color = softOrangeColor, Thickness = 1 },
                    BackgroundColor = softOrangeColor,
                    CornerRadius = new CornerRadius(10, 10, 0, 0),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.End,
                    Margin = 0,
                    Padding = 5,
                    Content = new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        HorizontalOptions = LayoutOptions.Center,
                        Padding = 0,
                        Spacing = 0,
                        Margin = 0,
                        Children =
                        {
                            new Label { FontAttributes = FontAttributes.Bold, TextColor = Color.Black, Text = "Transaction Date: " },
                            dateValueLabel
                        }
                    }
                };

                // Details grid
                var grid = new Grid
                {
                    ColumnSpacing = 5,
                    RowSpacing = 0,
                    Margin = 5,
                    RowDefinitions =
                    {
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = GridLength.Auto }
                    },
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = GridLength.Auto },
                        new ColumnDefinition { Width = GridLength.Star }
                    }
                };

                // The grid's four Auto rows hold ID and type (0), name (1), HTML details spanning
                // both columns (2) and the total (3). Column 0 is as wide as its widest caption
                // and column 1 takes the rest.
                var idAndTypeRow = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Margin = 0,
                    Padding = 0,
                    Spacing = 5,
                    Children =
                    {
                        new StackLayout
                        {
                            // StartAndExpand on this group takes the free space and pushes the
                            // Type group, which is set to End, to the right edge.
                            Orientation = StackOrientation.Horizontal,
                            HorizontalOptions = LayoutOptions.StartAndExpand,
                            Margin = 0,
                            Padding = 0,
                            Spacing = 5,
                            Children =
                            {
                                CreateCaptionLabel("TransactionID:", secondaryBackColor, smallFontSize),
                                CreateValueLabel(nameof(TransactionHistoryData.TransactionID), secondaryBackColor, smallFontSize)
                            }
                        },
                        new StackLayout
                        {
                            Orientation = StackOrientation.Horizontal,
                            HorizontalOptions = LayoutOptions.End,
                            Margin = 0,
                            Padding = 0,
                            Spacing = 5,
                            Children =
                            {
                                CreateCaptionLabel("Type:", secondaryBackColor, smallFontSize),
                                CreateValueLabel(nameof(TransactionHistoryData.TransactionTypeName), secondaryBackColor, smallFontSize)
                            }
                        }
                    }
                };
                Grid.SetRow(idAndTypeRow, 0);
                Grid.SetColumn(idAndTypeRow, 0);
                // Spanning both columns lets the ID and type use the full width, independent of
                // the caption column's width.
                Grid.SetColumnSpan(idAndTypeRow, 2);
                grid.Children.Add(idAndTypeRow);

                // The "Name:" caption is the only item placed in column 0 alone, so it sets the
                // width of the Auto column for rows 1 and 3.
                var nameCaption = CreateCaptionLabel("Name:", secondaryBackColor, smallFontSize);
                Grid.SetRow(nameCaption, 1);
                Grid.SetColumn(nameCaption, 0);
                grid.Children.Add(nameCaption);

                var nameValue = CreateValueLabel(nameof(TransactionHistoryData.TransactionName), secondaryBackColor, smallFontSize);
                Grid.SetRow(nameValue, 1);
                Grid.SetColumn(nameValue, 1);
                grid.Children.Add(nameValue);

                // TextType.Html makes the label render the converter's output as formatted markup
                // rather than literal text.
                var detailsLabel = new Label
                {
                    TextType = TextType.Html,
                    VerticalOptions = LayoutOptions.Start,
                    VerticalTextAlignment = TextAlignment.Center,
                    Margin = 0,
                    Padding = 0,
                    BackgroundColor = secondaryBackColor,
                    TextColor = (Color)FindResource("SecondaryForeColor")
                };
                // The "." path hands the whole TransactionHistoryData item to the converter. The
                // cast throws if the resource is missing or is not an IValueConverter.
                detailsLabel.SetBinding(Label.TextProperty, new Binding(".", converter: (IValueConverter)FindResource("ConverterTransactionHistoryItemToHtml")));
                Grid.SetRow(detailsLabel, 2);
                Grid.SetColumn(detailsLabel, 0);
                Grid.SetColumnSpan(detailsLabel, 2);
                grid.Children.Add(detailsLabel);

                // The symbol and the amount sit in a zero-spacing stack so they read as one value.
                // For example, "$" and 7 show as "$7.00".
                var totalRow = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.End,
                    Margin = 0,
                    Padding = 0,
                    Spacing = 5,
                    Children =
                    {
                        CreateCaptionLabel("Total:", secondaryBackColor, smallFontSize),
                        new StackLayout
                        {
                            Orientation = StackOrientation.Horizontal,
                            Padding = 0,
                            Margin = 0,
                            Spacing = 0,
                            Children =
                            {
                                CreateValueLabel(nameof(TransactionHistoryData.TransactionCurrencySymbol), secondaryBackColor, smallFontSize),
                                CreateValueLabel(nameof(TransactionHistoryData.TransactionTotal), secondaryBackColor, smallFontSize, "{0:0.00}")
                            }
                        }
                    }
                };
                // Placed in column 1 only, with End alignment, so the total sits at the right edge
                // under the value column.
                Grid.SetRow(totalRow, 3);
                Grid.SetColumn(totalRow, 1);
                grid.Children.Add(totalRow);

                // Card
                var card = new PancakeView
                {
                    BackgroundColor = secondaryBackColor,
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Border = new Border { Color = softOrangeColor, Thickness = 3 },
                    CornerRadius = new CornerRadius(10),
                    Padding = 0,
                    Margin = 0,
                    IsClippedToBounds = true,
                    Content = new StackLayout
                    {
                        Orientation = StackOrientation.Vertical,
                        Padding = 0,
                        Spacing = 0,
                        Margin = 0,
                        Children = { header, grid }
                    }
                };

                // A disabled ViewCell cannot be selected or tapped. The padding of 10 in the page
                // background color leaves a gap around each card.
                return new ViewCell
                {
                    IsEnabled = false,
                    View = new StackLayout
                    {
                        Spacing = 0,
                        Margin = 0,
                        Padding = 10,
                        BackgroundColor = secondaryBackColor,
                        Children = { card }
                    }
                };
            });
        }

        /// <summary>
        /// Builds the same card shape for MealData items, with three differences: a date-only
        /// header, a red banner for forced payments, and HTML details in place of a field grid.
        /// Colors are looked up at each use, not cached in locals.
        /// </summary>
        private DataTemplate CreatePreOrderItemTemplate()
        {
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
                // Date only, as day/month/year, with no time part.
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

                // The top corners are rounded like the card's radius of 10, so the header fits
                // into the clipped card corners.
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
                // The banner shows only for items whose PreOrderPaymentGatewayForced value is
                // true. Otherwise the card goes straight from the header to the details.
                paymentForcedLabel.SetBinding(VisualElement.IsVisibleProperty,
                    nameof(MealData.PreOrderPaymentGatewayForced));

                // The padding of 5 applies only on the left and top, so the text clears the border
                // and header but not the bottom edge.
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
                // The whole MealData item goes through the pre-order HTML converter, which must be
                // present in the page or application resources.
                detailsLabel.SetBinding(Label.TextProperty,
                    new Binding(".", converter: (IValueConverter)FindResource("ConverterPreOrderHistoryItemToHtml")));

                var cardLayout = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Padding = new Thickness(0),
                    Spacing = 0,
                    Margin = new Thickness(0)
                };
                // Children stack top to bottom in the order they are added: header, optional
                // banner, then details.
                cardLayout.Children.Add(headerPanel);
                cardLayout.Children.Add(paymentForcedLabel);
                cardLayout.Children.Add(detailsLabel);

                // IsClippedToBounds clips the header and labels to the rounded outline, so their
                // square corners don't show past the border, which is 3 thick.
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

                var rootLayout = new StackLayout
                {
                    Spacing = 0,
                    Margin = new Thickness(0),
                    Padding = new Thickness(10),
                    BackgroundColor = (Color)FindResource("SecondaryBackColor")
                };
                rootLayout.Children.Add(cardPanel);

                // Disabled like the transaction cells, so pre-order rows cannot be selected or
                // tapped.
                return new ViewCell
                {
                    IsEnabled = false,
                    View = rootLayout
                };
            });
        }
    }
}
