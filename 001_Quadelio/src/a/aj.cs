using System.Text.RegularExpressions;

namespace a
{
    public static class aj
    {
        /// <summary>
        /// The value with every match of the pattern removed.
        /// </summary>
        public static string ii(string value, string pattern)
        {
            return Regex.Replace(value, pattern, string.Empty);
        }
    }
}
