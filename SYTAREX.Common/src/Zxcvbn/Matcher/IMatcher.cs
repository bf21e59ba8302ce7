namespace Zxcvbn.Matcher
{
    using System.Collections.Generic;

    /// <summary>
    /// Matcher interface
    /// </summary>
    public interface IMatcher
    {
        /// <summary>
        /// Matches the password.
        /// </summary>
        /// <param name="password">The password.</param>
        /// <returns></returns>
        IEnumerable<Match> MatchPassword(string password);
    }
}
