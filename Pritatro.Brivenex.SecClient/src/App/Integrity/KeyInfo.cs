using System.Linq;
using System.Reflection;
using Pritatro.Brivenex.TboxCommon.Security;
using Key = Pritatro.Brivenex.SecClient.ServiceReference.Key;

namespace App.Integrity
{
    /// <summary>
    /// A stored key as listed in the key selection box, by its alias.
    /// </summary>
    internal sealed class KeyInfo
    {
        public KeyInfo(Key key)
        {
            Key = key;
        }

        public Key Key { get; }

        public override string ToString()
        {
            return Key.Alias;
        }
    }

    /// <summary>
    /// An encryption algorithm as listed in the algorithm box; equal when the algorithm is.
    /// </summary>
    internal sealed class EncryptionAlgorithmWrapper
    {
        private readonly EncryptionAlgorithm algorithm;

        public EncryptionAlgorithmWrapper(EncryptionAlgorithm algorithm)
        {
            this.algorithm = algorithm;
        }

        public static explicit operator EncryptionAlgorithm(EncryptionAlgorithmWrapper wrapper)
        {
            return wrapper.algorithm;
        }

        public override bool Equals(object obj)
        {
            var other = obj as EncryptionAlgorithmWrapper;
            return other != null && other.algorithm == algorithm;
        }

        public override int GetHashCode()
        {
            return algorithm.GetHashCode();
        }

        /// <summary>
        /// The first name declared for the value, since some values have two names.
        /// </summary>
        public override string ToString()
        {
            return typeof(EncryptionAlgorithm).GetFields(BindingFlags.Public | BindingFlags.Static)
                .First(field => (EncryptionAlgorithm)field.GetValue(null) == algorithm).Name;
        }
    }
}
