/*
 * Reads the embedded Policy.xml on first access and caches its text for later calls.
 */
using System.IO;

namespace App.Integrity
{
    /// <summary>
    /// The description of the policy parameters, embedded as Policy.xml.
    /// </summary>
    internal static class PolicyResources
    {
        private static string policy;

        internal static string Policy
        {
            get
            {
                // While the cache is null, every access reads the resource again.
                if (policy == null)
                    using (var reader = new StreamReader(typeof(PolicyResources).Assembly.GetManifestResourceStream("App.Integrity.Policy.xml")))
                        policy = reader.ReadToEnd();
                return policy;
            }
        }
    }
}
