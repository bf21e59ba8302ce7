using System.Collections.Generic;
using System.Windows.Forms;

namespace Pritatro.Brivenex.TboxCommon
{
    /// <summary>
    /// Implemented by the hosting studio so that shared code can notify it and query it without
    /// depending on it.
    /// </summary>
    public interface ISTSAppCallbacks
	{
        //
        // Notify Mcc68KStudio that a new App was created
        //
		void NewAppCreated( string appName );
		
		//
        // Notify Mcc68KStudio that the app needs to be downloaded because the
        // file that it is based on has been updated or the download needs to
        // be verified with the serial port valve
        //
        void NeedsDownload( IList<string> files );
		
		//
        // Notify Mcc68KStudio that the app has been downloaded
        //
        void HaveDownloaded( IList<string> files );
		
		//
        // Notify Mcc68KStudio to display a list of sites that should be uplinked
        //
        STSAppData.Site[] GetProjectSiteList( string projectPath );
		
		//
        // Whether the project is locked
        //
		bool IsProjectLocked { get; }
		
		//
        // Notify Mcc68KStudio that CommunicationBar needs to attach to the site
        //
        void BeforeStartComm( int siteID, IWin32Window owner );
		
    }

}
