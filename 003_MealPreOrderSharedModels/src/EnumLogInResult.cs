/*
 * Login outcomes numbered 1 to 6, so zero, the default, names no member.
 */
namespace MealPreOrder.Shared.Models
{
	public enum EnumLogInResult
	{
		Failure = 1,
		SuccessLogIn,
		SuccessAndResetPassword,
		SuccessResetPassword,
		ResetPasswordFailed,
		AccountIsLocked
	}
}
