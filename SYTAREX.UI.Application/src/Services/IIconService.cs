using System.Linq;

namespace SYTAREX.UI.Application.Services
{
    /// <summary>
    /// A service used to retrieve icons from a specific file
    /// </summary>
    public interface IIconService
    {
        /// <summary>
        /// Returns the raw bytes of the icon stored at the given full path.
        /// </summary>
        byte[] GetIconBytes(string iconFullPath);
    }
}
