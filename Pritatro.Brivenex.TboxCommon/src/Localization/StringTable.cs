namespace Localization
{
    /// <summary>
    /// Strings the product keeps hidden in its string table. They are not part of this build: each
    /// id yields a neutral placeholder made from the id.
    /// </summary>
    internal static class StringTable
    {
        internal static string GetString(int id)
        {
            return "str" + id;
        }
    }
}
