// ====================================================================================
namespace SYTAREX.Application
{
    public class StringUtils
    {
        /// <summary>
        /// The string parameter is passed by value, so the joined text never reaches the caller.
        /// </summary>
        public static void StringAddLine(string str, string lineText)
        {
            if (!string.IsNullOrEmpty(str))
                str = str + '\n' + lineText;
            else
                str = lineText;
        }
    }
}
