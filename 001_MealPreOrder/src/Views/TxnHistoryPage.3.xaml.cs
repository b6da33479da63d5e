using MealPreOrder.Shared.Models;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MealPreOrder.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TxnHistoryPage : ContentPage
    {
        /// <summary>
        /// One shared template for every page instance; the factory lambda runs per displayed item,
        /// so each row gets its own fresh set of labels.
        /// </summary>
        private static readonly DataTemplate TransactionItemTemplate = new DataTemplate(() =>
        {
            var dateLabel = new Label();
            // Paths use nameof so renaming a model property breaks the build rather than silently
            // leaving the label blank.
            dateLabel.SetBinding(Label.TextProperty, nameof(TransactionHistoryData.TransactionDate));

            var idLabel = new Label();
            idLabel.SetBinding(Label.TextProperty, nameof(TransactionHistoryData.TransactionID));

            var typeLabel = new Label();
            typeLabel.SetBinding(Label.TextProperty, nameof(TransactionHistoryData.TransactionTypeName));

            var nameLabel = new Label();
            nameLabel.SetBinding(Label.TextProperty, nameof(TransactionHistoryData.TransactionName));

            var currencyLabel = new Label();
            currencyLabel.SetBinding(Label.TextProperty, nameof(TransactionHistoryData.TransactionCurrencySymbol));

            var totalLabel = new Label();
            totalLabel.SetBinding(Label.TextProperty, nameof(TransactionHistoryData.TransactionTotal));

            var layout = new StackLayout
            {
                Children =
                {
                    dateLabel,
                    idLabel,
                    typeLabel,
                    nameLabel,
                    new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Children = { currencyLabel, totalLabel }
                    }
                }
            };
            // Binds the row layout to the item itself, so the child labels resolve their property
            // paths against the TransactionHistoryData entry.
            layout.SetBinding(BindableObject.BindingContextProperty, ".");
            return layout;
        });

        public TxnHistoryPage()
        {
            InitializeComponent();       
        }
    }
}
