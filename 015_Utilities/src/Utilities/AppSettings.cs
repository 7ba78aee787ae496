using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml.Linq;
using Utilities.Common;

namespace Utilities
{
    /// <summary>
    /// The application's own settings: named values kept in AppSettings.xml in the data folder, read
    /// once and written back on every change. Cached settings live only as long as the process.
    /// A value that is missing or cannot be read as the asked type gives the caller's default.
    /// </summary>
    public sealed class AppSettings
    {
        private const string FileName = "AppSettings.xml";

        private static readonly Lazy<AppSettings> instance =
            new Lazy<AppSettings>(() => new AppSettings(Path.Combine(FolderDefine.DataFolder, FileName)));

        private readonly object syncRoot = new object();
        private readonly string filePath;
        private Dictionary<string, string> settings;
        private readonly Dictionary<string, object> cachedSettings = new Dictionary<string, object>();

        internal AppSettings(string filePath)
        {
            this.filePath = filePath;
        }

        public static AppSettings Instance
        {
            get { return instance.Value; }
        }

        /// <summary>
        /// Set in the settings by the installer of the free edition; false when it is not there.
        /// </summary>
        public bool IsFreemiumVersion
        {
            get { return GetBoolean("IsFreemiumVersion", false); }
        }

        public bool GetBoolean(string key, bool defaultValue)
        {
            bool value;
            string text = GetString(key);
            return text != null && bool.TryParse(text, out value) ? value : defaultValue;
        }

        public DateTime GetDateTime(string key, DateTime defaultValue)
        {
            DateTime value;
            string text = GetString(key);
            return text != null && DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out value) ? value : defaultValue;
        }

        public string GetString(string key)
        {
            lock (syncRoot)
            {
                string value;
                return Load().TryGetValue(key, out value) ? value : null;
            }
        }

        /// <summary>
        /// Stores the value as invariant text (a date in round-trip form) and saves the file.
        /// </summary>
        public void SetSetting(string key, object value)
        {
            string text;
            if (value is DateTime)
            {
                text = ((DateTime)value).ToString("o", CultureInfo.InvariantCulture);
            }
            else
            {
                text = Convert.ToString(value, CultureInfo.InvariantCulture);
            }

            lock (syncRoot)
            {
                Load()[key] = text;
                Save();
            }
        }

        public object GetCachedSetting(string key, object defaultValue)
        {
            lock (syncRoot)
            {
                object value;
                return cachedSettings.TryGetValue(key, out value) ? value : defaultValue;
            }
        }

        public void SetCachedSetting(string key, object value)
        {
            lock (syncRoot)
            {
                cachedSettings[key] = value;
            }
        }

        /// <summary>
        /// A missing or unreadable file counts as empty settings; the next change writes a new one.
        /// </summary>
        private Dictionary<string, string> Load()
        {
            if (settings == null)
            {
                settings = new Dictionary<string, string>();
                try
                {
                    if (File.Exists(filePath))
                    {
                        foreach (XElement element in XDocument.Load(filePath).Root.Elements("Setting"))
                        {
                            settings[(string)element.Attribute("Key")] = (string)element.Attribute("Value");
                        }
                    }
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.WriteLine("AppSettings: cannot read " + filePath + ": " + ex.Message);
                    settings.Clear();
                }
            }

            return settings;
        }

        private void Save()
        {
            XElement root = new XElement("Settings");
            foreach (KeyValuePair<string, string> setting in settings)
            {
                root.Add(new XElement("Setting", new XAttribute("Key", setting.Key), new XAttribute("Value", setting.Value ?? string.Empty)));
            }

            Directory.CreateDirectory(Path.GetDirectoryName(filePath));
            new XDocument(root).Save(filePath);
        }
    }
}
