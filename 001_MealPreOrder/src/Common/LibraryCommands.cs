/*
 * Logs the user out by resetting shared App and SessionSettings state: a fresh empty user model,
 * an empty login name, cleared pre-order collections and submitted date, read-only mode off and
 * IsReadOnlyReset raised.
 */
namespace MealPreOrder.Common
{
    public class LibraryCommands : ILibraryCommands
    {

        public bool LogOut()
        {
            try
            {
                App.LoggedInUser = new Shared.Models.UserDataModel();
                Models.SessionSettings.LoggedInUser = "";
                App.PreOrders_Session = null;
                App.PreOrders_Database = null;
                Models.SessionSettings.IsReadOnly = false;
                Models.SessionSettings.SubmittedDate = null;
                App.IsReadOnlyReset = true;
                
                return true;
            }
            catch
            {
                return false;
            }
            
        }

    }
}
