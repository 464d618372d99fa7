namespace StringStore
{
    /// <summary>
    /// The transfer's hidden strings (registry keys, connection-string pieces, SQL pieces, database
    /// key, ini sections and keys, log text). Their data is not here: each id gives a stable
    /// placeholder made from the id alone, so the jobs run up to a hidden value and no further.
    /// </summary>
    public static class StringTable
    {
        public static string Get(int id)
        {
            return "#" + id;
        }
    }
}

namespace TransData
{
    /// <summary>
    /// The same table under the name the special-invoice writer uses.
    /// </summary>
    public static class EncodedStrings
    {
        public static string Get(int id)
        {
            return StringStore.StringTable.Get(id);
        }
    }
}

namespace StringResources
{
    /// <summary>
    /// The same table under the name the invoice XML writer uses.
    /// </summary>
    public static class StringTable
    {
        public static string Get(int id)
        {
            return StringStore.StringTable.Get(id);
        }
    }
}

namespace Account
{
    /// <summary>
    /// The same table under the name the motor-vehicle writer uses.
    /// </summary>
    public static class MFGetErrorMessage
    {
        public static string GetErrorString(int id)
        {
            return StringStore.StringTable.Get(id);
        }
    }
}
