namespace SydeMex.CyriTia.WPF
{
    /// <summary>
    /// The names read from a font's 'name' table.
    /// </summary>
    internal class NamesTable
    {
        public string FamilyName;
    }
}
