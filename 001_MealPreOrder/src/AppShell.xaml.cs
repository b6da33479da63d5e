/*
 * Builds the app's flyout menu once, when the shell is constructed, from global App state:
 * configuration permissions, the logged-in user's flags and debug settings. The constructor
 * chooses between a single Holding entry and the full menu built by Init. Init records each
 * entry's Id in an App field so other code can select that entry later. The Log Out and Reset
 * School commands replace MainPage with a new AppShell, whose constructor runs this process again
 * against the updated state.
 */
using System;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MealPreOrder.Common;
using MealPreOrder.Views;
using MealPreOrder.Models;
using Newtonsoft.Json;

namespace MealPreOrder
{
    public partial class AppShell : Xamarin.Forms.Shell
    {

        /// <summary>
        /// Kept so the Log Out and Reset School handlers can call LogOut and pass the same instance
        /// to the replacement shell they create.
        /// </summary>
        private readonly ILibraryCommands _libraryCommands;

        public AppShell(ILibraryCommands libraryCommands)
        {
            _libraryCommands = libraryCommands;

            // Both init paths clear Items afterwards, so any items the XAML markup adds are
            // replaced by the ones built in code.
            InitializeComponent();

            try
            {

                // A missing ConfigData or Permissions falls through to the full menu; only an
                // explicit IsDisabled flag switches to the holding menu.
                if (App.ConfigData != null &&
                   App.ConfigData.Permissions != null &&
                   App.ConfigData.Permissions.IsDisabled)
                {
                    Init_Holding();
                }
                else
                {
                    Init();
                }
            }
            catch (Exception ex)
            {
                // Catching here lets construction finish even if building the menu throws, leaving
                // only the items added before the failure.
                string strMsg = ex.Message;
            }
        }

        private void Init_Holding()
        {
            try
            {
                // Clearing first makes the Holding entry the only item, so the normal menu cannot
                // show while permissions are disabled.
                this.Items.Clear();

                var item_holding = new FlyoutItem
                {
                    Title = "Holding",
                    Icon = "Shell_Home.png",
                };
                // Stored the same way Init stores its item Ids, so other code can look up this
                // entry by Id.
                App.shell_HoldingId = item_holding.Id;

                item_holding.Items.Add(new ShellContent()
                {
                    ContentTemplate = new DataTemplate(typeof(Views.HoldingPage))
                });
                this.Items.Add(item_holding);

            }
            catch (Exception ex)
            {
                string strMsg = ex.Message;
            }
        }

        private void Init()
        {
            try
            {
                // Init starts from an empty list on every construction; Home is then always added
                // first.
                this.Items.Clear();

                var item_home = new FlyoutItem
                {
                    Title = "Home",
                    Icon = "Shell_Home.png",
                };
                App.shell_HomeId = item_home.Id;

                item_home.Items.Add(new ShellContent()
                {
                    ContentTemplate = new DataTemplate(typeof(Views.HomePage))
                });
                this.Items.Add(item_home);

                // These entries appear only for a logged-in user, and each one is also gated by
                // its own per-user flag.
                if (App.LoggedInUser.IsLoggedIn)
                {
                    if (App.LoggedInUser.ShowUserDetails)
                    {
                        var item_userd = new FlyoutItem
                        {
                            Title = "Your Details",
                            Icon = "Shell_UserDetails.png",
                        };
                        App.shell_UserDetailsId = item_userd.Id;
                        item_userd.Items.Add(new ShellContent()
                        {
                            ContentTemplate = new DataTemplate(typeof(UserDetailsPage))
                        });
                        this.Items.Add(item_userd);
                    }

                    if (App.LoggedInUser.ShowPreOrders)
                    {
                        var item_Preorder = new FlyoutItem
                        {
                            Title = "Pre-order Meal",
                            Icon = "Shell_PreOrder.png",
                        };
                        App.shell_PreOrderId = item_Preorder.Id;
                        item_Preorder.Items.Add(new ShellContent()
                        {
                            ContentTemplate = new DataTemplate(typeof(PreOrderPage))
                        });
                        this.Items.Add(item_Preorder);
                    }

                    if (App.LoggedInUser.ShowTransactionHistory)
                    {
                        var item_TransactionHistory = new FlyoutItem
                        {
                            Title = "Transaction History",
                            Icon = "Shell_Transactions.png",
                        };
                        App.shell_TransactionsId = item_TransactionHistory.Id;
                        item_TransactionHistory.Items.Add(new ShellContent()
                        {
                            ContentTemplate = new DataTemplate(typeof(Views.TxnHistoryPage))
                        });
                        this.Items.Add(item_TransactionHistory);
                    }

                    // Audit Logs depends on the debug setting rather than a user flag, but because
                    // it sits inside the IsLoggedIn block it still needs a logged-in user.
                    if (App.AppSettings.IsDebugMode)
                    {
                        var item_Logs = new FlyoutItem
                        {
                            Title = "Audit Logs",
                            Icon = "tab_feed.png",
                        };
                        App.shell_AuditLogsId = item_Logs.Id;
                        item_Logs.Items.Add(new ShellContent()
                        {
                            ContentTemplate = new DataTemplate(typeof(AuditLogsPage))
                        });
                        this.Items.Add(item_Logs);
                    }

                }

                // As in the constructor's check, ConfigData and Permissions may be null here.
                if (App.ConfigData?.Permissions?.ShowContactUs == true)
                {
                    var item_Contact = new FlyoutItem
                    {
                        Title = "Contact",
                        Icon = "Shell_Contact.png",
                    };
                    App.shell_ContactId = item_Contact.Id;
                    item_Contact.Items.Add(new ShellContent()
                    {
                        ContentTemplate = new DataTemplate(typeof(ContactPage))
                    });
                    this.Items.Add(item_Contact);
                }

                // The logged-in and logged-out branches both add a school entry and assign
                // shell_SchoolId. As a result, that field always points at the school item in the
                // current menu.
                if (App.LoggedInUser.IsLoggedIn)
                {
                    //Change password
                    var item_cp = new FlyoutItem
                    {
                        Title = "Change Password",
                        Icon = "Shell_ChangePassword.png",
                    };
                    App.shell_ChangePasswordId = item_cp.Id;
                    item_cp.Items.Add(new ShellContent()
                    {
                        ContentTemplate = new DataTemplate(typeof(ChangePasswordPage))
                    });
                    this.Items.Add(item_cp);

                    //Log out
                    var menuItem_LogOut = new MenuItem();
                    menuItem_LogOut.Command = new Command(async () =>
                    {
                        // DisplayAlert returns true for the first button ("Yes") and false for
                        // "No".
                        bool xm_OK = await App.Current.MainPage.DisplayAlert("Log Out", "Confirm Log Out?", "Yes", "No");
                        if (xm_OK)
                        {
                            _libraryCommands.LogOut();
                            // Creating a new shell reruns Init, which reads IsLoggedIn again after
                            // LogOut, so the menu is rebuilt for the new state.
                            App.Current.MainPage = new AppShell(_libraryCommands);
                        }
                        else
                        {
                            // Declining only closes the flyout; the current menu stays in place.
                            Shell.Current.FlyoutIsPresented = false;
                        }
                    });
                    menuItem_LogOut.Text = "Log Out";
                    menuItem_LogOut.IconImageSource = "Shell_LogOut.png";
                    this.Items.Add(menuItem_LogOut);

                    //Reset school
                    var item_ResetSchool = new MenuItem();
                    item_ResetSchool.Command = new Command(async () =>
                    {
                        bool xm_OK = await App.Current.MainPage.DisplayAlert("Reset School", "You need to log out first before you can reset the school? Do you wish to Log Out?", "Yes", "Cancel");
                        if (xm_OK)
                        {
                            _libraryCommands.LogOut();
                            // Set before the new shell is created so that its Init opens the
                            // school entry at start; Init clears the flag again once it has used
                            // it.
                            App.LogOutAndResetSchool = true;
                            App.Current.MainPage = new AppShell(_libraryCommands);
                        }
                        // Runs for both answers, so the flyout is closed whether or not the user
                        // logged out.
                        Shell.Current.FlyoutIsPresented = false;
                    });
                    item_ResetSchool.Text = "Reset School";
                    item_ResetSchool.IconImageSource = "Shell_ResetSchool.png";
                    // A MenuItem gets an Id like a FlyoutItem, so the start-page lookup by
                    // shell_SchoolId works in either branch.
                    App.shell_SchoolId = item_ResetSchool.Id;
                    this.Items.Add(item_ResetSchool);

                }
                else
                {
                    //Log in
                    var item_li = new FlyoutItem
                    {
                        Title = "Log In",
                        Icon = "Shell_LogIn.png",
                    };
                    App.shell_LogInId = item_li.Id;
                    item_li.Items.Add(new ShellContent()
                    {
                        ContentTemplate = new DataTemplate(typeof(LogInPage))
                    });
                    this.Items.Add(item_li);


                    //Set/Reset school
                    string xm_resetTitle = "Set School";
                    string xm_icon = "Shell_SetSchool.png";
                    if (App.ConfigData != null &&
                        App.ConfigData.School != null &&
                        App.ConfigData.School.SchoolUrn.Length > 0)
                    {
                        xm_resetTitle = "Reset School";
                        xm_icon = "Shell_ResetSchool.png";
                    }

                    var item_school = new FlyoutItem
                    {
                        Title = xm_resetTitle,
                        Icon = xm_icon,
                    };
                    item_school.Items.Add(new ShellContent()
                    {
                        ContentTemplate = new DataTemplate(typeof(SetSchoolPage))
                    });
                    App.shell_SchoolId = item_school.Id;
                    this.Items.Add(item_school);


                    //Forgotten password
                    var item_fp = new FlyoutItem
                    {
                        Title = "Forgotten Password",
                        Icon = "Shell_ForgottenPassword.png",
                    };
                    App.shell_ForgottenPasswordId = item_fp.Id;
                    item_fp.Items.Add(new ShellContent()
                    {
                        ContentTemplate = new DataTemplate(typeof(ForgottenPasswordPage))
                    });
                    this.Items.Add(item_fp);

                }

                // Null ConfigData, Permissions or ShowAbout all compare unequal to true, so About
                // stays hidden unless it is explicitly allowed.
                if (App.ConfigData?.Permissions?.ShowAbout == true)
                {
                    //About
                    var item_abt = new FlyoutItem
                    {
                        Title = "About",
                        Icon = "Shell_About.png",
                    };
                    App.shell_AboutId = item_abt.Id;
                    item_abt.Items.Add(new ShellContent()
                    {
                        ContentTemplate = new DataTemplate(typeof(AboutPage))
                    });
                    this.Items.Add(item_abt);
                }

                //Help
                var item_help = new FlyoutItem
                {
                    Title = "Help",
                    Icon = "Shell_Help.png",
                };
                // Help is added for every user, after all the conditional entries, so it is always
                // the last item in the flyout.
                App.shell_HelpId = item_help.Id;
                item_help.Items.Add(new ShellContent()
                {
                    ContentTemplate = new DataTemplate(typeof(HelpPage))
                });
                this.Items.Add(item_help);


                //Default page at start
                if (App.LogOutAndResetSchool)
                {
                    //If log out and reset school is clicked
                    this.CurrentItem = this.Items.Where(x => x.Id == App.shell_SchoolId).FirstOrDefault();
                    // Clearing the flag means a later rebuild, such as after logging in again,
                    // does not jump back to the school page.
                    App.LogOutAndResetSchool = false;
                }
                else if (App.ConfigData?.Options?.IsLoginPageDefault == true &&
                      !App.LoggedInUser.IsLoggedIn)
                {
                    // The Log In entry exists only in the logged-out branch, which this condition
                    // guarantees, so the lookup finds it.
                    this.CurrentItem = this.Items.Where(x => x.Id == App.shell_LogInId).FirstOrDefault();
                }


                // The system alert is shown once and then cleared, so rebuilding the shell later
                // does not show it again.
                if (!string.IsNullOrEmpty(SessionSettings.System_AlertMessage))
                {
                    // DisplayAlert is not awaited, so the message is cleared straight away rather
                    // than after the user closes the alert.
                    App.Current.MainPage.DisplayAlert("Alert Message", SessionSettings.System_AlertMessage, "Close");
                    SessionSettings.System_AlertMessage = "";
                }

            }
            catch (Exception ex)
            {
                string strMsg = ex.Message;
            }

        }


    }

}
