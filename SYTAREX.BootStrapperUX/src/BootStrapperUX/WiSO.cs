/*
 * Supplies a case-sensitive membership test for string arrays and a class of string constants. The
 * constants fall into three blank-line-separated groups, the last being the Windows Installer
 * properties ALLUSERS and MSIINSTALLPERUSER. Neither type keeps any state.
 */
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using System;

namespace SYTAREX.BootStrapperUX
{
    /// <summary>
    /// Holds extension methods, so Contains is called as array.Contains(name).
    /// </summary>
    public static class ExtensionMethods

    {
        /// <summary>
        /// Scans the array front to back and stops at the first match. An empty array yields false,
        /// and a null array throws when foreach reaches it.
        /// </summary>
        public static bool Contains(this string[] stringList, string item)
        {
            foreach (String stringListItem in stringList)
            {
                // Equals is called on item, so a null item throws once the array has any element,
                // while null elements simply compare unequal. The comparison is ordinal and
                // case-sensitive: {"Help_en"} searched for "help_en" returns false.
                if (item.Equals(stringListItem))
                {
                    return true;
                }
            }
            return false;
        }
    }


    /// <summary>
    /// Callers depend only on the string values. Most values equal their constant's name, but
    /// several differ, e.g. SytarexHelpEnglish is "Help_en" and OpcCoreVersion is "opcVersion", so
    /// code must use the constant rather than retyping its name.
    /// </summary>
    public class SYTAREX2012BundleInterop
    {
        public const string OPCCoreX86 = "OPCCoreX86";
        public const string OPCCoreX64 = "OPCCoreX64";
        public const string VCRedistX86_2010 = "VCRedistX86_2010";
        public const string VCRedistX64_2010 = "VCRedistX64_2010";
        public const string VCRedistX86_2015 = "VCRedistX86_2015";
        public const string VCRedistX64_2015 = "VCRedistX64_2015";
        public const string SQLEXPR32X86 = "SQLEXPR32X86";
        public const string SQLEXPR32X64 = "SQLEXPR32X64";
        public const string SQLLocalDBX86 = "SQLLocalDBX86";
        public const string SQLLocalDBX64 = "SQLLocalDBX64";
        public const string SQLSrvr2012SharedManagementObjectsX86 = "SQLSrvr2012SharedManagementObjectsX86";
        public const string SQLSrvr2012ClrTypesX86 = "SQLSrvr2012ClrTypesX86";
        public const string SytarexHelpEnglish = "Help_en";
        public const string SytarexHelpHebrew = "Help_he_il";
        public const string Netfx4Full = "Netfx4Full";
        public const string SYTAREX2012 = "SYTAREX2012";
        public const string SYTAREX2012Client = "SYTAREX2012Client";
        public const string SYTAREX2012Server = "SYTAREX2012Server";
        public const string SYTAREX2012OPCServer = "SYTAREX2012OPCServer";
        public const string SYTAREX2012ServerHost = "SYTAREX2012ServerHost";
        public const string NetFx402 = "NetFx402";
        public const string NetKB2468871 = "NetKB2468871";
        public const string NetFx2Full = "NetFx2Full";
        public const string SELDELIA = "SELDELIA";
        public const string IISExpress = "IISExpress";

        /// <summary>
        /// Because Contains is case-sensitive, the lower-case "vccrt" prefix in the two VCRT values
        /// must be matched exactly, not as their member names are spelled.
        /// </summary>
        public const string INSTALLERSOURCEDIR = "INSTALLERSOURCEDIR";
        public const string PRODUCTFULLVERSION = "PRODUCTFULLVERSION";
        public const string PRODUCTVERSION = "PRODUCTVERSION";
        public const string OpcCoreVersion = "opcVersion";
        public const string SYTAREX_WATERCONTROLInstalled = "SYTAREX_WATERCONTROLInstalled";
        public const string VCRT201532Installed = "vccrt201532Installed";
        public const string VCRT201564Installed = "vccrt201564Installed";
        public const string InstallSQL2008 = "InstallSQL2008";
        public const string SQLPassword = "SQLPassword";
        public const string InstallVCRT_2010 = "InstallVCRT_2010";
        public const string InstallVCRT_2015 = "InstallVCRT_2015";
        public const string InstallOPC = "InstallOPC";
        public const string InstallSQLLocalDB = "InstallSQLLocalDB";
        public const string InstallSytarexFeatures = "InstallSytarexFeatures";
        public const string InstallPerUser = "InstallPerUser";
        public const string InstallPerMachine = "InstallPerMachine";
        public const string SytarexInstallClientOnly = "SytarexInstallClientOnly";
        public const string InstallSeldeLia = "InstallSeldeLia";
        public const string InstallIISExpress = "InstallIISExpress";
        public const string NetFx2Fullx86 = "NetFx2Fullx86";
        public const string NetFx2Fullx64 = "NetFx2Fullx64";
        public const string InstallNetFx2 = "InstallNetFx2";

        /// <summary>
        /// These are standard Windows Installer property names and keep their upper-case spelling.
        /// </summary>
        public const string ALLUSERS = "ALLUSERS";
        public const string MSIINSTALLPERUSER = "MSIINSTALLPERUSER";
        /// <summary>
        /// The class holds only constants, so an instance carries no state and the values are read
        /// through the type name.
        /// </summary>
        public SYTAREX2012BundleInterop()
        {
        }
    }

}
