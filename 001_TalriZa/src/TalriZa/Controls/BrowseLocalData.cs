/*
 * Holds a selected restore data item together with a list of restore points.
 */
using System.Collections.Generic;
using TalriZa.Modules.Restore.Models;
using BIUCore.Core;

namespace TalriZa.Controls
{
    public class BrowseLocalData
    {
        public UIRestoreData SelectRestoreData { get; set; }
        public IList<RestorePoint> RPList { get; set; }
    }
}
