namespace Utilities
{
    public static partial class UtilityFunctions
    {
        /// <summary>
        /// The string for a count: the singular resource for exactly one, the plural one otherwise
        /// (zero included, e.g. "0 files").
        /// </summary>
        public static string GetSingularOrPluralString(long count, string singularResourceKey, string pluralResourceKey)
        {
            return LoadString(count == 1 ? singularResourceKey : pluralResourceKey);
        }
    }
}
