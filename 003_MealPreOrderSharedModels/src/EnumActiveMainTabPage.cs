/*
 * Main tab choices; None is 0, so a default value selects no tab.
 */
namespace MealPreOrder.Shared.Models
{
	public enum EnumActiveMainTabPage
	{
		None = 0,
		Home,
		About,
		Contact,
		LogIn,
		LogOut
	}
}
