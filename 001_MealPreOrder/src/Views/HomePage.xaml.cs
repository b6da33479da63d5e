/*
 * Builds the home screen in code and binds it to a HomeViewModel taken from the service locator.
 * The constructor calls InitializeComponent, which creates the page's converters, colours, header,
 * action tiles, description and login button, then assigns the view model as BindingContext so
 * every binding resolves against it. Two flags drive visibility: IsBusy swaps the page content for
 * a loading dialog, and IsLoggedIn swaps the login button for the action tiles. CreateActionTile
 * and CreateActionLabel build each tile, and GetResource looks up styles and colours in page
 * resources first, then in application resources.
 */
using CommonServiceLocator;
using MealPreOrder.Behaviours;
using MealPreOrder.Converters;
using MealPreOrder.ViewModels;
using MealPreOrder.Views.UserControls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MealPreOrder.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : ContentPage
    {
        public HomePage()
        {
            InitializeComponent();

            // The view model is resolved after InitializeComponent has built the controls, and the
            // assignment here replaces the BindingContext the controls see. The cast on the next
            // line throws if the locator returns anything other than a HomeViewModel.
            BindingContext = ServiceLocator.Current.GetInstance(typeof(HomeViewModel));
            ((HomeViewModel)BindingContext).Navigation = Navigation;
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        /// <summary>
        /// Builds the visual tree bottom-up: each container is fully populated before it is placed
        /// in its parent, and the root stack becomes Content last.
        /// </summary>
        private void InitializeComponent ()
        {
            // The page dictionary holds only these two converters. Every colour and style
            // requested later falls through to the application dictionary in GetResource. The
            // converters must be added before the first GetResource<IValueConverter> call, or the
            // lookup would go to the application dictionary instead.
            Resources = new ResourceDictionary ();
            Resources.Add ("ConverterReverseBool", new ConverterReverseBool ());
            Resources.Add ("ConverterShowVisibleIfStringNotNull", new ConverterShowVisibleIfStringNotNull ());

            SetBinding (BindingContextProperty, new Binding ("HomeViewModel"));
            Shell.SetBackgroundColor (this, GetResource<Color> ("PrimaryBackColor"));
            Shell.SetForegroundColor (this, GetResource<Color> ("PrimaryForeColor"));
            Shell.SetNavBarHasShadow (this, false);
            BackgroundImageSource = "Ami_Background.png";
            Padding = new Thickness (0);
            SetBinding (TitleProperty, new Binding ("Title"));

            // The behaviour receives the LoadHomeCommand and the page's current BindingContext;
            // the binding with source: this follows later BindingContext changes, including the
            // assignment in the constructor.
            var behaviour = new HomePageBehaviour ();
            behaviour.SetBinding (HomePageBehaviour.MyCommandProperty, new Binding ("LoadHomeCommand"));
            behaviour.SetBinding (HomePageBehaviour.MyHomeProperty, new Binding ("BindingContext", source: this));
            Behaviors.Add (behaviour);

            // Header text is partly fixed and partly bound into nested view-model paths. If an
            // intermediate object such as UserDetailsPage.User is null, that binding yields no
            // value instead of throwing.
            var header = new UcPageHeaderWithBalance ();
            header.SetValue (UcPageHeaderWithBalance.MyStatusMessageProperty, "Loading Account Balance");
            header.SetValue (UcPageHeaderWithBalance.MyHeadingLine1Property, "Welcome");
            header.SetBinding (UcPageHeaderWithBalance.MyHeadingLine2Property, new Binding ("UserDetailsPage.User.FirstName"));
            header.SetValue (UcPageHeaderWithBalance.MyHeadingFontSizeProperty, 18);
            header.SetValue (UcPageHeaderWithBalance.MyHeadingFontFamilyProperty, "");
            header.SetBinding (UcPageHeaderWithBalance.MyIsLoggedInProperty, new Binding ("IsLoggedIn"));
            // The logo is shown only while logged out, because ConverterReverseBool inverts
            // IsLoggedIn; the header also receives IsLoggedIn unchanged on the line above.
            header.SetBinding (UcPageHeaderWithBalance.MyShowLogoImageProperty,
                new Binding ("IsLoggedIn", BindingMode.OneWay, converter: GetResource<IValueConverter> ("ConverterReverseBool")));
            header.SetValue (UcPageHeaderWithBalance.MyFormattedBalanceLabelProperty, "Balance");
            header.SetBinding (UcPageHeaderWithBalance.MyFormattedBalanceProperty, new Binding ("HomePage.FormattedBalance"));
            header.SetBinding (UcPageHeaderWithBalance.MyFormattedAvailableLabelProperty, new Binding ("HomePage.FormattedAvailableLabel"));
            header.SetBinding (UcPageHeaderWithBalance.MyFormattedAvailableProperty, new Binding ("HomePage.FormattedAvailable"));

            var actionsLabel = new Label
            {
                Text = "Actions",
                FontSize = Device.GetNamedSize (NamedSize.Small, typeof (Label)),
                TextColor = Color.Gray,
                BackgroundColor = GetResource<Color> ("LabelBackColor"),
                Margin = new Thickness (0),
                Padding = new Thickness (0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center
            };

            // SpaceEvenly spreads the four tiles with equal gaps. Each tile sets its own
            // visibility, so hidden tiles drop out and the remaining ones are re-spaced.
            var actionsLayout = new FlexLayout
            {
                Margin = new Thickness (0),
                Padding = new Thickness (0),
                IsClippedToBounds = true,
                JustifyContent = FlexJustify.SpaceEvenly,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            // Each tile takes a visibility path, an icon, a command path and two caption lines, so
            // tiles can be enabled per user by the view model's Show… properties.
            actionsLayout.Children.Add (CreateActionTile ("ShowUserDetails", "MenuBar_UserDetails.png", "UserDetailsCommand", "Your", "Details"));
            actionsLayout.Children.Add (CreateActionTile ("ShowPreOrders", "MenuBar_PreOrder.png", "PreOrderMealsCommand", "Pre-order", "Meals"));
            actionsLayout.Children.Add (CreateActionTile ("ShowTransactionHistory", "MenuBar_Transactions.png", "TransactionsCommand", "Purchase", "History"));
            // Help passes an empty second line, so its tile still gets two label rows and keeps
            // the same height as the other tiles.
            actionsLayout.Children.Add (CreateActionTile ("ShowHelp", "MenuBar_Help.png", "HelpCommand", "Help", ""));

            var actionsStack = new StackLayout
            {
                Margin = new Thickness (0),
                Padding = new Thickness (0),
                Spacing = 10,
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.Center
            };
            actionsStack.Children.Add (actionsLabel);
            actionsStack.Children.Add (actionsLayout);

            var actionsFrame = new Frame
            {
                BorderColor = GetResource<Color> ("LabelBackColor"),
                CornerRadius = 15f,
                BackgroundColor = GetResource<Color> ("LabelBackColor"),
                HasShadow = false,
                IsClippedToBounds = true,
                Margin = new Thickness (10, 30, 10, 10),
                Padding = new Thickness (0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Content = actionsStack
            };
            // Actions appear only when logged in; the login stack below uses the reversed flag, so
            // one of the two is shown at a time.
            actionsFrame.SetBinding (IsVisibleProperty, new Binding ("IsLoggedIn"));

            // The description is rendered as HTML markup, and its frame is shown only when
            // ConverterShowVisibleIfStringNotNull accepts HomePage.Description.
            var descriptionLabel = new Label
            {
                TextType = TextType.Html,
                Style = GetResource<Style> ("CommonPageDescriptionLabel")
            };
            descriptionLabel.SetBinding (Label.TextProperty, new Binding ("HomePage.Description", BindingMode.OneWay) { UpdateSourceEventName = "PropertyChanged" });

            var descriptionFrame = new Frame
            {
                Style = GetResource<Style> ("CommonPageDescriptionFrame"),
                HasShadow = false,
                IsClippedToBounds = true,
                Content = descriptionLabel
            };
            descriptionFrame.SetBinding (IsVisibleProperty,
                new Binding ("HomePage.Description", converter: GetResource<IValueConverter> ("ConverterShowVisibleIfStringNotNull")));

            var loginButton = new Button
            {
                Text = "Log In",
                Style = GetResource<Style> ("MainSubmitButtonStyle")
            };
            loginButton.SetBinding (Button.CommandProperty, new Binding ("LoginCommand"));

            var loginStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.Center
            };
            // Shown while IsLoggedIn is false, through the same ConverterReverseBool used for the
            // header logo.
            loginStack.SetBinding (IsVisibleProperty,
                new Binding ("IsLoggedIn", converter: GetResource<IValueConverter> ("ConverterReverseBool")));
            loginStack.Children.Add (loginButton);

            var contentStack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                Padding = new Thickness (0),
                Margin = new Thickness (0),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = GetResource<Color> ("SecondaryBackColor")
            };
            // Stacking order top to bottom: header, actions, description, login button; with
            // Spacing 0 the frames' own margins, such as the 30-unit top margin on actions, set
            // the gaps.
            contentStack.Children.Add (header);
            contentStack.Children.Add (actionsFrame);
            contentStack.Children.Add (descriptionFrame);
            contentStack.Children.Add (loginStack);

            var scrollView = new ScrollView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness (0),
                Padding = new Thickness (0),
                Content = contentStack
            };
            // With AbsoluteLayoutFlags.All, the bounds (0, 0, 1, 1) are proportional: x and y are
            // 0 and width and height are 100 percent, so the scroll view fills the whole absolute
            // layout.
            AbsoluteLayout.SetLayoutBounds (scrollView, new Rectangle (0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags (scrollView, AbsoluteLayoutFlags.All);

            var absoluteLayout = new AbsoluteLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness (0),
                Padding = new Thickness (0)
            };
            absoluteLayout.Children.Add (scrollView);

            var pageStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness (0),
                Spacing = 0,
                Padding = new Thickness (0)
            };
            // Page content is hidden while IsBusy is true; the loading dialog below binds to
            // IsBusy directly, so exactly one of them is visible for any boolean value of IsBusy.
            pageStack.SetBinding (IsVisibleProperty,
                new Binding ("IsBusy", BindingMode.OneWay, GetResource<IValueConverter> ("ConverterReverseBool")) { UpdateSourceEventName = "PropertyChanged" });
            pageStack.Children.Add (absoluteLayout);

            var loadingDialog = new UcLoadingDialog ();
            loadingDialog.SetValue (UcLoadingDialog.MyStatusMessageProperty, "Loading Home Page");
            loadingDialog.SetBinding (IsVisibleProperty, new Binding ("IsBusy", BindingMode.OneWay) { UpdateSourceEventName = "PropertyChanged" });

            var rootStack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness (0),
                Spacing = 0,
                Padding = new Thickness (0)
            };
            // The menu bar is added after both the page and the loading dialog and has no
            // visibility binding here, so it stays at the bottom whether or not the page is busy.
            rootStack.Children.Add (pageStack);
            rootStack.Children.Add (loadingDialog);
            rootStack.Children.Add (new UcMenuBar ());

            Content = rootStack;
        }

        /// <summary>
        /// Returns a 100-wide, single-column grid: row 0 holds a round icon button and row 1 holds
        /// two caption lines. Both rows are Auto, so the tile height follows its content. The
        /// grid's own IsVisible is bound to visibleBindingPath, and the button's command is bound
        /// to commandPath, both on the inherited BindingContext.
        /// </summary>
        private Grid CreateActionTile (string visibleBindingPath, string imageSource, string commandPath, string firstLine, string secondLine)
        {
            var grid = new Grid
            {
                HorizontalOptions = LayoutOptions.Center,
                WidthRequest = 100,
                VerticalOptions = LayoutOptions.Center,
                IsClippedToBounds = true,
                Margin = new Thickness (0),
                Padding = new Thickness (0),
                RowSpacing = 0,
                ColumnSpacing = 0
            };
            grid.SetBinding (IsVisibleProperty, new Binding (visibleBindingPath));
            grid.RowDefinitions.Add (new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add (new RowDefinition { Height = GridLength.Auto });
            grid.ColumnDefinitions.Add (new ColumnDefinition ());

            // CornerRadius 30 is half of the 60×60 size, which makes the button a circle; the
            // 10-unit padding keeps the icon inside that circle.
            var imageButton = new ImageButton
            {
                Source = imageSource,
                Aspect = Aspect.AspectFit,
                Padding = new Thickness (10),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                HeightRequest = 60,
                WidthRequest = 60,
                CornerRadius = 30,
                BackgroundColor = GetResource<Color> ("SoftOrangeColor")
            };
            imageButton.SetBinding (ImageButton.CommandProperty, new Binding (commandPath));

            // The frame matches the button's 60×60 size and radius so its shadow follows the
            // circle. IsClippedToBounds is false here so the shadow is not cut off, unlike the
            // surrounding grid, which does clip.
            var imageFrame = new Frame
            {
                BorderColor = GetResource<Color> ("SoftOrangeColor"),
                HeightRequest = 60,
                WidthRequest = 60,
                CornerRadius = 30f,
                BackgroundColor = GetResource<Color> ("SoftOrangeColor"),
                HasShadow = true,
                IsClippedToBounds = false,
                Margin = new Thickness (0, 10, 0, 0),
                HorizontalOptions = LayoutOptions.Center,
                Padding = new Thickness (0),
                Content = imageButton
            };
            Grid.SetRow (imageFrame, 0);
            Grid.SetColumn (imageFrame, 0);
            grid.Children.Add (imageFrame);

            var textStack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Margin = new Thickness (0, 10, 0, 10),
                Padding = new Thickness (0),
                Spacing = 0
            };
            Grid.SetRow (textStack, 1);
            Grid.SetColumn (textStack, 0);
            textStack.Children.Add (CreateActionLabel (firstLine));
            textStack.Children.Add (CreateActionLabel (secondLine));
            grid.Children.Add (textStack);

            return grid;
        }

        /// <summary>
        /// Both caption lines share this style; an empty string still produces a label, which keeps
        /// tile heights equal.
        /// </summary>
        private Label CreateActionLabel (string text)
        {
            return new Label
            {
                Text = text,
                FontSize = Device.GetNamedSize (NamedSize.Small, typeof (Label)),
                TextColor = Color.Gray,
                BackgroundColor = GetResource<Color> ("LabelBackColor"),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                Margin = new Thickness (0)
            };
        }

        /// <summary>
        /// Looks in the page dictionary first, then in Application.Current.Resources. The
        /// application indexer throws if the key is missing there too, and the cast throws if the
        /// stored value is not a T. For example, "PrimaryBackColor" is not in the page dictionary,
        /// so it comes from the application and is unboxed to Color.
        /// </summary>
        private T GetResource<T> (string key)
        {
            if (Resources != null && Resources.TryGetValue (key, out var value))
                return (T)value;
            return (T)Application.Current.Resources[key];
        }
    }
}
