/*
 * Maps placeholder keys to URL strings for substitution in view model text. The table is filled
 * once in the constructor, with two entries from CloudHelper.GetShortenerUrl and one fixed link,
 * and GetReplacementUrl looks keys up in it.
 */
using System;
using System.Collections.Generic;
using TalriZa.Common;

namespace TalriZa.ViewModels
{
    using ShortenerUrlKeyword = TalriZa.Common.CloudHelper.ShortenerUrlKeyword;
    internal class StringReplacement
    {
        private readonly Dictionary<string, string> _urlReplacement;

        public StringReplacement()
        {
            _urlReplacement = new Dictionary<string, string>();
            _urlReplacement.Add("TERMS_CONDITIONS_URL", CloudHelper.GetShortenerUrl(ShortenerUrlKeyword.terms, true, false));
            _urlReplacement.Add("PRIVACY_URL", CloudHelper.GetShortenerUrl(ShortenerUrlKeyword.privacy, true, false));

            // Only OriginalString is stored, which is the text the Uri was built from.
            Uri uri = new Uri("http://www.mdisc.com/m-ready/");
            _urlReplacement.Add("MDISC_LINK", uri.OriginalString);
        }

        public string GetReplacementUrl(string key)
        {
            // Unknown, null or empty keys come back unchanged: "PRIVACY_URL" gives its shortener
            // URL, while "OTHER" returns "OTHER". The empty check also keeps a null key away from
            // TryGetValue.
            string retval = key;
            string value;
            if (!string.IsNullOrEmpty(key) && _urlReplacement.TryGetValue(key, out value))
            {
                retval = value;
            }
            
            return retval;
        }
    }
}
