using System;
using System.IO;
using System.Reflection;

namespace Utilities.Common
{
    /// <summary>
    /// The folders the application keeps its files in. The data folder is
    /// &lt;LocalApplicationData&gt;\Ellemex\Ellemex 15\Ellemex TalriZa (the company path and product
    /// name the other parts use); the folders below it are created when first asked for.
    /// </summary>
    public static class FolderDefine
    {
        private const string CompanyPath = @"Ellemex\Ellemex 15";
        private const string ProductName = "Ellemex TalriZa";

        /// <summary>
        /// The folder of the running program (the entry assembly, else this library).
        /// </summary>
        public static string AssemblyDirectory
        {
            get
            {
                Assembly assembly = Assembly.GetEntryAssembly() ?? typeof(FolderDefine).Assembly;
                return Path.GetDirectoryName(assembly.Location);
            }
        }

        /// <summary>
        /// Files shipped beside the program (images and the like).
        /// </summary>
        public static string ResourceFolder
        {
            get { return Path.Combine(AssemblyDirectory, "Resources"); }
        }

        /// <summary>
        /// The per-user folder that holds the settings, logs and other files the application writes.
        /// </summary>
        public static string DataFolder
        {
            get
            {
                string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), CompanyPath, ProductName);
                Directory.CreateDirectory(folder);
                return folder;
            }
        }

        public static string LogFolder
        {
            get
            {
                string folder = Path.Combine(DataFolder, "Log");
                Directory.CreateDirectory(folder);
                return folder;
            }
        }

        /// <summary>
        /// Scratch files (for example the copies packed for a feedback message).
        /// </summary>
        public static string TempFolder
        {
            get
            {
                string folder = Path.Combine(Path.GetTempPath(), ProductName);
                Directory.CreateDirectory(folder);
                return folder;
            }
        }
    }
}
