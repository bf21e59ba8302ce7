namespace SYTAREX.UI.Controls.DateTimeControls
{
    /// <summary>
    /// Represents the method that will handle the DisplayModeChanged event.
    /// </summary>
    /// <param name="sender">
    /// The source of the event.
    /// </param>
    /// <param name="e">
    /// A DisplayModeChangedEventArgs that contains the event data.
    /// </param>
    public delegate void DisplayModeChangedEventHandler(object sender, DisplayModeChangedEventArgs e);

    /// <summary>
    /// Represents the method that will handle the SelectedDateChanged event.
    /// </summary>
    /// <param name="sender">
    /// The source of the event.
    /// </param>
    /// <param name="e">
    /// A SelectedDateChangedEventArgs that contains the event data.
    /// </param>
    public delegate void SelectedDateChangedEventHandler(object sender, SelectedDateChangedEventArgs e);

    /// <summary>
    /// Represents the method that will handle the SelectedDatesChanged event.
    /// </summary>
    /// <param name="sender">
    /// The source of the event.
    /// </param>
    /// <param name="e">
    /// A SelectedDatesChangedEventArgs that contains the event data.
    /// </param>
    public delegate void SelectedDatesChangedEventHandler(object sender, SelectedDatesChangedEventArgs e);
}
