using System.Reflection;

namespace SYTAREX.UI.Controls
{
    /// <summary>
    /// The toolbar images of this assembly as PNG bytes (null when the image is not there), for
    /// Utils.GetImageSource.
    /// </summary>
    public static class SytarexImages
    {
        private static readonly string assemblyName = Assembly.GetExecutingAssembly().GetName().Name;

        public static byte[] ToolBar_Add
        {
            get { return Utils.GetImageByteArray("Images/ToolBar_Add.png", assemblyName); }
        }

        public static byte[] ToolBar_Delete
        {
            get { return Utils.GetImageByteArray("Images/ToolBar_Delete.png", assemblyName); }
        }
    }
}
