using System;

namespace Pritatro.Brivenex.TboxCommon.Security
{
    /// <summary>
    /// A password that does not match its confirmation or breaks the password policy.
    /// </summary>
    [Serializable]
    public sealed class InvalidPasswordException : Exception
    {
        public InvalidPasswordException(string message)
            : base(message)
        {
        }
    }
}
