/*
 * Declares LogOut, returning a bool; LibraryCommands implements it.
 */
namespace MealPreOrder.Common
{
    public interface ILibraryCommands
    {
        bool LogOut();
    }
}
