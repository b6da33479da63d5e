/*
 * Runs the user details page's load command whenever the page appears. The handler uses the
 * UserDetailsViewModel bound to MyUser; if none is bound it builds one from a new logging service,
 * a user service that shares that logger, and a new library-command object, then runs the load on
 * it.
 */
using MealPreOrder.Common;
using MealPreOrder.Services;
using MealPreOrder.ViewModels;
using System;
using Xamarin.Forms;

namespace MealPreOrder.Behaviours
{
    class UserDetailsPageBehaviour : Behavior<ContentPage>
    {
        /// <summary>
        /// Read on every Appearing, so a new binding applies from the next appearance.
        /// </summary>
        public static readonly BindableProperty MyUserProperty = BindableProperty.Create(propertyName: "MyUser", returnType: typeof(object), declaringType: typeof(UserDetailsPageBehaviour),
            defaultValue: new object(), defaultBindingMode: BindingMode.OneWay);
        public object MyUser
        {
            get { return GetValue(MyUserProperty); }
            set { SetValue(MyUserProperty, value); }
        }

        public static readonly BindableProperty MyCommandProperty = BindableProperty.Create(propertyName: "MyCommand", returnType: typeof(Command), declaringType: typeof(UserDetailsPageBehaviour),
            defaultValue: null, defaultBindingMode: BindingMode.OneWay);
        public Command MyCommand
        {
            get { return (Command)GetValue(MyCommandProperty); }
            set { SetValue(MyCommandProperty, value); }
        }

        protected override void OnAttachedTo(ContentPage contentPage)
        {
            // Subscribed on attach and removed on detach, so the details reload on every
            // appearance while the behaviour is attached.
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
            // Anything but a UserDetailsViewModel, including the unbound default, gives null and
            // reaches the fallback.
            UserDetailsViewModel _vm = MyUser as UserDetailsViewModel;

            if (_vm == null)
            {
                ILibraryCommands _libraryCommand = new LibraryCommands();
                // One logging instance serves both the user service and the view model.
                IApiServices_Logging _apilogging = new ApiServices_Logging();
                IApiServices_User _apiUser = new ApiServices_User(_apilogging);
                _vm = new UserDetailsViewModel(apiServices_Logging: _apilogging, apiServices_User: _apiUser, libraryCommands: _libraryCommand);
            }

            // The fallback instance is new on each call, so nothing loaded on an earlier
            // appearance carries over.
            _vm?.LoadUserDetailsCommand.Execute(null);
        }
    }
}
