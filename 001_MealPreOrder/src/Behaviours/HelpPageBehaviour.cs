/*
 * Runs a HelpViewModel's LoadHelpCommand, with a null parameter, each time the attached
 * ContentPage appears. The view model is supplied through MyHelp.
 */
using MealPreOrder.ViewModels;
using System;
using Xamarin.Forms;

namespace MealPreOrder.Behaviours
{
    class HelpPageBehaviour : Behavior<ContentPage>
    {
        public static readonly BindableProperty MyHelpProperty =
            BindableProperty.Create("MyHelp", typeof(object), typeof(HelpPageBehaviour), new object());

        public object MyHelp
        {
            get { return GetValue(MyHelpProperty); }
            set { SetValue(MyHelpProperty, value); }
        }

        /// <summary>
        /// Registered as a Command, so a bound command is kept; it holds none until bound.
        /// </summary>
        public static readonly BindableProperty MyCommandProperty =
            BindableProperty.Create("MyCommand", typeof(Command), typeof(HelpPageBehaviour), null);

        public Command MyCommand
        {
            get { return (Command)GetValue(MyCommandProperty); }
            set { SetValue(MyCommandProperty, value); }
        }

        protected override void OnAttachedTo(ContentPage contentPage)
        {
            // Appearing fires again whenever the page returns to view, so the help content is
            // reloaded each time. The handler is removed on detach, so a detached behaviour stops
            // loading.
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
            // The direct cast needs MyHelp bound to a HelpViewModel before the page first appears;
            // the non-null default object is not one.
            HelpViewModel viewModel = (HelpViewModel)MyHelp;
            viewModel.LoadHelpCommand.Execute(null);
        }
    }
}
