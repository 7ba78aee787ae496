using System.Collections.Generic;
using Microsoft.Practices.Prism.Events;

namespace TalriZa.Modules.Restore.Models
{
    /// <summary>
    /// Tells the restore sources view that shows now to show another backup.
    /// </summary>
    public class UpdateRestoreSourceEvent : CompositePresentationEvent<RestoreSourceChangedArg>
    {
    }

    /// <summary>
    /// Backup files handed to the program (dropped or opened) to be restored from; the header
    /// opens the first.
    /// </summary>
    public class ImportNBFilesEvent : CompositePresentationEvent<IList<string>>
    {
    }
}
