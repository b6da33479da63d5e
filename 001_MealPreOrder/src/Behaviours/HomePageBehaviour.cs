/*
 * Runs a HomeViewModel's LoadHomeCommand each time the attached ContentPage appears. If MyHome
 * does not hold a HomeViewModel, one is built in place from a new logging service and a user
 * service that wraps it.
 */
using MealPreOrder.Services;
using MealPreOrder.ViewModels;
using System;
using Xamarin.Forms;

namespace MealPreOrder.Behaviours
{
    class HomePageBehaviour : Behavior<ContentPage>
    {
        public static readonly BindableProperty MyHomeProperty =
            BindableProperty.Create("MyHome", typeof(object), typeof(HomePageBehaviour), new object());

        public object MyHome
        {
            get { return GetValue(MyHomeProperty); }
            set { SetValue(MyHomeProperty, value); }
        }

        /// <summary>
        /// Registered as a Command, so a bound command is kept; it holds none until bound.
        /// </summary>
        public static readonly BindableProperty MyCommandProperty =
            BindableProperty.Create("MyCommand", typeof(Command), typeof(HomePageBehaviour), null);

        public Command MyCommand
        {
            get { return (Command)GetValue(MyCommandProperty); }
            set { SetValue(MyCommandProperty, value); }
        }

        protected override void OnAttachedTo(ContentPage contentPage)
        {
            // Appearing fires on each return to the page, so the load runs every time. Removing
            // the handler in OnDetachingFrom stops a detached behaviour from loading.
            contentPage.Appearing += ContentPage_Appearing;
            base.OnAttachedTo(contentPage);
        }

        protected override void OnDetachingFrom(ContentPage contentPage)
        {
            contentPage.Appearing -= ContentPage_Appearing;
            base.OnDetachingFrom(contentPage);
        }

        void ContentPage_Appearing(object sender, EventArgs e)
        {
            // The as cast gives null, rather than throwing, when MyHome is unbound and still holds
            // the plain default object.
            HomeViewModel viewModel = MyHome as HomeViewModel;
            if (viewModel == null)
            {
                ApiServices_Logging logging = new ApiServices_Logging();
                IApiServices_User userService = new ApiServices_User(logging);
                // The same logging instance goes to both the user service and the view model. The
                // built view model is not written back to MyHome, so each appearance without a
                // bound model builds a new one with new services.
                viewModel = new HomeViewModel(logging, userService);
            }
            // The null-conditional never matters after the fallback, which also takes a value of
            // the wrong type.
            viewModel?.LoadHomeCommand.Execute(null);
        }
    }
}
