/*
 * Ties a page's appearance to loading its about data: once attached to a ContentPage, the
 * behaviour hooks the page's Appearing event and, each time the page appears, runs
 * LoadAboutCommand on the view model held in MyAbout. Attach and detach pair the subscription so
 * the handler is added and removed with the behaviour.
 */
using MealPreOrder.ViewModels;
using System;
using Xamarin.Forms;

namespace MealPreOrder.Behaviours
{
    class AboutPageBehaviour : Behavior<ContentPage>
    {
        public Command MyCommand
        {
            get => (Command)GetValue(MyCommandProperty);
            set => SetValue(MyCommandProperty, value);
        }
        public object MyAbout
        {
            get => GetValue(MyAboutProperty);
            set => SetValue(MyAboutProperty, value);
        }
        /// <summary>
        /// MyAbout defaults to a plain object, so until it is bound to an AboutViewModel the cast
        /// in the Appearing handler throws InvalidCastException.
        /// </summary>
        public static readonly BindableProperty MyAboutProperty = BindableProperty.Create("MyAbout", typeof(object), typeof(AboutPageBehaviour), new object(), BindingMode.TwoWay);
        /// <summary>
        /// Registered as a Command, so a bound command is kept; it holds none until bound.
        /// </summary>
        public static readonly BindableProperty MyCommandProperty = BindableProperty.Create("MyCommand", typeof(Command), typeof(AboutPageBehaviour), null, BindingMode.TwoWay);

        protected override void OnAttachedTo(ContentPage contentPage)
        {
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
            ((AboutViewModel)MyAbout).LoadAboutCommand.Execute(null);
        }
    }
}
