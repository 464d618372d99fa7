namespace LoginQueryStartUp
{
    /// <summary>
    /// The login panel's hidden strings (ini paths, sections and keys, the default password, status
    /// tokens, messages and titles). Their data is not here: each id gives a stable placeholder made
    /// from the id alone, so the jobs run up to a hidden value and no further.
    /// </summary>
    public static class StringTable
    {
        public static string Get(int id)
        {
            return "#" + id;
        }
    }
}
