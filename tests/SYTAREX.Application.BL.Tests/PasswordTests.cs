/*
 * Tests password handling. UserBL hashes a password and checks it against a user's stored hash,
 * and ProjectBL validates a password against a PasswordPolicy, reporting the first rule it breaks.
 * A policy stored in a Project can be read back and raised to the minimal policy.
 */
using SYTAREX.Application;
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces.DataEntities;
using Xunit;

namespace SYTAREX.Application.BL.Tests
{
    public class PasswordTests
    {
        [Fact]
        public void APasswordIsCheckedAgainstItsStoredSaltedHash()
        {
            // The stored form: MD5 of the password with the fixed suffix, as dashed hex.
            Assert.Equal("81-10-68-F2-62-86-C1-A5-73-41-12-21-9C-B7-1C-13", UserBL.Encrypt("Secret#1"));

            // The stored hash has surrounding spaces and lower-case hex yet matches, so it is
            // compared trimmed and without regard to case, while the password itself is
            // case-sensitive.
            var user = new User { Login = "op", Password = " 81-10-68-f2-62-86-c1-a5-73-41-12-21-9c-b7-1c-13 " };
            Assert.True(UserBL.CheckUserPassword(user, "Secret#1"));
            Assert.False(UserBL.CheckUserPassword(user, "secret#1"));
            // A user with no stored password, or no user at all, never passes.
            Assert.False(UserBL.CheckUserPassword(new User { Login = "x" }, ""));
            Assert.False(UserBL.CheckUserPassword(null, "Secret#1"));
        }

        [Fact]
        public void ThePolicyCountsCharacterClassesAndReportsTheFirstMissingOne()
        {
            var policy = new PasswordPolicy { MinimumLength = 8, ComplexityLevel = 3, MinimumCapitalLetters = 1, MinimumLowerLetters = 1, MinimumNemerics = 1, MinimumSpecialCharacters = 1 };
            ProjectBL.PasswordPolicyError err;

            // Only four characters remain after trimming, short of the minimum of 8, so length is
            // reported before any character class.
            Assert.False(ProjectBL.IsPasswordValid("  Ab1!  ", policy, out err));
            Assert.Equal(ProjectBL.PasswordPolicyError.MinimumLength, err);

            // Three of the four classes are enough at level 3.
            Assert.True(ProjectBL.IsPasswordValid("Abcdefg1", policy, out err));
            Assert.Equal(ProjectBL.PasswordPolicyError.OK, err);

            // Two classes: the missing special character is reported before the missing digit.
            Assert.False(ProjectBL.IsPasswordValid("Abcdefgh", policy, out err));
            Assert.Equal(ProjectBL.PasswordPolicyError.MinimumSpecialCharacters, err);

            policy.ComplexityLevel = 4;
            // At level 4 all four classes are needed; lower case, digit and symbol are present, so
            // the missing capital is reported.
            Assert.False(ProjectBL.IsPasswordValid("abcdefg1!", policy, out err));
            Assert.Equal(ProjectBL.PasswordPolicyError.MinimumCapitalLetters, err);

            // A minimum length of 0 turns the policy off; no policy at all refuses.
            Assert.True(ProjectBL.IsPasswordValid("", new PasswordPolicy { MinimumLength = 0 }, out err));
            Assert.False(ProjectBL.IsPasswordValid("Abcdefg1!", null, out err));
        }

        [Fact]
        public void APolicyStoredInTheProjectIsRaisedToTheMinimalPolicy()
        {
            var project = new Project();
            // The policy is written into the project and then read back from
            // project.PasswordPolicy before it is fixed.
            ProjectBL.SetPasswordPolicy(project, new PasswordPolicy { MinimumLength = 4, MaximumPasswordAge = 365, MaximumRetries = 0 });

            PasswordPolicy policy = ProjectBL.GetPasswordPolicy(project.PasswordPolicy);
            ProjectBL.FixToMinimalPasswordPolicy(policy);

            // Each weaker setting is replaced: length 4 becomes 8, age 365 becomes 180, retries 0
            // become 5, complexity becomes 3 and the captcha is turned on.
            Assert.Equal(8, policy.MinimumLength);
            Assert.Equal(3, policy.ComplexityLevel);
            Assert.Equal(180, policy.MaximumPasswordAge);
            Assert.Equal(5, policy.MaximumRetries);
            Assert.True(policy.ShowCaptcha);
            ProjectBL.PasswordPolicyError err;
            // "abcd" now falls short of the raised minimum length of 8.
            Assert.False(ProjectBL.IsPasswordValid("abcd", policy, out err));
        }
    }
}
