using System;
using System.Collections.Generic;
using System.IO;
using Ellemex.License;
using Microsoft.Win32;
using TalriZa.NLogger;

namespace TalriZa.Infrastructure.EllemexAPIWrapper
{
    /// <summary>
    /// Finds the other Ellemex programs on this computer through the entries their setups leave in
    /// Windows' list of installed programs.
    /// </summary>
    public static class EllemexHelper
    {
        private static readonly Dictionary<EllemexApplicationId, string> DisplayNames = new Dictionary<EllemexApplicationId, string>
        {
            { EllemexApplicationId.TalriZa, "Ellemex TalriZa" },
            { EllemexApplicationId.NKH, "Ellemex KnowHow PLUS" },
            { EllemexApplicationId.EllemexLauncher, "Ellemex Launcher" },
        };

        private static readonly string[] UninstallKeys =
        {
            @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall",
            @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall",
        };

        /// <summary>
        /// Ellemex KnowHow PLUS is there and the licence covers it.
        /// </summary>
        public static bool IsEllemexKnowHowPlusValid()
        {
            return EllemexLicenseManager.Instance.IsValidForNKH() && IsApplicationInstalled(EllemexApplicationId.NKH);
        }

        public static bool IsApplicationInstalled(EllemexApplicationId applicationId)
        {
            return !string.IsNullOrEmpty(GetEllemexApplicationPath(applicationId));
        }

        /// <summary>
        /// The program file of the installed application (its entry's icon), or null when it is not
        /// installed or that file is gone.
        /// </summary>
        public static string GetEllemexApplicationPath(EllemexApplicationId applicationId)
        {
            string displayName;
            if (!DisplayNames.TryGetValue(applicationId, out displayName))
            {
                return null;
            }

            try
            {
                foreach (RegistryKey hive in new[] { Registry.LocalMachine, Registry.CurrentUser })
                {
                    foreach (string uninstallKey in UninstallKeys)
                    {
                        using (RegistryKey programs = hive.OpenSubKey(uninstallKey))
                        {
                            if (programs == null)
                            {
                                continue;
                            }

                            foreach (string name in programs.GetSubKeyNames())
                            {
                                using (RegistryKey program = programs.OpenSubKey(name))
                                {
                                    if (program == null || !string.Equals(program.GetValue("DisplayName") as string, displayName, StringComparison.OrdinalIgnoreCase))
                                    {
                                        continue;
                                    }

                                    // DisplayIcon reads "path" or "path,index".
                                    string icon = (program.GetValue("DisplayIcon") as string ?? string.Empty).Split(',')[0].Trim('"', ' ');
                                    if (icon.EndsWith(".exe", StringComparison.OrdinalIgnoreCase) && File.Exists(icon))
                                    {
                                        return icon;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.UILogger.Debug("GetEllemexApplicationPath " + applicationId, ex);
            }

            return null;
        }
    }
}
