using System;
using System.Collections.Generic;

namespace Pritatro.Brivenex.TboxCommon
{
    /// <summary>
    /// dictionary which automatically loads new values using a load Func/delegate.
    /// </summary>
    public class AutoDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
        /// <summary>
        /// The loader is excluded from serialization, so a deserialized instance has no loader and
        /// the indexer then throws on any missing key.
        /// </summary>
        [NonSerialized]
        private readonly Converter <TKey, TValue>_loaderFunc;

        /// <summary>
        /// Initializes a new instance of the <see cref="AutoDictionary{TKey, TValue}"/> class.
        /// </summary>
        public AutoDictionary()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AutoDictionary{TKey, TValue}"/> class.
        /// </summary>
        public AutoDictionary(int capasity)
            : base(capasity)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AutoDictionary{TKey, TValue}"/> class.
        /// </summary>
        /// <param name="loader">The loader<see cref="Converter{TKey, TValue}"/></param>
        public AutoDictionary(Converter <TKey, TValue> loader)
        {
            _loaderFunc = loader;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AutoDictionary{TKey, TValue}"/> class.
        /// </summary>
        /// <param name="capasity">The capasity<see cref="int"/></param>
        /// <param name="loader">The loader<see cref="Converter{TKey, TValue}"/></param>
        public AutoDictionary(int capasity, Converter <TKey, TValue> loader)
            : base(capasity)
        {
            _loaderFunc = loader;
        }

        /// <summary>
        /// The LoadValue
        /// </summary>
        /// <param name="key">The key<see cref="TKey"/></param>
        /// <returns>The <see cref="TValue"/></returns>
        protected virtual TValue LoadValue(TKey key)
        {
            // Dictionaries built with the loader-less constructors only work for keys already
            // added; a miss ends up here.
            if (_loaderFunc == null)
            {
                throw new InvalidOperationException(Resource.GetString("LoaderFuncNotSet"));
            }

            return _loaderFunc(key);
        }

        /// <summary>
        /// The this[index]
        /// </summary>
        /// <param name="key">The key<see cref="TKey"/></param>
        /// <returns>The <see cref="TValue"/></returns>
        public TValue this [TKey key]
        {
            get
            {
                TValue val;
                // The lookup, as well as loading and storing of a missing key, is serialized
                // under the lock.
                lock (this)
                {
                    if (!TryGetValue(key, out val))
                    {
                        // If the loader throws, nothing is stored, so the same key is tried again
                        // on the next read.
                        val = LoadValue(key);  // may throw an exception
                        // Storing through the indexer overwrites an existing value instead of
                        // failing on a duplicate key.
                        base[key] = val;
                    }
                }

                return val;
            }
        }
    }
}
