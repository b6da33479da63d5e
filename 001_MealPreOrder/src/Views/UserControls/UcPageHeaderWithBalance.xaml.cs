/*
 * Defines a header strip, built as a Grid, whose content comes entirely from bindable properties:
 * two heading lines, a status message, font settings, two flags, and label/value text pairs for a
 * balance and an available amount. Each property is stored through the bindable-property system
 * with GetValue and SetValue rather than in a backing field, so XAML bindings and styles on a host
 * page can set it and be notified of changes. Every property registers BindingMode.TwoWay as its
 * default, so a binding that names no mode also writes values changed on the control back to its
 * source. The constructor only loads the compiled XAML layout.
 */
using MealPreOrder.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MealPreOrder.Views.UserControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UcPageHeaderWithBalance : Grid
    {
        #region Bindable Properties

        /// <summary>
        /// Registered with a null default, so an unbound header reads null here until a value
        /// arrives; the same holds for every string property below.
        /// </summary>
        public static readonly BindableProperty MyStatusMessageProperty =
            BindableProperty.Create(nameof(MyStatusMessage), typeof(string),
                typeof(UcPageHeaderWithBalance), default(string), BindingMode.TwoWay);
        /// <summary>
        /// The CLR wrapper only forwards to GetValue and SetValue; logic added to this getter or
        /// setter is bypassed when XAML bindings set the value, because they go through the
        /// BindableProperty directly.
        /// </summary>
        public string MyStatusMessage
        {
            get { return (string)GetValue(MyStatusMessageProperty); }
            set { SetValue(MyStatusMessageProperty, value); }
        }

        public static readonly BindableProperty MyHeadingLine1Property =
            BindableProperty.Create(nameof(MyHeadingLine1), typeof(string),
                typeof(UcPageHeaderWithBalance), default(string), BindingMode.TwoWay);
        public string MyHeadingLine1
        {
            get { return (string)GetValue(MyHeadingLine1Property); }
            set { SetValue(MyHeadingLine1Property, value); }
        }

        public static readonly BindableProperty MyHeadingLine2Property =
            BindableProperty.Create(nameof(MyHeadingLine2), typeof(string),
                typeof(UcPageHeaderWithBalance), default(string), BindingMode.TwoWay);
        public string MyHeadingLine2
        {
            get { return (string)GetValue(MyHeadingLine2Property); }
            set { SetValue(MyHeadingLine2Property, value); }
        }

        /// <summary>
        /// Unlike the other properties, this one has a non-null default: a header that never sets
        /// or binds it reads 18.
        /// </summary>
        public static readonly BindableProperty MyHeadingFontSizeProperty =
            BindableProperty.Create(nameof(MyHeadingFontSize), typeof(int),
                typeof(UcPageHeaderWithBalance), 18, BindingMode.TwoWay);
        /// <summary>
        /// The getter unboxes to int, matching the int type the property was registered with;
        /// binding a value of another type relies on the bindable-property system converting it
        /// first.
        /// </summary>
        public int MyHeadingFontSize
        {
            get { return (int)GetValue(MyHeadingFontSizeProperty); }
            set { SetValue(MyHeadingFontSizeProperty, value); }
        }

        public static readonly BindableProperty MyHeadingFontFamilyProperty =
            BindableProperty.Create(nameof(MyHeadingFontFamily), typeof(string),
                typeof(UcPageHeaderWithBalance), default(string), BindingMode.TwoWay);
        public string MyHeadingFontFamily
        {
            get { return (string)GetValue(MyHeadingFontFamilyProperty); }
            set { SetValue(MyHeadingFontFamilyProperty, value); }
        }

        /// <summary>
        /// Both boolean properties default to false, so an unbound header reads false for each.
        /// </summary>
        public static readonly BindableProperty MyIsLoggedInProperty =
            BindableProperty.Create(nameof(MyIsLoggedIn), typeof(bool),
                typeof(UcPageHeaderWithBalance), default(bool), BindingMode.TwoWay);
        public bool MyIsLoggedIn
        {
            get { return (bool)GetValue(MyIsLoggedInProperty); }
            set { SetValue(MyIsLoggedInProperty, value); }
        }

        public static readonly BindableProperty MyShowLogoImageProperty =
            BindableProperty.Create(nameof(MyShowLogoImage), typeof(bool),
                typeof(UcPageHeaderWithBalance), default(bool), BindingMode.TwoWay);
        public bool MyShowLogoImage
        {
            get { return (bool)GetValue(MyShowLogoImageProperty); }
            set { SetValue(MyShowLogoImageProperty, value); }
        }


        /// <summary>
        /// The balance and available amounts each arrive as a separately bound label and value, all
        /// as strings; nothing in this class formats numbers, so callers supply display-ready text.
        /// </summary>
        public static readonly BindableProperty MyFormattedBalanceLabelProperty =
            BindableProperty.Create(nameof(MyFormattedBalanceLabel), typeof(string),
                typeof(UcPageHeaderWithBalance), default(string), BindingMode.TwoWay);
        public string MyFormattedBalanceLabel
        {
            get { return (string)GetValue(MyFormattedBalanceLabelProperty); }
            set { SetValue(MyFormattedBalanceLabelProperty, value); }
        }

        public static readonly BindableProperty MyFormattedBalanceProperty =
            BindableProperty.Create(nameof(MyFormattedBalance), typeof(string),
                typeof(UcPageHeaderWithBalance), default(string), BindingMode.TwoWay);
        public string MyFormattedBalance
        {
            get { return (string)GetValue(MyFormattedBalanceProperty); }
            set { SetValue(MyFormattedBalanceProperty, value); }
        }

        public static readonly BindableProperty MyFormattedAvailableLabelProperty =
            BindableProperty.Create(nameof(MyFormattedAvailableLabel), typeof(string),
                typeof(UcPageHeaderWithBalance), default(string), BindingMode.TwoWay);
        public string MyFormattedAvailableLabel
        {
            get { return (string)GetValue(MyFormattedAvailableLabelProperty); }
            set { SetValue(MyFormattedAvailableLabelProperty, value); }
        }

        public static readonly BindableProperty MyFormattedAvailableProperty =
            BindableProperty.Create(nameof(MyFormattedAvailable), typeof(string),
                typeof(UcPageHeaderWithBalance), default(string), BindingMode.TwoWay);
        public string MyFormattedAvailable
        {
            get { return (string)GetValue(MyFormattedAvailableProperty); }
            set { SetValue(MyFormattedAvailableProperty, value); }
        }

        #endregion

        /// <summary>
        /// InitializeComponent builds the child elements declared in the XAML markup; with the
        /// XamlCompilation attribute set to Compile, markup errors surface at build time rather
        /// than when this runs.
        /// </summary>
        public UcPageHeaderWithBalance()
        {
            InitializeComponent();
        }
     }
}
