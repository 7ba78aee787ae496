using System.Text;

namespace Burn
{
    public static class WindowsStoreEllemexProductHelper
    {
        /// <summary>
        /// The product's name as the menu shows it: "Ellemex" and the words of its name, e.g.
        /// PlayDVD gives "Ellemex Play DVD" and BurnForEllemexForever "Ellemex Burn For Ellemex
        /// Forever".
        /// </summary>
        public static string GetEllemexProductDescription(EllemexProduct product)
        {
            string name = product.ToString();
            StringBuilder description = new StringBuilder("Ellemex");
            for (int i = 0; i < name.Length; i++)
            {
                // A word starts at a capital that follows a small letter, or that is followed by
                // one (so "DVD" stays one word).
                bool startsWord = char.IsUpper(name[i])
                    && (i == 0 || char.IsLower(name[i - 1]) || (i + 1 < name.Length && char.IsLower(name[i + 1])));
                if (startsWord)
                {
                    description.Append(' ');
                }

                description.Append(name[i]);
            }

            return description.ToString();
        }
    }
}
