using System;

namespace SYTAREX.UI.Controls.BreadcrumbBar
{
    /// <summary>
    /// Event data of PathConversionEventHandler; no handler in this code base reads a member.
    /// </summary>
    public class PathConversionEventArgs : EventArgs
    {
    }

    /// <summary>
    /// Event data of BreadcrumbItemEventHandler.
    /// </summary>
    public class BreadcrumbItemEventArgs : EventArgs
    {
    }

    /// <summary>
    /// Event data of ApplyPropertiesEventHandler.
    /// </summary>
    public class ApplyPropertiesEventArgs : EventArgs
    {
    }
}
