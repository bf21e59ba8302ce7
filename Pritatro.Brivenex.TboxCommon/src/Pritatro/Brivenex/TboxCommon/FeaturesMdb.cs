using System;
using System.Collections.Generic;
using System.Data.OleDb;

namespace Pritatro.Brivenex.TboxCommon
{
    /// <summary>
    /// Retains the MDB file with tables:
    ///     ACE - specifies feature-minimum system version of each facility
    /// It is constructed mostly from FI and is placed at server working directory.
    /// It can only retain atomic feature name and versions.
    /// </summary>
    public sealed class FeaturesMdb
    {
        const int MAXVER = 99;
        const int UNDEF = 0xfffe;
        static FeaturesMdb instance;
        /// <summary>
        /// Only Conductor and SoftConsole are loaded. Other product types get UNDEF from
        /// GetMinSystemVersion.
        /// </summary>
        readonly Dictionary<ProductType, Dictionary<int, int>> featureVersions = new Dictionary<ProductType, Dictionary<int, int>>() { { ProductType.Conductor, new Dictionary<int, int>() }, { ProductType.SoftConsole, new Dictionary<int, int>() } };

        /// <summary>
        /// Prevents a default instance of the <see cref="FeaturesMdb"/> class from being created.
        /// </summary>
        FeaturesMdb(string stsIni)
        {
            var mdbPath = new IniFile(stsIni).Get("Path", "featureMdb");
            using (var conn = new OleDbConnection(@"Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + mdbPath + @";OLE DB Services=-2"))
            {
                conn.Open();
                foreach (var key in featureVersions.Keys) {
                    // Keeps only rows whose max_version is at least 99 or is NULL. The product
                    // name is placed inside double quotes, which Jet reads as a string literal.
                    using (var cmd = new OleDbCommand(String.Format("select feature, feature_version from features WHERE product=\"{0}\" AND (max_version >= {1} OR (max_version IS NULL)) ORDER BY feature ASC;", key, MAXVER), conn)) {
                        using (var reader = cmd.ExecuteReader()) {
                            var vm = featureVersions[key];
                            while (reader.Read()) {
                                // A feature listed twice for one product makes Add throw, and the
                                // constructor fails.
                                vm.Add(reader.GetInt32(0), reader.GetInt32(1));

                            }
                        }
                    }
                }
            }
        }

        public static FeaturesMdb GetInstance(string stsIni)
        {
            // This is not thread-safe. stsIni takes effect only on the first call, and later
            // arguments are ignored.
            return instance ?? (instance = new FeaturesMdb(stsIni));
        }

        public double GetMinSystemVersion(ProductType productType, AceFeatures feature)
        {
            Dictionary<int, int> vm;
            if (!featureVersions.TryGetValue(productType, out vm)) 
                return UNDEF;
            // A feature with no row for the product gets UNDEF.
            int v;
            return vm.TryGetValue((int)feature, out v) ? GetVersionNumber(v) : UNDEF;
        }

        [Obsolete("Please use GetMinSystemVersion with specific productType parameter.")]
        public double GetAceMinSystemVersion(AceFeatures feature)
        {
            return GetMinSystemVersion(ProductType.Conductor, feature);
        }

        static double GetVersionNumber(int v) {
            // Versions are stored times 100, so 250 gives 2.5. UNDEF (65534) is passed through
            // unchanged as the marker.
            return v == UNDEF ? UNDEF : v / 100d;
        }
    }
}
