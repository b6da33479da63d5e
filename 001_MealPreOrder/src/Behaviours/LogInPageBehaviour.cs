/*
 * Runs the log-in page's load command each time the page appears. The handler uses the
 * LogInViewModel bound to MyLogIn, or, when none is bound, builds a new one with its own account,
 * logging and library-command services and runs the load on that new instance.
 */
using MealPreOrder.Common;
using MealPreOrder.Services;
using MealPreOrder.ViewModels;
using System;
using Xamarin.Forms;

namespace MealPreOrder.Behaviours
{
    class LogInPageBehaviour : Behavior<ContentPage>
    {
        /// <summary>
        /// Read again on every Appearing, so a new binding takes effect the next time the page
        /// appears.
        /// </summary>
        public static readonly BindableProperty MyLogInProperty = BindableProperty.Create(propertyName: "MyLogIn", returnType: typeof(object), declaringType: typeof(LogInPageBehaviour),
            defaultValue: new object(), defaultBindingMode: BindingMode.OneWay);
        public object MyLogIn
        {
            get { return GetValue(MyLogInProperty); }
            set { SetValue(MyLogInProperty, value); }
        }

        public static readonly BindableProperty MyCommandProperty = BindableProperty.Create(propertyName: "MyCommand", returnType: typeof(Command), declaringType: typeof(LogInPageBehaviour),
            defaultValue: null, defaultBindingMode: BindingMode.OneWay);
        public Command MyCommand
        {
            get { return (Command)GetValue(MyCommandProperty); }
            set { SetValue(MyCommandProperty, value); }
        }

        protected override void OnAttachedTo(ContentPage contentPage)
        {
            // Subscribed on attach and removed on detach, so while the behaviour is attached the
            // load runs on every appearance, not just the first.
            contentPage.Appearing += ContentPage_Appearing;
            base.OnAttachedTo(contentPage);
        }

        protected override void OnDetachingFrom(ContentPage contentPage)
        {
            contentPage.Appearing -= ContentPage_Appearing;
            base.OnDetachingFrom(contentPage);
        }

        private void ContentPage_Appearing(object sender, EventArgs e)
        {
            // A bound object of another type, including the unbound default, yields null.
            LogInViewModel _vm = MyLogIn as LogInViewModel;

            if (_vm == null)
            {
                ILibraryCommands _libraryCommand = new LibraryCommands();
                // One logging instance is shared by the accounts service and the view model.
                IApiServices_Logging _apilogging = new ApiServices_Logging();
                _vm = new LogInViewModel(apiServices_Accounts: new ApiServices_Accounts(_apilogging), apiServices_Logging: _apilogging, libraryCommands: _libraryCommand);
            }

            _vm?.LoadLogInCommand.Execute(null);
        }
    }
}
