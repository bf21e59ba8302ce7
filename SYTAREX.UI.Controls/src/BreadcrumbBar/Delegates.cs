namespace SYTAREX.UI.Controls.BreadcrumbBar
{
    /// <summary>
    /// Represents the method that will handle the PathConversion event.
    /// </summary>
    /// <param name="sender">
    /// The source of the event.
    /// </param>
    /// <param name="e">
    /// A PathConversionEventArgs that contains the event data.
    /// </param>
    public delegate void PathConversionEventHandler(object sender, PathConversionEventArgs e);

    /// <summary>
    /// Represents the method that will handle the BreadcrumbItemEvent events.
    /// </summary>
    /// <param name="sender">
    /// The source of the event.
    /// </param>
    /// <param name="e">
    /// A BreadcrumbItemEventArgs that contains the event data.
    /// </param>
    public delegate void BreadcrumbItemEventHandler(object sender, BreadcrumbItemEventArgs e);

    /// <summary>
    /// Represents the method that will handle the ApplyProperties events.
    /// </summary>
    /// <param name="sender">
    /// The source of the event.
    /// </param>
    /// <param name="e">
    /// An ApplyPropertiesEventArgs that contains the event data.
    /// </param>
    public delegate void ApplyPropertiesEventHandler(object sender, ApplyPropertiesEventArgs e);
}
