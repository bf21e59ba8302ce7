using System;
using System.Collections.Generic;
using System.Linq;

namespace Pritatro.Brivenex.SecClient
{
    /// <summary>
    /// A single encryption key with its IV, alias and activation time; Package and Algorithm are
    /// read-only here, so they are fixed when the key is created.
    /// </summary>
    public interface IKey
    {
        /// <summary>
        /// Time when this key shall become active
        /// </summary>
        DateTime Expiration { get; set; }
        /// <summary>
        /// Key value
        /// </summary>
        byte[] Value { get; set; }
        /// <summary>
        /// IV (Initialization Vector)
        /// </summary>
        byte[] IV { get; set; }
        /// <summary>
        /// Key alias
        /// </summary>
        string Alias { get; set; }
        /// <summary>
        /// Optional encryption package,
        /// overrides configured encryption package
        /// </summary>
        Pritatro.Brivenex.TboxCommon.Security.EncryptionPackage Package { get; }
        /// <summary>
        /// Optional encryption algorithm,
        /// overrides configured encryption algorithm
        /// </summary>
        Pritatro.Brivenex.TboxCommon.Security.EncryptionAlgorithm Algorithm { get; }
        /// <summary>
        /// Generates a new key value
        /// </summary>
        void Generate();
        /// <summary>
        /// Removes the key value (key can not be used in encryption or decryption operations)
        /// </summary>
        void Remove();
    }

    /// <summary>
    /// A set of keys of one key type, sharing key length, IV length, grace times and the configured
    /// package and algorithm.
    /// </summary>
    public interface IKeyCollection : IEnumerable<IKey>
    {
        Pritatro.Brivenex.TboxCommon.Security.StsKeyType Type { get; }
        /// <summary>
        /// Configured key length
        /// </summary>
        int KeyLength { get; }
        /// <summary>
        /// Configured IV length
        /// </summary>
        int IVLength { get; }
        /// <summary>
        /// Last time any of the key changed
        /// </summary>
        DateTime LastModified { get; }

        /// <summary>
        /// Size of the key file as it would be written, compressed or not.
        /// </summary>
        int GetFileSize(bool compressed);
        int GetUncompressedSize(bool compressed);

        /// <summary>
        /// Keys are addressed by alias, so aliases are expected to be unique within one collection.
        /// </summary>
        IKey this[string alias] { get; set; }

        /// <summary>
        /// Defines for how many seconds an RX operation should accept old keys
        /// </summary>
        int Gracetime { get; }
        /// <summary>
        /// Defines for how many seconds a TX operation should use old keys
        /// </summary>
        int TxGracetime { get; }
        /// <summary>
        /// Configured encryption package
        /// </summary>
        Pritatro.Brivenex.TboxCommon.Security.EncryptionPackage Package { get; }
        /// <summary>
        /// Configured encryption algorithm
        /// </summary>
        Pritatro.Brivenex.TboxCommon.Security.EncryptionAlgorithm Algorithm { get; }

        /// <summary>
        /// This overload sets a package and algorithm for the key that override the collection's
        /// configured ones.
        /// </summary>
        IKey CreateKey(string alias, byte[] value, byte[] IV, DateTime expiration, Pritatro.Brivenex.TboxCommon.Security.EncryptionPackage package, Pritatro.Brivenex.TboxCommon.Security.EncryptionAlgorithm algorithm);
        IKey CreateKey(string alias, byte[] value, byte[] IV, DateTime expiration);
        /// <summary>
        /// Builds keyCount keys, naming them from aliasFormat starting at baseIndex and spacing
        /// their times by interval from expirationBase; deleteOld decides whether existing keys are
        /// dropped first.
        /// </summary>
        void GenerateAll(int keyCount, string aliasFormat, int baseIndex, DateTime expirationBase, TimeSpan interval, bool deleteOld);
        void SetAlgorithm(Pritatro.Brivenex.TboxCommon.Security.EncryptionPackage package, Pritatro.Brivenex.TboxCommon.Security.EncryptionAlgorithm algorithm);
        /// <summary>
        /// Sets the RX and TX grace times in seconds, as read back through Gracetime and
        /// TxGracetime.
        /// </summary>
        void SetGracetime(int rx, int tx);
        void RegenerateAll();
        void Clear();

        /// <summary>
        /// Copies this collection's keys from another open session.
        /// </summary>
        void Import(ISession source);
    }

    /// <summary>
    /// Entry point to the key sets, with one collection for each key type.
    /// </summary>
    public interface IKeys
    {
        IKeyCollection this[Pritatro.Brivenex.TboxCommon.Security.StsKeyType type]
        {
            get;
        }

        /// <summary>
        /// Imports all keys from the specified session
        /// </summary>
        void ImportAll(ISession source);
    }
}
