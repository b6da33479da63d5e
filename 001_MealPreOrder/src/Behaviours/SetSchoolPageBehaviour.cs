/*
 * Runs the set-school page's load command whenever the page appears, using the SetSchoolViewModel
 * bound to MySetSchool. Unlike the other page behaviours, it builds no fallback view model.
 */
using MealPreOrder.ViewModels;
using System;
using Xamarin.Forms;

namespace MealPreOrder.Behaviours
{
    class SetSchoolPageBehaviour : Behavior<ContentPage>
    {
        /// <summary>
        /// Must be bound to a SetSchoolViewModel before the page appears. The handler casts it
        /// directly, so null gives a NullReferenceException, and any other type, including the
        /// plain-object default, gives an InvalidCastException.
        /// </summary>
        public static readonly BindableProperty MySetSchoolProperty = BindableProperty.Create(propertyName: "MySetSchool", returnType: typeof(object), declaringType: typeof(SetSchoolPageBehaviour),
            defaultValue: new object(), defaultBindingMode: BindingMode.OneWay);
        public object MySetSchool
        {
            get { return GetValue(MySetSchoolProperty); }
            set { SetValue(MySetSchoolProperty, value); }
        }

        public static readonly BindableProperty MyCommandProperty = BindableProperty.Create(propertyName: "MyCommand", returnType: typeof(Command), declaringType: typeof(SetSchoolPageBehaviour),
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
            ((SetSchoolViewModel)MySetSchool).LoadSetSchoolCommand.Execute(null);
        }
    }
}
