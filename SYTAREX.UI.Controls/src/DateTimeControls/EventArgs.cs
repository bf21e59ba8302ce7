using System;

namespace SYTAREX.UI.Controls.DateTimeControls
{
    /// <summary>
    /// Event data of DisplayModeChangedEventHandler; no handler in this code base reads a member.
    /// </summary>
    public class DisplayModeChangedEventArgs : EventArgs
    {
    }

    /// <summary>
    /// Event data of SelectedDateChangedEventHandler.
    /// </summary>
    public class SelectedDateChangedEventArgs : EventArgs
    {
    }

    /// <summary>
    /// Event data of SelectedDatesChangedEventHandler.
    /// </summary>
    public class SelectedDatesChangedEventArgs : EventArgs
    {
    }
}
