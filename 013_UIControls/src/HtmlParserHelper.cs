/*
 * Splits a string that contains [a href=value]text[/a] markers into an ordered list of plain-text
 * and hyperlink pieces, which HtmlTextBlock turns into inlines.
 */
using System;
using System.Collections.Generic;

namespace UIControls
{
    public class HtmlTag
    {
        public enum Type
        {
            Normal,
            HyperLink
        }
        public Type TagType { get; set; }
        public string TagText { get; set; }
        public string TagValue { get; set; }
    }

    public static class HtmlParserHelper
    {
        /// <summary>
        /// Null or empty input yields null, not an empty list. For "Go [a href=x]here[/a]!" the
        /// result is Normal "Go ", then HyperLink with value "x" and text "here", then Normal "!".
        /// A link at the very start still emits an empty Normal piece first.
        /// </summary>
        public static List<HtmlTag> Parse(string str)
        {
            if (string.IsNullOrEmpty(str))
                return null;

            const string linkHeader = "[a href=";
            const string linkTail = "[/a]";

            List<HtmlTag> tags = new List<HtmlTag>();
            int textStart = 0;

            while (textStart < str.Length)
            {
                // Each search starts after the previous find, and a -1 from any step fails the
                // next comparison, so a missing opener, closing bracket or [/a] falls into the
                // branch below.
                int linkHeaderIndex = str.IndexOf(linkHeader, textStart);
                int linkHeaderEndIndex = (linkHeaderIndex < textStart) ? -1 : str.IndexOf(']', linkHeaderIndex + linkHeader.Length);
                int linkTailIndex = (linkHeaderEndIndex < linkHeaderIndex + linkHeader.Length) ? -1 : str.IndexOf(linkTail, linkHeaderEndIndex + 1);

                // With no complete link left, the whole remainder, including any unclosed marker,
                // becomes one Normal piece.
                if (linkTailIndex < linkHeaderEndIndex + 1)
                {
                    tags.Add(new HtmlTag { TagType = HtmlTag.Type.Normal, TagText = str.Substring(textStart, str.Length - textStart) });
                    break;
                }

                tags.Add(new HtmlTag { TagType = HtmlTag.Type.Normal, TagText = str.Substring(textStart, linkHeaderIndex - textStart) });
                tags.Add(new HtmlTag { TagType = HtmlTag.Type.HyperLink, TagValue = str.Substring(linkHeaderIndex + linkHeader.Length, linkHeaderEndIndex - (linkHeaderIndex + linkHeader.Length)), TagText = str.Substring(linkHeaderEndIndex + 1, linkTailIndex - linkHeaderEndIndex - 1) });

                // Resuming past the tail means text ending exactly in [/a] adds no trailing Normal
                // piece.
                textStart = linkTailIndex + linkTail.Length;
            }

            return tags;
        }

    }
}
