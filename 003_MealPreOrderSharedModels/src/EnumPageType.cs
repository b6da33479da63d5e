/*
 * Two page kinds, Normal as 1 and Dynamic as 2, with no zero member.
 */
namespace MealPreOrder.Shared.Models
{
	public enum EnumPageType
	{
		Normal = 1,
		Dynamic
	}
}
