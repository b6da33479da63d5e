/*
 * Page identifiers numbered 1 (SetSchool) to 10 (PreOrderDetail); Home is 2 here but 1 in
 * EnumActiveMainTabPage.
 */
namespace MealPreOrder.Shared.Models
{
	public enum EnumPage
	{
        SetSchool = 1,
		Home,
		About,
		Contact,
		ChangePassword,
		ForgottenPassword,
        PreOrder,
        PreOrderMenu,
        TransactionHistory,
        PreOrderDetail
    }
}
