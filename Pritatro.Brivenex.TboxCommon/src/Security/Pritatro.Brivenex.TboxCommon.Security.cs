/*
 * Holds security-related constants: a Flags enum for audit log targets, string tag names for
 * authentication and key data, and numberings for encryption algorithms, encryption packages and
 * hash types. There are no methods or state, and every value is a compile-time constant.
 */
namespace Pritatro.Brivenex.TboxCommon.Security {
    using System;
    
    /// <summary>
    /// None = 0 selects neither target and EventLog | LogFile is 3; the test (mode &amp; LogFile)
    /// != 0 picks out the file target whether or not EventLog is also set.
    /// </summary>
    [System.FlagsAttribute()]
    public enum AuditLogMode {
        
        None = 0,
        
        EventLog = 1,
        
        LogFile = 2,
    }
    
    /// <summary>
    /// Some strings repeat under different names: USERS_USER_ID and ROLES_ROLE_ID are both "id",
    /// and USERS_ROLE and ROLES_ROLE are both "role", so the tag alone does not tell users from
    /// roles. USERS_HPASS_EXPIRE also equals KeysTags.EXPIRE_DATE.
    /// </summary>
    public static class AuthTags {
        
        public const string MAIN_SECTION = "authentication";
        
        public const string HEADER = "header";
        
        public const string VERSION = "version";
        
        public const string USERS = "users";
        
        public const string MAX_ID = "maxid";
        
        public const string USERS_SELF_USER = "self_user";
        
        public const string USERS_USER = "user";
        
        public const string USERS_USER_ID = "id";
        
        public const string USERS_USERNAME = "username";
        
        public const string USERS_HPASS = "hpass";
        
        public const string USERS_HPASS_TIME_FROM = "date_from";
        
        public const string USERS_HPASS_EXPIRE = "expire";
        
        public const string USERS_HASH_TYPE = "hash_type";
        
        public const string USERS_ROLE = "role";
        
        public const string USERS_SITES = "sites";
        
        public const string USERS_ACTIVE = "active";
        
        public const string USERS_LOCKED = "locked";
        
        public const string ROLES = "roles";
        
        public const string ROLES_ROLE = "role";
        
        public const string ROLES_ROLE_ID = "id";
        
        public const string ROLES_ROLE_PERM = "perm_vector";
        
        public const string SERVERS = "servers";
        
        public const string SERVERS_SERVER = "server";
        
        public const string SERVERS_SERVER_SITE_ID = "siteid";
        
        public const string SERVERS_SERVER_LINK_ID = "linkid";
        
        public const string SERVERS_SERVER_PRIORITY = "priority";
        
        public const string SERVERS_SERVER_RETRIES_BEFORE_SWITCH_SERVER = "AuthServerNumRetriesToFail";
        
        public const string SERVERS_SERVER_COMM_TIMEOUT = "CommTimeout";
        
        public const string SERVERS_SERVER_CHECK_ALIVE = "AuthServerFailedCheck";
    }
    
    /// <summary>
    /// TEA is 1, the same as AES_128_ECB, so the number alone cannot tell them apart, and ToString
    /// on 1 may return either name; the AES members otherwise run from 1 to 18 with no gap.
    /// </summary>
    public enum EncryptionAlgorithm {

        NONE            = 0,
        AES_128_ECB     = 1,
        AES_128_CBC     = 2,
        AES_128_CFB1    = 3,
        AES_128_CFB8    = 4,
        AES_128_CFB128  = 5,
        AES_128_OFB     = 6,
        AES_192_ECB     = 7,
        AES_192_CBC     = 8,
        AES_192_CFB1    = 9,
        AES_192_CFB8    = 10,
        AES_192_CFB128  = 11,
        AES_192_OFB     = 12,
        AES_256_ECB     = 13,
        AES_256_CBC     = 14,
        AES_256_CFB1    = 15,
        AES_256_CFB8    = 16,
        AES_256_CFB128  = 17,
        AES_256_OFB     = 18,
        TEA             = 1,
    }
    
    public enum EncryptionPackage {
        
        OPENSSL = 1,
        
        TEA = 2,
    }
    
    /// <summary>
    /// LAST = 7 equals MD5, the highest member, so a range check from 0 to LAST covers every hash
    /// type, NONE included.
    /// </summary>
    public enum HashType {
        
        NONE = 0,
        
        SHA = 1,
        
        SHA1 = 2,
        
        SHA224 = 3,
        
        SHA256 = 4,
        
        SHA384 = 5,
        
        SHA512 = 6,
        
        MD5 = 7,
        
        LAST = 7,
    }
    
    /// <summary>
    /// None of these tag strings repeat within the class, unlike those in AuthTags.
    /// </summary>
    public static class KeysTags {
        
        public const string MAIN_SECTION = "keys";
        
        public const string SECTION = "section";
        
        public const string KEY = "key";
        
        public const string EXPIRE_DATE = "expire";
        
        public const string STRING = "string";
        
        public const string IV = "iv";
        
        public const string TYPE = "type";
        
        public const string NUMBER = "num";
        
        public const string CHANGE_TIME = "changetime";
        
        public const string TX_CHANGE_TIME = "tx_changetime";
        
        public const string ENCRYPTION_PACKAGE = "encryption_package";
        
        public const string ENCRYPTION_TYPE = "encryption_type";
        
        public const string KEY_SIZE = "key_size";
        
        public const string IV_SIZE = "iv_size";
    }
}
