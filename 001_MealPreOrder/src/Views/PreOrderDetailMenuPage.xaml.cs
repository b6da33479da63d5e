/*
 * Builds a pre-order meal product page entirely in code. It has a scrollable menu bar, a summary
 * strip with item count and total, product cards with plus and minus buttons, and a bottom panel
 * with Save, Quick View and Cancel. After the visual tree exists, the constructor sets a view
 * model from the service locator as BindingContext and gives it the page's Navigation and the meal
 * data; most controls bind to that view model. Three nested template classes build the rows of the
 * bound lists by calling back into the page or the shared resource dictionaries. Horizontal
 * scrolling sets the view model's ScrollLeft and ScrollRight flags, which show or hide the chevron
 * images, and the page raises CallbackEvent when it disappears.
 */
using MealPreOrder.Shared.Models;
using MealPreOrder.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections.Generic;
using System.Linq;
using MealPreOrder;
using MealPreOrder.Behaviours;
using MealPreOrder.Converters;
using MealPreOrder.Views.UserControls;
using Xamarin.Forms.Internals;
using Xamarin.Forms.PancakeView;

namespace MealPreOrder.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PreOrderDetailMenuPage : ContentPage
    {
        /// <summary>
        /// InitializeComponent runs first, so every binding is in place before BindingContext is
        /// assigned and the bindings resolve against the view model in one pass. The locator must
        /// return a PreOrderDetailMenuViewModel, because the next two lines cast it with as and
        /// dereference the result.
        /// </summary>
        public PreOrderDetailMenuPage(PreOrderMealData PreOrderMeal)
        {
            InitializeComponent();
            // Navigation and MealData are written onto the same instance the bindings now read, so
            // the view model can use both once its commands run.
            BindingContext = CommonServiceLocator.ServiceLocator.Current.GetInstance(typeof(PreOrderDetailMenuViewModel));
            (BindingContext as PreOrderDetailMenuViewModel).Navigation = Navigation;
            (BindingContext as PreOrderDetailMenuViewModel).MealData = PreOrderMeal;
        }

        protected override void OnAppearing()
        {
            

            base.OnAppearing();
        }
        /// <summary>
        /// Subscribers receive this page as sender and EventArgs.Empty as the payload.
        /// </summary>
        public event EventHandler<object> CallbackEvent;
        /// <summary>
        /// The event is raised on every disappearance, so a handler can run more than once during
        /// the page's lifetime.
        /// </summary>
        protected override void OnDisappearing()
        {
            CallbackEvent?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Sets the chevron flags from the scroll offset. For example, with content 600 wide in a
        /// view 400 wide, the largest offset is 200: ScrollX 200 clears ScrollRight, ScrollX 50
        /// sets both flags, and ScrollX 0 clears ScrollLeft. If the content is narrower than the
        /// view, the difference is negative, so ScrollRight is always false.
        /// </summary>
        private void ScrollView_Scrolled(object sender, ScrolledEventArgs e)
        {
            if ((sender as ScrollView).ContentSize.Width - (sender as ScrollView).Width <= e.ScrollX)
            {
                (BindingContext as PreOrderDetailMenuViewModel).ScrollRight = false;
            }

            else
            {
                (BindingContext as PreOrderDetailMenuViewModel).ScrollRight = true;
            }

            if(e.ScrollX == 0)
            {
                (BindingContext as PreOrderDetailMenuViewModel).ScrollLeft = false;
            }
            else
            {
                (BindingContext as PreOrderDetailMenuViewModel).ScrollLeft = true;
            }
                
        }

        /// <summary>
        /// Reads only application-level resources, not the page's own dictionary. A missing key
        /// throws from the dictionary indexer, and a value that is not a Color fails the cast.
        /// </summary>
        private static Color ResourceColor(string key) => (Color)Application.Current.Resources[key];

        private static double NamedFontSize(NamedSize size, Type elementType) => Device.GetNamedSize(size, elementType);

        /// <summary>
        /// Builds the full visual tree. The reverse-bool and date converters are kept in locals
        /// because bindings below use them directly. All converters also go into the page's
        /// Resources, which FindConverter and the templates' FindResource search, so Resources must
        /// be filled before any item template runs. pageContent is hidden while IsBusy is true and
        /// the loading dialog is shown at the same time. Paths starting with PreOrderDetailMenuPage
        /// read from an object nested in the view model. Each template receives its chain of
        /// ancestors as parentValues for resource lookup.
        /// </summary>
        private void InitializeComponent()
        {
            var converterReverseBool = new ConverterReverseBool();
            var converterPreOrderDateString = new ConverterPreOrderDateString();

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

            this.SetBinding(BindingContextProperty, "PreOrderDetailMenuViewModel");
            Shell.SetBackgroundColor(this, ResourceColor("PrimaryBackColor"));
            Shell.SetForegroundColor(this, ResourceColor("PrimaryForeColor"));
            Shell.SetNavBarHasShadow(this, false);
            BackgroundColor = ResourceColor("SecondaryBackColor");
            this.SetBinding(TitleProperty, "Title");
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
            pageHeader.SetBinding(UcPageHeaderWithBalance.MyHeadingLine2Property, new Binding("PreOrderDate", BindingMode.OneWay, converter: converterPreOrderDateString));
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

            var bottomPanel = new PancakeView
            {
                Border = new Border { Color = Color.Gray, Thickness = 2 },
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
                Visual = new CustomVisual(),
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
                Visual = new CustomVisual(),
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

        /// <summary>
        /// Each menu item becomes a rounded button that selects that menu when tapped. Its colours
        /// come from the item's IsSelected value.
        /// </summary>
        private DataTemplate CreateMenuButtonTemplate()
        {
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
                // The item's own BindingContext is the menu entry, so the command is read from the
                // page by binding with source this to BindingContext.MenuChangedCommand.
                button.SetBinding(Button.CommandProperty,
                    new Binding("BindingContext.MenuChangedCommand", source: this));
                // If the converter key is not found, FindConverter returns null and this binding
                // runs with no converter.
                button.SetBinding(VisualElement.BackgroundColorProperty,
                    new Binding("IsSelected", converter: FindConverter("ConverterSelectedMenuBackColor")));
                button.SetBinding(Button.TextColorProperty,
                    new Binding("IsSelected", converter: FindConverter("ConverterSelectedMenuForeColor")));
                // The path "." passes the whole menu item as the command parameter, so the command
                // knows which menu was tapped.
                button.SetBinding(Button.CommandParameterProperty, ".");

                return button;
            });
        }

        /// <summary>
        /// Searches the page's Resources first and then the application's, and the first hit wins.
        /// A value found under the key that is not an IValueConverter becomes null through the as
        /// cast, just like a missing key.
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

        /// <summary>
        /// Template source for the horizontal menu list; each item is delegated to the page's
        /// button template.
        /// </summary>
        private sealed class MenuListTemplate
        {
            internal object[] parentValues;
            internal PreOrderDetailMenuPage root;

            /// <summary>
            /// A new DataTemplate is created for each item and immediately materialized into a
            /// button.
            /// </summary>
            internal object LoadDataTemplate() => root.CreateMenuButtonTemplate().CreateContent();
        }

        /// <summary>
        /// Builds one product card per entry in SelectedMenuProductList. Resources come from
        /// FindResource, and the buttons bind their commands to the page's view model, not to the
        /// product.
        /// </summary>
        private sealed class MenuProductTemplate
        {
            internal object[] parentValues;
            internal PreOrderDetailMenuPage root;

            internal object LoadDataTemplate()
            {
                // The page is taken from root before anything else so the buttons can bind to
                // the page's BindingContext.
                var page = root;

                var card = new PancakeView
                {
                    IsClippedToBounds = true,
                    CornerRadius = new CornerRadius(10),
                    Padding = new Thickness(10),
                    Margin = new Thickness(0, 0, 0, 10)
                };
                NameScope.SetNameScope(card, new NameScope());
                // The card background follows IsSelected, with the SelectedBackColor resource as
                // the converter parameter. FindResource throws when a key is missing, so building
                // the card fails rather than falling back to a default.
                card.SetBinding(VisualElement.BackgroundColorProperty, new Binding("IsSelected",
                    converter: (IValueConverter)FindResource("ConverterShowSelectedBackColor"),
                    converterParameter: FindResource("SelectedBackColor")));

                var border = new Border { Thickness = 2 };
                border.SetBinding(Border.ColorProperty, new Binding("IsSelected",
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
                // The fixed 130 width fits the quantity panel, which requests 125 plus a 5 right
                // margin.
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
                // Spanning both rows keeps the buttons beside both the name row and the total row.
                Grid.SetRowSpan(quantityPanel, 2);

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
                // Plus and minus share ReCalculateTotalCommand. Direction is carried in the
                // parameter, which the multi-converter builds from the product and the Minus_Sign
                // resource. FindResource throws unless some parent or application dictionary holds
                // Minus_Sign.
                minusButton.SetBinding(ImageButton.CommandProperty, new Binding("BindingContext.ReCalculateTotalCommand", source: page));
                // The minus button is shown or hidden from the product's Quantity through the
                // minus converter.
                minusButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("Quantity",
                    converter: (IValueConverter)FindResource("ConverterProductEnableMinus")));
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

                // A 40 by 40 frame with corner radius 20 draws the quantity as a circle.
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
                // The plus button's visibility depends on three inputs: the product price, the
                // current spend limit balance and whether the spend limit check is on. The last
                // two are read from the page's view model.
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
                // Mirrors the minus parameter, but pairs the product with the Plus_Sign resource.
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
                Grid.SetRow(totalLabel, 1);
                Grid.SetColumn(totalLabel, 0);
                // The second row shows the product's ProductTotalLine under the name.
                totalLabel.SetBinding(Label.TextProperty, new Binding("ProductTotalLine"));
                grid.Children.Add(totalLabel);

                card.Content = grid;
                return card;
            }

            /// <summary>
            /// Walks parentValues in order from productList out to the page and skips entries that
            /// are not VisualElements; the first dictionary holding the key wins. For example,
            /// ConverterShowSelectedBackColor is found in the page's dictionary, which
            /// InitializeComponent filled. Application resources come next, and if neither has the
            /// key it throws KeyNotFoundException.
            /// </summary>
            private object FindResource(string key)
            {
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
            /// Returns the first element registered under the name in a name scope attached to any
            /// parent in parentValues. It throws KeyNotFoundException when no scope knows the name.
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

        /// <summary>
        /// Builds one quick view line with two columns: Column1 fills the width and is bold through
        /// the converter when IsHeader is set, and Column2 is sized to its text and right-aligned.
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
        /// Template source for the quick view list; each entry is built by the page's line view.
        /// </summary>
        private sealed class QuickViewProductTemplate
        {
            internal object[] parentValues;
            internal PreOrderDetailMenuPage root;

            internal object LoadDataTemplate() => root.CreateMenuLineView();
        }
    }
}
