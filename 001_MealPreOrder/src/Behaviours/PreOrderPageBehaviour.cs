/*
 * Runs the pre-order page's load command whenever the page appears. The handler prefers the
 * PreOrderViewModel bound to MyPreOrder; if none is bound it builds one with new menu, pre-order
 * and library-command services, where the menu and pre-order services share one logging service
 * with the view model. The load then runs on whichever instance was chosen.
 */
using MealPreOrder.Common;
using MealPreOrder.Services;
using MealPreOrder.ViewModels;
using System;
using Xamarin.Forms;

namespace MealPreOrder.Behaviours
{
    class PreOrderPageBehaviour : Behavior<ContentPage>
    {
        /// <summary>
        /// Read on every Appearing, so a new binding applies from the next appearance.
        /// </summary>
        public static readonly BindableProperty MyPreOrderProperty = BindableProperty.Create(propertyName: "MyPreOrder", returnType: typeof(object), declaringType: typeof(PreOrderPageBehaviour),
            defaultValue: new object(), defaultBindingMode: BindingMode.OneWay);
        public object MyPreOrder
        {
            get { return GetValue(MyPreOrderProperty); }
            set { SetValue(MyPreOrderProperty, value); }
        }

        public static readonly BindableProperty MyCommandProperty = BindableProperty.Create(propertyName: "MyCommand", returnType: typeof(Command), declaringType: typeof(PreOrderPageBehaviour),
            defaultValue: null, defaultBindingMode: BindingMode.OneWay);
        public Command MyCommand
        {
            get { return (Command)GetValue(MyCommandProperty); }
            set { SetValue(MyCommandProperty, value); }
        }

        protected override void OnAttachedTo(ContentPage contentPage)
        {
            // The Appearing subscription made here is the one that OnDetachingFrom removes; while
            // attached, the load runs on each appearance.
            contentPage.Appearing += ContentPage_Appearing;
            contentPage.Disappearing -= ContentPage_Appearing;
            base.OnAttachedTo(contentPage);
        }

        protected override void OnDetachingFrom(ContentPage contentPage)
        {
            contentPage.Appearing -= ContentPage_Appearing;
            base.OnDetachingFrom(contentPage);
        }

        private void ContentPage_Appearing(object sender, EventArgs e)
        {
            // Anything but a PreOrderViewModel, including the unbound default, gives null and
            // reaches the fallback.
            PreOrderViewModel _vm = MyPreOrder as PreOrderViewModel;

            if (_vm == null)
            {
                // One logging instance is passed to both API services and to the view model, so
                // all three log through the same object.
                IApiServices_Logging _apilogging = new ApiServices_Logging();
                IApiServices_Menus _apiMenus = new ApiServices_Menus(_apilogging);
                IApiServices_PreOrder _apiPreOrder = new ApiServices_PreOrder(_apilogging);
                ILibraryCommands _libraryCommand = new LibraryCommands();

                // Each call through this branch makes a new view model, so state loaded on a
                // previous appearance is not reused.
                _vm = new PreOrderViewModel(apiServices_Logging: _apilogging, apiServices_Menus: _apiMenus, apiServices_PreOrder: _apiPreOrder, libraryCommands: _libraryCommand);
            }

            _vm?.LoadPreOrderCommand.Execute(null);
        }
    }
}
