/*
 * Parses a string to an int and returns null when int.TryParse fails.
 */
namespace DM.Upload.Module.UI
{
    public static class StringExtensions
    {
        internal static int? ToNullableInt(this string s)
        {
            int i;
            if (int.TryParse(s, out i))
                return i;
            return null;
        }
    }
}
