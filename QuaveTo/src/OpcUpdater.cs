using System;
using SYTAREX.OPC.Helper;

namespace QuaveTo
{
    /// <summary>
    /// Hands the new values of the plug-in's items to the OPC server.
    /// </summary>
    public class OpcUpdater : IOpcUpdate
    {
        public int SetItemValue(int AppItemHandle, object newValue, short quality, DateTime timestamp)
        {
            return GenericServer.SetItemValue(AppItemHandle, newValue, quality, timestamp);
        }
    }
}
