/*
 * Reloads a ChangePasswordViewModel each time the attached ContentPage appears, by running its
 * LoadChangePasswordCommand with a null parameter. The view model arrives through the
 * MyChangePassword bindable property.
 */
using MealPreOrder.Services;
using MealPreOrder.ViewModels;
using System;
using Xamarin.Forms;

namespace MealPreOrder.Behaviours
{
    class ChangePasswordPageBehaviour : Behavior<ContentPage>
    {
        public static readonly BindableProperty MyChangePasswordProperty =
            BindableProperty.Create("MyChangePassword", typeof(object), typeof(ChangePasswordPageBehaviour), new object());

        public object MyChangePassword
        {
            get { return GetValue(MyChangePasswordProperty); }
            set { SetValue(MyChangePasswordProperty, value); }
        }

        /// <summary>
        /// Registered as a Command, so a bound command is kept; it holds none until bound.
        /// </summary>
        public static readonly BindableProperty MyCommandProperty =
            BindableProperty.Create("MyCommand", typeof(Command), typeof(ChangePasswordPageBehaviour), null);

        public Command MyCommand
        {
            get { return (Command)GetValue(MyCommandProperty); }
            set { SetValue(MyCommandProperty, value); }
        }

        protected override void OnAttachedTo(ContentPage contentPage)
        {
            // Appearing fires on every return to the page, not only the first, so the load command
            // runs each time. The handler is removed in OnDetachingFrom, so a detached behaviour
            // stops reloading.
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
            // The direct cast needs MyChangePassword bound to a ChangePasswordViewModel before the
            // page appears; the non-null default object is not one.
            ChangePasswordViewModel viewModel = (ChangePasswordViewModel)MyChangePassword;
            viewModel.LoadChangePasswordCommand.Execute(null);
        }
    }
}
