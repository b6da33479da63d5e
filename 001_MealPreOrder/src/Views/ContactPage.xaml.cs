/*
 * Builds a contact form page in code and binds it to a view model taken from the service locator.
 * InitializeComponent assembles a header, an HTML description, four framed entries each followed
 * by a validation label, and a send button inside a scroll view, with an alert dialog laid over
 * it. IsBusy hides that content and shows a loading dialog instead, and a menu bar sits at the
 * bottom.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Dynamic;
using MealPreOrder.Behaviours;
using MealPreOrder.Converters;
using MealPreOrder.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MealPreOrder.ViewModels;
using MealPreOrder.Views.UserControls;
namespace MealPreOrder.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContactPage : ContentPage
    {
        public ContactPage()
        {
            InitializeComponent();
            // This is assigned after the controls are built, so the bindings created in
            // InitializeComponent resolve against this view model instance.
            BindingContext = CommonServiceLocator.ServiceLocator.Current.GetInstance(typeof(ContactViewModel));
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        private void InitializeComponent()
        {
            var reverseBool = new ConverterReverseBool();
            var showIfNotNull = new ConverterShowVisibleIfStringNotNull();
            Resources = new ResourceDictionary
            {
                { "ConverterReverseBool", reverseBool },
                { "ConverterShowVisibleIfStringNotNull", showIfNotNull }
            };

            SetBinding(BindingContextProperty, new Binding("ContactViewModel"));
            Shell.SetBackgroundColor(this, AppResource<Color>("PrimaryBackColor"));
            Shell.SetForegroundColor(this, AppResource<Color>("PrimaryForeColor"));
            Shell.SetNavBarHasShadow(this, false);
            BackgroundColor = AppResource<Color>("SecondaryBackColor");
            Padding = new Thickness(0);
            SetBinding(TitleProperty, new Binding("Title"));

            var pageBehaviour = new ContactPageBehaviour();
            pageBehaviour.SetBinding(ContactPageBehaviour.MyCommandProperty, new Binding("LoadContactCommand"));
            pageBehaviour.SetBinding(ContactPageBehaviour.MyContactProperty, new Binding("BindingContext", source: this));
            Behaviors.Add(pageBehaviour);

            // Page header
            var pageHeader = new UcPageHeader();
            pageHeader.SetValue(UcPageHeader.MyStatusMessageProperty, "Loading Page Header");
            pageHeader.SetValue(UcPageHeader.MyShowLogoImageProperty, false);
            pageHeader.SetValue(UcPageHeader.MyHeadingLine1Property, "Contact");
            pageHeader.SetValue(UcPageHeader.MyHeadingLine2Property, "Us");
            pageHeader.SetValue(UcPageHeader.MyHeadingFontSizeProperty, 28);
            pageHeader.SetValue(UcPageHeader.MyHeadingFontFamilyProperty, "AcademyOpti_Bold");

            var statusHeader = new UcStatusHeader { HorizontalOptions = LayoutOptions.Center };
            statusHeader.SetBinding(UcStatusHeader.MyStatusMessageProperty, new Binding("ConnectionStatus", BindingMode.OneWay, source: Application.Current));
            statusHeader.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsVisible", BindingMode.OneWay, source: Application.Current));

            // Description
            var descriptionLabel = new Label
            {
                TextType = TextType.Html,
                Style = AppResource<Style>("CommonPageDescriptionLabel")
            };
            descriptionLabel.SetBinding(Label.TextProperty, new Binding("ContactPage.Description", BindingMode.OneWay));

            var descriptionFrame = new Frame
            {
                Style = AppResource<Style>("CommonPageDescriptionFrame"),
                HasShadow = false,
                IsClippedToBounds = true,
                Content = descriptionLabel
            };
            descriptionFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding("ContactPage.Description", converter: showIfNotNull));

            // Input fields
            var emailEntry = CreateInputEntry("ContactPage.Email", "email", "Email");
            emailEntry.IsTextPredictionEnabled = false;

            var nameEntry = CreateInputEntry("ContactPage.Name", "name", "Name");
            nameEntry.IsTextPredictionEnabled = false;

            var subjectEntry = CreateInputEntry("ContactPage.Subject", "subject", "Subject");
            subjectEntry.IsTextPredictionEnabled = false;

            var messageEntry = CreateInputEntry("ContactPage.Message", "message", "Message");
            messageEntry.HeightRequest = 200;
            messageEntry.VerticalOptions = LayoutOptions.FillAndExpand;
            messageEntry.VerticalTextAlignment = TextAlignment.Start;
            messageEntry.ReturnType = ReturnType.Default;

            var sendButton = new Button
            {
                Text = "Send Email",
                Style = AppResource<Style>("MainSubmitButtonStyle")
            };
            sendButton.SetBinding(Button.CommandProperty, new Binding("ContactCommand"));
            sendButton.SetBinding(VisualElement.BackgroundColorProperty, new Binding("SubmitBackColor", BindingMode.OneWay));
            sendButton.SetBinding(VisualElement.IsEnabledProperty, new Binding("ContactPage.IsEnabled", BindingMode.OneWay));

            var formLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(10),
                Spacing = 10,
                Padding = new Thickness(0)
            };
            formLayout.Children.Add(statusHeader);
            formLayout.Children.Add(descriptionFrame);
            formLayout.Children.Add(CreateInputFrame(emailEntry));
            formLayout.Children.Add(CreateValidationRow("Invalid Email", "IsEmailInvalid"));
            formLayout.Children.Add(CreateInputFrame(nameEntry));
            formLayout.Children.Add(CreateValidationRow("Invalid Name", "IsNameInvalid"));
            formLayout.Children.Add(CreateInputFrame(subjectEntry));
            formLayout.Children.Add(CreateValidationRow("Invalid Subject", "IsSubjectInvalid"));
            formLayout.Children.Add(CreateInputFrame(messageEntry));
            formLayout.Children.Add(CreateValidationRow("Invalid Message", "IsMessageInvalid"));
            formLayout.Children.Add(sendButton);

            var scrollContent = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                Padding = new Thickness(0),
                Margin = new Thickness(0)
            };
            scrollContent.Children.Add(pageHeader);
            scrollContent.Children.Add(formLayout);

            var scrollView = new ScrollView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                Content = scrollContent
            };
            AbsoluteLayout.SetLayoutBounds(scrollView, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(scrollView, AbsoluteLayoutFlags.All);

            // Alert dialog
            var alertDialog = new UcAlertDialog();
            alertDialog.SetBinding(VisualElement.IsVisibleProperty, new Binding("AlertShow", BindingMode.OneWay));
            AbsoluteLayout.SetLayoutBounds(alertDialog, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(alertDialog, AbsoluteLayoutFlags.All);
            alertDialog.Style = AppResource<Style>("UcAlertDialogContentViewStyle");
            alertDialog.SetBinding(UcAlertDialog.MyCancelCommandProperty, new Binding("AlertCancelCommand"));
            alertDialog.SetBinding(UcAlertDialog.MyOkCommandProperty, new Binding("AlertOkCommand"));
            alertDialog.SetBinding(UcAlertDialog.MyAlertTitleProperty, new Binding("AlertTitle", BindingMode.OneWay));
            alertDialog.SetBinding(UcAlertDialog.MyAlertMessageProperty, new Binding("AlertMessage", BindingMode.OneWay));
            alertDialog.SetBinding(UcAlertDialog.MyAlertOkTextProperty, new Binding("AlertOkText", BindingMode.OneWay));
            alertDialog.SetBinding(UcAlertDialog.MyAlertCancelTextProperty, new Binding("AlertCancelText", BindingMode.OneWay));
            alertDialog.SetBinding(UcAlertDialog.MyAlertShowOkBtnProperty, new Binding("AlertShowOkBtn", BindingMode.OneWay));
            alertDialog.SetBinding(UcAlertDialog.MyAlertOkIsEnabledBtnProperty, new Binding("AlertOkIsEnabledBtn", BindingMode.OneWay));

            var absoluteLayout = new AbsoluteLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0),
                Padding = new Thickness(0)
            };
            absoluteLayout.Children.Add(scrollView);
            absoluteLayout.Children.Add(alertDialog);

            var contentLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0),
                Spacing = 0,
                Padding = new Thickness(0)
            };
            contentLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsBusy", BindingMode.OneWay, reverseBool));
            contentLayout.Children.Add(absoluteLayout);

            // Loading dialog and menu bar
            var loadingDialog = new UcLoadingDialog();
            loadingDialog.SetValue(UcLoadingDialog.MyStatusMessageProperty, "Loading Contact Page");
            loadingDialog.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsBusy", BindingMode.OneWay));

            var rootLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0),
                Spacing = 0,
                Padding = new Thickness(0)
            };
            rootLayout.Children.Add(contentLayout);
            rootLayout.Children.Add(loadingDialog);
            rootLayout.Children.Add(new UcMenuBar());

            Content = rootLayout;
        }

        /// <summary>
        /// Reads an application-wide resource by key and casts it; a value of another type throws
        /// InvalidCastException.
        /// </summary>
        private static T AppResource<T>(string key)
        {
            return (T)Application.Current.Resources[key];
        }

        /// <summary>
        /// On iOS the border uses the same color as the frame background, so it does not show;
        /// Android and UWP get the foreground color.
        /// </summary>
        private static Color PlatformBorderColor()
        {
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    return AppResource<Color>("SecondaryBackColor");
                case Device.Android:
                case Device.UWP:
                    return AppResource<Color>("SecondaryForeColor");
                default:
                    return default(Color);
            }
        }

        private Entry CreateInputEntry(string textPath, string placeholder, string behaviourName)
        {
            var entry = new Entry
            {
                BackgroundColor = AppResource<Color>("SecondaryBackColor"),
                TextColor = AppResource<Color>("SecondaryForeColor"),
                Placeholder = placeholder
            };
            // The binding is two-way, so typed text is written back to the view model path, for
            // example ContactPage.Email.
            entry.SetBinding(Entry.TextProperty, new Binding(textPath, BindingMode.TwoWay));

            var behaviour = new ContactBehaviour();
            behaviour.SetValue(ContactBehaviour.NameProperty, behaviourName);
            // This binds to the page's own BindingContext, so the behaviour follows the view model
            // even if it is replaced.
            behaviour.SetBinding(ContactBehaviour.MyContactProperty, new Binding("BindingContext", source: this));
            entry.Behaviors.Add(behaviour);

            return entry;
        }

        private static Frame CreateInputFrame(Entry entry)
        {
            return new Frame
            {
                BorderColor = PlatformBorderColor(),
                IsClippedToBounds = true,
                CornerRadius = 5f,
                BackgroundColor = AppResource<Color>("SecondaryBackColor"),
                Padding = new Thickness(10),
                HasShadow = false,
                Content = entry
            };
        }

        private static StackLayout CreateValidationRow(string text, string visiblePath)
        {
            var label = new Label
            {
                Text = text,
                TextColor = Color.Red
            };
            label.SetBinding(VisualElement.IsVisibleProperty, new Binding(visiblePath, BindingMode.OneWay));

            // The fixed height keeps the row's space while its label is hidden, so the fields do
            // not shift when the validation flags change.
            var row = new StackLayout { HeightRequest = 16 };
            row.Children.Add(label);
            return row;
        }
    }
}
