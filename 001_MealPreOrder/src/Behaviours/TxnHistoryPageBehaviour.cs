/*
 * Runs the transaction history page's load command whenever the page appears. The handler uses the
 * TxnHistoryViewModel bound to MyTxnHistory; if none is bound it builds one from a new logging
 * service, a pre-order service that shares that logger, and a new library-command object, then
 * runs the load on it.
 */
using MealPreOrder.Common;
using MealPreOrder.Services;
using MealPreOrder.ViewModels;
using System;
using Xamarin.Forms;

namespace MealPreOrder.Behaviours
{
    class TxnHistoryPageBehaviour : Behavior<ContentPage>
    {
        /// <summary>
        /// Read again on each Appearing, so a new binding takes effect the next time the page
        /// appears.
        /// </summary>
        public static readonly BindableProperty MyTxnHistoryProperty = BindableProperty.Create(propertyName: "MyTxnHistory", returnType: typeof(object), declaringType: typeof(TxnHistoryPageBehaviour),
            defaultValue: new object(), defaultBindingMode: BindingMode.OneWay);
        public object MyTxnHistory
        {
            get { return GetValue(MyTxnHistoryProperty); }
            set { SetValue(MyTxnHistoryProperty, value); }
        }

        public static readonly BindableProperty MyCommandProperty = BindableProperty.Create(propertyName: "MyCommand", returnType: typeof(Command), declaringType: typeof(TxnHistoryPageBehaviour),
            defaultValue: null, defaultBindingMode: BindingMode.OneWay);
        public Command MyCommand
        {
            get { return (Command)GetValue(MyCommandProperty); }
            set { SetValue(MyCommandProperty, value); }
        }

        protected override void OnAttachedTo(ContentPage contentPage)
        {
            // Subscribed on attach and removed on detach, so the history reloads on every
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
            // Anything but a TxnHistoryViewModel, including the unbound default, gives null and
            // reaches the fallback.
            TxnHistoryViewModel _vm = MyTxnHistory as TxnHistoryViewModel;

            if (_vm == null)
            {
                // The same logging instance is handed to the pre-order service and the view model,
                // so both log through one object.
                IApiServices_Logging _apilogging = new ApiServices_Logging();
                IApiServices_PreOrder _apiPreOrder = new ApiServices_PreOrder(_apilogging);
                ILibraryCommands _libraryCommand = new LibraryCommands();
                _vm = new TxnHistoryViewModel(apiServices_Logging: _apilogging, apiServices_PreOrder: _apiPreOrder, libraryCommands: _libraryCommand);
            }

            // Both branches leave _vm set, so the load always runs on the chosen instance.
            _vm?.LoadTransactionHistoryPageCommand.Execute(null);
        }
    }
}
