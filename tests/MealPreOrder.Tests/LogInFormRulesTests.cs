/*
 * Checks the log-in form's data-annotation rules directly on the model, with neither the app nor
 * the server running.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using MealPreOrder.Shared.Models;
using Xunit;

namespace MealPreOrder.Tests
{
    public class LogInFormRulesTests
    {
        // LogInViewModel validates the whole form and, outside a forced reset, ignores the
        // new-password fields' errors.
        [Theory]
        [InlineData("pupil@example.org", "Secret1", true)]
        [InlineData("", "Secret1", false)]
        [InlineData("pupil@example.org", "Sec1", false)]
        [InlineData("pupil@example.org", "secret1", false)]
        public void LogInFormAcceptsOnlyAValidEmailAndPassword(string email, string password, bool expected)
        {
            var form = new PageLogInModel { Email = email, Password = password };
            var results = new List<ValidationResult>();

            // Passing true checks every property's attributes, not only the required ones.
            Validator.TryValidateObject(form, new ValidationContext(form), results, true);

            // An error counts unless its first member name starts with NewPassword: "secret1"
            // fails for lacking a capital letter, and "Sec1" fails for being too short.
            Assert.Equal(expected, !results.Any(x => !x.MemberNames.FirstOrDefault().StartsWith("NewPassword")));
        }
    }
}
