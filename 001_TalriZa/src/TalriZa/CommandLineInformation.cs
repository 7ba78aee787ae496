/*
 * Parses the program's startup arguments into a startup mode, an optional backup file path, a list
 * of paths, a job task type and a login token. ParseCommandParam first resets the mode to None and
 * then scans every argument. A live-guide or stop switch ends parsing at once, a PATHLIST argument
 * fills PathList, and other arguments of the form /name:value are stored in a table. After that,
 * the stored values, then the first argument's extension or login prefix, and last the pre-task
 * keys may each overwrite the mode, so the later step wins. Every assignment to StartupType also
 * goes through SetWizardRequest.
 */
using System;
using System.Linq;
using System.IO;
using Utilities;
using System.Text.RegularExpressions;
using TalriZa.Modules.Backup.Model.JobTask;
using TalriZa.Infrastructure.EllemexAPIWrapper;
using System.Collections;

namespace TalriZa
{
    partial class CommandLineInformation
    {
        #region Constructors

        #endregion

        #region Private Feilds
        /// <summary>
        /// Set from the first argument only when its extension is .nba, .nbi, .nda or .nji, and
        /// exposed as BackupFilePath.
        /// </summary>
        string backupFileName = string.Empty;
        /// <summary>
        /// Maps switch names, slash included (e.g. "/Backup"), to their word values, and a repeated
        /// name keeps the last value. It is read back in Hashtable order, not in argument order.
        /// </summary>
        Hashtable commandLineArgs = new Hashtable();
        private ExtendedCollection<string> pathList = new ExtendedCollection<string>();

        #endregion

        #region Properties

        public string BackupFilePath
        {
            get { return backupFileName; }
        }

        /// <summary>
        /// Setting it also sets the wizard request the main window reads (SetWizardRequest).
        /// </summary>
        public StartupType StartupType
        {
            get { return startupType; }
            set
            {
                startupType = value;
                SetWizardRequest(value);
            }
        }

        private StartupType startupType;

        public JobTaskType JobTaskType { get; set; }

        /// <summary>
        /// Creates the collection on first access if the field is null, so callers never get null.
        /// </summary>
        public ExtendedCollection<string> PathList
        {
            get
            {
                if (pathList == null)
                {
                    pathList = new ExtendedCollection<string>();
                }
                return pathList;
            }
        }

        /// <summary>
        /// Set only when the first argument starts with the login prefix.
        /// </summary>
        public string LoginToken { get; private set; }


        #endregion

        #region Public Methods

        /// <summary>
        ///  Arguments that are reconigized by the program
        /// </summary>
        public void ParseCommandParam(String[] argumentsList)
        {
            // Reset before any check, so empty input or an early return leaves None. The setter
            // also runs SetWizardRequest.
            StartupType = StartupType.None;
            // With no arguments nothing else is parsed and the pre-task check does not run.
            if (argumentsList.Length == 0)
            {
                return;
            }

            commandLineArgs.Clear();
            // Captures a slash-prefixed word name and a word value, e.g. "/TaskType:Online" gives
            // name "/TaskType" and value "Online". The match need not start at the beginning of
            // the argument.
            string argName = "(?<argname>/\\w+):(?<argvalue>\\w+)";
            const string LOGIN_TOKEN = "biu://authenticate/?token=";
            foreach (string parameter in argumentsList)
            {
                //liveguide need launch directly
                if (System.Text.RegularExpressions.Regex.Match(parameter, "[/|\\\\|-]?liveguide", RegexOptions.IgnoreCase).Success)
                {
                    StartupType = StartupType.LaunchKnownHow;
                    return;
                }

                // Any argument starting with "stop" in any case, after an optional switch
                // character, e.g. "/StopNow", selects Stop.
                if (System.Text.RegularExpressions.Regex.Match(parameter, "^[/|\\\\|-]?Stop", RegexOptions.IgnoreCase).Success)
                {
                    StartupType = StartupType.Stop;
                    return;
                }

                //Titan7頁面和EQA沒有解耦引入的參數(模板)
                if (!string.IsNullOrEmpty(parameter) && parameter.Contains("PATHLIST"))
                {
                    // Strips leading slashes, the PATHLIST word and leading colons, then takes
                    // each ';'-terminated segment in turn. Example: "/PATHLIST:C:\a;D:\b;" adds
                    // "C:\a" and "D:\b", while a final segment with no trailing ';' is not added.
                    var pathStr = parameter;
                    pathStr = pathStr.TrimStart('/');
                    pathStr = pathStr.Substring("PATHLIST".Length);
                    pathStr = pathStr.TrimStart(':');
                    bool hasPath = true;
                    while (hasPath)
                    {
                        // Drops the separator left from the previous segment, so empty segments
                        // between ";;" are skipped.
                        pathStr = pathStr.TrimStart(';');
                        var index = pathStr.IndexOf(';', 0);
                        if (index < 0)
                        {
                            hasPath = false;
                            break;
                        }
                        var aPath = pathStr.Substring(0, index);
                        if(!string.IsNullOrEmpty(aPath))
                        {
                            pathStr = pathStr.Substring(aPath.Length);
                            PathList.Add(aPath);
                            hasPath = true;
                        }
                    }
                }
                else
                {
                    // Arguments that are not PATHLIST are kept only when they contain the
                    // name:value pattern; all others are ignored here.
                    Match regMatch = Regex.Match(parameter, argName);
                    if (regMatch.Success && commandLineArgs != null)
                    {
                        commandLineArgs[regMatch.Groups["argname"].Value] = regMatch.Groups["argvalue"].Value;
                    }
                }
            }

            // Only values are tested here, and the first one recognized ends the loop. Names
            // matter only later, in the pre-task check.
            foreach (string argKey in commandLineArgs.Keys)
            {
                string value = commandLineArgs[argKey].ToString();
                if (!string.IsNullOrEmpty(value))
                {
                    if (string.Compare(value, "CreateBackup", true) == 0)
                    {
                        this.StartupType = StartupType.NaviToCreateBackup;
                        break;
                    }
                    else if (string.Compare(value, "RestoreBackup", true) == 0)
                    {
                        this.StartupType = StartupType.NaviToRestore;
                        break;
                    }
                    else if (string.Compare(value, "CreateSyncJob", true) == 0)
                    {
                        this.StartupType = StartupType.NaviToCreateSync;
                        break;
                    }
                    else if (string.Compare(value, "MobileBackup", true) == 0)
                    {
                        this.StartupType = StartupType.NaviToMobileBackup;
                        break;
                    }
                    else if (SetWizardRequest(value))
                    {
                        break;
                    }
                }
            }

            // Runs after the table loop, so a file or login argument overrides a navigation mode
            // set from a value.
            if (!string.IsNullOrEmpty(argumentsList[0]))
            {
                string extension = Alphaleonis.Win32.Filesystem.Path.GetExtension(argumentsList[0]);
                string filenName = Alphaleonis.Win32.Filesystem.Path.GetFileName(argumentsList[0]);

                // Extension comparisons ignore case, so "Job.NBA" also selects Restore.
                if ((string.Compare(extension, ".nba", true) == 0)
                    || (string.Compare(extension, ".nbi", true) == 0)
                    || (string.Compare(extension, ".nda", true) == 0))
                {
                    this.StartupType = StartupType.Restore;
                    backupFileName = argumentsList[0];
                }
                else if (string.Compare(extension, ".nji", true) == 0)
                {
                    backupFileName = argumentsList[0];
                    this.StartupType = StartupType.Backup;
                }

                // Checked after the extension, so a login link takes precedence. The token is the
                // argument with the prefix text removed.
                if (argumentsList[0].StartsWith(LOGIN_TOKEN, StringComparison.OrdinalIgnoreCase))
                {
                    this.StartupType = StartupType.LoginResult;
                    this.LoginToken = argumentsList[0].Replace(LOGIN_TOKEN, "");

                }

            }
            // Runs last, so its Backup, Sync and TaskType keys can override the mode chosen above.
            CheckParamsToSupportPreTaskSelection();
        }


        #endregion

        #region Private Methods

        /// <summary>
        /// Reads switch names from the table to preselect a navigation target and a job task type.
        /// Example: "/Backup:Create" and "/TaskType:LocalCopy" give NaviToCreateBackup and
        /// LocalCopy.
        /// </summary>
        void CheckParamsToSupportPreTaskSelection()
        {
            

            string FormatParamKey(string keyStr)
            {
                // Trim removes slashes from both ends, so "/Backup" compares as "Backup".
                return keyStr.Trim('/');
            }

            foreach (string argKey in commandLineArgs.Keys)
            {
                var value = commandLineArgs[argKey].ToString();

                //default params
                if (string.Compare(FormatParamKey(argKey), "Backup", true) == 0)
                {
                    if (string.Compare(value, "Create", true) == 0)
                    {
                        StartupType = StartupType.NaviToCreateBackup;
                    }
                }
                else if (string.Compare(FormatParamKey(argKey), "Sync", true) == 0)
                {
                    if (string.Compare(value, "Create", true) == 0)
                    {
                        // Sync:Create forces Mirror and returns at once, so keys enumerated after
                        // it are not read, and a TaskType read earlier is overwritten.
                        StartupType = StartupType.NaviToCreateSync;
                        JobTaskType = JobTaskType.Mirror;
                        return;
                    }
                }

                // This is a separate if, not an else, so every key is tested again here. Unmatched
                // values leave JobTaskType unchanged.
                if (string.Compare(FormatParamKey(argKey), "TaskType", true) == 0)
                {
                    if (string.Compare(value, "LocalCopy", true) == 0)
                    {
                        JobTaskType = JobTaskType.LocalCopy;
                        continue;
                    }

                    if (string.Compare(value, "LocalSnapshot", true) == 0)
                    {
                        JobTaskType = JobTaskType.LocalSnapshot;
                        continue;
                    }

                    if (string.Compare(value, "Online", true) == 0)
                    {
                        JobTaskType = JobTaskType.Online;
                        continue;
                    }
                }
            }
        }

        #endregion
    }
}
