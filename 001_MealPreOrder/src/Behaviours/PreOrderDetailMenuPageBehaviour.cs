/*
 * Runs the detail menu page's load command whenever the page appears. The handler uses the
 * PreOrderDetailMenuViewModel bound to MyPreOrderPageDetailMenu, or, failing that, creates a new
 * one with a fresh logging service and runs the load on it.
 */
using MealPreOrder.Services;
using MealPreOrder.ViewModels;
using System;
using Xamarin.Forms;

namespace MealPreOrder.Behaviours
{
    class PreOrderDetailMenuPageBehaviour : Behavior<ContentPage>
    {
        /// <summary>
        /// Read on every Appearing, so a new binding takes effect the next time the page appears.
        /// </summary>
        public static readonly BindableProperty MyPreOrderPageDetailMenuProperty = BindableProperty.Create(propertyName: "MyPreOrderPageDetailMenu", returnType: typeof(object), declaringType: typeof(PreOrderDetailMenuPageBehaviour),
            defaultValue: new object(), defaultBindingMode: BindingMode.OneWay);
        public object MyPreOrderPageDetailMenu
        {
            get { return GetValue(MyPreOrderPageDetailMenuProperty); }
            set { SetValue(MyPreOrderPageDetailMenuProperty, value); }
        }

        public static readonly BindableProperty MyCommandProperty = BindableProperty.Create(propertyName: "MyCommand", returnType: typeof(Command), declaringType: typeof(PreOrderDetailMenuPageBehaviour),
            defaultValue: null, defaultBindingMode: BindingMode.OneWay);
        public Command MyCommand
        {
            get { return (Command)GetValue(MyCommandProperty); }
            set { SetValue(MyCommandProperty, value); }
        }

        protected override void OnAttachedTo(ContentPage contentPage)
        {
            // Appearing fires on each showing, so the load command runs again every time the page
            // comes back into view.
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
            // Anything but a PreOrderDetailMenuViewModel, including the unbound default, gives
            // null and reaches the fallback.
            PreOrderDetailMenuViewModel _vm = MyPreOrderPageDetailMenu as PreOrderDetailMenuViewModel;

            if (_vm == null)
            {
                // The fallback needs only a logging service; every call that reaches it builds a
                // new view model, so nothing carries over between appearances.
                _vm = new PreOrderDetailMenuViewModel(apiServices_Logging: new ApiServices_Logging());
            }

            _vm?.LoadPreOrderPageDetailMenuCommand.Execute(null);
        }
    }
}
