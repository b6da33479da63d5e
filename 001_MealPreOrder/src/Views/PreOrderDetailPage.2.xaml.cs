using MealPreOrder.Models;
using MealPreOrder.Services;
using MealPreOrder.Shared;
using MealPreOrder.Shared.Models;
using MealPreOrder.ViewModels;
using Prism.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MealPreOrder.Views
{
    public partial class PreOrderDetailPage : ContentPage
    {
		private void __InitComponentRuntime()
		{
			Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(global::MealPreOrder.Views.PreOrderDetailPage));
			MyPreOrderDetailPage = this.FindByName<global::Xamarin.Forms.ContentPage>("MyPreOrderDetailPage");
		}

		/// <summary>
		/// Builds the row for each group header. The factory runs once per header row, so the
		/// colour lookup is repeated for every header.
		/// </summary>
		private DataTemplate CreateGroupHeaderTemplate()
		{
			return new DataTemplate(() =>
			{
				object backColor;
				// Page resources take precedence; the application-wide dictionary is only
				// consulted when the page lacks the key.
				if (!Resources.TryGetValue("SecondaryBackColor", out backColor))
				{
					Application.Current.Resources.TryGetValue("SecondaryBackColor", out backColor);
				}

				var headerLayout = new StackLayout
				{
					HorizontalOptions = LayoutOptions.FillAndExpand,
					VerticalOptions = LayoutOptions.FillAndExpand,
					BackgroundColor = (Color)backColor,
					Padding = new Thickness(0, 10, 0, 10),
					Margin = new Thickness(0),
					Spacing = 0
				};

				var headerLabel = new Label
				{
					FontAttributes = FontAttributes.Bold,
					HorizontalOptions = LayoutOptions.FillAndExpand,
					VerticalTextAlignment = TextAlignment.Center,
					HorizontalTextAlignment = TextAlignment.Center
				};
				// Binds to Key, the group key of each grouped item source.
				headerLabel.SetBinding(Label.TextProperty, "Key");

				headerLayout.Children.Add(headerLabel);
				return new ViewCell { View = headerLayout };
			});
		}
    }
}
