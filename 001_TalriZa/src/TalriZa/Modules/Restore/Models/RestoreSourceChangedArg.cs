using System.Collections.Generic;

namespace TalriZa.Modules.Restore.Models
{
    /// <summary>
    /// A new backup to restore from, with its restore points.
    /// </summary>
    public class RestoreSourceChangedArg
    {
        public UIRestoreData SelectedRestoreData { get; set; }

        public IList<RestorePoint> RestorePointList { get; set; }
    }
}
