using System;
using System.Collections.Generic;
using System.Security;
using Microsoft.Win32;

namespace TalriZa.MediaLib
{
    /// <summary>
    /// The file extensions of each media category, as Windows registers them: an extension key
    /// under HKEY_CLASSES_ROOT whose PerceivedType value names the category. The lists are read
    /// once, on first use.
    /// </summary>
    public class MediaLibrary
    {
        private static MediaLibrary instance;
        private static readonly object instanceLock = new object();

        private readonly Dictionary<CategoryType, List<string>> extensionsOfCategory = new Dictionary<CategoryType, List<string>>();

        private MediaLibrary()
        {
            foreach (CategoryType category in Enum.GetValues(typeof(CategoryType)))
            {
                extensionsOfCategory[category] = new List<string>();
            }
            try
            {
                foreach (string keyName in Registry.ClassesRoot.GetSubKeyNames())
                {
                    if (!keyName.StartsWith(".", StringComparison.Ordinal))
                    {
                        continue;
                    }
                    using (RegistryKey extensionKey = Registry.ClassesRoot.OpenSubKey(keyName))
                    {
                        string perceivedType = extensionKey == null ? null : extensionKey.GetValue("PerceivedType") as string;
                        CategoryType category;
                        if (!string.IsNullOrEmpty(perceivedType) && Enum.TryParse(perceivedType, true, out category))
                        {
                            extensionsOfCategory[category].Add(keyName);
                        }
                    }
                }
            }
            catch (SecurityException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
        }

        public static MediaLibrary Instance
        {
            get
            {
                lock (instanceLock)
                {
                    if (instance == null)
                    {
                        instance = new MediaLibrary();
                    }
                    return instance;
                }
            }
        }

        /// <summary>
        /// The extensions of the category with their dot, e.g. ".mp3".
        /// </summary>
        public IEnumerable<string> GetExtensionsOfCategory(CategoryType category)
        {
            return extensionsOfCategory[category];
        }
    }
}
