using System;
using System.Windows;

namespace TalriZaUpdate.Globalization
{
    /// <summary>
    /// Gives the application its localized strings (the IDS_* keys) by merging the localized
    /// dictionary into the application's resources.
    /// </summary>
    public class LocalizeManager
    {
        private const String LocalizedDictionaryPath = "/Globalization/LocalizedDictionary.xaml";
        private static readonly LocalizeManager instance = new LocalizeManager();

        public static LocalizeManager Instance
        {
            get { return instance; }
        }

        public void Init(Application application)
        {
            ResourceDictionary dictionary = new ResourceDictionary();
            dictionary.Source = new Uri(LocalizedDictionaryPath, UriKind.Relative);
            application.Resources.MergedDictionaries.Add(dictionary);
        }
    }
}
