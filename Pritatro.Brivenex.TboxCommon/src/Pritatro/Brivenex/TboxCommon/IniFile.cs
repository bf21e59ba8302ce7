using System;
using System.Windows.Forms;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;
using Localization;

namespace Pritatro.Brivenex.TboxCommon
{
    /// <summary>
    ///Encapsulates Access to a .ini file.
    /// Key Get() and Enum Get() will transform the token %PROJ_PATH% for
    /// files (like message catalogs) whose location will vary.
    ///
    /// </summary>
    public sealed class IniFile
    {
        /// <summary>
        /// PROJ_PATH token
        /// </summary>
        private const string cProjPathEnv = "%PROJ_PATH%";

        /// <summary>
        /// No CharSet is given, so strings are marshalled as ANSI.
        /// </summary>
        [DllImport("kernel32")]
        private static extern bool WritePrivateProfileString(string rcSection,
            string rcKey, string rcValue, string rcFileName);
        [DllImport("kernel32")]
        private static extern uint GetPrivateProfileString(string rcSection,
           string rcKey, string rcDefaultVal, StringBuilder sbOutValue, uint riPParamValueSize,
            string rcFileName );

        private string mcPathFile;  // contains the ini file info
        private string mcProjPath;       // the path to the project file

        /// <summary>
        /// Set once at construction; it affects every string read and the missing-key case of int
        /// and bool reads.
        /// </summary>
        private bool mbThrowExceptions;  // true: don't return default on read errors
        /// <summary>
        /// Initiate an IniFile to point to a .ini file.
        /// </summary>
        /// <param name="iniPath"> Full path name of the file being encapsulated (e.g. "c:\BombOut.ini") </param>
       public IniFile(string iniPath) : this(iniPath, false)
        {
        }

       /// <summary>
       /// Initiate an IniFile to point to a .ini file.
       /// </summary>
       /// <param name="iniPath"> Full path name of the file being encapsulated (e.g. "c:\BombOut.ini") </param>
       /// <param name="throwExceptions"> True: don't return default when Get() fails (and throw exceptions) </param>
       public IniFile(string iniPath, bool throwExceptions)
       {
           mcPathFile = iniPath;
           mbThrowExceptions = throwExceptions;
       }

        /// <summary>
        /// Get value of .ini file value.
        /// </summary>
        /// <param name="section"> [section] name in .ini file</param>
        /// <param name="key"> key to lookup </param>
        /// <param name="defaultValue"> value to return if key/section is not found in .ini file.</param>
        /// <returns>string with either value in .ini file or defaultValue parameter</returns>
        public string Get(string section, string key, string defaultValue)
        {
            string s = innerGet(section, key, defaultValue);
            return FixupPath(s);
        }

        /// <summary>
        /// Get value of .ini file value.
        /// </summary>
        /// <param name="section"> [section] name in .ini file</param>
        /// <param name="key"> key to lookup </param>
        /// <returns>string with either value in .ini file or defaultValue (empty string) </returns>
        public string Get(string section, string key)
        {
            string s = innerGet(section, key, "");
            return FixupPath(s);
        }

        /// <summary>
        /// Get int value of .ini file value.
        /// </summary>
        /// <param name="section"> [section] name in .ini file</param>
        /// <param name="key"> key to lookup </param>
        /// <param name="defaultValue"> value to return if key/section is not found in .ini file.</param>
        /// <returns>int value of string with either value in .ini file or defaultValue parameter</returns>
        public int Get(string section, string key, int defaultValue)
        {
            // The catch also absorbs the missing-value exception from throw mode, so int and bool
            // reads fall back to defaultValue even when exceptions are enabled. Text that is not a
            // whole number, such as "abc" or "1.5", also yields defaultValue.
            try
            {
                return (Convert.ToInt32(innerGet(section, key, defaultValue.ToString())));
            }
            catch
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Get bool value of .ini file value.
        /// </summary>
        /// <param name="section"> [section] name in .ini file</param>
        /// <param name="key"> key to lookup </param>
        /// <param name="defaultValue"> value to return if key/section is not found in .ini file.</param>
        /// <returns>bool value of string with either value in .ini file or defaultValue parameter</returns>
        public Boolean Get(string section, string key, Boolean defaultValue)
        {
            // The "true"/"false" text written by Put(bool) is read first; otherwise integer text
            // is read: any nonzero number gives true and "0" gives false.
            string s;
            try
            {
                s = innerGet(section, key, defaultValue ? "true" : "false");
            }
            catch
            {
                return defaultValue;
            }
            bool b;
            if (Boolean.TryParse(s.Trim(), out b))
                return b;
            return 0 != Get(section, key, Convert.ToInt32(defaultValue));
        }

        /// <summary>
        /// Get string value of .ini file value.
        /// </summary>
        /// <param name="section"> [section] name in .ini file</param>
        /// <param name="key"> key to lookup </param>
        /// <param name="productType"> product type appended to the key </param>
        /// <param name="defaultValue"> value to return if key/section is not found in .ini file.</param>
        /// <returns>string value of string with either value in .ini file or defaultValue parameter</returns>
        public string Get(string section, string key, ProductType productType, string defaultValue)
        {
            // The product suffix uses the enum member name, so key "Catalog" is looked up as
            // "Catalog_" followed by that name. There is no fallback to the plain key.
            string modKey = key + "_" + productType.ToString();
            string s = Get(section, modKey, defaultValue);
            return FixupPath(s);
        }

        /// <summary>
        /// Get string value of .ini file value with appended productType (if item exists for product).
        /// </summary>
        /// <param name="section"> [section] name in .ini file</param>
        /// <param name="key"> key to lookup </param>
        /// <param name="productType"> product type appended to the key </param>
        /// <returns>string value of string with either value in .ini file or empty string </returns>
        public string Get(string section, string key, ProductType productType)
        {
            return Get(section, key, productType, "");
        }

        /// <summary>
        /// Get int value of .ini file value with appended productType (if item exists for product).
        /// </summary>
        /// <param name="section"> [section] name in .ini file</param>
        /// <param name="key"> key to lookup </param>
        /// <param name="productType"> product type appended to the key </param>
        /// <param name="defaultValue"> value to return if key/section is not found in .ini file.</param>
        /// <returns>int value of string with either value in .ini file or defaultValue parameter</returns>
        public int Get(string section, string key, ProductType productType, int defaultValue)
        {
            string modKey = key + "_" + productType.ToString();
            return Get(section, modKey, defaultValue);
        }

        /// <summary>
        /// Get bool value of .ini file value with appended productType (if item exists for product).
        /// </summary>
        /// <param name="section"> [section] name in .ini file</param>
        /// <param name="key"> key to lookup </param>
        /// <param name="productType"> product type appended to the key </param>
        /// <param name="defaultValue"> value to return if key/section is not found in .ini file.</param>
        /// <returns>bool value of string with either value in .ini file or defaultValue parameter</returns>
        public bool Get(string section, string key, ProductType productType, bool defaultValue)
        {
            string modKey = key + "_" + productType.ToString();
            return Get(section, modKey, defaultValue); 
        }

        /// <summary>
        /// Path name of the .ini file.
        /// </summary>
        public string PathName
        {
            get { return mcPathFile; }
        }

        /// <summary>
        /// Updates the value that will replace %PROJ_PATH%
        /// </summary>
        public string ProjectPath
        {
            set
            {
                mcProjPath = value;
            }
        }

        /// <summary>
        /// The version number stored in the .ini file
        /// </summary>
        public int TboxVer
        {
            get
            {
                // Section and key names come from the string table by ID, not from literals.
                return ParseVersion(Get(StringTable.GetString(911), StringTable.GetString(926)));
            }
        }

        /// <summary>
        /// float.Parse throws on empty or non-numeric text, so TboxVer throws when the version key
        /// is absent even without throw mode.
        /// </summary>
        public static int ParseVersion(string strVersion)
        {
            // should always be c# format (decimal point is period)
            float fVer = float.Parse(strVersion, System.Globalization.NumberFormatInfo.InvariantInfo);
            // Scales to hundredths and rounds to absorb float error. For example, "4.5" gives 450
            // and "4.05" gives 405, and 4.1f * 100 gives 409.99998, which rounds to 410.
            return (int)Math.Round(fVer * 100);
        }

        /// <summary>
        /// Set string value into INI file
        /// </summary>
        public void Put(string section, string key, string val)
        {
            bool result = WritePrivateProfileString(section, key, val, mcPathFile);
        }

        /// <summary>
        /// Set int value into INI file
        /// </summary>
        public void Put(string section, string key, int val)
        {
            Put(section, key, val.ToString());
        }

        /// <summary>
        /// Set bool value into INI file ( "true" or "false");
        /// </summary>
        public void Put(string section, string key, bool val)
        {
            // Stored as "true"/"false" text, not as 1/0.
            Put(section, key, val ? "true" : "false");
        }

        /// <summary>
        /// Set string with appended productType value into INI file
        /// </summary>
        public void Put(string section, string key, ProductType productType, string val)
        {
            string modKey = key + "_" + productType.ToString();
            Put(section, modKey, val);
        }

        /// <summary>
        /// Set int value with appended productType value into INI file
        /// </summary>
        public void Put(string section, string key, ProductType productType, int val)
        {
            string modKey = key + "_" + productType.ToString();
            Put(section, modKey, val);
        }

        /// <summary>
        /// Set bool value with appended productType value into INI file
        /// </summary>
        public void Put(string section, string key, ProductType productType, bool val)
        {
            string modKey = key + "_" + productType.ToString();
            Put(section, modKey, val);
        }

        /// <summary>
        /// replaces %PROJ_PATH% with the value set through ProjectPath
        /// </summary>
        /// <param name="path"> the string we need to change</param>
        /// <returns> the new string </returns>
        private string FixupPath(string path)
        {
              // check for %PROJ_PATH%
              if (path.IndexOf(cProjPathEnv,0) == -1 )
                  return path;
              // With the token present and the project path set to empty, the whole value becomes
              // empty rather than a path with the token stripped. Before ProjectPath is ever set,
              // mcProjPath is null, which fails this test, and Replace with null removes the
              // token.
              if (mcProjPath == String.Empty)
                  return String.Empty;
              return path.Replace(cProjPathEnv, mcProjPath);
        }
        /// <summary>
        /// Kernel32.DLL method wrapper that returns either the value of the key in the
        /// section or the specified value if not found.  N.B. if throwExceptions is set,
        /// throws Exception if key not found.
        /// </summary>
        /// <param name="rcSection"> .ini file [section] </param>
        /// <param name="rcKey"> key to section </param>
        /// <param name="rcDefaultValue"> default value if key/section not found</param>
        /// <returns> either value of section/key pair or defaultValue</returns>
       private string innerGet(string rcSection, string rcKey, string rcDefaultValue) 
        {
            // In throw mode the default is dropped so that a missing key makes the API copy
            // nothing and return 0, which reaches the throw below instead of handing back the
            // caller's default.
            if (mbThrowExceptions)
                rcDefaultValue = null;
            StringBuilder temp = new StringBuilder(256);
            // The API returns the count of characters copied. A key that exists with an empty
            // value also returns 0, so it is treated like a missing key. Values longer than 255
            // characters come back truncated.
            if (0 !=GetPrivateProfileString(rcSection, rcKey, rcDefaultValue, temp, (uint) (temp.Capacity  - 1), mcPathFile))
                return temp.ToString();
            if(mbThrowExceptions)
                throw new Exception(string.Format("Missing value '{0}' in section '{1}' in {2}",rcKey ,rcSection, mcPathFile));
            // Reached when nothing was copied: either the default was empty, or the stored value
            // was empty. In the second case the caller's default is returned, not the empty value.
            return rcDefaultValue ?? "";
        }
   }
}
