using System.Collections.ObjectModel;
using UIJobData = TalriZa.Home.UIJobData;

namespace TalriZa.Models
{
  /// <summary>
  /// The lists of jobs and backups that DataManager fills from the engine's history and keeps up
  /// to date. The lists are created once and only cleared and refilled, so bindings to them stay
  /// attached.
  /// </summary>
  public class DataCenter
  {
    private readonly ObservableCollection<UIJobData> ocBackupList = new ObservableCollection<UIJobData>();
    private readonly ObservableCollection<UIJobData> ocFileBackUpList = new ObservableCollection<UIJobData>();
    private readonly ObservableCollection<UIJobData> ocDriveBackUpList = new ObservableCollection<UIJobData>();
    private readonly ObservableCollection<UIJobData> ocBackUpJobList = new ObservableCollection<UIJobData>();
    private readonly ObservableCollection<UIJobData> ocSyncJobList = new ObservableCollection<UIJobData>();

    /// <summary>
    /// Every backup (file and drive) that the history holds.
    /// </summary>
    public ObservableCollection<UIJobData> OCBackupList
    {
      get { return ocBackupList; }
    }

    public ObservableCollection<UIJobData> OCFileBackUpList
    {
      get { return ocFileBackUpList; }
    }

    public ObservableCollection<UIJobData> OCDriveBackUpList
    {
      get { return ocDriveBackUpList; }
    }

    /// <summary>
    /// The backup jobs.
    /// </summary>
    public ObservableCollection<UIJobData> OCBackUpJobList
    {
      get { return ocBackUpJobList; }
    }

    public ObservableCollection<UIJobData> OCSyncJobList
    {
      get { return ocSyncJobList; }
    }
  }
}
