using System.Text.RegularExpressions;

namespace SYTAREX.Common
{
    /// <summary>
    /// Text matching for the search boxes of the lookup lists.
    /// </summary>
    public static class SearchUtility
    {
        /// <summary>
        /// True when field contains str; with wholeWord, only where str is not joined to a letter,
        /// digit or underscore on either side. An empty str matches every field, a null field
        /// matches only an empty str.
        /// </summary>
        public static bool FieldMatch(string field, string str, bool caseSensitive, bool wholeWord)
        {
            if (string.IsNullOrEmpty(str))
                return true;
            if (field == null)
                return false;
            string pattern = Regex.Escape(str);
            if (wholeWord)
                pattern = @"(?<![\w])" + pattern + @"(?![\w])";
            return Regex.IsMatch(field, pattern, caseSensitive ? RegexOptions.None : RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
        }
    }
}
