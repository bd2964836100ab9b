using System.Text.RegularExpressions;

namespace DM.API.Model
{
    /// <summary>
    /// A DM name (of a definition or a key): letters, digits and underscores, starting with a letter.
    /// </summary>
    public static class SystemName
    {
        private static readonly Regex ValidCharacters = new Regex("^[A-Za-z0-9_]*$");
        private static readonly Regex ValidStructure = new Regex("^[A-Za-z][A-Za-z0-9_]*$");

        public static bool ContainsValidCharacters(string name)
        {
            return name != null && ValidCharacters.IsMatch(name);
        }

        public static bool IsValid(string name)
        {
            return name != null && ValidStructure.IsMatch(name);
        }
    }
}
