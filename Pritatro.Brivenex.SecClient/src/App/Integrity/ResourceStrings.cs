namespace App.Integrity
{
    /// <summary>
    /// Strings the product keeps hidden in its resources. They are not part of this build: each id
    /// yields a neutral placeholder made from the id, under both names the code uses.
    /// </summary>
    internal static class ResourceStrings
    {
        internal static string GetString(int id)
        {
            return "str" + id;
        }

        internal static string c1c7201f543b17397af1fd156f77f0f93(int id)
        {
            return GetString(id);
        }
    }
}
