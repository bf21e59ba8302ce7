// ====================================================================================
namespace SYTAREX.Application
{
    public class StringUtils
    {
        /// <summary>
        /// Returns the text with the line added, on a new line when the text is not empty.
        /// </summary>
        public static string StringAddLine(string str, string lineText)
        {
            if (!string.IsNullOrEmpty(str))
                str = str + '\n' + lineText;
            else
                str = lineText;
            return str;
        }
    }
}
