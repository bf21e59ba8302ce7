/*
 * Treats any non-negative status code, zero included, as success.
 */
namespace SYTAREX.BootStrapper
{
    internal class Hresult
    {
        
        public static bool Succeeded(int status)
        {
            return (0 <= status);
        }
    }
}
