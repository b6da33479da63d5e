/*
 * Spend limit kinds from None as 1 up to MealSpend as 8.
 */
namespace MealPreOrder.Shared.Models
{
	public enum EnumSpendLimitType
	{
		None = 1,
		Hourly,
		Daily,
		Weekly,
		Monthly,
		Annually,
		SpendLimit,
		MealSpend
	}
}
