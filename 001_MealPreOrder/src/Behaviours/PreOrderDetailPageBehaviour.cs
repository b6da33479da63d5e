/*
 * Runs the pre-order detail page's load command whenever the page appears. The handler prefers the
 * PreOrderDetailViewModel bound to MyPreOrderDetail; if none is bound it builds one from a new
 * logging service and a pre-order service that shares that logger, then runs the load on it.
 */
using MealPreOrder.Common;
using MealPreOrder.Services;
using MealPreOrder.ViewModels;
using System;
using Xamarin.Forms;

namespace MealPreOrder.Behaviours
{
    class PreOrderDetailPageBehaviour : Behavior<ContentPage>
    {
        /// <summary>
        /// Read again on each Appearing, so a new binding applies from the next appearance.
        /// </summary>
        public static readonly BindableProperty MyPreOrderDetailProperty = BindableProperty.Create(propertyName: "MyPreOrderDetail", returnType: typeof(object), declaringType: typeof(PreOrderDetailPageBehaviour),
            defaultValue: new object(), defaultBindingMode: BindingMode.OneWay);
        public object MyPreOrderDetail
        {
            get { return GetValue(MyPreOrderDetailProperty); }
            set { SetValue(MyPreOrderDetailProperty, value); }
        }

        public static readonly BindableProperty MyCommandProperty = BindableProperty.Create(propertyName: "MyCommand", returnType: typeof(Command), declaringType: typeof(PreOrderDetailPageBehaviour),
            defaultValue: null, defaultBindingMode: BindingMode.OneWay);
        public Command MyCommand
        {
            get { return (Command)GetValue(MyCommandProperty); }
            set { SetValue(MyCommandProperty, value); }
        }

        protected override void OnAttachedTo(ContentPage contentPage)
        {
            // Subscribed on attach and removed on detach, so the load repeats on every appearance
            // while the behaviour is attached.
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
            // Anything but a PreOrderDetailViewModel, including the unbound default, gives null
            // and reaches the fallback.
            PreOrderDetailViewModel _vm = MyPreOrderDetail as PreOrderDetailViewModel;

            if (_vm == null)
            {
                // The single logging instance goes to both the pre-order service and the view
                // model, so both write through the same logger.
                IApiServices_Logging _apilogging = new ApiServices_Logging();
                IApiServices_PreOrder _apiPreOrder = new ApiServices_PreOrder(_apilogging);
                _vm = new PreOrderDetailViewModel(apiServices_Logging: _apilogging, apiServices_PreOrder: _apiPreOrder);
            }

            // Both branches leave _vm set, and the load always runs on whichever instance was
            // chosen.
            _vm?.LoadPreOrderDetailCommand.Execute(null);
        }
    }
}
