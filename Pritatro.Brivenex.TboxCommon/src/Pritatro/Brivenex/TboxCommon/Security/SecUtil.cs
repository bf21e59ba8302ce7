using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Pritatro.Brivenex.TboxCommon.Security
{
    #region SecUtil
    //  Summary:
    //      This helper class provides the utility function for IsAdmin or not and password validations
    public static class SecUtil
    {
        public const string SecuredFirmwareSuffix = "ssl";
        public const string NonSecuredFirmwareSuffix = "s";
        //  setup PassComplexityError for ValidatePassword
        public static string PassComplexityError = "upper-, lower case and numeric characters";

        #region Properties
        public static bool UIValidatePermissions
        {
            get { return true; }
        }
        #endregion

        #region public Methods

        //  Summary:
        //      To validate the Complexity of given password. Many restriction characters are
        //      embedded in Regular Expression. It must be updated if restrictions are changed.
        //  password: password is validated.
        //  PolicyMAxLen: Max allowed length of password.
        //  PolicyMinLen: Min allowed length of password
        public static void ValidatePassword(string password, string confirmation, int policyMinLen, int policyMaxLen)
        {
            // Forbidden characters, length and character mix all report this one message.
            string PasswordErrorMsg = string.Format(CultureInfo.CurrentCulture, "Password length must be at least {0} characters and not exceed {1}. Also, the complexity of the password must include at least one " + PassComplexityError, policyMinLen, policyMaxLen);

            //  Condition1: password is not matched.
            if (!string.Equals(password, confirmation))
            {
                // The match is an ordinal, case-sensitive comparison and runs before any policy
                // check.
                throw new InvalidPasswordException("Passwords must match");
            }

            // Rejects any of < > & ; { } + % , = and the space character.
            string searchPattern = @"[<>&;{}\+%,= ]";
            if (Regex.IsMatch(password, searchPattern))
            {
                throw new InvalidPasswordException(PasswordErrorMsg);

            }

            // The lookaheads each require at least one lowercase letter, one digit and one
            // uppercase letter anywhere in the password.
            searchPattern = @"^((?=.*[a-z])(?=.*[0-9])(?=.*[A-Z]).{MinLen,MaxLen})$";
            // The placeholder becomes the quantifier bounds, e.g. 8 and 16 yield .{8,16}.
            searchPattern = searchPattern.Replace("MinLen,MaxLen", string.Format(@"{0},{1}", policyMinLen, policyMaxLen));

            // The ^ and $ anchors force the whole password to fit the length range, not only a
            // substring.
            if (!Regex.IsMatch(password, searchPattern))
            {
                throw new InvalidPasswordException(PasswordErrorMsg);
            }
        }

        #endregion
    }
    #endregion
}
