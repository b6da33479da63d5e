/*
 * Reloads a ForgottenPasswordViewModel each time the attached ContentPage appears, by running its
 * LoadForgottenPasswordCommand with a null parameter. The view model comes through
 * MyForgottenPassword.
 */
using MealPreOrder.Services;
using MealPreOrder.ViewModels;
using System;
using Xamarin.Forms;

namespace MealPreOrder.Behaviours
{
    class ForgottenPasswordPageBehaviour : Behavior<ContentPage>
    {
        public static readonly BindableProperty MyForgottenPasswordProperty =
            BindableProperty.Create("MyForgottenPassword", typeof(object), typeof(ForgottenPasswordPageBehaviour), new object());

        public object MyForgottenPassword
        {
            get { return GetValue(MyForgottenPasswordProperty); }
            set { SetValue(MyForgottenPasswordProperty, value); }
        }

        /// <summary>
        /// Registered as a Command, so a bound command is kept; it holds none until bound.
        /// </summary>
        public static readonly BindableProperty MyCommandProperty =
            BindableProperty.Create("MyCommand", typeof(Command), typeof(ForgottenPasswordPageBehaviour), null);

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
            // The direct cast needs MyForgottenPassword bound to a ForgottenPasswordViewModel
            // before the page first appears; the non-null default object is not one.
            ForgottenPasswordViewModel viewModel = (ForgottenPasswordViewModel)MyForgottenPassword;
            viewModel.LoadForgottenPasswordCommand.Execute(null);
        }
    }
}
