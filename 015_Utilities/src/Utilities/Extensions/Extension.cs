using System;
using System.Collections.Generic;
using System.IO;

namespace Utilities.Extensions
{
    public static class Extension
    {
        public static bool IsNull<T>(this T value)
        {
            return value == null;
        }

        public static bool IsNullOrEmpty(this string value)
        {
            return string.IsNullOrEmpty(value);
        }

        /// <summary>
        /// Counts what a folder holds, all subfolders included: Item1 the files, Item2 the folders,
        /// Item3 the bytes of the files. Files whose full path, lower-cased, is in excludedFiles are
        /// left out. A folder that does not exist, or cannot be read, adds nothing.
        /// </summary>
        public static Tuple<int, int, long> GetContains(DirectoryInfo directory, IList<string> excludedFiles)
        {
            int files = 0;
            int folders = 0;
            long size = 0;

            if (directory != null && directory.Exists)
            {
                try
                {
                    foreach (FileInfo file in directory.GetFiles())
                    {
                        if (excludedFiles != null && excludedFiles.Contains(file.FullName.ToLower()))
                        {
                            continue;
                        }

                        files++;
                        size += file.Length;
                    }

                    foreach (DirectoryInfo subDirectory in directory.GetDirectories())
                    {
                        Tuple<int, int, long> contains = GetContains(subDirectory, excludedFiles);
                        folders += 1 + contains.Item2;
                        files += contains.Item1;
                        size += contains.Item3;
                    }
                }
                catch (UnauthorizedAccessException)
                {
                }
                catch (IOException)
                {
                }
            }

            return Tuple.Create(files, folders, size);
        }
    }
}
