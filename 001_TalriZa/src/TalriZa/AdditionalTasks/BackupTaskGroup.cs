/*
 * Supplies the start-page task group for creating a backup. The attribute exports it as an
 * ITaskGroup with priority 1, and it returns a fixed contract name, a localized title and an image
 * icon.
 */
using System;
using System.Windows;
using TalriZa.Common;
using System.Windows.Media;

namespace TalriZa.AdditionalTasks
{
    [ExportTaskGroup(1)]
    public class BackupTaskGroup : TaskGroupBase
    {
        public const string ContractName = "StartPage.CreatABackupStartPageGroup";

        public override string GroupContractName
        {
            get { return ContractName; }
        }

        public override string Title
        {
            get { return UtilityFunctions.LoadString("IDS_CREATE_A_BACKUP"); }
        }

        public override ImageSource Icon
        {
            // Each read creates a new BitmapImage from the relative resource URI, so nothing is
            // cached between reads.
            get { return new System.Windows.Media.Imaging.BitmapImage(new Uri("../../../../Resources/Images/img_CreateABackupGroup.png", UriKind.Relative)); }
        }
    }
}
