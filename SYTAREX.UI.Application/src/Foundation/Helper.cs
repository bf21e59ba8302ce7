using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;

namespace SYTAREX.UI.Application.Foundation
{
    /// <summary>
    /// Reflection helpers of the view models.
    /// </summary>
    public static class Helper
    {
        private static readonly ConcurrentDictionary<Type, string[]> typeProperties = new ConcurrentDictionary<Type, string[]>();

        /// <summary>
        /// The names of the public instance properties of a type (kept per type).
        /// </summary>
        public static string[] GetTypeProperties(Type type)
        {
            return typeProperties.GetOrAdd(type, t => t.GetProperties(BindingFlags.Public | BindingFlags.Instance).Select(p => p.Name).Distinct().ToArray());
        }
    }
}
