/*
 * Sets up the WPF application: it merges theme and resource dictionaries, sets up localization and
 * crash reporting, and then shows the main window with the command-line arguments. LoadResources
 * runs in the constructor, so resources exist before OnStartup builds any window. Inside it,
 * ReloadMergedDictionaries rewrites the localized strings in place: escape sequences become real
 * characters and name placeholders become fixed product names. Activate is the hook for a repeated
 * launch, bringing the existing window forward instead of opening a second one.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Windows;

namespace TalriZaUpdate
{
    public partial class App : Application
    {
        /// <summary>
        /// Dictionaries are merged in this order. When two of them define the same key, WPF lookup
        /// prefers the later one, so reordering can change which style wins.
        /// </summary>
        private static readonly String[] resourceDictionaryPaths = new String[]
        {
            "/Theme/TooltipStyle.xaml",
            "/Theme/TextBlockStyle.xaml",
            "/Theme/NormalWindowTheme.xaml",
            "/Theme/ProgressBarStyle.xaml",
            "/Theme/BorderStyle.xaml",
            "/Theme/ButtonStyle.xaml",
            "/Resources/BIUImages.xaml",
            "/Resources/BIUConverters.xaml",
        };

        /// <summary>
        /// Resources are loaded before the crash handler is configured, so a failure while merging
        /// dictionaries happens before reporting mode is set.
        /// </summary>
        public App()
        {
            LoadResources();
            Utilities.CrashHandler.Instance.SetMode(Utilities.CrashHandlingCode.Report, "YOUR_PACKAGE_ID", "YOUR_APP_ID");
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            // This is the first Window created in the application, so WPF assigns it to
            // Application.MainWindow, which the BringWindowToTop call below and Activate both rely
            // on.
            MainWindow mainWindow = new MainWindow(e.Args);
            mainWindow.ShowWindow();
            Utility.Utility.BringWindowToTop(this.MainWindow);
        }

        private void LoadResources()
        {
            Resources.MergedDictionaries.Clear();
            // MergedDictionaries was just cleared and none of the paths below is a localized
            // dictionary. Any dictionary that ReloadMergedDictionaries later finds must therefore
            // have been added by this Init call.
            Globalization.LocalizeManager.Instance.Init(this);

            foreach (String path in resourceDictionaryPaths)
            {
                ResourceDictionary dictionary = new ResourceDictionary();
                dictionary.Source = new Uri(path, UriKind.Relative);
                Resources.MergedDictionaries.Add(dictionary);
            }

            ReloadMergedDictionaries(Resources.MergedDictionaries);
        }

        /// <summary>
        /// Exceptions are logged to Trace instead of thrown, and the log records whether MainWindow
        /// was null at the time.
        /// </summary>
        public void Activate()
        {
            try
            {
                this.MainWindow.Activate();
                this.MainWindow.Show();
                Utility.Utility.BringWindowToTop(this.MainWindow);
            }
            catch (Exception ex)
            {
                String format = "Activate exception: {0}, StackTrace: {1}, MainWindow is {2}";
                String message = String.Format(format, ex.Message, ex.StackTrace, this.MainWindow == null ? "NULL" : "Valid");
                Trace.WriteLine(message);
            }
        }

        private void ReloadMergedDictionaries(Collection<ResourceDictionary> mergedDictionaries)
        {
            // Localized text stores escapes literally, so "Line1\\nLine2" as written in XAML
            // becomes two lines. Bracketed placeholders are swapped for fixed names.
            Dictionary<String, String> replacements = new Dictionary<String, String>()
            {
                { "\\n", "\n" },
                { "\\t", "\t" },
                { "\\\"", "\"" },
                { "\\v", "\v" },
                { "\\r", "\r" },
                { "\\\\", "\\" },
                { "[THIS_APPLICATION_NAME]", "Ellemex TalriZa" },
                { "[PRODUCT_NAME]", "Ellemex TalriZa" },
                { "[FEATURENAME]", "Ellemex TalriZa" },
                { "[THIS_APPLICATION_NAME_SYNCTOOL]", "FolderSync Tool" },
                { "[APPLICATION_NAME_SYNCTOOL]", "Ellemex FolderSync Tool" },
                { "[APPLICATION_NAME_IMAGETOOL]", "Ellemex TalriZa ImageTool" },
                { "[APPLICATION_NAME_ANDROID]", "TalriZa Android" },
            };

            Int32 count = mergedDictionaries.Count;
            for (Int32 index = 0; index < count; ++index)
            {
                ResourceDictionary dictionary = mergedDictionaries[index];
                // Only the first dictionary whose Source contains "LocalizedDictionary.xaml" is
                // rewritten. If none exists, nothing changes and IDL_FLOWDIRECTION is never added.
                if (dictionary.Source == null || !dictionary.Source.ToString().Contains("LocalizedDictionary.xaml"))
                {
                    continue;
                }

                foreach (Object key in dictionary.Keys)
                {
                    Object value = dictionary[key];
                    if (value is String)
                    {
                        String text = (String)value;
                        foreach (String placeholder in replacements.Keys)
                        {
                            text = text.Replace(placeholder, replacements[placeholder]);
                        }
                        dictionary[key] = text;
                    }
                }

                // The flow direction is added after the text rewrite, and the return stops the
                // scan at the first localized dictionary.
                dictionary.Add("IDL_FLOWDIRECTION", FlowDirection.LeftToRight);
                return;
            }
        }
    }
}
