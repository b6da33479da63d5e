/*
 * A Xamarin.Forms ContentView that holds an alert dialog's settings as bindable properties: the
 * title, the message, the OK and Cancel button texts, whether the OK button is shown and enabled,
 * and the OK and Cancel commands. Each CLR property only reads or writes its BindableProperty
 * through GetValue and SetValue. Values set in code and values arriving through bindings therefore
 * share one store. The constructor loads the compiled XAML markup.
 */
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MealPreOrder.Views.UserControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UcAlertDialog : ContentView
    {

        #region Members
        /// <summary>
        /// No defaultValue is given, so both command properties start as null. TwoWay mode lets a
        /// change made on this view flow back to the bound source.
        /// </summary>
        public static readonly BindableProperty MyCancelCommandProperty = BindableProperty.Create(
    nameof(MyCancelCommand),
    typeof(ICommand),
    typeof(UcAlertDialog), defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty MyOkCommandProperty = BindableProperty.Create(
            nameof(MyOkCommand),
            typeof(ICommand),
            typeof(UcAlertDialog), defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// The four text properties default to an empty string rather than null, so an unset title,
        /// message or button text reads as "".
        /// </summary>
        public static readonly BindableProperty MyAlertTitleProperty = BindableProperty.Create(
          nameof(MyAlertTitle),
          typeof(string),
          typeof(UcAlertDialog), defaultValue: "", defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty MyAlertMessageProperty = BindableProperty.Create(
          nameof(MyAlertMessage),
          typeof(string),
          typeof(UcAlertDialog), defaultValue: "", defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty MyAlertOkTextProperty = BindableProperty.Create(
          nameof(MyAlertOkText),
          typeof(string),
          typeof(UcAlertDialog), defaultValue: "", defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty MyAlertCancelTextProperty = BindableProperty.Create(
          nameof(MyAlertCancelText),
          typeof(string),
          typeof(UcAlertDialog), defaultValue: "", defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// Defaults to false, so the OK flag is off unless the host sets it.
        /// </summary>
        public static readonly BindableProperty MyAlertShowOkBtnProperty = BindableProperty.Create(
    nameof(MyAlertShowOkBtn),
    typeof(bool),
    typeof(UcAlertDialog), defaultValue:false, defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// Defaults to true, unlike the show flag above, so the OK flag starts enabled until the
        /// host clears it.
        /// </summary>
        public static readonly BindableProperty MyAlertOkIsEnabledBtnProperty = BindableProperty.Create(
nameof(MyAlertOkIsEnabledBtn),
typeof(bool),
typeof(UcAlertDialog), defaultValue: true, defaultBindingMode: BindingMode.TwoWay);
        #endregion


        #region Getters Setters

        /// <summary>
        /// The cast returns null when no command has been set or bound, since the property has no
        /// default.
        /// </summary>
        public ICommand MyCancelCommand
        {
            get { return (ICommand)GetValue(MyCancelCommandProperty); }
            set { SetValue(MyCancelCommandProperty, value); }
        }

        public ICommand MyOkCommand
        {
            get { return (ICommand)GetValue(MyOkCommandProperty); }
            set { SetValue(MyOkCommandProperty, value); }
        }

        public string MyAlertTitle
        {
            get { return (string)GetValue(MyAlertTitleProperty); }
            set { SetValue(MyAlertTitleProperty, value); }
        }


        public string MyAlertMessage
        {
            get { return (string)GetValue(MyAlertMessageProperty); }
            set { SetValue(MyAlertMessageProperty, value); }
        }

        public string MyAlertOkText
        {
            get { return (string)GetValue(MyAlertOkTextProperty); }
            set { SetValue(MyAlertOkTextProperty, value); }
        }

        public string MyAlertCancelText
        {
            get { return (string)GetValue(MyAlertCancelTextProperty); }
            set { SetValue(MyAlertCancelTextProperty, value); }
        }

        /// <summary>
        /// Unboxes the stored bool, which is false when nothing has been set.
        /// </summary>
        public bool MyAlertShowOkBtn
        {
            get { return (bool)GetValue(MyAlertShowOkBtnProperty); }
            set { SetValue(MyAlertShowOkBtnProperty, value); }
        }

        public bool MyAlertOkIsEnabledBtn
        {
            get { return (bool)GetValue(MyAlertOkIsEnabledBtnProperty); }
            set { SetValue(MyAlertOkIsEnabledBtnProperty, value); }
        }

        #endregion

        public UcAlertDialog()
        {  
            // Builds the visual tree from the XAML compiled ahead of time by the XamlCompilation
            // attribute on the class.
            InitializeComponent();
        }
    }
}
