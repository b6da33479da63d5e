/*
 * Shared base for the app's view models. It implements INotifyPropertyChanged and holds the page
 * state that pages bind to: the flags, the title, the alert dialog fields, the loading message and
 * the menubar height. Most flag properties go through SetProperty, which raises a change only when
 * the value differs, while the alert and message properties raise on every assignment. A layout
 * helper works out the screen width in device-independent units and builds the Rectangle bounds
 * for an AbsoluteLayout. Common_CheckBackEndCompletedFlag clears the read-only state held across
 * App, SessionSettings and the view model.
 */
using MealPreOrder.Models;
using System.ComponentModel;
using System;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Essentials;
using MealPreOrder.Shared.Models;
using System.Collections.Generic;
using MealPreOrder.Services;

namespace MealPreOrder.ViewModels
{
    public class BaseViewModel : INotifyPropertyChanged
    {
        public string AppName { get; set; } = "Infinity Order";

        /// <summary>
        /// Starts true, so a view model counts as logged in until something sets it false.
        /// </summary>
        bool _isLoggedIn = true;
        public bool IsLoggedIn
        {
            get => _isLoggedIn;
            set => SetProperty(ref _isLoggedIn, value);

        }

        bool _isBusy = false;
        public bool IsBusy
        {
            get => _isBusy;
            set => SetProperty(ref _isBusy, value);

        }

        bool _isRunning = false;
        public bool IsRunning
        {
            get => _isRunning;
            set => SetProperty(ref _isRunning, value);
        }

        bool _isEnabled = true;
        public bool IsEnabled
        {
            get => _isEnabled;
            set => SetProperty(ref _isEnabled, value);
        }

        bool _isReadOnly = false;
        public bool IsReadOnly
        {
            get => _isReadOnly;
            set => SetProperty(ref _isReadOnly, value);
        }

        string _title = string.Empty;
        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        #region Alert

        bool _alertShow = false;
        public bool AlertShow
        {
            get => _alertShow;
            set => SetProperty(ref _alertShow, value);
        }

        bool _alertError = false;
        public bool AlertError
        {
            get => _alertError;
            set => SetProperty(ref _alertError, value);
        }

        string _alertTitle = string.Empty;
        /// <summary>
        /// These alert setters raise a change on every assignment, even when the text is the same.
        /// </summary>
        public string AlertTitle
        {
            get => _alertTitle;
            set { _alertTitle = value; NotifyPropertyChanged("AlertTitle"); }
        }

        string _alertMessage = string.Empty;
        public string AlertMessage
        {
            get => _alertMessage;
            set { _alertMessage = value; NotifyPropertyChanged("AlertMessage"); }
        }

        bool _alertShowOkBtn = false;
        public bool AlertShowOkBtn
        {
            get => _alertShowOkBtn;
            set { _alertShowOkBtn = value; NotifyPropertyChanged("AlertShowOkBtn"); }
        }

        bool _alertOkIsEnabledBtn = true;
        public bool AlertOkIsEnabledBtn
        {
            get => _alertOkIsEnabledBtn;
            set { _alertOkIsEnabledBtn = value; NotifyPropertyChanged("AlertOkIsEnabledBtn"); }
        }

        string _alertOkText = "OK";
        public string AlertOkText
        {
            get => _alertOkText;
            set { _alertOkText = value; NotifyPropertyChanged("AlertOkText"); }
        }

        string _alertCancelText = "Cancel";
        public string AlertCancelText
        {
            get => _alertCancelText;
            set { _alertCancelText = value; NotifyPropertyChanged("AlertCancelText"); }
        }

        #endregion Alert

        private string _pageLoadingMessage = "Please wait. Loading....";
        public string PageLoadingMessage
        {
            get => _pageLoadingMessage;
            set { _pageLoadingMessage = value; NotifyPropertyChanged("PageLoadingMessage"); }
        }

        /// <summary>
        /// Fixed Y value used by both CalculateScreenPercentage and the AbsoluteLayoutLayoutBounds
        /// setter.
        /// </summary>
        private float _absoluteLayoutY = 0.7F;// 70%

        /// <summary>
        /// Stays zero until CalculateScreenPercentage runs, so bounds built before that have zero
        /// width.
        /// </summary>
        private double _screenWidth;
        #region Device/Screen

        /// <summary>
        /// We can only use the height in percentage. For screen width it will automatically adjust. Put this on the ContentPage.Content
        /// X Bound default Zero.
        ///
        /// Usage:
        /// AbsoluteLayout.LayoutBounds="{Binding AbsoluteLayoutLayoutBounds}"
        /// </summary>
        private Rectangle _absoluteLayoutLayoutBounds;
        public Rectangle AbsoluteLayoutLayoutBounds
        {
            get => _absoluteLayoutLayoutBounds;
            // The assigned value is not stored. The setter rebuilds the rectangle from the fixed Y
            // and the last computed width, so call CalculateScreenPercentage first and then assign
            // any rectangle to refresh the binding.
            set
            {
                _absoluteLayoutLayoutBounds = new Rectangle(0, _absoluteLayoutY, _screenWidth, AbsoluteLayout.AutoSize);
                NotifyPropertyChanged("AbsoluteLayoutLayoutBounds");
            }
        }

        #endregion Device/Screen

        /// <summary>
        /// The AbsoluteLayout requires a Rectangle coordinate.
        ///
        /// Y coordinate 0.7 is 70%,
        /// so the closer Y is to zero, the higher the label will appear to the top of the screen
        ///
        /// </summary>
        public Rectangle CalculateScreenPercentage()
        {
            // Stores the width so later rebuilds of AbsoluteLayoutLayoutBounds use it.
            _screenWidth = CalculateScreenWidth();
            return new Rectangle(0, _absoluteLayoutY, _screenWidth, AbsoluteLayout.AutoSize);
            
        }

        private double CalculateScreenWidth()// Cannot be string
        {
            var mainDisplayInfo = DeviceDisplay.MainDisplayInfo;

            var width = mainDisplayInfo.Width;// screenWidth;
            var density = mainDisplayInfo.Density;
            // Converts pixels to device-independent units: a display 1080 pixels wide at density
            // 2.625 gives (1080 - 0.5) / 2.625 ≈ 411.24.
            return (width - 0.5) / density;
        }

        private bool SetProperty<T>(ref T backingStore, T value, [CallerMemberName]string propertyName = "", Action onChanged = null)
        {
            // Equal values return false, raise no notification and do not call onChanged.
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;

            backingStore = value;
            // onChanged runs after the field holds the new value and before listeners are told of
            // the change.
            onChanged?.Invoke();
            NotifyPropertyChanged(propertyName);
            return true;
        }
        /// <summary>
        /// The field initializer reads the App-wide default once per view model instance.
        /// </summary>
        double _menubarHeight = App.DefaultMenubarHeight;
        public double MenubarHeight
        {
            get => _menubarHeight;
            set
            {
                _menubarHeight = value;
                NotifyPropertyChanged("MenubarHeight");
            }
        }

        public BaseViewModel() { }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName fills in the name when this is called from a property setter. The
        /// explicit names passed by other setters must match their property names for bindings to
        /// update.
        /// </summary>
        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public void Common_CheckBackEndCompletedFlag()
        {
            try
            {
                // A pending reset is used up here. The flag is cleared so the next call does not
                // reset again, and the submitted date and read-only state are cleared in storage
                // and on this view model.
                if (App.IsReadOnlyReset)
                {
                    App.IsReadOnlyReset = false;// Stop it from Resseting
                    SessionSettings.SubmittedDate = null;
                    SessionSettings.IsReadOnly = false;
                    this.IsReadOnly = false;
                }

                // Also runs right after the reset above, since that leaves no submitted date and
                // read-only off. Otherwise it clears read-only only when storage shows nothing
                // submitted.
                if (string.IsNullOrEmpty(SessionSettings.SubmittedDate) && !SessionSettings.IsReadOnly)
                {
                    App.IsReadOnlyReset = false;// Stop it from Resseting
                    SessionSettings.IsReadOnly = false;
                    this.IsReadOnly = false;
                }
            }
            catch
            {
            }
        }
    }
}
