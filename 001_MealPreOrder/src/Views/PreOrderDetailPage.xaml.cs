/*
 * Shows a pre-order's meal lines in a grouped list and binds the page to the view model passed
 * into its constructor. The constructor gives that view model the page's navigation and installs
 * two templates built in code: a header showing each group's Key, and a product row with minus and
 * plus quantity buttons, name, cost, a delete button and a line total. Row buttons reach their
 * commands through the page (source: this), so the commands run on the page's view model while the
 * row item travels as the command parameter. Colors and converters are looked up in the page's
 * resources first, then in the application's.
 */
using MealPreOrder.Shared.Models;
using MealPreOrder.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace MealPreOrder.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PreOrderDetailPage : ContentPage
    {
        public PreOrderDetailPage(PreOrderDetailViewModel viewModel)
        {
            InitializeComponent();
            // Row bindings whose path starts with "BindingContext." use the page as their source,
            // so they resolve against this view model.
            BindingContext = viewModel;
            // The view model gets this page's navigation object, which belongs to the page.
            viewModel.Navigation = Navigation;
            // The row templates are built in code, so they are set on the named list here.
            PreOrderMealListView.GroupHeaderTemplate = CreateGroupHeaderTemplate();
            PreOrderMealListView.ItemTemplate = CreateProductItemTemplate();
        }

        /// <summary>
        /// Only the base behaviour runs when the page appears.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
   
		private DataTemplate CreateGroupHeaderTemplate()
		{
			// The factory runs once for each header cell the list creates, so each header gets its
			// own layout and label.
			return new DataTemplate(() =>
			{
				object backColor;
				// The key must be in the page or the application resources, because the unboxing
				// cast to Color below needs a boxed Color value.
				if (!Resources.TryGetValue("SecondaryBackColor", out backColor))
				{
					Application.Current.Resources.TryGetValue("SecondaryBackColor", out backColor);
				}

				var headerLayout = new StackLayout
				{
					HorizontalOptions = LayoutOptions.FillAndExpand,
					VerticalOptions = LayoutOptions.FillAndExpand,
					BackgroundColor = (Color)backColor,
					Padding = new Thickness(0, 10, 0, 10),
					Margin = new Thickness(0),
					Spacing = 0
				};

				var headerLabel = new Label
				{
					FontAttributes = FontAttributes.Bold,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					VerticalTextAlignment = TextAlignment.Center,
					HorizontalTextAlignment = TextAlignment.Center
				};
				// The binding path is relative to the group object, so each header shows that
				// group's Key.
				headerLabel.SetBinding(Label.TextProperty, "Key");

				headerLayout.Children.Add(headerLabel);
				// List templates must produce a Cell, so the layout is wrapped in a ViewCell.
				return new ViewCell { View = headerLayout };
			});
		}

        // Item template for a single product line of the pre-order (bound to PreOrderMealProductData).
        private DataTemplate CreateProductItemTemplate()
        {
            // Each row built here binds to one product item, and page-level values are reached
            // through bindings whose source is the page.
            return new DataTemplate(() =>
            {
                var cell = new ViewCell();

                var outerFrame = new Frame
                {
                    Margin = new Thickness(0),
                    BorderColor = (Color)GetResource("SecondaryBackColor"),
                    CornerRadius = 5f,
                    HasShadow = false,
                    IsClippedToBounds = true
                };
                // The converter receives the item's IsDirtyFlag, with the IsDirtyFlagBackColor
                // resource as its parameter, and its result becomes the frame's background.
                outerFrame.SetBinding(VisualElement.BackgroundColorProperty, new Binding(
                    nameof(PreOrderMealProductData.IsDirtyFlag),
                    converter: (IValueConverter)GetResource("ConverterShowDirtyBackground"),
                    converterParameter: GetResource("IsDirtyFlagBackColor")));

                var grid = new Grid
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    RowSpacing = 5d,
                    ColumnSpacing = 5d
                };
                // The grid has two auto-height rows and three columns: 100 units fixed, star, and
                // auto. Row 0 holds quantity, name and cost; row 1 holds delete and the total.
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(100) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                // At 95 units plus a 5-unit right margin, the stack fills the 100-unit first
                // column. It holds three 30-unit children separated by 5-unit spacing.
                var quantityStack = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Margin = new Thickness(0, 0, 5, 0),
                    Padding = new Thickness(0),
                    Spacing = 5d,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    WidthRequest = 95d,
                    MinimumWidthRequest = 95d
                };
                Grid.SetRow(quantityStack, 0);
                Grid.SetColumn(quantityStack, 0);

                // Minus button
                var minusButton = new ImageButton
                {
                    Source = "Minus_Sign.png",
                    Aspect = Aspect.AspectFit,
                    BorderColor = Color.Silver,
                    BorderWidth = 1d,
                    BackgroundColor = Color.Transparent,
                    Padding = new Thickness(5),
                    HeightRequest = 30d,
                    WidthRequest = 30d,
                    CornerRadius = 15,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Start
                };
                // The cell's own BindingContext is the product, so the command path goes through
                // the page. Minus and plus share this command and differ only in their parameter.
                minusButton.SetBinding(ImageButton.CommandProperty, new Binding("BindingContext.ReCalculateTotalCommand", source: this));
                // Visibility depends on the item's Quantity, passed through the
                // ConverterProductEnableMinus converter.
                minusButton.SetBinding(VisualElement.IsVisibleProperty, new Binding(
                    nameof(PreOrderMealProductData.Quantity),
                    converter: (IValueConverter)GetResource("ConverterProductEnableMinus")));
                // The command parameter combines two values: the product item and the Minus_Sign
                // resource. The converter turns them into the single object the command receives.
                var minusParameter = new MultiBinding
                {
                    Converter = (IMultiValueConverter)GetResource("ConverterIncrementMealProductQuantity")
                };
                minusParameter.Bindings.Add(new Binding("."));
                // A "." path with an explicit source yields the resource object itself, which
                // marks the step as a minus step.
                minusParameter.Bindings.Add(new Binding(".", source: GetResource("Minus_Sign")));
                minusButton.SetBinding(ImageButton.CommandParameterProperty, minusParameter);

                var minusFrame = CreateButtonFrame(minusButton);
                quantityStack.Children.Add(minusFrame);

                // Quantity display
                var quantityLabel = new Label
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    FontAttributes = FontAttributes.Bold,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                // The label shows the item's Quantity and updates whenever that property raises a
                // change.
                quantityLabel.SetBinding(Label.TextProperty, nameof(PreOrderMealProductData.Quantity));

                var quantityFrame = new Frame
                {
                    HeightRequest = 30d,
                    WidthRequest = 30d,
                    BorderColor = Color.Silver,
                    IsClippedToBounds = true,
                    CornerRadius = 15f,
                    BackgroundColor = (Color)GetResource("SecondaryBackColor"),
                    Padding = new Thickness(0),
                    Margin = new Thickness(0),
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    HasShadow = false,
                    Content = quantityLabel
                };
                quantityStack.Children.Add(quantityFrame);

                // Plus button
                var plusButton = new ImageButton
                {
                    Source = "Plus_Sign.png",
                    Aspect = Aspect.AspectFit,
                    BorderColor = Color.Silver,
                    BorderWidth = 1d,
                    BackgroundColor = Color.Transparent,
                    Padding = new Thickness(5),
                    HeightRequest = 30d,
                    WidthRequest = 30d,
                    CornerRadius = 15,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.End
                };
                // The plus button uses the same page-level command as the minus button.
                plusButton.SetBinding(ImageButton.CommandProperty, new Binding("BindingContext.ReCalculateTotalCommand", source: this));
                // Three inputs decide visibility, in this order: the item's Price, the current
                // spend-limit balance and whether the spend-limit check is on. The converter
                // receives them as an array in the order they are added.
                var plusVisible = new MultiBinding
                {
                    Converter = (IMultiValueConverter)GetResource("ConverterProductEnablePlus")
                };
                plusVisible.Bindings.Add(new Binding("Price"));
                // This path goes from the page's view model through its PreOrderDetailPage
                // property to the balance.
                plusVisible.Bindings.Add(new Binding("BindingContext.PreOrderDetailPage.CurrentSpendLimitBalance", source: this));
                plusVisible.Bindings.Add(new Binding("BindingContext.EnableSpendLimitCheck", source: this));
                plusButton.SetBinding(VisualElement.IsVisibleProperty, plusVisible);
                var plusParameter = new MultiBinding
                {
                    Converter = (IMultiValueConverter)GetResource("ConverterIncrementMealProductQuantity")
                };
                plusParameter.Bindings.Add(new Binding("."));
                // The Plus_Sign resource tells the command that this is a plus step.
                plusParameter.Bindings.Add(new Binding(".", source: GetResource("Plus_Sign")));
                plusButton.SetBinding(ImageButton.CommandParameterProperty, plusParameter);

                var plusFrame = CreateButtonFrame(plusButton);
                quantityStack.Children.Add(plusFrame);

                // The stack's row and column were set earlier, so adding it places it in the first
                // column of row 0.
                grid.Children.Add(quantityStack);

                // Product name
                var nameLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    VerticalTextAlignment = TextAlignment.Center
                };
                Grid.SetRow(nameLabel, 0);
                Grid.SetColumn(nameLabel, 1);
                nameLabel.SetBinding(Label.TextProperty, nameof(PreOrderMealProductData.Name));
                grid.Children.Add(nameLabel);

                // Product cost
                var costLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    VerticalTextAlignment = TextAlignment.Center
                };
                Grid.SetRow(costLabel, 0);
                Grid.SetColumn(costLabel, 2);
                // OneWay binding means the label only shows ProductCost and never writes back to
                // it.
                costLabel.SetBinding(Label.TextProperty, nameof(PreOrderMealProductData.ProductCost), BindingMode.OneWay);
                grid.Children.Add(costLabel);

                // Delete button
                var deleteButton = new ImageButton
                {
                    Source = "PreOrder_Delete.png",
                    HeightRequest = 40d,
                    WidthRequest = 40d,
                    CornerRadius = 20,
                    Aspect = Aspect.AspectFit,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    Margin = new Thickness(5)
                };
                Grid.SetRow(deleteButton, 1);
                Grid.SetColumn(deleteButton, 0);
                // Delete goes to the page view model's DeleteProductDetailCommand, and the next
                // binding passes the row's product item as its parameter.
                deleteButton.SetBinding(ImageButton.CommandProperty, new Binding("BindingContext.DeleteProductDetailCommand", source: this));
                deleteButton.SetBinding(ImageButton.CommandParameterProperty, ".");
                grid.Children.Add(deleteButton);

                // Product total
                var totalLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    VerticalTextAlignment = TextAlignment.Center
                };
                Grid.SetRow(totalLabel, 1);
                Grid.SetColumn(totalLabel, 1);
                // Spanning two columns lets the total sit under both the name and the cost,
                // aligned to the right edge.
                Grid.SetColumnSpan(totalLabel, 2);
                totalLabel.SetBinding(Label.TextProperty, nameof(PreOrderMealProductData.ProductTotal), BindingMode.OneWay);
                grid.Children.Add(totalLabel);

                // The grid becomes the content of the bordered frame whose background follows the
                // dirty flag.
                outerFrame.Content = grid;
                cell.View = outerFrame;
                return cell;
            });
        }

        /// <summary>
        /// Wraps a 30-unit round button in a transparent, shadowless, clipped frame of the same
        /// size. It uses no instance state, so it is static.
        /// </summary>
        private static Frame CreateButtonFrame(ImageButton button)
        {
            return new Frame
            {
                WidthRequest = 30d,
                HeightRequest = 30d,
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                BorderColor = Color.Transparent,
                BackgroundColor = Color.Transparent,
                IsClippedToBounds = true,
                HasShadow = false,
                Content = button
            };
        }

        /// <summary>
        /// Page resources win over application resources when both define the key.
        /// </summary>
        private object GetResource(string key)
        {
            // The null check guards against a page that has no resource dictionary of its own.
            if (Resources != null && Resources.TryGetValue(key, out object value))
            {
                return value;
            }
            // The application dictionary's indexer throws KeyNotFoundException when the key is
            // absent, so every key used above must exist in one of the two dictionaries.
            return Application.Current.Resources[key];
        }
    }
}
