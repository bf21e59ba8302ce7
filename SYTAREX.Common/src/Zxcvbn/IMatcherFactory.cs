namespace Zxcvbn
{
    using System.Collections.Generic;
    using Zxcvbn.Matcher;

    /// <summary>
    /// Matcher Factory interface
    /// </summary>
    public interface IMatcherFactory
    {
        /// <summary>
        /// Creates the matchers.
        /// </summary>
        /// <param name="userInputs">The user inputs.</param>
        /// <returns></returns>
        IEnumerable<IMatcher> CreateMatchers(IEnumerable<string> userInputs);
    }
}
