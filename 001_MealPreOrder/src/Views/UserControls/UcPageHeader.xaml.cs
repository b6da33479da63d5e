/*
 * A header control built on a Grid that holds six settable values: a status message, two heading
 * lines, a heading font size and family, and a logo-visibility flag. Each value is kept by a
 * BindableProperty, so it can be set in XAML or through data binding. The constructor builds the
 * control's children from its XAML.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MealPreOrder.Views.UserControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UcPageHeader : Grid
    {
        //--------------------------------------------------
        //CODE-BEHIND PROPERTIES EXPOSE
        //--------------------------------------------------
        
        public static readonly BindableProperty MyStatusMessageProperty = BindableProperty.Create("MyStatusMessage", typeof(string), typeof(UcPageHeader));
        public string MyStatusMessage
        {
            // The getter reads from and the setter writes to the bindable property store, so
            // bindings and property-change notifications go through MyStatusMessageProperty. No
            // default is given, so the value is null until set.
            get { return (string)GetValue(MyStatusMessageProperty); }
            set { SetValue(MyStatusMessageProperty, value); }
        }

        /// <summary>
        /// Both heading lines default to null when no value is set.
        /// </summary>
        public static readonly BindableProperty MyHeadingLine1Property = BindableProperty.Create("MyHeadingLine1", typeof(string), typeof(UcPageHeader));
        public string MyHeadingLine1
        {
            get { return (string)GetValue(MyHeadingLine1Property); }
            set { SetValue(MyHeadingLine1Property, value); }
        }

        public static readonly BindableProperty MyHeadingLine2Property = BindableProperty.Create("MyHeadingLine2", typeof(string), typeof(UcPageHeader));
        public string MyHeadingLine2
        {
            get { return (string)GetValue(MyHeadingLine2Property); }
            set { SetValue(MyHeadingLine2Property, value); }
        }

        /// <summary>
        /// The default of 18 applies until a value is set. The type is int, so fractional font
        /// sizes cannot be held here.
        /// </summary>
        public static readonly BindableProperty MyHeadingFontSizeProperty = BindableProperty.Create("MyHeadingFontSize", typeof(int), typeof(UcPageHeader), 18);
        public int MyHeadingFontSize
        {
            get { return (int)GetValue(MyHeadingFontSizeProperty); }
            set { SetValue(MyHeadingFontSizeProperty, value); }
        }

        /// <summary>
        /// No default is given, so the value stays null until set.
        /// </summary>
        public static readonly BindableProperty MyHeadingFontFamilyProperty = BindableProperty.Create("MyHeadingFontFamily", typeof(string), typeof(UcPageHeader));
        public string MyHeadingFontFamily
        {
            get { return (string)GetValue(MyHeadingFontFamilyProperty); }
            set { SetValue(MyHeadingFontFamilyProperty, value); }
        }

        /// <summary>
        /// No default is given, so the default for bool applies and the value reads false until
        /// set.
        /// </summary>
        public static readonly BindableProperty MyShowLogoImageProperty = BindableProperty.Create("MyShowLogoImage", typeof(Boolean), typeof(UcPageHeader));
        public bool MyShowLogoImage
        {
            get { return (Boolean)GetValue(MyShowLogoImageProperty); }
            set { SetValue(MyShowLogoImageProperty, value); }
        }
        
        //--------------------------------------------------
        //MAIN METHOD: FOR DEFINITION OF THE BASE LAYOUT 
        //--------------------------------------------------
        public UcPageHeader ()
        {
            // Creates the child elements declared in the XAML. The XamlCompilation attribute has
            // that XAML compiled at build time rather than parsed at run time.
            InitializeComponent ();
        }
	}
}
