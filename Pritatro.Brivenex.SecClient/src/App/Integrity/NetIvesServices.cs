/*
 * Names the elements that KeyElementSource writes: a KeyFactory with two grace times and one Key
 * element per key. Data is the root shared with PolicyElementSource.
 */
using Pritatro.Brivenex.TboxCommon.Security;

namespace App.Integrity
{
    /// <summary>
    /// Element names of the key download file; the key elements are the tags of the keys settings
    /// document.
    /// </summary>
    internal static class NetIvesServices
    {
        internal const string Data = "Data";
        internal const string KeyFactory = KeysTags.MAIN_SECTION;
        internal const string KeyFactory_Gracetime = KeysTags.CHANGE_TIME;
        internal const string KeyFactory_TxGracetime = KeysTags.TX_CHANGE_TIME;
        internal const string Key = KeysTags.KEY;
        /// <summary>
        /// Key_Index is written as an attribute, not a child element, numbered from 1 in expiration
        /// order.
        /// </summary>
        internal const string Key_Index = KeysTags.NUMBER;
        internal const string Key_Expiration = KeysTags.EXPIRE_DATE;
        internal const string Key_Value = KeysTags.STRING;
        internal const string Key_IV = KeysTags.IV;
        internal const string Key_ValueLength = KeysTags.KEY_SIZE;
        internal const string Key_IVLength = KeysTags.IV_SIZE;
        internal const string Key_Package = KeysTags.ENCRYPTION_PACKAGE;
        internal const string Key_Algorithm = KeysTags.ENCRYPTION_TYPE;
    }
}
