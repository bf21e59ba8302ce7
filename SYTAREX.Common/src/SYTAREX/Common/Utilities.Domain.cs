using System;
using System.Linq.Expressions;

namespace SYTAREX.Common
{
    public static partial class Utilities
    {
        /// <summary>
        /// The name of the property in a lambda such as () => Name.
        /// </summary>
        public static string GetPropertyName<T>(Expression<Func<T>> property)
        {
            return ((MemberExpression)property.Body).Member.Name;
        }

        /// <summary>
        /// A UTC time shifted by the given offset in minutes to local time; null stays null.
        /// </summary>
        public static DateTime? FromUTC(DateTime? utcTime, int offsetMinutes)
        {
            return utcTime?.AddMinutes(offsetMinutes);
        }
    }
}
