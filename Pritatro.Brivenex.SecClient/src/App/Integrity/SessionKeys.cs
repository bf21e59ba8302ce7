/*
 * Exposes the keys that a security session keeps on the service, as one collection per key type
 * and as single keys that write each change back. SessionKeys hands out a new SessionKeyCollection
 * on every index, and every such collection shares its one KeyElementSource for file sizes. A
 * collection passes each read and change to session.Service along with its own type, and wraps the
 * records it gets back in SessionKey objects. A SessionKey keeps a local copy of its record and
 * sends the whole record back through SetKey after each change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Pritatro.Brivenex.SecClient;
using Pritatro.Brivenex.SecClient.ServiceReference;
using Pritatro.Brivenex.TboxCommon.Security;

namespace App.Integrity
{
    /// <summary>
    /// The key sets of a session, one collection per key type, kept by the security service.
    /// </summary>
    internal sealed class SessionKeys : IKeys
    {
        private readonly SecSession session;
        /// <summary>
        /// One source for the key file sizes, shared by every collection this object hands out.
        /// </summary>
        private readonly KeyElementSource keyFile = new KeyElementSource();

        public SessionKeys(SecSession session)
        {
            this.session = session;
        }

        public IKeyCollection this[StsKeyType type]
        {
            // Nothing is cached: each access builds a new collection whose service-backed
            // properties are read from the service anew.
            get { return new SessionKeyCollection(session, type, keyFile); }
        }

        public void ImportAll(ISession source)
        {
            // Only MDLC and SignatureHardening keys are copied; the source's keys of other types
            // are left out.
            foreach (StsKeyType type in new[] { StsKeyType.MDLC, StsKeyType.SignatureHardening })
                this[type].Import(source);
        }
    }

    internal sealed class SessionKeyCollection : IKeyCollection
    {
        private readonly SecSession session;
        private readonly KeyElementSource keyFile;

        public SessionKeyCollection(SecSession session, StsKeyType type, KeyElementSource keyFile)
        {
            this.session = session;
            this.keyFile = keyFile;
            Type = type;
        }

        public StsKeyType Type { get; }

        public int KeyLength
        {
            get { return session.Service.GetKeyLength(Type); }
        }

        public int IVLength
        {
            get { return session.Service.GetIVLength(Type); }
        }

        public DateTime LastModified
        {
            get { return session.Service.GetKeysLastModified(Type); }
        }

        public int GetFileSize(bool compressed)
        {
            return keyFile.GetSize(compressed);
        }

        public int GetUncompressedSize(bool compressed)
        {
            return keyFile.GetUncompressedSize(compressed);
        }

        public IKey this[string alias]
        {
            // The getter wraps the record the service returns for the alias. The setter copies the
            // given key into a new record through ToRecord, so any IKey implementation can be
            // stored.
            get { return new SessionKey(session, Type, session.Service.GetKey(alias)); }
            set { session.Service.SetKey(Type, alias, SessionKey.ToRecord(value)); }
        }

        public int Gracetime
        {
            // GetGracetime returns the receive grace time and gives the transmit one through its
            // out parameter. This property keeps only the return value, and TxGracetime makes its
            // own call to get the other.
            get { int tx; return session.Service.GetGracetime(out tx, Type); }
        }

        public int TxGracetime
        {
            get { int tx; session.Service.GetGracetime(out tx, Type); return tx; }
        }

        public EncryptionPackage Package
        {
            // Package and Algorithm each make a separate GetKeyAlgorithm call: Package keeps the
            // return value and Algorithm keeps the out value.
            get { EncryptionAlgorithm algorithm; return session.Service.GetKeyAlgorithm(out algorithm, Type); }
        }

        public EncryptionAlgorithm Algorithm
        {
            get { EncryptionAlgorithm algorithm; session.Service.GetKeyAlgorithm(out algorithm, Type); return algorithm; }
        }

        public IKey CreateKey(string alias, byte[] value, byte[] IV, DateTime expiration, EncryptionPackage package, EncryptionAlgorithm algorithm)
        {
            var key = new Key { Alias = alias, Value = value, IV = IV, Expiration = expiration, Package = package, Algorithm = algorithm };
            // The record is stored before it is wrapped, so the returned key already exists on the
            // service.
            session.Service.SetKey(Type, alias, key);
            return new SessionKey(session, Type, key);
        }

        public IKey CreateKey(string alias, byte[] value, byte[] IV, DateTime expiration)
        {
            // Uses the collection's current package and algorithm, which costs two more service
            // calls.
            return CreateKey(alias, value, IV, expiration, Package, Algorithm);
        }

        public void GenerateAll(int keyCount, string aliasFormat, int baseIndex, DateTime expirationBase, TimeSpan interval, bool deleteOld)
        {
            session.Service.GenerateAllKeys(Type, keyCount, aliasFormat, baseIndex, expirationBase, interval, deleteOld);
        }

        public void SetAlgorithm(EncryptionPackage package, EncryptionAlgorithm algorithm)
        {
            session.Service.SetKeyAlgorithm(Type, package, algorithm);
        }

        public void SetGracetime(int rx, int tx)
        {
            session.Service.SetGracetime(Type, rx, tx);
        }

        public void RegenerateAll()
        {
            session.Service.RegenerateAllKeys(Type);
        }

        public void Clear()
        {
            session.Service.DeleteAllKeys(Type);
        }

        /// <summary>
        /// Takes over the keys of this type that the source session holds.
        /// </summary>
        public void Import(ISession source)
        {
            // The source must be a SecSession, or the cast throws InvalidCastException. Its keys
            // are turned into a list before the service call.
            session.Service.ImportKeys(((SecSession)source).GetKeys(Type).ToList(), Type);
        }

        public IEnumerator<IKey> GetEnumerator()
        {
            // Select is deferred, so each record is wrapped only when the enumeration reaches it.
            return session.GetKeys(Type).Select(key => (IKey)new SessionKey(session, Type, key)).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// A stored key; a change is written back to the service at once.
    /// </summary>
    internal sealed class SessionKey : IKey
    {
        private readonly SecSession session;
        private readonly StsKeyType type;
        /// <summary>
        /// Not readonly, because Generate replaces it with the record the service returns.
        /// </summary>
        private Key key;

        public SessionKey(SecSession session, StsKeyType type, Key key)
        {
            this.session = session;
            this.type = type;
            this.key = key;
        }

        internal static Key ToRecord(IKey key)
        {
            // Copies field by field; the Value and IV arrays are shared by reference, not copied.
            return new Key { Alias = key.Alias, Value = key.Value, IV = key.IV, Expiration = key.Expiration, Package = key.Package, Algorithm = key.Algorithm };
        }

        private void Save()
        {
            // Writes the whole local record under its current alias, so a change to one field
            // sends all of them.
            session.Service.SetKey(type, key.Alias, key);
        }

        public DateTime Expiration
        {
            get { return key.Expiration; }
            set { key.Expiration = value; Save(); }
        }

        public byte[] Value
        {
            get { return key.Value; }
            set { key.Value = value; Save(); }
        }

        public byte[] IV
        {
            get { return key.IV; }
            set { key.IV = value; Save(); }
        }

        /// <summary>
        /// Renaming stores the key under the new alias and removes the old one.
        /// </summary>
        public string Alias
        {
            get { return key.Alias; }
            set
            {
                // The key is saved under the new alias before the old alias is deleted. If Save
                // throws, the old entry remains while the local record already holds the new
                // alias.
                string old = key.Alias;
                key.Alias = value;
                Save();
                session.Service.DeleteKey(old);
            }
        }

        public EncryptionPackage Package
        {
            get { return key.Package; }
        }

        public EncryptionAlgorithm Algorithm
        {
            get { return key.Algorithm; }
        }

        public void Generate()
        {
            // After this, reads and setters use the record the service returned.
            key = session.Service.RegenerateKey(key.Alias);
        }

        public void Remove()
        {
            session.Service.DeleteKey(key.Alias);
        }
    }
}
