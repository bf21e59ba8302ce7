using System.Globalization;
using System.Resources;

namespace Pritatro.Brivenex.TboxCommon
{
    /// <summary>
    /// Named messages of this library, read from the embedded Resource.resx.
    /// </summary>
    internal static class Resource
    {
        private static readonly ResourceManager resourceManager =
            new ResourceManager("Pritatro.Brivenex.TboxCommon.Resource", typeof(Resource).Assembly);

        internal static string GetString(string name)
        {
            return resourceManager.GetString(name, CultureInfo.CurrentUICulture);
        }
    }
}
