/*
 * Runs a ContactViewModel's LoadContactCommand each time the attached ContentPage appears. If
 * MyContact does not hold a ContactViewModel, a new one is built in place from fresh service
 * objects.
 */
using MealPreOrder.Services;
using MealPreOrder.ViewModels;
using System;
using Xamarin.Forms;

namespace MealPreOrder.Behaviours
{
    class ContactPageBehaviour : Behavior<ContentPage>
    {
        public static readonly BindableProperty MyContactProperty =
            BindableProperty.Create("MyContact", typeof(object), typeof(ContactPageBehaviour), new object());

        public object MyContact
        {
            get { return GetValue(MyContactProperty); }
            set { SetValue(MyContactProperty, value); }
        }

        public static readonly BindableProperty MyCommandProperty =
            BindableProperty.Create("MyCommand", typeof(Command), typeof(ContactPageBehaviour), null);

        public Command MyCommand
        {
            get { return (Command)GetValue(MyCommandProperty); }
            set { SetValue(MyCommandProperty, value); }
        }

        protected override void OnAttachedTo(ContentPage contentPage)
        {
            // Appearing fires on each return to the page, so the load runs every time. The handler
            // is removed in OnDetachingFrom, so a detached behaviour stops loading.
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
            // The as cast gives null for an unbound value such as the plain default object, rather
            // than throwing.
            ContactViewModel viewModel = MyContact as ContactViewModel;
            if (viewModel == null)
            {
                // One logging instance is shared by the accounts service and the view model. The
                // new view model is not stored back into MyContact, so each appearance without a
                // bound model builds another.
                IApiServices_Logging logging = new ApiServices_Logging();
                viewModel = new ContactViewModel(new ApiServices_Accounts(logging), logging);
            }
            // The null-conditional cannot take effect after the fallback above, which also takes a
            // value of the wrong type.
            viewModel?.LoadContactCommand.Execute(null);
        }
    }
}
