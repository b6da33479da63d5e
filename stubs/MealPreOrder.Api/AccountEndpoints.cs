// Replacement for the school's backend (the real one can't be had here): the school, log-in,
// password, user and device-log calls.
using System.Globalization;
using System.Security.Cryptography;
using MealPreOrder.Shared.Models;

namespace MealPreOrder.Api
{
    internal class AccountEndpoints
    {
        private readonly ApiState _state;

        public AccountEndpoints(ApiState state) { _state = state; }

        /// <summary>The rule the app's Password Help alert states.</summary>
        internal static bool PasswordPassesRule(string password) =>
            password != null && password.Length >= 6 && password.Length <= 24
            && password.Any(char.IsAsciiLetterLower) && password.Any(char.IsAsciiLetterUpper) && password.Any(char.IsAsciiDigit);

        private const string RuleMessage = "Your new password must be between 6 and 24 characters long and contain at least one lowercase letter, one UPPERCASE letter and one numeric digit.";

        // GET api/v1/GetSchoolUrnUrl
        public IResult GetSchoolUrnUrl()
        {
            lock (_state)
                return ApiServer.Json(new { schoolurnurl = _state.SchoolUrnUrl });
        }

        // GET api/v1/GetConfigData?schoolUrn=
        public IResult GetConfigData(HttpContext ctx)
        {
            HttpRequest req = ctx.Request;
            lock (_state)
            {
                SchoolRecord school = _state.FindSchool(req.Query["schoolUrn"]);
                if (school == null)
                    return Results.NotFound();

                var config = new ConfigDataModel
                {
                    Id = school.EstablishmentId,
                    School = new ConfigDataSchoolModel
                    {
                        Id = school.EstablishmentId,
                        UpdatedDateTime = school.UpdatedDateTime,
                        SessionTimeOutMins = school.SessionTimeOutMins,
                        UpdatedAlertMessage = school.UpdatedAlertMessage,
                        Version = school.Version,
                        SchoolUrn = school.Urn,
                        SchoolEstablishmentId = school.EstablishmentId,
                        SchoolName = school.Name,
                        SchoolRelayUrl = $"{req.Scheme}://{req.Host}/relay/{school.Urn}/"
                    },
                    Permissions = school.Permissions,
                    Options = school.Options
                };
                return ApiServer.Json(config);
            }
        }

        // POST relay/{urn}/LogIn, body LoginData → LoginReturnData
        public async Task<IResult> LogIn(HttpContext ctx, string urn)
        {
            LoginData login = await ApiServer.ReadBodyAsync<LoginData>(ctx.Request);
            lock (_state)
            {
                SchoolRecord school = _state.FindSchool(urn);
                if (school == null)
                    return Results.NotFound();

                var answer = new LoginReturnData { JWT = new JwtTokenData { Token = null, Expiration = DateTime.Now, TimeOutMinutes = 0 } };
                UserRecord user = login == null ? null : school.FindUserByEmail(login.Email);
                if (user == null)
                {
                    answer.LogInResult = EnumLogInResult.Failure;
                    answer.LogInMessage = "Your email or password is incorrect.";
                    return ApiServer.Json(answer);
                }
                if (user.IsLocked)
                {
                    answer.LogInResult = EnumLogInResult.AccountIsLocked;
                    answer.LogInMessage = "Your account is locked. Please contact the school.";
                    return ApiServer.Json(answer);
                }
                if (login.Password != user.Password)
                {
                    answer.LogInResult = EnumLogInResult.Failure;
                    answer.LogInMessage = "Your email or password is incorrect.";
                    return ApiServer.Json(answer);
                }

                if (login.ResetPassword)
                {
                    if (PasswordPassesRule(login.NewPassword) && login.NewPassword == login.NewPasswordConfirm)
                    {
                        user.Password = login.NewPassword;
                        user.MustResetPassword = false;
                        answer.LogInResult = EnumLogInResult.SuccessResetPassword;
                        answer.LogInMessage = "Your password has been reset.";
                    }
                    else
                    {
                        answer.LogInResult = EnumLogInResult.ResetPasswordFailed;
                        answer.LogInMessage = login.NewPassword != login.NewPasswordConfirm
                            ? "Your new password and its confirmation do not match."
                            : RuleMessage;
                    }
                }
                else if (user.MustResetPassword)
                {
                    answer.LogInResult = EnumLogInResult.SuccessAndResetPassword;
                    answer.LogInMessage = "Please choose a new password.";
                }
                else
                {
                    answer.LogInResult = EnumLogInResult.SuccessLogIn;
                    answer.LogInMessage = "Log In successful";
                }

                var token = new IssuedToken
                {
                    Token = Convert.ToHexString(RandomNumberGenerator.GetBytes(32)).ToLowerInvariant(),
                    SchoolUrn = school.Urn,
                    UserRecordId = user.Id,
                    Expiration = DateTime.Now.AddMinutes(_state.TokenLifetimeMinutes),
                    TimeOutMinutes = school.SessionTimeOutMins
                };
                _state.Tokens[token.Token] = token;

                answer.JWT = new JwtTokenData { Token = token.Token, Expiration = token.Expiration, TimeOutMinutes = token.TimeOutMinutes };
                answer.UpdatedDateTime = user.UpdatedDateTime;
                answer.EstablishmentId = school.EstablishmentId;
                answer.Id = user.Id;
                answer.UserId = user.UserId;
                answer.UserCode = user.UserCode;
                answer.FirstName = user.FirstName;
                answer.LastName = user.LastName;
                answer.ShowUserDetails = user.ShowUserDetails;
                answer.ShowPreOrders = user.ShowPreOrders;
                answer.ShowTransactions = user.ShowTransactions;
                answer.ShowChangePassword = user.ShowChangePassword;
                answer.EnableChangePassword = user.EnableChangePassword;
                answer.PageHomeHtml = school.UserPages.PageHomeHtml;
                answer.PageChangePasswordHtml = school.UserPages.PageChangePasswordHtml;
                answer.PageUserDetailsHtml = school.UserPages.PageUserDetailsHtml;
                answer.PagePreOrdersHtml = school.UserPages.PagePreOrdersHtml;
                answer.PageTransactionHistoryHtml = school.UserPages.PageTransactionHistoryHtml;
                return ApiServer.Json(answer);
            }
        }

        // POST relay/{urn}/ForgottenPassword, body ForgottenPasswordData → ResultModel
        public async Task<IResult> ForgottenPassword(HttpContext ctx, string urn)
        {
            ForgottenPasswordData data = await ApiServer.ReadBodyAsync<ForgottenPasswordData>(ctx.Request);
            SentMail mail;
            lock (_state)
            {
                SchoolRecord school = _state.FindSchool(urn);
                if (school == null)
                    return Results.NotFound();

                string email = data?.Email?.Trim() ?? "";
                UserRecord user = school.FindUserByEmail(email);
                if (user == null)
                    return ApiServer.Json(new ResultModel { Result = false, Message = $"No account was found for {email} at {school.Name}." });

                string temporary = NewTemporaryPassword();
                user.Password = temporary;
                user.MustResetPassword = true;

                string contactName = string.IsNullOrWhiteSpace(data.ContactName) ? school.Options.ContactName : data.ContactName;
                string contactEmail = string.IsNullOrWhiteSpace(data.ContactEmail) ? school.Options.ContactEmail : data.ContactEmail;
                mail = new SentMail
                {
                    SentAt = DateTime.Now,
                    From = $"{contactName} <{contactEmail}>",
                    To = user.Email,
                    Subject = $"{school.Name}: your temporary password",
                    Body = $"Dear {user.FirstName} {user.LastName}, your temporary password is {temporary} . " +
                           $"Log in with it and you will be asked to choose a new password. If you did not ask for this, contact {contactName} at {contactEmail}."
                };
                _state.SentMails.Add(mail);
            }
            Console.WriteLine($"[mail] {mail.SentAt:yyyy-MM-dd HH:mm:ss} from: {mail.From} | to: {mail.To} | subject: {mail.Subject} | body: {mail.Body}");
            return ApiServer.Json(new ResultModel { Result = true, Message = $"A temporary password has been emailed to {mail.To}." });
        }

        private static string NewTemporaryPassword()
        {
            const string lower = "abcdefghjkmnpqrstuvwxyz", upper = "ABCDEFGHJKLMNPQRSTUVWXYZ", digits = "23456789";
            string all = lower + upper + digits;
            var chars = new List<char>
            {
                lower[RandomNumberGenerator.GetInt32(lower.Length)],
                upper[RandomNumberGenerator.GetInt32(upper.Length)],
                digits[RandomNumberGenerator.GetInt32(digits.Length)]
            };
            while (chars.Count < 10)
                chars.Add(all[RandomNumberGenerator.GetInt32(all.Length)]);
            return new string(chars.OrderBy(_ => RandomNumberGenerator.GetInt32(1000)).ToArray());
        }

        // GET relay/{urn}/GetUserConfigChanged?establishmentId=&userId=&email=&updatedDateTime= → ResultModel
        public IResult GetUserConfigChanged(HttpContext ctx, string urn)
        {
            lock (_state)
            {
                IResult refused = ApiServer.Resolve(_state, ctx, urn, out SchoolRecord school, out UserRecord user);
                if (refused != null)
                    return refused;

                // The app formats it MM/dd/yyyy HH:mm:ss in the invariant culture.
                string text = ctx.Request.Query["updatedDateTime"].ToString().Trim();
                if (DateTime.TryParseExact(text, "MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime appTime))
                {
                    DateTime record = user.UpdatedDateTime;
                    record = new DateTime(record.Year, record.Month, record.Day, record.Hour, record.Minute, record.Second);
                    if (record > appTime)
                        return ApiServer.Json(new ResultModel { Result = true, Message = "Your account details have changed. Please log in again." });
                }
                return ApiServer.Json(new ResultModel { Result = false, Message = "" });
            }
        }

        // GET relay/{urn}/GetUser?establishmentId=&userId=&email= → UserModel
        public IResult GetUser(HttpContext ctx, string urn)
        {
            lock (_state)
            {
                IResult refused = ApiServer.Resolve(_state, ctx, urn, out SchoolRecord school, out UserRecord user);
                if (refused != null)
                    return refused;

                return ApiServer.Json(new UserModel
                {
                    Id = user.Id,
                    UserId = user.UserId,
                    UserCode = user.UserCode,
                    SchoolName = school.Name,
                    RegGroupName = user.RegGroupName,
                    RegGroupYear = user.RegGroupYear,
                    DateOfBirth = user.DateOfBirth,
                    Title = user.Title,
                    FirstName = user.FirstName,
                    LastName = user.LastName,
                    GenderName = user.GenderName,
                    AccountTypeName = user.AccountTypeName,
                    Notes = user.Notes,
                    Email = user.Email,
                    PricingBandId = user.PricingBandId,
                    PricingBandName = user.PricingBandName,
                    CurrencySymbol = school.CurrencySymbol,
                    CurrentBalance = user.CurrentBalance,
                    CurrentCreditLimit = user.CurrentCreditLimit,
                    CurrentSupplement = user.CurrentSupplement,
                    CurrentSpendLimit = user.CurrentSpendLimit,
                    CurrentSpendLimitAvailable = user.CurrentSpendLimit,
                    CurrentSpendLimitType = user.CurrentSpendLimitType
                });
            }
        }

        // POST relay/{urn}/ChangePassword, body ChangePasswordData → ResultModel
        public async Task<IResult> ChangePassword(HttpContext ctx, string urn)
        {
            ChangePasswordData data = await ApiServer.ReadBodyAsync<ChangePasswordData>(ctx.Request);
            lock (_state)
            {
                IResult refused = ApiServer.Resolve(_state, ctx, urn, out SchoolRecord school, out UserRecord user);
                if (refused != null)
                    return refused;

                string message;
                if (data == null)
                    message = "The request could not be read.";
                else if (data.Password != user.Password)
                    message = "Your current password is incorrect.";
                else if (!PasswordPassesRule(data.NewPassword))
                    message = RuleMessage;
                else if (data.NewPassword != data.NewPasswordConfirm)
                    message = "Your new password and its confirmation do not match.";
                else
                {
                    user.Password = data.NewPassword;
                    user.MustResetPassword = false;
                    return ApiServer.Json(new ResultModel { Result = true, Message = "Your password has been changed." });
                }
                return ApiServer.Json(new ResultModel { Result = false, Message = message });
            }
        }

        // POST relay/{urn}/LogDeviceErrors, body [AuditServiceApiLogModel] → true / false
        public async Task<IResult> LogDeviceErrors(HttpContext ctx, string urn)
        {
            List<AuditServiceApiLogModel> logs = await ApiServer.ReadBodyAsync<List<AuditServiceApiLogModel>>(ctx.Request);
            lock (_state)
            {
                if (_state.FindSchool(urn) == null)
                    return Results.NotFound();
                if (logs == null)
                    return Results.Content("false", "application/json");
                _state.ReceivedLogs.AddRange(logs);
            }
            foreach (AuditServiceApiLogModel log in logs)
                Console.WriteLine($"[device error log] {log.DateTimeRecorded:yyyy-MM-dd HH:mm:ss} {log.Name} | user: {log.UserId} {log.UserCode} | description: {log.Description} | parameters: {log.Parameters} | device: {log.DeviceInfoManufacturer} {log.DeviceInfoModel} \"{log.DeviceInfoName}\" {log.DeviceInfoPlatform} {log.DeviceInfoVersionString} {log.DeviceInfoIdiom} {log.DeviceInfoDeviceType}");
            return Results.Content("true", "application/json");
        }
    }
}
