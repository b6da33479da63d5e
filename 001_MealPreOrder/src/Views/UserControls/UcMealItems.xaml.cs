/*
 * Grid control with one bindable string, MyMealItems; its constructor loads the XAML, then adds
 * two rows and one label to the inner MyMealItemsGrid.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MealPreOrder.Views.UserControls
{
	[XamlCompilation (XamlCompilationOptions.Compile)]	
	public partial class UcMealItems : Grid
	{
		/// <summary>
		/// Default is an empty string, so unset instances read "" rather than null.
		/// </summary>
		public static readonly BindableProperty MyMealItemsProperty =
			BindableProperty.Create(nameof(MyMealItems), typeof(string), typeof(UcMealItems), string.Empty);
		public string MyMealItems
		{
			get => (string)GetValue(MyMealItemsProperty);
			set => SetValue(MyMealItemsProperty, value);
		}

		public UcMealItems ()
		{
			InitializeComponent ();

			MyMealItemsGrid.RowDefinitions.Add(new RowDefinition());
			MyMealItemsGrid.RowDefinitions.Add(new RowDefinition());

			// Text gets the property's value once, here; no binding links them afterwards.
			var label = new Label() {Text = this.MyMealItems};
			MyMealItemsGrid.Children.Add(label);
		}
	}
}
