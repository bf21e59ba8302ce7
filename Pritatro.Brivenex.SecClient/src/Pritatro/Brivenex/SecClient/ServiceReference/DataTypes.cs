namespace Pritatro.Brivenex.SecClient.ServiceReference
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using Pritatro.Brivenex.TboxCommon.Security;

    // Data contracts exchanged with the security service, beside AuditLogRecord, RemovedUserRecord
    // and AnyElementContainer. Members the service sends that a type does not name are kept in
    // ExtensionData.

    /// <summary>
    /// An encryption key with its IV, alias and activation time.
    /// </summary>
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/Pritatro.Brivenex.SecService", Name = "Key")]
    internal sealed class Key : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }
        [DataMember] internal string Alias { get; set; }
        [DataMember] internal byte[] Value { get; set; }
        [DataMember] internal byte[] IV { get; set; }
        [DataMember] internal DateTime Expiration { get; set; }
        [DataMember] internal EncryptionPackage Package { get; set; }
        [DataMember] internal EncryptionAlgorithm Algorithm { get; set; }
    }

    /// <summary>
    /// A user: roles, password validity, and the sites it is used on as an authentication server
    /// user and as a local user.
    /// </summary>
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/Pritatro.Brivenex.SecService", Name = "UserRecord")]
    internal sealed class UserRecord : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }
        [DataMember] internal int Id { get; set; }
        [DataMember] internal string Name { get; set; }
        [DataMember] internal List<string> Roles { get; set; }
        [DataMember] internal bool Enabled { get; set; }
        [DataMember] internal DateTime PasswordValidFrom { get; set; }
        [DataMember] internal DateTime PasswordValidTo { get; set; }
        [DataMember] internal bool IsServer { get; set; }
        [DataMember] internal bool IsAllSitesAS { get; set; }
        [DataMember] internal List<int> AuthSrvSiteIDs { get; set; }
        [DataMember] internal bool IsAllSitesLocal { get; set; }
        [DataMember] internal List<int> LocalSiteIDs { get; set; }
        [DataMember] internal DateTime LastModified { get; set; }
    }

    /// <summary>
    /// A role and its permission bits, as the ints of a permission set.
    /// </summary>
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/Pritatro.Brivenex.SecService", Name = "RoleRecord")]
    internal sealed class RoleRecord : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }
        [DataMember] internal int Id { get; set; }
        [DataMember] internal string Name { get; set; }
        [DataMember] internal List<int> Permissions { get; set; }
        [DataMember] internal DateTime LastModified { get; set; }
    }

    /// <summary>
    /// A user as stored in the security database; known to the serializer only.
    /// </summary>
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/Pritatro.Brivenex.SecService", Name = "UserDbRecord")]
    internal sealed class UserDbRecord : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }
    }

    /// <summary>
    /// A past password of a user; known to the serializer only.
    /// </summary>
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/Pritatro.Brivenex.SecService", Name = "PasswordHistoryItem")]
    internal sealed class PasswordHistoryItem : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }
    }
}

namespace Pritatro.Brivenex.SecClient
{
    using System.Runtime.Serialization;

    /// <summary>
    /// An authentication server: its site and link, its priority among the servers, and its
    /// retry and timeout settings.
    /// </summary>
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/Pritatro.Brivenex.SecService", Name = "ASRecord")]
    public sealed class ASRecord : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }
        [DataMember] public int SiteId { get; set; }
        [DataMember] public int LinkId { get; set; }
        [DataMember] public int Priority { get; set; }
        [DataMember] public int Retries { get; set; }
        [DataMember] public int TimeToWait { get; set; }
        [DataMember] public int PeriodToReestabComm { get; set; }
    }
}
