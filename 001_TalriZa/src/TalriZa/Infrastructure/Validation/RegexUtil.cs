using System.Text.RegularExpressions;

namespace TalriZa.Infrastructure.Validation
{
    public static class RegexUtil
    {
        private static readonly Regex NumAndEnCh = new Regex("^[0-9A-Za-z]+$", RegexOptions.Compiled);

        /// <summary>
        /// True for text of ASCII digits and English letters only (at least one character).
        /// </summary>
        public static bool IsNumAndEnCh(string text)
        {
            return text != null && NumAndEnCh.IsMatch(text);
        }
    }
}
