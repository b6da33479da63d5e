/*
 * A menu bar shown only to a logged-in user: its constructor decides, once, whether the bar and
 * each button are visible, and highlights the icon of the shell item that is current at that
 * moment. Each button handler makes the shell item with the matching App id current. The
 * reset-school handler asks for confirmation, then logs out through the injected library commands,
 * sets a global flag and replaces the main page with a fresh AppShell. Icon highlighting is not
 * refreshed by this code after construction.
 */
using System;
using System.Linq;

using CommonServiceLocator;

using MealPreOrder.Common;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MealPreOrder.Views.UserControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UcMenuBar : StackLayout
    {
        /// <summary>
        /// Resolved from the service locator at construction; only the reset-school handler uses
        /// it, and it is handed on to the new AppShell.
        /// </summary>
        ILibraryCommands _libraryCommands;

        public UcMenuBar()
        {
            _libraryCommands = ServiceLocator.Current.GetInstance<ILibraryCommands>();
            InitializeComponent();

            if (App.LoggedInUser.IsLoggedIn)
            {
                // The whole bar is hidden when none of the three user flags is set, even if
                // ShowHelp is true. For example, all three false with ShowHelp true leaves the bar
                // hidden.
                if (!App.LoggedInUser.ShowUserDetails && !App.LoggedInUser.ShowPreOrders && !App.LoggedInUser.ShowTransactionHistory)
                {
                    MyMenuBar.IsVisible = false;
                }
                else
                {
                    MyMenuBar.IsVisible = true;
                    // Every icon is first set to its plain image, and then any icon whose shell id
                    // equals the current item's Id is switched to its "_1" variant.
                    IB_Home.Source = "MenuBar_Home.png";
                    IB_UserDetails.Source = "MenuBar_UserDetails.png";
                    IB_PreOrder.Source = "MenuBar_PreOrder.png";
                    IB_Transactions.Source = "MenuBar_Transactions.png";
                    IB_Help.Source = "MenuBar_Help.png";
                    if (Shell.Current.CurrentItem.Id == App.shell_HomeId)
                    {
                        IB_Home.Source = "MenuBar_Home_1.png";
                    }

                    if (Shell.Current.CurrentItem.Id == App.shell_UserDetailsId)
                    {
                        IB_UserDetails.Source = "MenuBar_UserDetails_1.png";
                    }

                    if (Shell.Current.CurrentItem.Id == App.shell_PreOrderId)
                    {
                        IB_PreOrder.Source = "MenuBar_PreOrder_1.png";
                    }

                    if (Shell.Current.CurrentItem.Id == App.shell_TransactionsId)
                    {
                        IB_Transactions.Source = "MenuBar_Transactions_1.png";
                    }

                    if (Shell.Current.CurrentItem.Id == App.shell_HelpId)
                    {
                        IB_Help.Source = "MenuBar_Help_1.png";
                    }

                    // Buttons are hidden one by one from the user's flags; Home has no such check
                    // and stays visible whenever the bar is shown.
                    if (!App.LoggedInUser.ShowUserDetails)
                    {
                        IB_UserDetails.IsVisible = false;
                    }

                    if (!App.LoggedInUser.ShowPreOrders)
                    {
                        IB_PreOrder.IsVisible = false;
                    }

                    if (!App.LoggedInUser.ShowTransactionHistory)
                    {
                        IB_Transactions.IsVisible = false;
                    }
                    // Help visibility comes from the app configuration's permissions, not from the
                    // logged-in user.
                    if (!App.ConfigData.Permissions.ShowHelp)
                    {
                        IB_Help.IsVisible = false;
                    }
                }
            }
            else
            {
                // When no user is logged in, the bar is hidden and no icons or buttons are set up.
                MyMenuBar.IsVisible = false;
            }
        }

        #region Events

        void Home_Clicked(object sender, EventArgs e)
        {
            // Picks the first shell item whose Id equals the home id; FirstOrDefault gives null if
            // none matches. The other click handlers follow the same pattern with their own ids.
            Shell.Current.CurrentItem = Shell.Current.Items
                .Where(x => x.Id == App.shell_HomeId)
                .FirstOrDefault();
        }

        void UserDetails_Clicked(object sender, EventArgs e)
        {
            Shell.Current.CurrentItem = Shell.Current.Items
                .Where(x => x.Id == App.shell_UserDetailsId)
                .FirstOrDefault();
        }

        void PreOrder_Clicked(object sender, EventArgs e)
        {
            Shell.Current.CurrentItem = Shell.Current.Items
                .Where(x => x.Id == App.shell_PreOrderId)
                .FirstOrDefault();
        }

        void Transactions_Clicked(object sender, EventArgs e)
        {
            Shell.Current.CurrentItem = Shell.Current.Items
                .Where(x => x.Id == App.shell_TransactionsId)
                .FirstOrDefault();
        }

        void Help_Clicked(object sender, EventArgs e)
        {
            Shell.Current.CurrentItem = Shell.Current.Items
                .Where(x => x.Id == App.shell_HelpId)
                .FirstOrDefault();
        }

        async void ResetSchool_Clicked(object sender, EventArgs e)
        {
            // Nothing happens unless the user picks "Yes".
            bool result = await Application.Current.MainPage.DisplayAlert("Reset School", "You need to log out first before you can reset the school? Do you wish to Log Out?", "Yes", "Cancel");
            if (result)
            {
                // The logout and the flag come first, so both are in place before the new AppShell
                // is built and set as the main page.
                _libraryCommands.LogOut();
                App.LogOutAndResetSchool = true;
                Application.Current.MainPage = new AppShell(_libraryCommands);
            }
        }

        #endregion
    }
}
