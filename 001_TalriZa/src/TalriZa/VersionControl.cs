/*
 * Holds the fixed names used for the automatic backup, restore and delete jobs and the one-click
 * backup job. Each job file name is a base name plus ".nji", passed through
 * UtilityFunctions.GetUserNameWithJob. Task names are the bare base names, and the info and
 * account files only get an extension. AppendVersion adds the engine's version string to a name.
 */
namespace TalriZa {
  using System.Text;

  using TalriZa.Common;
  using NBEngineLib;

  public static class VersionControl {
    //AutoBackup Job
    public const string OnlineAutoRestore = "Online Autorestore";
    public const string OnlineAutoDelete = "Online Autodelete";
    public const string OnlineAutoBackupInfo = "AutobackupOnline";
    /// <summary>
    /// The two directory strings are also used as base names: the one-click string is both the task
    /// name and the job file base, so changing it renames all three.
    /// </summary>
    public const string localAutobackupDirectoryString = "Ellemex Autobackup";
    public const string oneClickBackupDirectoryString = "Ellemex LIVEBackup";
    public const string LocalBackupNbiDir = "Ellemex Local Autobackup data (do not delete)";

    public static string OnlineAutobackupJobFileName {
      // This literal must match OnlineAutobackupTaskName, which repeats it; for example, it
      // becomes "Online Autobackup.nji" before the user name is applied.
      get { return UtilityFunctions.GetUserNameWithJob(VersionControl.AppendExtension("Online Autobackup", ".nji")); }
    }

    public static string OnlineAutoBackupInfoFile {
      get { return VersionControl.AppendExtension(OnlineAutoBackupInfo, ".nbi"); }
    }

    /// <summary>
    /// The online account's file in the user's documents folder; like the info file, it carries
    /// no user name.
    /// </summary>
    public static string OnlineAccountFile {
      get { return VersionControl.AppendExtension("Online Account", ".dat"); }
    }

    public static string OnlineAutobackupTaskName {
      get { return "Online Autobackup"; }
    }

    public static string OnlineAutoRestoreJobFileName {
      // The restore and delete job files reuse their task-name constants, so the file base and the
      // task name stay in step.
      get { return UtilityFunctions.GetUserNameWithJob(VersionControl.AppendExtension(OnlineAutoRestore, ".nji")); }
    }

    public static string OnlineAutoRestoreTaskName {
      get { return OnlineAutoRestore; }
    }

    public static string OnlineAutoDeleteJobFileName {
      get { return UtilityFunctions.GetUserNameWithJob(VersionControl.AppendExtension(OnlineAutoDelete, ".nji")); }
    }

    public static string OnlineAutoDeleteTaskName {
      get { return OnlineAutoDelete; }
    }

    public static string LocalAutobackupJobFileName {
      get { return UtilityFunctions.GetUserNameWithJob(VersionControl.AppendExtension("Local Autobackup", ".nji")); }
    }

    /// <summary>
    /// Matches the literal used for LocalAutobackupJobFileName.
    /// </summary>
    public static string LocalAutobackupTaskName {
      get { return "Local Autobackup"; }
    }

    /// <summary>
    /// Built from the directory string, e.g. "Ellemex LIVEBackup" plus ".nji" becomes "Ellemex
    /// LIVEBackup.nji" before the user name is applied.
    /// </summary>
    public static string OneClickBackupJobFileName {
      get { return UtilityFunctions.GetUserNameWithJob(VersionControl.AppendExtension(oneClickBackupDirectoryString, ".nji")); }
    }

    public static string OneClickBackupTaskName {
      get { return oneClickBackupDirectoryString; }
    }

    public static string LocalAutobackupDirectory {
      get {
        return localAutobackupDirectoryString;
      }
    }

    public static string OneClickBackupDirectory {
      get {
        return oneClickBackupDirectoryString;
      }
    }

    public static string AppendVersion(string name) {
      // The engine is cast with "as" to IVersionControl to read its version.
      IVersionControl ivc = App.NBEngine as IVersionControl;
      var sb = new StringBuilder();
      sb.Append(name);
      // The version is appended with no separator between the name and the version.
      sb.Append(ivc.GetVersion());
      return sb.ToString();
    }

    /// <summary>
    /// This is plain concatenation, so the extension must include its own dot, e.g. "Online
    /// Account" plus ".dat" gives "Online Account.dat".
    /// </summary>
    public static string AppendExtension(string name, string extension) {
      var sb = new StringBuilder();
      sb.Append(name);
      sb.Append(extension);
      return sb.ToString();
    }
  }
}
