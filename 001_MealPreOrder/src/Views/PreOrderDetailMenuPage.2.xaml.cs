using System;
using System.Linq;
using MealPreOrder;
using MealPreOrder.ViewModels;
using MealPreOrder.Behaviours;
using MealPreOrder.Converters;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MealPreOrder.Views.UserControls;
using MealPreOrder.Shared.Models;

namespace MealPreOrder.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PreOrderDetailMenuPage : ContentPage
    {
        /// <summary>
        /// Builds the whole page in code; the view model comes from binding BindingContext to the
        /// inherited context's "PreOrderDetailMenuViewModel" property.
        /// </summary>
        public PreOrderDetailMenuPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Throws if the key is missing from application resources or isn't a Color.
        /// </summary>
        private static Color ResourceColor(string key) => (Color)Application.Current.Resources[key];

        private static double NamedFontSize(NamedSize size, Type elementType) => Device.GetNamedSize(size, elementType);

        private void InitializeComponent()
        {
            var converterReverseBool = new ConverterReverseBool();
            var converterPreOrderDateString = new ConverterPreOrderDateString();

            MyPreOrderDetailMenuPage = this;

            Resources = new ResourceDictionary
            {
                { "ConverterReverseBool", converterReverseBool },
                { "ConverterPreOrderDateString", converterPreOrderDateString },
                { "ConverterShowVisibleIfStringNotNull", new ConverterShowVisibleIfStringNotNull() },
                { "ConverterSelectedMenuBackColor", new ConverterSelectedMenuBackColor() },
                { "ConverterSelectedMenuForeColor", new ConverterSelectedMenuForeColor() },
                { "ConverterIncrementMealProductQuantity", new ConverterIncrementMealProductQuantity() },
                { "ConverterShowSelectedBackColor", new ConverterShowSelectedBackColor() },
                { "ConverterShowSelectedBorderColor", new ConverterShowSelectedBorderColor() },
                { "ConverterIsHeaderSetBold", new ConverterIsHeaderSetBold() },
                { "ConverterProductEnablePlus", new ConverterProductEnablePlus() },
                { "ConverterProductEnableMinus", new ConverterProductEnableMinus() }
            };

            SetBinding(BindingContextProperty, "PreOrderDetailMenuViewModel");
            Shell.SetBackgroundColor(this, ResourceColor("PrimaryBackColor"));
            Shell.SetForegroundColor(this, ResourceColor("PrimaryForeColor"));
            Shell.SetNavBarHasShadow(this, false);
            BackgroundColor = ResourceColor("SecondaryBackColor");
            SetBinding(TitleProperty, "Title");
            Padding = new Thickness(0);

            var pageBehaviour = new PreOrderDetailMenuPageBehaviour();
            pageBehaviour.SetBinding(PreOrderDetailMenuPageBehaviour.MyCommandProperty, "LoadPreOrderPageDetailMenuCommand");
            pageBehaviour.SetBinding(PreOrderDetailMenuPageBehaviour.MyPreOrderPageDetailMenuProperty, new Binding("BindingContext", source: this));
            Behaviors.Add(pageBehaviour);

            var rootLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0),
                Spacing = 0,
                Padding = new Thickness(0)
            };

            var pageContent = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0),
                Spacing = 0,
                Padding = new Thickness(0)
            };
            pageContent.SetBinding(IsVisibleProperty, new Binding("IsBusy", BindingMode.OneWay, converterReverseBool));

            var contentLayout = new AbsoluteLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0),
                Padding = new Thickness(0)
            };

            var contentScroll = new ScrollView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                BackgroundColor = ResourceColor("SecondaryBackColor"),
                Margin = new Thickness(0, 0, 0, 10)
            };
            AbsoluteLayout.SetLayoutBounds(contentScroll, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(contentScroll, AbsoluteLayoutFlags.All);

            var contentStack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Padding = new Thickness(0, 0, 0, 0),
                Spacing = 0,
                VerticalOptions = LayoutOptions.Start,
                Margin = new Thickness(0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = ResourceColor("SecondaryBackColor")
            };

            var pageHeader = new UcPageHeaderWithBalance();
            pageHeader.SetValue(UcPageHeaderWithBalance.MyStatusMessageProperty, "Loading Page Header");
            pageHeader.SetValue(UcPageHeaderWithBalance.MyIsLoggedInProperty, true);
            pageHeader.SetValue(UcPageHeaderWithBalance.MyShowLogoImageProperty, false);
            pageHeader.SetValue(UcPageHeaderWithBalance.MyHeadingLine1Property, "Pre-order Meals - Product Menu");
            pageHeader.SetBinding(UcPageHeaderWithBalance.MyHeadingLine2Property, new Binding("PreOrderDate", converter: converterPreOrderDateString));
            pageHeader.SetBinding(UcPageHeaderWithBalance.MyFormattedBalanceProperty, "PreOrderDetailMenuPage.FormattedBalance");
            pageHeader.SetBinding(UcPageHeaderWithBalance.MyFormattedBalanceLabelProperty, "PreOrderDetailMenuPage.FormattedBalanceLabel");
            pageHeader.SetBinding(UcPageHeaderWithBalance.MyFormattedAvailableProperty, "PreOrderDetailMenuPage.FormattedAvailable");
            pageHeader.SetBinding(UcPageHeaderWithBalance.MyFormattedAvailableLabelProperty, "PreOrderDetailMenuPage.FormattedAvailableLabel");
            pageHeader.SetValue(UcPageHeaderWithBalance.MyHeadingFontSizeProperty, 18);
            pageHeader.SetValue(UcPageHeaderWithBalance.MyHeadingFontFamilyProperty, "AcademyOpti_Bold");
            contentStack.Children.Add(pageHeader);

            var menuBar = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(0),
                Margin = new Thickness(0),
                Spacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            var scrollLeftLayout = new StackLayout
            {
                WidthRequest = 30,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            var scrollLeftImage = new Image
            {
                Source = "Chervon_Left.png",
                Aspect = Aspect.AspectFill,
                WidthRequest = 10,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            scrollLeftImage.SetBinding(IsVisibleProperty, "ScrollLeft");
            scrollLeftLayout.Children.Add(scrollLeftImage);
            menuBar.Children.Add(scrollLeftLayout);

            var menuScroll = new ScrollView
            {
                Orientation = ScrollOrientation.Horizontal,
                VerticalScrollBarVisibility = ScrollBarVisibility.Never,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            menuScroll.Scrolled += ScrollView_Scrolled;

            var menuList = new StackLayout
            {
                Orientation = StackOrientation.Horizontal
            };
            menuList.SetBinding(BindableLayout.ItemsSourceProperty, "PreOrderDetailMenuPage.MenuList");
            var menuListTemplate = new MenuListTemplate
            {
                parentValues = new object[] { menuList, menuScroll, menuBar, contentStack, contentScroll, contentLayout, pageContent, rootLayout, this },
                root = this
            };
            BindableLayout.SetItemTemplate(menuList, new DataTemplate(menuListTemplate.LoadDataTemplate));
            menuScroll.Content = menuList;
            menuBar.Children.Add(menuScroll);

            var scrollRightLayout = new StackLayout
            {
                WidthRequest = 30
            };
            var scrollRightImage = new Image
            {
                Source = "Chervon_Right.png",
                Aspect = Aspect.AspectFill,
                WidthRequest = 10,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            scrollRightImage.SetBinding(IsVisibleProperty, "ScrollRight");
            scrollRightLayout.Children.Add(scrollRightImage);
            menuBar.Children.Add(scrollRightLayout);
            contentStack.Children.Add(menuBar);

            var summaryGrid = new Grid
            {
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0, 10, 0, 10),
                Padding = new Thickness(10),
                ColumnSpacing = 0,
                RowSpacing = 0,
                BackgroundColor = ResourceColor("PrimaryBackColor"),
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };
            var summaryBrush = new LinearGradientBrush
            {
                EndPoint = new Point(1, 0)
            };
            summaryBrush.GradientStops.Add(new GradientStop { Color = ResourceColor("PrimaryBackColor"), Offset = 0.1f });
            summaryBrush.GradientStops.Add(new GradientStop { Color = Color.FromRgb(246, 196, 77), Offset = 1f });
            summaryGrid.Background = summaryBrush;

            var yourItemsLabel = new Label
            {
                Text = "Your Items",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.End,
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = Color.White,
                FontSize = NamedFontSize(NamedSize.Small, typeof(Label)),
                FontAttributes = FontAttributes.Bold
            };
            Grid.SetRow(yourItemsLabel, 0);
            Grid.SetColumn(yourItemsLabel, 0);
            summaryGrid.Children.Add(yourItemsLabel);

            var quantityFrame = new Frame
            {
                BackgroundColor = Color.White,
                BorderColor = Color.White,
                CornerRadius = 20f,
                HeightRequest = 40,
                WidthRequest = 40,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(5),
                Padding = new Thickness(0),
                HasShadow = false,
                IsClippedToBounds = true
            };
            Grid.SetRow(quantityFrame, 0);
            Grid.SetColumn(quantityFrame, 1);
            var quantityLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = ResourceColor("PrimaryBackColor"),
                BackgroundColor = Color.White,
                FontAttributes = FontAttributes.Bold
            };
            quantityLabel.SetBinding(Label.TextProperty, "TotalQuantity");
            quantityFrame.Content = quantityLabel;
            summaryGrid.Children.Add(quantityFrame);

            var selectedMenuLabel = new Label
            {
                TextColor = Color.White,
                FontAttributes = FontAttributes.Bold,
                FontSize = NamedFontSize(NamedSize.Small, typeof(Label)),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center
            };
            Grid.SetRow(selectedMenuLabel, 0);
            Grid.SetColumn(selectedMenuLabel, 2);
            selectedMenuLabel.SetBinding(Label.TextProperty, "SelectedMenuText");
            summaryGrid.Children.Add(selectedMenuLabel);

            var totalFrame = new Frame
            {
                BackgroundColor = Color.White,
                BorderColor = Color.White,
                CornerRadius = 20f,
                HeightRequest = 40,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(5),
                Padding = new Thickness(0),
                HasShadow = false,
                IsClippedToBounds = true
            };
            Grid.SetRow(totalFrame, 0);
            Grid.SetColumn(totalFrame, 3);
            var totalLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.End,
                Padding = new Thickness(10, 0, 10, 0),
                Spacing = 0
            };
            var totalCaptionLabel = new Label
            {
                Text = "Total = ",
                TextColor = ResourceColor("PrimaryBackColor"),
                FontSize = NamedFontSize(NamedSize.Small, typeof(Label)),
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.End,
                VerticalTextAlignment = TextAlignment.Center,
                Padding = new Thickness(0),
                Margin = new Thickness(0)
            };
            totalLayout.Children.Add(totalCaptionLabel);
            var currencyLabel = new Label
            {
                TextColor = ResourceColor("PrimaryBackColor"),
                FontSize = NamedFontSize(NamedSize.Small, typeof(Label)),
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.End,
                VerticalTextAlignment = TextAlignment.Center,
                Padding = new Thickness(0),
                Margin = new Thickness(0)
            };
            currencyLabel.SetBinding(Label.TextProperty, "PreOrderDetailMenuPage.CurrencySymbol");
            totalLayout.Children.Add(currencyLabel);
            var totalCostLabel = new Label
            {
                TextColor = ResourceColor("PrimaryBackColor"),
                FontSize = NamedFontSize(NamedSize.Small, typeof(Label)),
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                Padding = new Thickness(0),
                Margin = new Thickness(0)
            };
            totalCostLabel.SetBinding(Label.TextProperty, "TotalCost", stringFormat: "{0:0.00}");
            totalLayout.Children.Add(totalCostLabel);
            totalFrame.Content = totalLayout;
            summaryGrid.Children.Add(totalFrame);
            contentStack.Children.Add(summaryGrid);

            var productsLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Margin = new Thickness(10),
                Padding = new Thickness(0),
                Spacing = 10
            };
            var productList = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Padding = new Thickness(0),
                Margin = new Thickness(0),
                Spacing = 0
            };
            productList.SetBinding(BindableLayout.ItemsSourceProperty, "SelectedMenuProductList");
            var productTemplate = new MenuProductTemplate
            {
                parentValues = new object[] { productList, productsLayout, contentStack, contentScroll, contentLayout, pageContent, rootLayout, this },
                root = this
            };
            BindableLayout.SetItemTemplate(productList, new DataTemplate(productTemplate.LoadDataTemplate));
            productsLayout.Children.Add(productList);
            contentStack.Children.Add(productsLayout);

            contentScroll.Content = contentStack;
            contentLayout.Children.Add(contentScroll);
            pageContent.Children.Add(contentLayout);
            rootLayout.Children.Add(pageContent);

            var loadingDialog = new UcLoadingDialog();
            loadingDialog.SetValue(UcLoadingDialog.MyStatusMessageProperty, "Loading Pre-order Meal Product Menu Page");
            loadingDialog.SetBinding(IsVisibleProperty, "IsBusy", BindingMode.OneWay);
            rootLayout.Children.Add(loadingDialog);

            var bottomBar = new StackLayout
            {
                BackgroundColor = Color.White,
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0),
                Spacing = 0,
                Margin = new Thickness(0)
            };
            bottomBar.SetBinding(HeightRequestProperty, "MenubarHeight");

            var bottomPanel = new Xamarin.Forms.PancakeView.PancakeView
            {
                Border = new Xamarin.Forms.PancakeView.Border { Color = Color.Gray, Thickness = 2 },
                BackgroundColor = ResourceColor("LabelBackColor"),
                CornerRadius = new CornerRadius(10, 10, 0, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0),
                Padding = new Thickness(5)
            };

            var bottomLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Padding = new Thickness(0),
                Margin = new Thickness(0),
                Spacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var quickViewScroll = new ScrollView
            {
                Orientation = ScrollOrientation.Vertical,
                Margin = new Thickness(10),
                HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            quickViewScroll.SetBinding(IsVisibleProperty, "ShowQuickView");
            var quickViewList = new StackLayout
            {
                Orientation = StackOrientation.Vertical
            };
            quickViewList.SetBinding(BindableLayout.ItemsSourceProperty, "QuickViewProductsList");
            var quickViewTemplate = new QuickViewProductTemplate
            {
                parentValues = new object[] { quickViewList, quickViewScroll, bottomLayout, bottomPanel, bottomBar, rootLayout, this },
                root = this
            };
            BindableLayout.SetItemTemplate(quickViewList, new DataTemplate(quickViewTemplate.LoadDataTemplate));
            quickViewScroll.Content = quickViewList;
            bottomLayout.Children.Add(quickViewScroll);

            var buttonBar = new FlexLayout
            {
                JustifyContent = FlexJustify.SpaceEvenly,
                IsClippedToBounds = true,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                Padding = new Thickness(5),
                BackgroundColor = ResourceColor("LabelBackColor")
            };

            var saveLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                Spacing = 0
            };
            saveLayout.Children.Add(new BoxView
            {
                HeightRequest = 1,
                WidthRequest = 160,
                Margin = new Thickness(0),
                BackgroundColor = ResourceColor("LabelBackColor")
            });
            var saveButton = new Button
            {
                Visual = (IVisual)new VisualTypeConverter().ConvertFromInvariantString("Custom"),
                Text = "Save",
                HeightRequest = 40,
                FontSize = NamedFontSize(NamedSize.Medium, typeof(Button)),
                Margin = new Thickness(10, 6, 10, 0),
                Padding = new Thickness(10, 0, 10, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                CornerRadius = 20,
                BackgroundColor = ResourceColor("BtnSaveBackColor"),
                TextColor = ResourceColor("BtnSaveForeColor")
            };
            saveButton.SetBinding(Button.CommandProperty, "AddMenuDetailCommand");
            saveLayout.Children.Add(saveButton);
            buttonBar.Children.Add(saveLayout);

            var quickViewLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Padding = new Thickness(5),
                Spacing = 5,
                Margin = new Thickness(0),
                HeightRequest = 40,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = Color.Transparent
            };
            var quickViewTap = new TapGestureRecognizer();
            quickViewTap.SetBinding(TapGestureRecognizer.CommandProperty, "QuickViewCommand");
            quickViewLayout.GestureRecognizers.Add(quickViewTap);
            quickViewLayout.Children.Add(new Label
            {
                Text = "Quick View",
                FontSize = NamedFontSize(NamedSize.Micro, typeof(Label)),
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = Color.Transparent,
                TextColor = Color.DodgerBlue
            });
            var quickViewUpImage = new Image
            {
                Source = "Chervon_Up.png",
                Aspect = Aspect.AspectFit,
                Margin = new Thickness(0),
                HeightRequest = 20,
                WidthRequest = 150,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            quickViewUpImage.SetBinding(IsVisibleProperty, new Binding("ShowQuickView", converter: converterReverseBool));
            quickViewLayout.Children.Add(quickViewUpImage);
            var quickViewDownImage = new Image
            {
                Source = "Chervon_Down.png",
                Aspect = Aspect.AspectFit,
                Margin = new Thickness(0),
                HeightRequest = 20,
                WidthRequest = 150,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            quickViewDownImage.SetBinding(IsVisibleProperty, "ShowQuickView");
            quickViewLayout.Children.Add(quickViewDownImage);
            buttonBar.Children.Add(quickViewLayout);

            var cancelLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                Spacing = 0
            };
            cancelLayout.Children.Add(new BoxView
            {
                HeightRequest = 1,
                WidthRequest = 160,
                Margin = new Thickness(0),
                BackgroundColor = ResourceColor("LabelBackColor")
            });
            var cancelButton = new Button
            {
                Visual = (IVisual)new VisualTypeConverter().ConvertFromInvariantString("Custom"),
                Text = "Cancel",
                HeightRequest = 40,
                FontSize = NamedFontSize(NamedSize.Medium, typeof(Button)),
                Margin = new Thickness(10, 6, 10, 0),
                Padding = new Thickness(10, 0, 10, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                CornerRadius = 20,
                BackgroundColor = ResourceColor("BtnCancelBackColor"),
                TextColor = ResourceColor("BtnCancelForeColor")
            };
            cancelButton.SetBinding(Button.CommandProperty, "CancelMenuDetailCommand");
            cancelLayout.Children.Add(cancelButton);
            buttonBar.Children.Add(cancelLayout);

            bottomLayout.Children.Add(buttonBar);
            bottomPanel.Content = bottomLayout;
            bottomBar.Children.Add(bottomPanel);
            rootLayout.Children.Add(bottomBar);

            Content = rootLayout;
        }
    }
}
