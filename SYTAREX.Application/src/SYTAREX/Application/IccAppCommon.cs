/*
 * Reads CacheData.Cache on first access to Cache, then keeps returning that same reference from a
 * static field.
 */
using SYTAREX.Domain;
using SYTAREX.Service.Interfaces.DataEntities;

namespace SYTAREX.Application
{
    internal class IccAppCommon
    {
        private static CacheData cache;
        public static CacheData Cache
        {
            get
            {
                if (cache == null)
                    cache = CacheData.Cache;
                return cache;
            }
        }
    }
}
