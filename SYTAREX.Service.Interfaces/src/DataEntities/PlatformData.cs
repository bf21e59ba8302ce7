/*
 * Builds a per-machine identifier, checks license strings against it and the caller's expected
 * settings, and keeps a trial expiry record in the registry. GetPlatform first asks
 * IsVirtualMachine; on a machine judged virtual it uses a random key persisted twice under
 * HKLM\Software, otherwise it combines BIOS and baseboard WMI strings, falling back to CPU id,
 * disk serial and then MAC address, and reduces the result with GetHash to a dashed hex id cached
 * in machineId. CheckPlatformInfo and GetUpgradesUntil go through ParseInfo, which decrypts with a
 * key derived from the system number and unpacks two nested serialized dictionaries. Start writes
 * an expiry record to two registry locations, CheckPlatform reads both back as remaining days, and
 * CheckPlatform1 reports whether neither exists yet.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Management;
using System.Net.NetworkInformation;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using SYTAREX.Application.Helper;
using SYTAREX.Common;
using System.Text.RegularExpressions;

namespace SYTAREX.Service.Interfaces.DataEntities
{
    public class PlatformData
    {
        /// <summary>
        /// Reads one value name from two HKLM\Software subkeys and creates both when neither
        /// exists. One present and one missing counts as a mismatch, as do two different values,
        /// and either case returns null. GetPlatform treats null as having no id for a virtual
        /// machine.
        /// </summary>
        private static string GetMachineKeyFromRegistry()
        {
            var torrero = GetRegisteryKeyValue("Software\\Torrero", "Installed_i_c_c");
            var pritatro = GetRegisteryKeyValue("Software\\Pritatro", "Installed_i_c_c");
            string s;
            if (torrero == null && pritatro == null)
            {
                s = CreateMachineKeyInRegistry();

            }
            else
            {
                if (torrero != pritatro) return null;
                s = torrero;
            }
            if (string.IsNullOrEmpty(s)) return null;
            return s;

        }
        /// <summary>
        /// Opens the HKLM subkey read-only. A missing subkey gives null, and so does a value that
        /// is not a string, because of the as cast. Exceptions from GetValue are swallowed and also
        /// give null.
        /// </summary>
        private static string GetRegisteryKeyValue(string keyName, string valueName)
        {
            RegistryKey reg = Registry.LocalMachine.OpenSubKey(keyName);
            if (reg == null) return null;
            string ss = null;
            try
            {
                ss = reg.GetValue(valueName) as string;
            }
            catch (Exception)
            {
                ss = null;
            }
            if (reg != null)
            {
                reg.Close();
                reg.Dispose();
            }
            return ss;
        }
        private static string CreateMachineKeyInRegistry()
        {
            // Each Guid renders as 36 characters in the default format, so the key is 180
            // characters long.
            string s = Guid.NewGuid().ToString() + Guid.NewGuid() + Guid.NewGuid() + Guid.NewGuid() + Guid.NewGuid();
            try
            {
                // Writing under HKLM needs administrative rights. Any failure, including a null
                // subkey, is caught and returns null. If the first subkey is written and the
                // second fails, the stored values differ, and GetMachineKeyFromRegistry returns
                // null on later calls.
                RegistryKey sw = Registry.LocalMachine.OpenSubKey("Software", true);
                RegistryKey moth = sw.OpenSubKey("Torrero", true);
                if (moth == null)
                {
                    // The key returned by CreateSubKey is not kept, so the subkey is reopened
                    // writable on the next line.
                    sw.CreateSubKey("Torrero", RegistryKeyPermissionCheck.ReadWriteSubTree);
                    moth = sw.OpenSubKey("Torrero", true);
                }
                moth.SetValue("Installed_i_c_c", s);
                moth.Close();
                moth = sw.OpenSubKey("Pritatro", true);
                if (moth == null)
                {
                    sw.CreateSubKey("Pritatro", RegistryKeyPermissionCheck.ReadWriteSubTree);
                    moth = sw.OpenSubKey("Pritatro", true);
                }
                moth.SetValue("Installed_i_c_c", s);
                moth.Close();
            }
            catch (Exception)
            {
                return null;
            }


            return s;


        }
        /// <summary>
        /// Returns the cached id when present. Otherwise it picks a source, hashes it, and caches
        /// and returns the result. Every hardware probe has its own empty catch, so a failing probe
        /// only moves the choice on to the next source.
        /// </summary>
        public static string GetPlatform()
        {
            // Only a non-empty id is cached. A null result is not stored, so the next call runs
            // detection again.
            if (!string.IsNullOrEmpty(machineId)) return machineId;
            var baseStr = string.Empty;
            var biosStr = string.Empty;
            bool isVirtual = false;
            try
            {
                // If virtual-machine detection throws, the machine is treated as physical.
                isVirtual = IsVirtualMachine();
            }
            catch
            { }
            if (isVirtual)
            {
                SytarexLogging.MainLogDebugMessage("VirtualMachine");
                try
                {
                    // The registry key is passed through GetHash, so a virtual machine's id has
                    // the same 10-byte dashed format as a hardware-based id.
                    baseStr = GetMachineKeyFromRegistry();
                    if (baseStr == null)
                    {
                        // A missing or mismatched registry key returns null here without trying
                        // the hardware sources. Only an exception in this block falls through to
                        // them.
                        machineId = null;
                        return null;
                    }
                    baseStr = GetHash(baseStr);
                    machineId = baseStr;
                    SytarexLogging.MainLogDebugMessage("VirtualMachine id: " + machineId);
                    return baseStr;
                }
                catch
                {

                }
            }
            try
            {
                // baseStr receives the BiosId string and biosStr receives the BaseId string.
                // Either can be null when its serial is rejected.
                baseStr = BiosId();
                SytarexLogging.MainLogDebugMessage("Machine Bios: " + baseStr);
            }
            catch
            { }
            try
            {
                biosStr = BaseId();
                SytarexLogging.MainLogDebugMessage("Machine Base: " + biosStr);
            }
            catch
            { }

            // With both strings empty, the id comes from the first non-blank of CPU id, disk
            // serial and MAC address. With only the BIOS string empty, the baseboard string is
            // used alone. With both present, they are concatenated BIOS first. With only the
            // baseboard string empty, no branch runs and the BIOS string is used alone.
            if (string.IsNullOrWhiteSpace(baseStr) && string.IsNullOrWhiteSpace(biosStr))
            {
                try
                {
                    baseStr = GetCPUId();
                    SytarexLogging.MainLogDebugMessage("Machine CPUID: " + baseStr);
                }
                catch
                { }
                if (string.IsNullOrWhiteSpace(baseStr))
                {
                    try
                    {
                        baseStr = GetHardDriveId();
                        SytarexLogging.MainLogDebugMessage("Machine HD: " + baseStr);
                    }
                    catch
                    { }
                    if (string.IsNullOrWhiteSpace(baseStr))
                    {
                        try
                        {
                            baseStr = GetMacAddress();
                            SytarexLogging.MainLogDebugMessage("Machine MAC: " + baseStr);
                        }
                        catch
                        { }
                    }
                }
            }
            else if (string.IsNullOrWhiteSpace(baseStr))
            {
                baseStr = biosStr;
            }
            else if (!string.IsNullOrWhiteSpace(biosStr))
            {
                baseStr += biosStr;
            }
            // If every source left baseStr null, GetHash's GetBytes call throws
            // ArgumentNullException out of this method. CheckPlatformInfo catches that and logs
            // it.
            baseStr = GetHash(baseStr);
            machineId = baseStr;
            SytarexLogging.MainLogDebugMessage("Machine id: " + baseStr);
            return baseStr;
        }

        /// <summary>
        /// Parses a dashed hex id into bytes and checks the trailing check bytes that GetHash
        /// appends. For a 10-byte id, bytes 8 and 9 must equal the first two bytes of the MD5 of
        /// bytes 0 to 7. The check needs only the id, not this machine's hardware.
        /// </summary>
        public static bool CheckMachineIDHash(string machineID)
        {
            var id = GetValueFromString(machineID);
            var md = new MD5CryptoServiceProvider();
            byte[] last2;
            last2 = md.ComputeHash(id.Take(8).ToArray()).Take(2).ToArray();

            byte off = 0;
            for (int i = 8; i < id.Length; i++)
            {
                if (last2[off++] != id[i])
                    return false;
            }

            return true;
        }
        /// <summary>
        /// Uses an exact, case-sensitive comparison with this machine's id. The caller must supply
        /// the uppercase, dash-grouped form that GetHash produces.
        /// </summary>
        public bool CheckMachineID(string machineID)
        {

            string tmChk = GetPlatform();

            if (machineID == tmChk)
                return true;

            return false;
        }


        /// <summary>
        /// Returns the named property of the first instance whose flag property renders as "True".
        /// A property read that throws is skipped, and enumeration continues with the next
        /// instance.
        /// </summary>
        private static String identifier(string wmiClass, string wmiProperty, string wmiMustBeTrue)
        {
            string result = String.Empty;
            ManagementClass mc = new ManagementClass(wmiClass);

            foreach (ManagementObject mo in mc.GetInstances())
            {
                if (mo[wmiMustBeTrue].ToString() == "True" && result == String.Empty)
                {
                    //Only get the first one
                    try
                    {
                        result = mo[wmiProperty].ToString();
                        break;
                    }
                    catch
                    {
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Returns the first non-null value of the property across all instances, or an empty
        /// string when there is none. A COMException is rethrown, so WMI failures reach the
        /// callers' catch blocks. Any other exception is logged and yields an empty string.
        /// </summary>
        private static String identifier(string wmiClass, string wmiProperty)
        {
            string result = String.Empty;
            try
            {
                ManagementClass mc = new ManagementClass(wmiClass);
                foreach (ManagementObject mo in mc.GetInstances())
                {
                    if (result == String.Empty)
                    {
                        //Only get the first one
                        try
                        {
                            var rs = mo[wmiProperty];
                            if (rs != null)
                            {
                                result = rs.ToString();
                                break;
                            }
                        }
                        catch
                        {
                        }
                    }
                }
                return result;
            }
            catch (System.Runtime.InteropServices.COMException exception)
            {
                throw exception;
            }
            catch (Exception exception)
            {
                SytarexLogging.MainLogDebugMessage(exception.ToString());
                return String.Empty;
            }
        }

        /// <summary>
        /// Treats a missing BIOS version or serial as a sign of a virtual machine. Next it checks
        /// the upper-cased BIOS strings for the listed markers. Finally it checks each
        /// Win32_ComputerSystem row's lower-cased manufacturer, model and product, and any match
        /// returns true.
        /// </summary>
        private static bool IsVirtualMachine()
        {
            var serialNumber = identifier("Win32_BIOS", "SerialNumber");
            var version = identifier("Win32_BIOS", "Version");
            if (string.IsNullOrEmpty(version) || string.IsNullOrEmpty(serialNumber)) return true;
            version = version.ToUpper();
            serialNumber = serialNumber.ToUpper();
            if (version.Contains("VRTUAL") || version.Contains("A M I") || version.Contains("XEN") || serialNumber.Contains("VMWARE")) return true;


            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("Select * from Win32_ComputerSystem"))
            using (ManagementObjectCollection items = searcher.Get())
            {
                foreach (var item in items)
                {
                    var manufacturer = string.Empty;
                    try
                    {
                        // The as cast yields null for a missing or non-string value, and a
                        // property the class lacks throws and leaves the empty string. The null
                        // checks below then normalise both cases to an empty string before
                        // ToLower.
                        manufacturer = item["Manufacturer"] as string;
                    }
                    catch (Exception)
                    {

                    }
                    if (manufacturer == null)
                        manufacturer = string.Empty;
                    manufacturer = manufacturer.ToString().ToLower();
                    var model = string.Empty;
                    try
                    {
                        model = item["Model"] as string;
                    }
                    catch (Exception)
                    {

                    }
                    if (model == null)
                        model = string.Empty;
                    model = model.ToString().ToLower();
                    var product = string.Empty;
                    try
                    {
                        product = item["Product"] as string;
                    }
                    catch (Exception)
                    {

                    }
                    if (product == null)
                        product = string.Empty;
                    product = product.ToString().ToLower();
                    if (manufacturer.Contains("microsoft") || manufacturer.Contains("vmware") || manufacturer.Contains("oracle") ||
                        model.Contains("virtual") || product.Contains("virtual"))
                    {
                        return true;
                    }

                }
            }



            return false;
        }

        /// <summary>
        /// Rejects an empty serial number, or one containing OEM or MANUF in any case, by returning
        /// null. Otherwise it returns identification code, serial and version joined without
        /// separators, and an empty WMI value contributes nothing.
        /// </summary>
        private static String BiosId()
        {
            var sn = identifier("Win32_BIOS", "SerialNumber");
            var bios = identifier("Win32_BIOS", "Version");
            if (string.IsNullOrWhiteSpace(sn) ||
                sn.ToUpper().Contains("OEM") ||
                sn.ToUpper().Contains("MANUF"))
                return null;
            return identifier("Win32_BIOS", "IdentificationCode") + sn + bios;
        }
        /// <summary>
        /// Applies the same serial rejection rule as BiosId, to the baseboard. It returns model,
        /// manufacturer, name and serial joined in that order.
        /// </summary>
        private static String BaseId()
        {
            var baseSerialNumber = identifier("Win32_BaseBoard", "SerialNumber");
            if (string.IsNullOrWhiteSpace(baseSerialNumber) ||
                baseSerialNumber.ToUpper().Contains("OEM") ||
                baseSerialNumber.ToUpper().Contains("MANUF"))
                return null;
            return identifier("Win32_BaseBoard", "Model") + identifier("Win32_BaseBoard", "Manufacturer") +
                   identifier("Win32_BaseBoard", "Name") + baseSerialNumber;
        }
        /// <summary>
        /// Each processor overwrites str, so on a multi-socket machine the last enumerated
        /// ProcessorID wins. A null ProcessorID makes ToString throw, which GetPlatform catches.
        /// </summary>
        private static string GetCPUId()
        {
            ManagementObjectSearcher mosearcher = new ManagementObjectSearcher("Select * From Win32_processor");

            ManagementObjectCollection moCollection = mosearcher.Get();
            string str = "";
            foreach (ManagementObject mo in moCollection)
            {
                str = mo["ProcessorID"].ToString();
            }
            return str;
        }
        /// <summary>
        /// Takes the first disk whose serial number is non-blank. It returns an empty string when
        /// no disk reports one.
        /// </summary>
        private static string GetHardDriveId()
        {
            string serial_number = string.Empty;
            ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_DiskDrive");
            foreach (var mo in searcher.Get())
            {
                var s = ((ManagementObject)mo)["SerialNumber"];
                if (s != null)
                {
                    var st = s.ToString();
                    if (!string.IsNullOrWhiteSpace(st))
                    {
                        serial_number = st;
                        break;
                    }
                }
            }
            return serial_number;
        }
        /// <summary>
        /// Returns null when there are no interfaces. Otherwise it returns the first
        /// Ethernet-family or Wi-Fi adapter with a non-empty address, in enumeration order.
        /// PhysicalAddress.ToString gives the hex digits without separators. An empty string means
        /// no such adapter has an address.
        /// </summary>
        private static string GetMacAddress()
        {
            NetworkInterface[] nics = NetworkInterface.GetAllNetworkInterfaces();
            if (nics == null || nics.Length == 0)
            {
                return null;
            }
            foreach (NetworkInterface adapter in nics)
            {
                if ((adapter.NetworkInterfaceType == NetworkInterfaceType.Ethernet ||
                    adapter.NetworkInterfaceType == NetworkInterfaceType.FastEthernetFx ||
                    adapter.NetworkInterfaceType == NetworkInterfaceType.FastEthernetT ||
                    adapter.NetworkInterfaceType == NetworkInterfaceType.GigabitEthernet ||
                    adapter.NetworkInterfaceType == NetworkInterfaceType.Wireless80211))
                {
                    var sip = adapter.GetPhysicalAddress().ToString();
                    if (!string.IsNullOrWhiteSpace(sip))
                        return sip;
                }
            }

            return string.Empty;
        }
        /// <summary>
        /// ASCII-encodes the input, where non-ASCII characters become '?', and takes the first 8
        /// bytes of its MD5. It then appends the first 2 bytes of MD5 over those 8 as check bytes,
        /// which CheckMachineIDHash verifies. The 10 bytes render as 24 characters in five
        /// dash-separated groups of four hex digits.
        /// </summary>
        private static string GetHash(string s)
        {
            MD5 sec = new MD5CryptoServiceProvider();
            ASCIIEncoding enc = new ASCIIEncoding();
            byte[] bt = enc.GetBytes(s);
            var hashBytes = sec.ComputeHash(bt);
            hashBytes = hashBytes.Take(8).ToArray();
            var last2 = sec.ComputeHash(hashBytes);
            var lst = hashBytes.ToList();
            lst.AddRange(last2.Take(2).ToArray());


            return GetHexString(lst.Take(10).ToArray());

        }
        /// <summary>
        /// Writes the high nibble before the low one, using uppercase A to F. A dash goes after
        /// every second byte except the last. For example, bytes 0x1F, 0xA0, 0x05 give "1FA0-05".
        /// </summary>
        private static string GetHexString(byte[] bt)
        {
            string s = string.Empty;
            for (int i = 0; i < bt.Length; i++)
            {
                byte b = bt[i];
                int n, n1, n2;
                n = (int)b;
                n1 = n & 15;
                n2 = (n >> 4) & 15;
                if (n2 > 9)
                    s += ((char)(n2 - 10 + (int)'A')).ToString();
                else
                    s += n2.ToString();
                if (n1 > 9)
                    s += ((char)(n1 - 10 + (int)'A')).ToString();
                else
                    s += n1.ToString();
                if ((i + 1) != bt.Length && (i + 1) % 2 == 0)
                    s += "-";
            }
            return s;
        }



        /// <summary>
        /// Inverse of GetHexString with dashes removed. For example, "1FA0-05" becomes "1FA005" and
        /// then bytes 31, 160, 5. Input must hold an even number of hex digits after stripping,
        /// since each loop step reads str[i + 1]. An odd length makes that read throw on the last
        /// step, and callers catch it.
        /// </summary>
        private static byte[] GetValueFromString(string str)
        {
            str = str.Replace("-", string.Empty).ToUpper().Trim();
            int iz = str.Length / 2;
            byte[] val = new byte[iz];
            int k = 0;
            for (int i = 0; i < str.Length; i += 2)
            {
                char ch = str[i];
                // Subtracting 48 maps '0' to '9' onto 0 to 9. Subtracting 'A' - 10 (55) maps 'A'
                // to 'F' onto 10 to 15.
                if (ch >= '0' && ch <= '9') ch -= (char)48;
                else if (ch >= 'A' && ch <= 'F') ch -= (char)((int)'A' - 10);
                char ch1 = str[i + 1];
                if (ch1 >= '0' && ch1 <= '9') ch1 -= (char)48;
                else if (ch1 >= 'A' && ch1 <= 'F') ch1 -= (char)((int)'A' - 10);
                byte bt = (byte)(((byte)ch * 16) + (byte)ch1);
                val[k++] = bt;
            }
            return val;
        }
        /// <summary>
        /// DSA public key in the XML form that DSACryptoServiceProvider.FromXmlString accepts.
        /// Verify loads it on every call.
        /// </summary>
        public static string PublicKey = "<DSAKeyValue><P>k0P9t/tjzs5fmlPDMd7Ro7U2tsTHBAchCOO4kc9r9CF7SbLcxuUj/AqVGQU1jIPiPZ99IyByxbXYTFNH0ziEBLk1ogRHpyBh8rfjG52vHfUEl/+Eah6qtqV5id2IDhLkA4OYx/BY5uNeBv4bfxUXrU6Ze5FqRyHzxK+lw1ew/s0=</P><Q>jDn1xVaVIeOphvXP/jrgB/Oon58=</Q><G>Ph8Yx8vgvsSrs8+XWR4RWneZQl5p64yol+rbcqKbCgbawDlKFpapygmKzH9FriaBTmDyHLBQoxTU/mNpMgYGkjF9qMnl00fzaRubvmg7M/RkOaWxRbFCjabpi0dkgTjk6K7gglspnXj8CYXRa2DK1r36eyRVtecKwnwQxm9luFg=</G><Y>NfzdlWksviabZ2GoEpXeBEnRIblAPq5MgwK67K84TAUkmI/jlJFjLxMaEx5LElZ0c7NO1b/YbrIYyv3clSiz+7k5JYKvY1wlYNBy81u2jptvhTtcFUKZZYdSw9nk56Ml4IWxVm9PZEHNn7324r0HC9BLs8gKP0J6SfKpj+l65Zw=</Y><J>AAAAAQzZ0n0W7++1ETXtS2kYaMv9IqMNrNB3Sv0YHZUsZtgxlxNOIe1sKagzfpyy1Pl9fMzeCYtlBMvMK4kX1ySqZjU8vGl7gcDAKItESjTYWQNpByCcAP0DIIsqSZcclls4xsTb5epyTbQ/2lxdtA==</J><Seed>CMm5/YM0oxcaAqvhh2NWAFybVXY=</Seed><PgenCounter>BDo=</PgenCounter></DSAKeyValue>";

        /// <summary>
        /// Hashes the UTF-8 bytes of the text with SHA1 and checks the Base64 signature against
        /// that digest using only the public part of PublicKey. Malformed Base64 throws
        /// FormatException to the caller. A well-formed but wrong signature returns false.
        /// </summary>
        public static bool Verify(string planText, string signedHash)
        {
            byte[] dataToVerify = Encoding.UTF8.GetBytes(planText);

            //Convert the Base64 string to a byte array

            byte[] signedhashvalue = Convert.FromBase64String(signedHash);

            //Create an instance of the SHA1 object to obtain the hash of the data

            byte[] hashvalue = null;

            DSAParameters dsaKeyInfo;
            using (SHA1 sha = SHA1.Create())
            {
                hashvalue = sha.ComputeHash(dataToVerify);

                //Obtain the key information from the public key XML string.

                using (DSACryptoServiceProvider dsa = new DSACryptoServiceProvider())
                {
                    dsa.FromXmlString(PublicKey);

                    dsaKeyInfo = dsa.ExportParameters(false);
                }

                //Verify the signature using the same hash algorithm and the
                //key extracted from the Public key XML string

                return DSAVerifyHash(hashvalue, signedhashvalue, dsaKeyInfo, "SHA1");
            }
        }

        /// <summary>
        /// HashToSign must already be the digest, because CreateSignature signs it as given rather
        /// than hashing again. DSAKeyInfo must include the private parameters for signing to
        /// succeed. HashAlg names the algorithm that produced the digest.
        /// </summary>
        public static byte[] DSASignHash(byte[] HashToSign, DSAParameters DSAKeyInfo, string HashAlg)
        {

            byte[] rgbSignature = null;
            // Create a new instance of DSACryptoServiceProvider using the 
            // key from DSAParameters.
            using (DSACryptoServiceProvider dsaCSP = new DSACryptoServiceProvider())
            {
                dsaCSP.ImportParameters(DSAKeyInfo);

                DSASignatureFormatter dsaFormatter = new DSASignatureFormatter(dsaCSP);
                //Set the hash algorithm
                dsaFormatter.SetHashAlgorithm(HashAlg);

                rgbSignature = dsaFormatter.CreateSignature(HashToSign);
            }
            return rgbSignature;
        }

        /// <summary>
        /// Counterpart of DSASignHash. It takes a precomputed digest, and the public parameters are
        /// enough here. The result is false when the signature does not match that digest under the
        /// key.
        /// </summary>
        public static bool DSAVerifyHash(byte[] HashValue, byte[] SignedHashValue, DSAParameters DSAKeyInfo, string HashAlg)
        {
            bool rslt = false;
            // Create a new instance of DSACryptoServiceProvider using the 
            // key from DSAParameters.
            using (DSACryptoServiceProvider dsaCSP = new DSACryptoServiceProvider())
            {
                dsaCSP.ImportParameters(DSAKeyInfo);

                DSASignatureDeformatter dsaDeformatter = new DSASignatureDeformatter(dsaCSP);
                //Set the hash algorithm to be used for verifying.
                dsaDeformatter.SetHashAlgorithm(HashAlg);

                rslt = dsaDeformatter.VerifySignature(HashValue, SignedHashValue);
            }
            return rslt;
        }

        /// <summary>
        /// Returns true only when a decodable license of version 5 or later matches every expected
        /// field and this machine's id, and has not expired. Empty strings and a non-positive num
        /// or elements are rejected before parsing. Because num is positive, ParseInfo always
        /// decrypts with it here.
        /// </summary>
        public static bool CheckPlatformInfo(string platformData, int elements, bool scada, bool hasWS, int userTable, bool http, string proj, int num, bool ver2 = false)
        {

                ver2 = true;
            try
            {
                if (string.IsNullOrEmpty(platformData)) return false;
                if (string.IsNullOrEmpty(proj)) return false;
                if (num <= 0) return false;
                if (elements <= 0) return false;
                // Only line breaks are removed here. ParseInfo does the full cleanup of dashes and
                // spaces itself.
                platformData = clearString(platformData, true);
                string proj1;
                int num1;
                int elements1;
                bool scada1;
                bool hasWS1;
                int userTable1;
                bool http1;
                string machineID1;
                DateTime until1;
                DateTime upgradesUntil;
                int v;

                if (!ParseInfo(platformData, num, out proj1, out num1, out elements1, out scada1, out hasWS1, out userTable1, out http1,
                    out until1, out upgradesUntil, out machineID1, out v))
                {
                    SYTAREX.Application.Helper.SytarexLogging.MainLogDebugMessage("ERROR ParseInfo Fail");
                    return false;
                }
                // GetPlatform is computed before the version check. If it throws, the outer catch
                // logs the exception and the method returns false.
                string pc = GetPlatform();
                if (v < 5)
                {
                    SytarexLogging.MainLogDebugMessage(string.Format("License version is less than 5: {0}", v));
                    return false;
                }
                // Every field must match exactly except the user table, where the license may
                // grant more than requested. The machine code is compared with the uppercase id
                // from GetPlatform, which is why ParseInfo upper-cases it.
                if (proj1 == proj &&
                    num1 == num &&
                    elements1 == elements &&
                    scada1 == scada &&
                    hasWS1 == hasWS &&
                    machineID1 == pc &&
                    userTable1 >= userTable &&
                    http1 == http)
                {
                    // ValidUntil is published as soon as the fields match, even when the expiry
                    // check below then fails.
                    ValidUntil = until1;
                    // Expiry is enforced only for years 2011 to 2199. A license without a
                    // ValidUntil entry keeps ParseInfo's DateTime.MaxValue, falls outside that
                    // range, and never expires. If the date is tomorrow, Today.AddDays(1) equals
                    // it and the check passes. If it is today, it fails.
                    if (until1.Year > 2010 && until1.Year < 2200)
                    {
                        if (until1 < DateTime.Today.AddDays(1))
                        {
                            SYTAREX.Application.Helper.SytarexLogging.MainLogDebugMessage("Valid Until ellapsed");
                            return false;
                        }
                    }

                    return true;
                }
                else
                {
                    // Logs each field that differs so the specific mismatch can be traced. Then it
                    // returns false.
                    SYTAREX.Application.Helper.SytarexLogging.MainLogDebugMessage("System License not Valid!!!");
                    if (proj1 != proj)
                    {
                        SYTAREX.Application.Helper.SytarexLogging.MainLogDebugMessage(string.Format("System name not match {0} <> {1}", proj1, proj));
                    }
                    if (num1 != num)
                    {
                        SYTAREX.Application.Helper.SytarexLogging.MainLogDebugMessage(string.Format("System number not match {0} <> {1}", num1, num));
                    }
                    if (elements1 != elements)
                    {
                        SYTAREX.Application.Helper.SytarexLogging.MainLogDebugMessage(string.Format("Max elements not match {0} <> {1}", elements1, elements));
                    }
                    if (scada1 != scada)
                    {
                        SYTAREX.Application.Helper.SytarexLogging.MainLogDebugMessage(string.Format("Has OPC not match {0} <> {1}", scada1, scada));
                    }
                    if (hasWS1 != hasWS)
                    {
                        SYTAREX.Application.Helper.SytarexLogging.MainLogDebugMessage(string.Format("Has WebService not match {0} <> {1}", hasWS1, hasWS));
                    }
                    if (machineID1 != pc)
                    {
                        SYTAREX.Application.Helper.SytarexLogging.MainLogDebugMessage(string.Format("machine code not match {0} <> {1}", machineID1, pc));
                    }
                    if (userTable1 < userTable)
                    {
                        SYTAREX.Application.Helper.SytarexLogging.MainLogDebugMessage(string.Format("user table not match {0} <> {1}", userTable1, userTable));
                    }
                    if (http1 != http)
                    {
                        SYTAREX.Application.Helper.SytarexLogging.MainLogDebugMessage(string.Format("has web site not match {0} <> {1}", http1, http));
                    }
                    return false;
                }

            }
            catch (Exception ex)
            {
                // Any parsing or machine-id exception is logged, and the method falls through to
                // false.
                SytarexLogging.MainLogErrorMessage(ex.ToString());
            }
            return false;
        }

        /// <summary>
        /// Trims and removes CR and LF characters. Full mode also removes dashes and spaces, which
        /// ParseInfo uses before decryption and hex decoding.
        /// </summary>
        private static string clearString(string str, bool onlyNewLine = false)
        {
            str = str.Trim();
            str = str.Replace("\r", string.Empty);
            str = str.Replace("\n", string.Empty);
            if (!onlyNewLine)
            {
                str = str.Replace("-", string.Empty);
                str = str.Replace(" ", string.Empty);
            }
            return str;
        }


        /// <summary>
        /// Returns true only when neither trial key exists for the current base version, meaning
        /// Start has not yet run. A registry exception yields false.
        /// </summary>
        public static bool CheckPlatform1()
        {
            try
            {
                var v = GetVersionBaseString();
                using (RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Default))
                {
                    // Both locations end in an eight-digit year-month-day string from
                    // GetVersionBaseString, so each base version date has its own trial record.
                    RegistryKey studyKey = baseKey.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Winyh\\5\\" + v);
                    if (studyKey != null)
                    {
                        studyKey.Close();
                        studyKey.Dispose();
                        return false;
                    }
                    studyKey = baseKey.OpenSubKey("SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion\\Winyh\\5\\" + v);
                    if (studyKey != null)
                    {
                        studyKey.Close();
                        studyKey.Dispose();
                        return false;
                    }

                    return true;

                }
            }
            catch (Exception)
            { }
            return false;
        }

        /// <summary>
        /// Returns whole days left in the trial, or 0 once it has expired. It returns int.MinValue
        /// when either key is missing, the two Data values differ, the record fails to decode or
        /// its hash, or the registry throws.
        /// </summary>
        public static int CheckPlatform()
        {

            try
            {
                var v = GetVersionBaseString();
                using (RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Default))
                {
                    RegistryKey studyKey = baseKey.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Winyh\\5\\" + v);
                    if (studyKey == null)
                        return int.MinValue;

                    var data = studyKey.GetValue("Data") as string;
                    studyKey.Close();
                    studyKey.Dispose();
                    studyKey = baseKey.OpenSubKey("SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion\\Winyh\\5\\" + v);
                    if (studyKey == null) return int.MinValue;
                    var data1 = studyKey.GetValue("Data") as string;
                    studyKey.Close();
                    studyKey.Dispose();
                    // The two copies must be identical, so a record changed in only one location
                    // is rejected.
                    if (data != data1) return int.MinValue;
                    DateTime et;
                    bool re = GetPlatformData(data, out et);
                    if (!re) return int.MinValue;
                    // Both dates are midnight values, so the difference is a whole number of days.
                    // For example, an expiry 10 days after today returns 10, and an expiry of
                    // today returns 0.
                    if (et >= DateTime.Today)
                        return (int)((et - DateTime.Today).TotalDays);
                    return 0;

                }
            }
            catch (Exception)
            { }

            return int.MinValue;
        }

        /// <summary>
        /// The license qualifies only if its upgrade date is on or after the base date of this
        /// version. An unreadable license gives DateTime.MinValue and therefore false.
        /// </summary>
        public static bool IsLicenseToThisVersion(string platformData, int num)
        {
            if (GetUpgradesUntil(platformData, num) < CommonApplicationParameters.SytarexProVersionBaseDate)
                return false;
            return true;
        }

        /// <summary>
        /// Returns the license's UpgradesUntil date. It returns DateTime.MinValue when the data is
        /// empty, fails to parse, throws, or has no UpgradesUntil entry. A num of 0 makes ParseInfo
        /// skip decryption.
        /// </summary>
        public static DateTime GetUpgradesUntil(string platformData, int num)
        {
            try
            {
                if (string.IsNullOrEmpty(platformData))
                    return DateTime.MinValue;
                platformData = clearString(platformData, true);
                string proj1;
                int num1;
                int elements1;
                bool scada1;
                bool hasWS1;
                int userTable1;
                bool http1;
                string machineID1;
                DateTime until1;
                DateTime upgradesUntil;
                int v;

                if (!ParseInfo(platformData, num, out proj1, out num1, out elements1, out scada1, out hasWS1, out userTable1, out http1,
                    out until1, out upgradesUntil, out machineID1, out v))
                    return DateTime.MinValue;

                return upgradesUntil;

            }
            catch
            { return DateTime.MinValue; }
        }
        /// <summary>
        /// Month and day are zero-padded to two digits, giving eight characters for a four-digit
        /// year. The registry paths and the per-version trial record depend on this exact form.
        /// </summary>
        private static string GetVersionBaseString()
        {
            var t = CommonApplicationParameters.SytarexProVersionBaseDate;
            var v = t.Year.ToString() + t.Month.ToString("00") + t.Day.ToString("00");

            return v;
        }
        /// <summary>
        /// Starts a trial once per base version. If either location already holds non-empty Data it
        /// returns false without writing. Otherwise it writes the same record, expiring d days from
        /// today, to both locations. Writing under HKLM needs administrative rights, and any
        /// exception returns false.
        /// </summary>
        public static bool Start(int d)
        {
            try
            {
                var v = GetVersionBaseString();
                using (RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Default))
                {
                    RegistryKey studyKey = baseKey.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Winyh\\5\\" + v);
                    if (studyKey != null)
                    {
                        if (!string.IsNullOrEmpty(studyKey.GetValue("Data") as string))
                        {
                            studyKey.Close();
                            studyKey.Dispose();
                            return false;
                        }
                    }
                    studyKey = baseKey.OpenSubKey("SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion\\Winyh\\5\\" + v);
                    if (studyKey != null)
                    {
                        if (!string.IsNullOrEmpty(studyKey.GetValue("Data") as string))
                        {
                            studyKey.Close();
                            studyKey.Dispose();
                            return false;
                        }
                    }
                    // The record is built once and written unchanged to both keys, because
                    // CheckPlatform requires the two values to be equal.
                    var data = BuildPlatformData(DateTime.Today.AddDays(d));
                    studyKey = baseKey.CreateSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Winyh\\5\\" + v, RegistryKeyPermissionCheck.ReadWriteSubTree);
                    studyKey.SetValue("Data", data);
                    studyKey.Close();
                    studyKey.Dispose();
                    studyKey = baseKey.CreateSubKey("SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion\\Winyh\\5\\" + v, RegistryKeyPermissionCheck.ReadWriteSubTree);
                    studyKey.SetValue("Data", data);
                    studyKey.Close();
                    studyKey.Dispose();
                    return true;
                }
            }
            catch (Exception)
            { }
            return false;
        }
        /// <summary>
        /// Serializes the dictionary to DataContract XML, encodes it as UTF-16, and writes the
        /// bytes as hex with the dashes removed. GetPlatformData reverses exactly these steps.
        /// </summary>
        private static string BuildPlatformData(DateTime te)
        {
            var s = Serialize<Dictionary<string, string>>(BuildPlatform(te));
            return GetHexString(Encoding.Unicode.GetBytes(s)).Replace("-", string.Empty);
        }
        /// <summary>
        /// Stores the expiry under "ep" as year, month and day, comma-separated and unpadded. Under
        /// "h" it stores the Base64 MD5 of that string's UTF-16 bytes, which is always 24
        /// characters for 16 hash bytes.
        /// </summary>
        private static Dictionary<string, string> BuildPlatform(DateTime et)
        {
            Dictionary<string, string> build = new Dictionary<string, string>();

            string s = et.Year.ToString() + "," + et.Month.ToString() + "," + et.Day.ToString();
            build.Add("ep", s);
            var byteStr = Encoding.Unicode.GetBytes(s);
            MD5 sec = new MD5CryptoServiceProvider();

            string s1 = Convert.ToBase64String(sec.ComputeHash(byteStr));
            build.Add("h", s1);

            return build;
        }
        /// <summary>
        /// Decodes a record written by BuildPlatformData, rebuilds the date, and recomputes the "h"
        /// hash to compare it. te is assigned before the hash check, so a false result can still
        /// leave the parsed date in te. CheckPlatform ignores te in that case. Missing keys, bad
        /// numbers or an invalid date throw and return false.
        /// </summary>
        private static bool GetPlatformData(string data, out DateTime te)
        {
            te = DateTime.MinValue;
            try
            {
                var d = GetValueFromString(data);
                var p = Deserialize<Dictionary<string, string>>(Encoding.Unicode.GetString(d));
                var s = p["ep"];
                var ss = s.Split(',');
                int y = int.Parse(ss[0]);

                int m = int.Parse(ss[1]);
                int day = int.Parse(ss[2]);
                te = new DateTime(y, m, day);
                var byteStr = Encoding.Unicode.GetBytes(s);
                MD5 sec = new MD5CryptoServiceProvider();
                string s1 = Convert.ToBase64String(sec.ComputeHash(byteStr));
                if (s1 != p["h"]) return false;
                return true;

            }
            catch (Exception)
            { }
            return false;
        }
        /// <summary>
        /// The serializer is built from the runtime type of obj, so obj must not be null. The
        /// result is the XML text collected in the StringWriter.
        /// </summary>
        public static string Serialize<T>(T obj)
        {


            DataContractSerializer dcs = new DataContractSerializer(obj.GetType());
            using (StringWriter sw = new StringWriter())
            {
                using (XmlTextWriter xtw = new XmlTextWriter(sw))
                {
                    dcs.WriteObject(xtw, obj);
                    return sw.ToString();
                }
            }
        }
        /// <summary>
        /// The serializer expects the root element for typeof(T). The cast throws when the XML
        /// holds another type.
        /// </summary>
        public static T Deserialize<T>(string serialized)
        {

            DataContractSerializer dcs = new DataContractSerializer(typeof(T));
            using (StringReader reader = new StringReader(serialized))
            {
                using (XmlTextReader xmlReader = new XmlTextReader(reader))
                {
                    return (T)dcs.ReadObject(xmlReader);
                }
            }


        }


        /// <summary>
        /// Expiry date from the last CheckPlatformInfo call whose fields matched. It stays
        /// DateTime.MinValue until then.
        /// </summary>
        public static DateTime ValidUntil = DateTime.MinValue;
        /// <summary>
        /// Cache for GetPlatform. It holds only a successfully computed id.
        /// </summary>
        private static string machineId = null;
        /// <summary>
        /// Output parameters get defaults first, so they are defined even when false is returned. A
        /// non-zero sid means the text is Base64 ciphertext decrypted with salt "SYSTEMID" plus
        /// sid. A zero sid means the text is already hex. The hex decodes to UTF-8 XML of an outer
        /// dictionary whose LicenseData entry is itself serialized XML of the field dictionary. A
        /// missing required key or a bad number throws and returns false.
        /// </summary>
        public static bool ParseInfo(string platformData, int sid, out string proj, out int num, out int elements, out bool scada,
      out bool ws, out int userTable, out bool http, out DateTime t, out DateTime uu, out string c, out int lv)
        {

            string tmpS = string.Empty;

            proj = string.Empty;
            num = 0;
            elements = int.MinValue;
            scada = false;
            ws = false;
            userTable = 0;
            http = false;
            c = string.Empty;
            t = DateTime.MaxValue;
            uu = DateTime.MinValue;
            lv = 0;

            if (string.IsNullOrEmpty(platformData)) return false;

            if (sid != 0)
            {
                // Full cleanup removes dashes and spaces. Base64 text contains neither, so the
                // ciphertext is not altered.
                platformData = clearString(platformData);
                if (platformData.StartsWith("\"") && platformData.EndsWith("\""))
                    platformData = platformData.Substring(1, platformData.Length - 2);
                platformData = platformData.Trim();
                try
                {
                    platformData = DecryptRijndael(platformData, "SYSTEMID" + sid);

                }
                catch (Exception ex) { SytarexLogging.MainLogDebugMessage("Cannot parse license key" + "\n" + ex.ToString()); return false; }
            }
            else
            {
                platformData = clearString(platformData);
            }




            try
            {
                var mdata = GetValueFromString(platformData);
                var mPlatform = Deserialize<Dictionary<string, string>>(Encoding.UTF8.GetString(mdata));
                var dec = mPlatform["Hash"];
                var lData = mPlatform["LicenseData"];
                var vplatform = Deserialize<Dictionary<string, string>>(lData);

                // TryParse leaves 0 for a missing-format Version, and CheckPlatformInfo then
                // rejects it as below 5.
                int.TryParse(vplatform["Version"], out lv);
                proj = vplatform["SystemName"];
                int.TryParse(vplatform["SystemID"], out num);
                if (vplatform.ContainsKey("ValidUntil"))
                    DateTime.TryParseExact(vplatform["ValidUntil"], "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out t);
                if (vplatform.ContainsKey("UpgradesUntil"))
                    DateTime.TryParseExact(vplatform["UpgradesUntil"], "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out uu);
                elements = int.Parse(vplatform["MaxElements"]);
                // Modules is a bit mask: 1 enables scada, 2 grants a default user table of 10, 4
                // enables http and 16 enables the web service. For example, 7 gives scada, user
                // table 10 and http, but no web service.
                var m = uint.Parse(vplatform["Modules"]);
                if ((m & 1) != 0)
                    scada = true;
                else
                    scada = false;
                if ((m & 2) != 0)
                    userTable = 10;
                else
                    userTable = 0;
                // An explicit UserTable entry overrides the default from bit 2. A non-numeric
                // value leaves 0, because TryParse resets its output on failure.
                if (vplatform.TryGetValue("UserTable", out tmpS))
                {
                    int.TryParse(vplatform["UserTable"], out userTable);
                }

                if ((m & 4) != 0)
                    http = true;
                else
                    http = false;
                if ((m & 16) != 0)
                    ws = true;
                else
                    ws = false;
                c = vplatform["MachineCode"];
                if (!string.IsNullOrEmpty(c)) c = c.ToUpper();
                return true;
            }
            catch
            { }

            return false;
        }
        /// <summary>
        /// Accepts text whose trimmed length is a multiple of 4 and which holds only Base64
        /// characters followed by at most three '=' characters. A null argument makes Trim throw.
        /// </summary>
        public static bool IsBase64String(string base64String)
        {
            base64String = base64String.Trim();
            return (base64String.Length % 4 == 0) && Regex.IsMatch(base64String, @"^[a-zA-Z0-9\+/]*={0,3}$", RegexOptions.None);

        }

        /// <summary>
        /// Rejects empty or non-Base64 input with an exception before decrypting. Key and IV come
        /// from NewRijndaelManaged for the given salt. A wrong key usually surfaces as a
        /// CryptographicException from the padding check while reading. The StreamReader decodes
        /// the plaintext as UTF-8 by default, giving the hex string that ParseInfo decodes next.
        /// </summary>
        public static string DecryptRijndael(string cipherText, string salt)
        {
            if (string.IsNullOrEmpty(cipherText))
                throw new ArgumentNullException("cipherText");
            if (!IsBase64String(cipherText))
                throw new Exception("The cipherText input parameter is not base64 encoded");

            string text;
            RijndaelManaged aesAlg = NewRijndaelManaged(salt);
            ICryptoTransform decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV);
            using (var cipher = new MemoryStream(Convert.FromBase64String(cipherText)))
            {
                using (var cs = new CryptoStream(cipher, decryptor, CryptoStreamMode.Read))
                {
                    using (var sr = new StreamReader(cs))
                    {
                        text = sr.ReadToEnd();
                    }
                }
            }

            return text;
        }



        /// <summary>
        /// Derives key and IV with Rfc2898DeriveBytes (PBKDF2 over HMAC-SHA1, 1000 iterations by
        /// default) from a fixed password and the ASCII bytes of the salt. Salts shorter than 8
        /// bytes make the constructor throw. "SYSTEMID" plus at least one digit is always 9 bytes
        /// or more.
        /// </summary>
        private static RijndaelManaged NewRijndaelManaged(string salt)
        {
            if (salt == null) throw new ArgumentNullException("salt");
            var saltBytes = Encoding.ASCII.GetBytes(salt);
            var key = new Rfc2898DeriveBytes("LICENSE_KEY_PASSWORD_PLACEHOLDER", saltBytes);
            var aesAlg = new RijndaelManaged();
            // With the default 256-bit key and 128-bit block, this draws 32 key bytes and then the
            // next 16 bytes as IV from one derivation stream. Swapping the two calls would change
            // both values.
            aesAlg.Key = key.GetBytes(aesAlg.KeySize / 8);
            aesAlg.IV = key.GetBytes(aesAlg.BlockSize / 8);
            return aesAlg;
        }
    }
}
