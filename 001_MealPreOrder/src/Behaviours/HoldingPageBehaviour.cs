/*
 * Runs a HoldingViewModel's LoadHoldingCommand, with a null parameter, each time the attached
 * ContentPage appears. The view model is supplied through MyHolding.
 */
using MealPreOrder.ViewModels;
using System;
using Xamarin.Forms;

namespace MealPreOrder.Behaviours
{
    class HoldingPageBehaviour : Behavior<ContentPage>
    {
        public static readonly BindableProperty MyHoldingProperty =
            BindableProperty.Create("MyHolding", typeof(object), typeof(HoldingPageBehaviour), new object());

        public object MyHolding
        {
            get { return GetValue(MyHoldingProperty); }
            set { SetValue(MyHoldingProperty, value); }
        }

        /// <summary>
        /// Registered as a Command, so a bound command is kept; it holds none until bound.
        /// </summary>
        public static readonly BindableProperty MyCommandProperty =
            BindableProperty.Create("MyCommand", typeof(Command), typeof(HoldingPageBehaviour), null);

        public Command MyCommand
        {
            get { return (Command)GetValue(MyCommandProperty); }
            set { SetValue(MyCommandProperty, value); }
        }

        protected override void OnAttachedTo(ContentPage contentPage)
        {
            // Appearing fires again whenever the page returns to view, so the holding data is
            // reloaded each time. The handler is removed in OnDetachingFrom, so a detached
            // behaviour stops loading.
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
            // The direct cast needs MyHolding bound to a HoldingViewModel before the page first
            // appears; the non-null default object is not one.
            HoldingViewModel viewModel = (HoldingViewModel)MyHolding;
            viewModel.LoadHoldingCommand.Execute(null);
        }
    }
}
