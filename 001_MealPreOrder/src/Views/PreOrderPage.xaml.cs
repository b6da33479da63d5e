/*
 * Shows the pre-order screen, whose bullet-list row template is built in code and registered as a
 * page resource after the XAML loads. The constructor then resolves the view model from the
 * service locator, uses it as the binding context and hands it this page's navigation.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CommonServiceLocator;

using MealPreOrder.Models;
using MealPreOrder.ViewModels;

namespace MealPreOrder.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PreOrderPage : ContentPage
    {
        public PreOrderPage()
        {
            InitializeComponent();
            // The meal rows look the line template up by key, since it is built in code.
            Resources.Add("BulletListTemplate", CreateBulletListTemplate());
            // The cast on the next line relies on BindingContext still holding the view model
            // resolved here.
            BindingContext = ServiceLocator.Current.GetInstance<PreOrderViewModel>();
            ((PreOrderViewModel)BindingContext).Navigation = this.Navigation;
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        /// <summary>
        /// Each row is a one-row, three-column grid: the first and last columns size to their text,
        /// and the star-sized middle column takes the remaining width.
        /// </summary>
        private static DataTemplate CreateBulletListTemplate()
        {
            return new DataTemplate(() =>
            {
                var grid = new Grid { HorizontalOptions = LayoutOptions.FillAndExpand };
                grid.RowDefinitions.Add(new RowDefinition());
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                grid.Children.Add(CreateBulletColumnLabel(nameof(BulletList.Column1), LayoutOptions.Start), 0, 0);
                grid.Children.Add(CreateBulletColumnLabel(nameof(BulletList.Column2), LayoutOptions.Start), 1, 0);

                var lastColumn = CreateBulletColumnLabel(nameof(BulletList.Column3), LayoutOptions.End);
                // The 10-unit right margin keeps the end-aligned third column off the row's right
                // edge.
                lastColumn.Margin = new Thickness(0, 0, 10, 0);
                grid.Children.Add(lastColumn, 2, 0);

                return grid;
            });
        }

        /// <summary>
        /// Text binds to the given property path, and TextColor binds to the item's TextColor, so
        /// all three columns of a row share one color.
        /// </summary>
        private static Label CreateBulletColumnLabel(string textPath, LayoutOptions horizontalOptions)
        {
            var label = new Label
            {
                FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Label)),
                HorizontalOptions = horizontalOptions
            };
            label.SetBinding(Label.TextProperty, textPath);
            label.SetBinding(Label.TextColorProperty, nameof(BulletList.TextColor));
            return label;
        }
    }
}
