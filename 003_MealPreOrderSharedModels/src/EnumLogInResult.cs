namespace MealPreOrder.Shared.Models
{
	/// <summary>
	/// Starts at 1, so an uninitialised value (0) matches no result.
	/// </summary>
	public enum EnumLogInResult
	{
		LogInFalse = 1,
		LogInTrue,
		ResetPassword,
		ResetPasswordPass,
		ResetPasswordFail,
		AccountIsLocked,

		// The names the app uses, joined to the numbers the server sends.
		Failure = LogInFalse,
		Denied = LogInFalse,
		SuccessLogIn = LogInTrue,
		SuccessAndResetPassword = ResetPassword,
		SuccessResetPassword = ResetPasswordPass,
		ResetPasswordFailed = ResetPasswordFail
	}
}
