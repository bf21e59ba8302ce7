using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Pritatro.Brivenex.TboxCommon.UI;

namespace Pritatro.Brivenex.TboxCommon
{
    /// <summary>
    /// a container data structure to be used in one multi-slot STS and how they transfer stuff among it
    /// </summary>
    [Serializable]
    public sealed class STSAppData
    {
        /// <summary>
        /// boolean keys to ask about if this process's memory is freshly updated from STS in-slot
        /// </summary>
        public const string SlotName = "STSAppData";

        /// <summary>
        /// If false, then the processor's path doesn't have STSAppData, and MainWindow and CurrendSiteIndex are empty as well
        /// </summary>
        public const string UpdatedFromSTS = "UpdatedFromSTS";

        /// <summary>
        /// Defines the <see cref="MainWindow" />.
        /// </summary>
        public const string MainWindow = "MainWindow";

        /// <summary>
        /// Defines the <see cref="CurrentSiteIndex" />.
        /// </summary>
        public const string CurrentSiteIndex = "CurrentSiteIndex";

        /// <summary>
        /// normally c:\tbox\toolbox.ini. If not c:\Tbox, then indicate project-specifc ini file
        /// it has no dll, so easier to use plain strings, not even resources
        /// </summary>
        public string ToolboxIniPath;

        /// <summary>
        /// passed from STS so db connection is correct if db connection with STS is preferred
        /// </summary>
        public int DBVersion;

        /// <summary>
        /// passed from STS
        /// </summary>
        public Site[] Sites;

        /// <summary>
        /// Defines the <see cref="STSProjectName" />.
        /// </summary>
        public string STSProjectName;

        /// <summary>
        /// path to the project folder of this toolbox
        /// </summary>
        public string ProjectFolder;

        /// <summary>
        /// Prototyping interface to provide abstraction between UI methods from STS into generic STS functions.
        /// </summary>
        public ISTSAppCallbacks Callbacks;

        /// <summary>
        /// Creates an auto-reset event that identifies an application. The STS uses the event to know when the application
        /// is running, so that SL links are directed to the app's site config file rather than the STS site config file
        /// </summary>
        /// <param name="appPathName">.exe path, not neccessarily the main one</param>
        /// <returns>the named event wait handle</returns>
        public static EventWaitHandle CreateAppProgLaunchEvent(string appPathName)
        {
            // Directory separators are replaced because a backslash in a kernel object name
            // denotes a namespace such as Global.
            return new EventWaitHandle(false, EventResetMode.AutoReset,
                "STSAppData_" + appPathName.Replace(Path.DirectorySeparatorChar, '_'));
        }

        /// <summary>
        /// Represents a serializable collection of <see cref="T:Pritatro.Brivenex.TboxCommon.UI.CommunicationBar.LinkItem">LinkItems</see>.
        /// </summary>
        [Serializable]
        public sealed class LinkList : List<Pritatro.Brivenex.TboxCommon.UI.CommunicationBar.LinkItem>
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="LinkList"/> class.
            /// </summary>
            public LinkList() { }

            /// <summary>
            /// Initializes a new instance of the <see cref="LinkList"/> class that contains elements copied from the specified collection.
            /// </summary>
            /// <param name="items">The collection whose elements are copied to the new list.</param>
            public LinkList(IEnumerable <Pritatro.Brivenex.TboxCommon.UI.CommunicationBar.LinkItem> items)
                : base(items) { }
        }

        /// <summary>
        /// Represents a simple data structure for a site for easier access from STS to its members
        /// </summary>
        [Serializable]
        public sealed class Site : IComparable <Site>
        {
            /// <summary>
            /// zone * 512 + site. unless we aren't using 16 bit site number, then 0
            /// </summary>
            public int ID;

            /// <summary>
            /// name of the site
            /// </summary>
            public string Name;

            /// <summary>
            /// path to the folder of the site
            /// </summary>
            public string Path;

            /// <summary>
            /// path to the .conf file
            /// </summary>
            public string SiteConfPath;

            /// <summary>
            /// save or restore links at all inside STS multi slot support. not its own app
            /// </summary>
            public LinkList LinkItems;

            /// <summary>
            /// Defines the <see cref="UnitType" />.
            /// </summary>
            public UnitType UnitType;  // for easier STS impl

            /// <summary>
            /// path to the app launched for this site for STS multi-slot
            /// </summary>
            public string AppPath;

            /// <summary>
            /// if true, TSU will use SNMPv3 protocol if MSUM site
            /// </summary>
            public bool SecuredMdlc;

            /// <summary>
            /// Initializes a new instance of the <see cref="Site"/> class with the given ID, name, paths, and optional app path.
            /// </summary>
            /// <param name="id">The id<see cref="int"/></param>
            /// <param name="name">The name<see cref="string"/></param>
            /// <param name="path">The path<see cref="string"/></param>
            /// <param name="confPath">The confPath<see cref="string"/></param>
            /// <param name="appPath">The appPath<see cref="string"/></param>
            public Site(int id, string name, string path, string confPath, string appPath = null)
            {
                ID = id;
                Name = name;
                Path = path;
                SiteConfPath = confPath;
                // Looked up once when the site is built; later link selections do not update this
                // value.
                SavedLink = CommunicationBar.SavedLinkForSite(id);
                AppPath = appPath;
            }

            /// <summary>
            /// Gets the zero-based index of the site's last selected link, or -1 if no link has been selected.
            /// </summary>
            public int SavedLink { get; }

            /// <summary>
            /// Prints the name and ID of the site in the format "Name (ID)".
            /// </summary>
            /// <returns>the print name of <see cref="string"/></returns>
            public override string ToString()
            {
                // The ID is formatted by Util.SiteIDToString, not printed as the raw integer.
                return Name + " (" + Util.SiteIDToString(ID) + ")";
            }

            /// <summary>
            /// For collections of site sorting
            /// </summary>
            public int CompareTo(Site other)
            {
                // Sorts by name only with the current culture; sites with equal names compare as
                // equal regardless of ID, and a null other throws.
                return string.Compare(Name, other.Name);
            }
        }
    }
}
