using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.PancakeView;

namespace MealPreOrder.Views
{
    public partial class PreOrderDetailMenuPage : ContentPage
    {
        private sealed partial class p
        {
            /// <summary>
            /// Builds one menu row card per item; every relative binding here reads from the row's
            /// own item (Name, Quantity, Price, ProductTotalLine, IsSelected), while page-level
            /// values come through the page reference.
            /// </summary>
            internal object LoadDataTemplate()
            {
                // The page is looked up by name before anything else so the buttons can bind to
                // the page's BindingContext; if no name scope in parentValues holds it, building
                // the row throws.
                var page = FindReference("MyPreOrderDetailMenuPage");

                var card = new PancakeView
                {
                    IsClippedToBounds = true,
                    CornerRadius = new CornerRadius(10),
                    Padding = new Thickness(10),
                    Margin = new Thickness(0, 0, 0, 10)
                };
                // The card gets its own name scope so names inside each generated row do not clash
                // with the page scope or with other rows.
                NameScope.SetNameScope(card, new NameScope());
                // Selected rows swap background through a converter that takes the selected colour
                // as its parameter; the border below does the same with its own colour resource.
                card.SetBinding(VisualElement.BackgroundColorProperty, new Binding("IsSelected",
                    converter: (IValueConverter)FindResource("ConverterShowSelectedBackColor"),
                    converterParameter: FindResource("SelectedBackColor")));

                var border = new Xamarin.Forms.PancakeView.Border { Thickness = 2 };
                border.SetBinding(Xamarin.Forms.PancakeView.Border.ColorProperty, new Binding("IsSelected",
                    converter: (IValueConverter)FindResource("ConverterShowSelectedBorderColor"),
                    converterParameter: FindResource("SelectedBorderColor")));
                card.Border = border;

                var grid = new Grid
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    ColumnSpacing = 0,
                    RowSpacing = 0
                };
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                // The right column is fixed at 130 so the 125-wide quantity panel plus its 5
                // margin fit exactly: 125 + 5 = 130.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(130) });

                var nameLabel = new Label
                {
                    TextColor = Color.Black,
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalTextAlignment = TextAlignment.Center,
                    Margin = new Thickness(0, 0, 5, 0)
                };
                Grid.SetRow(nameLabel, 0);
                Grid.SetColumn(nameLabel, 0);
                nameLabel.SetBinding(Label.TextProperty, new Binding("Name"));
                grid.Children.Add(nameLabel);

                var quantityPanel = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Margin = new Thickness(0, 0, 5, 0),
                    Padding = new Thickness(0),
                    Spacing = 5,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    WidthRequest = 125,
                    MinimumWidthRequest = 125
                };
                Grid.SetRow(quantityPanel, 0);
                Grid.SetColumn(quantityPanel, 1);
                // The quantity panel spans both rows so the buttons sit beside the name and the
                // line total together.
                Grid.SetRowSpan(quantityPanel, 2);

                // Each button sits in a transparent 40x40 frame that clips to its bounds; the 20
                // corner radius on the 40-wide button makes it a circle.
                var minusFrame = new Frame
                {
                    WidthRequest = 40,
                    HeightRequest = 40,
                    Margin = new Thickness(0),
                    Padding = new Thickness(0),
                    BorderColor = Color.Transparent,
                    BackgroundColor = Color.Transparent,
                    IsClippedToBounds = true
                };
                var minusButton = new ImageButton
                {
                    Source = ImageSource.FromFile("Minus_Sign.png"),
                    Aspect = Aspect.AspectFit,
                    BorderColor = Color.Silver,
                    BorderWidth = 1,
                    BackgroundColor = (Color)FindResource("SecondaryBackColor"),
                    Padding = new Thickness(5),
                    HeightRequest = 40,
                    WidthRequest = 40,
                    CornerRadius = 20,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Start
                };
                // The command comes from the page's view model, not the row item, so both buttons
                // share one ReCalculateTotalCommand; the row itself is passed in the command
                // parameter.
                minusButton.SetBinding(ImageButton.CommandProperty, new Binding("BindingContext.ReCalculateTotalCommand", source: page));
                // The minus button's visibility depends only on Quantity, through
                // ConverterProductEnableMinus.
                minusButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("Quantity",
                    converter: (IValueConverter)FindResource("ConverterProductEnableMinus")));
                // The parameter pairs the row item with the Minus_Sign resource, letting the
                // shared command tell a decrement from an increment; the plus button builds the
                // same pair with Plus_Sign.
                minusButton.SetBinding(ImageButton.CommandParameterProperty, new MultiBinding
                {
                    Converter = (IMultiValueConverter)FindResource("ConverterIncrementMealProductQuantity"),
                    Bindings =
                    {
                        new Binding("."),
                        new Binding(".", source: FindResource("Minus_Sign"))
                    }
                });
                minusFrame.Content = minusButton;
                quantityPanel.Children.Add(minusFrame);

                // The quantity badge is the same 40x40 circle, giving three 40-wide items with 5
                // spacing: 40*3 + 5*2 = 130, which exceeds the 125 panel width request.
                var quantityFrame = new Frame
                {
                    HeightRequest = 40,
                    WidthRequest = 40,
                    BorderColor = Color.Silver,
                    IsClippedToBounds = true,
                    CornerRadius = 20f,
                    BackgroundColor = (Color)FindResource("SecondaryBackColor"),
                    Padding = new Thickness(0),
                    Margin = new Thickness(0),
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    HasShadow = false
                };
                var quantityLabel = new Label
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    FontAttributes = FontAttributes.Bold,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                quantityLabel.SetBinding(Label.TextProperty, new Binding("Quantity"));
                quantityFrame.Content = quantityLabel;
                quantityPanel.Children.Add(quantityFrame);

                var plusFrame = new Frame
                {
                    WidthRequest = 40,
                    HeightRequest = 40,
                    Margin = new Thickness(0),
                    Padding = new Thickness(0),
                    BorderColor = Color.Transparent,
                    BackgroundColor = Color.Transparent,
                    IsClippedToBounds = true
                };
                var plusButton = new ImageButton
                {
                    Source = ImageSource.FromFile("Plus_Sign.png"),
                    Aspect = Aspect.AspectFit,
                    BorderColor = Color.Silver,
                    BorderWidth = 1,
                    BackgroundColor = (Color)FindResource("SecondaryBackColor"),
                    Padding = new Thickness(5),
                    HeightRequest = 40,
                    WidthRequest = 40,
                    CornerRadius = 20,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.End
                };
                plusButton.SetBinding(ImageButton.CommandProperty, new Binding("BindingContext.ReCalculateTotalCommand", source: page));
                // Plus visibility combines the item's Price with the page's current spend limit
                // balance and the flag that turns the limit check on; all three feed
                // ConverterProductEnablePlus, so a change to any of them re-evaluates visibility.
                plusButton.SetBinding(VisualElement.IsVisibleProperty, new MultiBinding
                {
                    Converter = (IMultiValueConverter)FindResource("ConverterProductEnablePlus"),
                    Bindings =
                    {
                        new Binding("Price"),
                        new Binding("BindingContext.PreOrderDetailMenuPage.CurrentSpendLimitBalance", source: page),
                        new Binding("BindingContext.EnableSpendLimitCheck", source: page)
                    }
                });
                plusButton.SetBinding(ImageButton.CommandParameterProperty, new MultiBinding
                {
                    Converter = (IMultiValueConverter)FindResource("ConverterIncrementMealProductQuantity"),
                    Bindings =
                    {
                        new Binding("."),
                        new Binding(".", source: FindResource("Plus_Sign"))
                    }
                });
                plusFrame.Content = plusButton;
                quantityPanel.Children.Add(plusFrame);

                grid.Children.Add(quantityPanel);

                var totalLabel = new Label
                {
                    TextColor = Color.Black,
                    FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    VerticalTextAlignment = TextAlignment.Center,
                    Margin = new Thickness(0)
                };
                // The line total goes under the name in the left column, so it never overlaps the
                // quantity controls.
                Grid.SetRow(totalLabel, 1);
                Grid.SetColumn(totalLabel, 0);
                totalLabel.SetBinding(Label.TextProperty, new Binding("ProductTotalLine"));
                grid.Children.Add(totalLabel);

                card.Content = grid;
                return card;
            }

            private object FindResource(string key)
            {
                // Resources are searched from each entry of parentValues in order, so the first
                // element that defines the key wins; the application dictionary is only a
                // fallback, and a key found nowhere throws rather than returning null.
                foreach (var parent in parentValues)
                {
                    if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var value))
                        return value;
                }
                if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out var applicationValue))
                    return applicationValue;
                throw new KeyNotFoundException(key);
            }

            /// <summary>
            /// Name lookup walks parentValues in order and returns the first non-null match;
            /// elements with no name scope are skipped.
            /// </summary>
            private object FindReference(string name)
            {
                foreach (var parent in parentValues)
                {
                    if (parent is BindableObject bindable)
                    {
                        var found = NameScope.GetNameScope(bindable)?.FindByName(name);
                        if (found != null)
                            return found;
                    }
                }
                throw new KeyNotFoundException(name);
            }
        }
    }
}
