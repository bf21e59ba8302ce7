/*
 * Loads, caches and saves the client's user settings as an XML file whose folder and path come
 * from CommonApplicationParameters. On its first call, GetParameters creates the folder, writes a
 * default file when none exists or the file cannot be read or deserialized, patches settings
 * missing from older files, and clamps BeepType and FontSize; it then caches the result for the
 * whole process. RecreateParameters deletes the file and clears the cache before calling
 * GetParameters. Save writes one instance back, and the Parameters property wraps GetParameters
 * but returns null on any error. FixViewOptions holds one view layout per entity type for the
 * FixViewFormat list.
 */
using SYTAREX.Application;
using SYTAREX.Application.Helper;
using SYTAREX.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Cryptography;

namespace SYTAREX.Service.Interfaces
{
    [Serializable]
    [DataContract]
    public class ClientParameters
    {
        /// <summary>
        /// IconView is 0, so DefaultListViewFormat is IconView unless something sets it, because
        /// the constructor leaves it alone.
        /// </summary>
        public enum ListViewFormat
        {
            IconView, TableView
        }

        /// <summary>
        /// Numbering starts at 1, so 0 is no member. GetParameters treats any value below All as
        /// invalid and resets it to All.
        /// </summary>
        public enum EventBeep
        {
            All = 1, FailureOnly, Never
        }

        public enum IconViewFormat
        {
            Normal, Expanded, FirstExpanded
        }


        /// <summary>
        /// Process-wide cache filled by GetParameters. Once it is set, later calls return this same
        /// instance without touching the disk, until RecreateParameters sets it back to null.
        /// </summary>
        private static ClientParameters parameters;

        /// <summary>
        /// The dashboard flags already start as true from their field initializers before this body
        /// runs. The body fills in the rest of the defaults that a brand-new settings file is
        /// written with.
        /// </summary>
        public ClientParameters()
        {
            ConnectToLocalServer = true;
            ServerListeningPort = 8090;
            Language = "en-US";
            MRUServerAddress = new List<string>();
            BeepType = EventBeep.All;
            FontSize = 12;

            BuildDefaultFixViewOptions();

            AutoRefresh = true;

            ColorizeProgramColumns = 4;
            dashboard_FieldUnit = true;
            dontRememberPassword = false;
        }

        /// <summary>
        /// Adds the seven default layouts, only when FixViewFormat is still null. Alarms uses a
        /// table view, FieldUnit uses an expanded icon view, and the other five use a normal icon
        /// view.
        /// </summary>
        private void BuildDefaultFixViewOptions()
        {
            if (this.FixViewFormat == null)
            {
                FixViewFormat = new List<FixViewOptions>();
                FixViewFormat.Add(new FixViewOptions() { ViewType = IccEntityType.Alarms, DisplayType = ListViewFormat.TableView, IconViewType = IconViewFormat.Normal });
                FixViewFormat.Add(new FixViewOptions() { ViewType = IccEntityType.FieldUnit, DisplayType = ListViewFormat.IconView, IconViewType = IconViewFormat.Expanded });
                FixViewFormat.Add(new FixViewOptions() { ViewType = IccEntityType.IrrigationProgram, DisplayType = ListViewFormat.IconView, IconViewType = IconViewFormat.Normal });
                FixViewFormat.Add(new FixViewOptions() { ViewType = IccEntityType.MainLine, DisplayType = ListViewFormat.IconView, IconViewType = IconViewFormat.Normal });
                FixViewFormat.Add(new FixViewOptions() { ViewType = IccEntityType.FertPump, DisplayType = ListViewFormat.IconView, IconViewType = IconViewFormat.Normal });
                FixViewFormat.Add(new FixViewOptions() { ViewType = IccEntityType.FilterSite, DisplayType = ListViewFormat.IconView, IconViewType = IconViewFormat.Normal });
                FixViewFormat.Add(new FixViewOptions() { ViewType = IccEntityType.MustStartingPoint, DisplayType = ListViewFormat.IconView, IconViewType = IconViewFormat.Normal });

            }
        }

        /// <summary>
        /// Wraps GetParameters and swallows any exception, so callers of this property get null on
        /// failure instead of an error.
        /// </summary>
        public static ClientParameters Parameters
        {
            get
            {
                try
                {
                    return GetParameters();
                }
                catch
                {
                    return null;
                }
            }
        }


        /// <summary>
        /// Returns the cached instance if there is one. Otherwise it builds the instance from the
        /// settings file, creating or replacing that file with defaults when needed, and caches the
        /// result.
        /// </summary>
        public static ClientParameters GetParameters()
        {
            if (parameters != null) return parameters;
            var folder = CommonApplicationParameters.ClientParametersPath;
            try
            {
                // The folder has to exist before the file below can be written.
                if (!Directory.Exists(folder)) Directory.CreateDirectory(folder);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            var path = CommonApplicationParameters.ClientParameterFileFullPath;
            ClientParameters _parameters = null;
            try
            {
                // On first run the defaults are written straight to disk, so the file exists on
                // later starts.
                if (!File.Exists(path))
                {
                    _parameters = new ClientParameters();
                    var _paramString = XmlHelper.SerializeToXML(_parameters);
                    File.WriteAllText(path, _paramString);
                }
                else
                {
                    var txt = string.Empty;

                    try
                    {
                        txt = File.ReadAllText(path);
                    }
                    catch
                    {
                        // An unreadable file is replaced by a default one. txt then holds the
                        // serialized defaults, so the deserialize step below rebuilds _parameters
                        // from that text.
                        File.Delete(path);
                        _parameters = new ClientParameters();
                        txt = XmlHelper.SerializeToXML(_parameters);
                        File.WriteAllText(path, txt);
                    }

                    _parameters = XmlHelper.DeserializeFromXML<ClientParameters>(txt);

                    // A null result from deserializing counts as a broken file: defaults are used
                    // and written over it.
                    if (_parameters == null)
                    {
                        _parameters = new ClientParameters();
                        txt = XmlHelper.SerializeToXML(_parameters);
                        File.WriteAllText(path, txt);
                    }

                    // updating old parameter
                    if (!txt.Contains("Dashboard_IrrigationPrograms"))
                    {
                        _parameters.Dashboard_IrrigationPrograms = true;
                        _parameters.Dashboard_MainLines = true;
                        _parameters.Dashboard_Valves = true;
                    }

                    // A file without this setting gets the same default of 4 that the constructor
                    // uses.
                    if(!txt.Contains("ColorizeProgramColumns"))
                    {
                        _parameters.ColorizeProgramColumns = 4;
                    }
                }
                if (_parameters == null)
                {
                    _parameters = new ClientParameters();
                    var _paramString = XmlHelper.SerializeToXML(_parameters);
                    File.WriteAllText(path, _paramString);
                }
                // For example, a stored 0 becomes All (1), while 3 stays Never. This correction,
                // like those below, is made only in memory and reaches the file only when Save is
                // called.
                if (_parameters.BeepType < EventBeep.All)
                {
                    _parameters.BeepType = EventBeep.All;
                }
                // Keeps the font size in the range 8 to 30. For example, 7 or 31 becomes 12, while
                // 8 and 30 are kept.
                if (_parameters.FontSize < 8 || _parameters.FontSize > 30)
                {
                    _parameters.FontSize = 12;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            // Caching happens only after every check above succeeds, so a call that throws leaves
            // the cache empty and the next call tries again.
            parameters = _parameters;
            return parameters;
        }

        /// <summary>
        /// Deletes the settings file and then goes through GetParameters. The cache is cleared
        /// first, so a new default file is written and returned.
        /// </summary>
        public static ClientParameters RecreateParameters()
        {
            var folder = CommonApplicationParameters.ClientParametersPath;
            try
            {
                if (!Directory.Exists(folder)) Directory.CreateDirectory(folder);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            var path = CommonApplicationParameters.ClientParameterFileFullPath;
            try
            {
                // Removing the file makes GetParameters take its first-run branch and write fresh
                // defaults.
                if (File.Exists(path)) File.Delete(path);
            }
            catch
            {
                throw;
            }

            // If the cache were not cleared, GetParameters would return the old instance at once
            // and never write the new file.
            parameters = null;
            return GetParameters();
        }


        /// <summary>
        /// Serializes this instance over the settings file, logs any failure and rethrows it. It
        /// relies on the folder already existing, which GetParameters and RecreateParameters
        /// ensure.
        /// </summary>
        public void Save()
        {
            try
            {
                var param = XmlHelper.SerializeToXML(this);
                File.WriteAllText(CommonApplicationParameters.ClientParameterFileFullPath, param);
            }
            catch (Exception ex)
            {
                SytarexLogging.MainLogDebugMessage(ex.ToString());
                throw ex;
            }
        }


        /// <summary>
        /// Loading keeps this between 8 and 30 and uses 12 for anything else.
        /// </summary>
        [DataMember]
        public int FontSize { get; set; }

        [DataMember]
        public EventBeep BeepType { get; set; }

        [DataMember]
        public bool ConnectToLocalServer { get; set; }

        [DataMember]
        public string ServerAddress { get; set; }

        /// <summary>
        /// Defaults to 8090 in a new file.
        /// </summary>
        [DataMember]
        public int ServerListeningPort { get; set; }

        [DataMember]
        public string Language { get; set; }

        /// <summary>
        /// Starts as an empty list in a new file.
        /// </summary>
        [DataMember]
        public List<string> MRUServerAddress { get; set; }

        /// <summary>
        /// Filled with seven default layouts by the constructor, one per listed entity type.
        /// </summary>
        [DataMember]
        public List<FixViewOptions> FixViewFormat { get; set; }

        [DataMember]
        public List<Tuple<string, string, int>> Systems { get; set; }

        [DataMember]
        public Dictionary<Tuple<string, string>, string> Passwords { get; set; }

        [DataMember]
        public int LockStationTimeout { get; set; }

        [DataMember]
        public bool AutoLockWorkStation { get; set; }

        [DataMember]
        public bool ColorizeFirstProgramColumns { get; set; }

        /// <summary>
        /// Defaults to 4, both in the constructor and when an older file lacks it.
        /// </summary>
        [DataMember]
        public int ColorizeProgramColumns { get; set; }

        [DataMember]
        public bool AutoRefresh { get; set; }

        [DataMember]
        public ListViewFormat DefaultListViewFormat { get; set; }

        /// <summary>
        /// Each dashboard flag is backed by a field initialized to true, so a newly constructed
        /// instance shows every dashboard section.
        /// </summary>
        private bool dashboard_IrrigationPrograms = true;
        [DataMember]
        public bool Dashboard_IrrigationPrograms
        {
            get { return dashboard_IrrigationPrograms; }
            set { dashboard_IrrigationPrograms = value; }
        }

        private bool dashboard_MainLines = true;
        [DataMember]
        public bool Dashboard_MainLines
        {
            get { return dashboard_MainLines; }
            set { dashboard_MainLines = value; }
        }

        private bool dashboard_Valves = true;
        [DataMember]
        public bool Dashboard_Valves
        {
            get { return dashboard_Valves; }
            set { dashboard_Valves = value; }
        }

        private bool dashboard_FertPumps = true;
        [DataMember]
        public bool Dashboard_FertPumps
        {
            get { return dashboard_FertPumps; }
            set { dashboard_FertPumps = value; }
        }

        private bool dashboard_FilterPrograms = true;
        [DataMember]
        public bool Dashboard_FilterPrograms
        {
            get { return dashboard_FilterPrograms; }
            set { dashboard_FilterPrograms = value; }
        }

        private bool dashboard_Hardware = true;
        [DataMember]
        public bool Dashboard_Hardware
        {
            get { return dashboard_Hardware; }
            set { dashboard_Hardware = value; }
        }

        private bool dashboard_FieldUnit = true;
        [DataMember]
        public bool Dashboard_FieldUnit
        {
            get { return dashboard_FieldUnit; }
            set { dashboard_FieldUnit = value; }
        }

        private bool dashboard_Accumulation = true;
        [DataMember]
        public bool Dashboard_Accumulation
        {
            get { return dashboard_Accumulation; }
            set { dashboard_Accumulation = value; }
        }

        /// <summary>
        /// Starts as false, which the constructor also sets explicitly.
        /// </summary>
        private bool dontRememberPassword;
        [DataMember]
        public bool DontRememberPassword
        {
            get { return dontRememberPassword; }
            set { dontRememberPassword = value; }
        }

    }

    /// <summary>
    /// One display layout for an entity type: the list view format and the icon view format. It is
    /// not marked DataContract.
    /// </summary>
    public class FixViewOptions
    {
        public FixViewOptions() { }

        /// <summary>
        /// Copy constructor that copies all three fields. Passing null throws a
        /// NullReferenceException.
        /// </summary>
        public FixViewOptions(FixViewOptions o)
        {
            this.displayType = o.displayType;
            this.iconViewType = o.iconViewType;
            this.viewType = o.viewType;

        }

        public FixViewOptions(IccEntityType viewType, ClientParameters.ListViewFormat displayType, ClientParameters.IconViewFormat iconViewType)
        {
            this.displayType = displayType;
            this.iconViewType = iconViewType;
            this.viewType = viewType;
        }

        private IccEntityType viewType;

        public IccEntityType ViewType
        {
            get { return viewType; }
            set { viewType = value; }
        }

        private ClientParameters.ListViewFormat displayType;

        public ClientParameters.ListViewFormat DisplayType
        {
            get { return displayType; }
            set { displayType = value; }
        }

        private ClientParameters.IconViewFormat iconViewType;

        public ClientParameters.IconViewFormat IconViewType
        {
            get { return iconViewType; }
            set { iconViewType = value; }
        }


    }

}
