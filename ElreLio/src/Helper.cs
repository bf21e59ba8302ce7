/*
 * Parses a query-string flag: after trimming, "true" in any case or "1" gives true, and null,
 * blank or any other text gives false.
 */
using System;
using System.Web;

namespace ElreLio
{
    public class Helper
    {
        public static bool IsTrue(string requestBool)
        {
            if (!string.IsNullOrWhiteSpace(requestBool))
            {
                requestBool = requestBool.Trim().ToLower();
                if (requestBool == "true")
                    return true;
                else if (requestBool == "1")
                    return true;
            }
            return false;
        }
    }
}
