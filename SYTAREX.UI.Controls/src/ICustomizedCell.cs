namespace SYTAREX.Application.Common
{
    /// <summary>
    /// A grid row that colours its own cells: when NeedCustomize is set, the columns bind each
    /// cell's background and foreground to the ARGB value at the path the row gives for the
    /// column's display index (an empty path keeps the column's colours).
    /// </summary>
    public interface ICustomizedCell
    {
        bool NeedCustomize { get; }

        string GetBackgroundBindingPath(int columnIndex);

        string GetForegroundBindingPath(int columnIndex);
    }
}
