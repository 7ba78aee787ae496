/*
 * Case-insensitive comparisons of backslash-separated directory paths that ignore one trailing
 * backslash. IsDirEqual tests whether two paths name the same directory, and IsSubDir whether one
 * lies anywhere below the other.
 */
namespace ZennoRo.SumFiles
{
    public class CommonDefine
    {
        public static bool IsDirEqual(string dir1, string dir2)
        {
            // A null or empty path never matches.
            if (string.IsNullOrEmpty(dir1) || string.IsNullOrEmpty(dir2))
            {
                return false;
            }

            // Example: "C:\Data\" and "c:\data" both have length 7 after trimming and compare
            // equal when case is ignored.
            int length1 = dir1.Length;
            if (dir1[length1 - 1] == '\\')
            {
                --length1;
            }


            int length2 = dir2.Length;
            if (dir2[length2 - 1] == '\\')
            {
                --length2;
            }

            if (length1 != length2)
            {
                return false;
            }

            return string.Compare(dir1, 0, dir2, 0, length1, true) == 0;

        }


        public static bool IsSubDir(string parent, string child)
        {
            if (string.IsNullOrEmpty(parent) || string.IsNullOrEmpty(child))
            {
                return false;
            }


            int length1 = parent.Length;
            if (parent[length1 - 1] == '\\')
            {
                --length1;
            }


            int length2 = child.Length;
            if (child[length2 - 1] == '\\')
            {
                --length2;
            }

            int deep1 = 0;
            for (int i = 0; i < length1; i++)
            {
                if (parent[i] == '\\')
                {
                    ++deep1;
                }
            }

            int deep2 = 0;
            for(int i = 0; i < length2; i++)
            {
                if(child[i] == '\\')
                {
                    ++deep2;
                }
            }

            // Paths with the same number of separators cannot be parent and child, so they are
            // rejected before any text is compared.
            if(deep1 == deep2)
            {
                return false;
            }
            if (string.Compare(parent, 0, child, 0, length1, true) == 0)
            {
                // Requiring a backslash right after the matched prefix keeps "C:\AB" from counting
                // as inside "C:\A". "C:\A\B\C" counts, as does any deeper path.
                if (length2 > length1 && child[length1] == '\\')
                {
                    return true;
                }
            }

            return false;
        }
    }
}
