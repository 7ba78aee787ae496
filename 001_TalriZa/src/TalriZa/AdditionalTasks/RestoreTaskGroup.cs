/*
 * Describes a task group exported with the value 3.0, giving its contract name, a title loaded by
 * resource key and an icon image.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using TalriZa.Common;

namespace TalriZa.AdditionalTasks
{
    [ExportTaskGroup(3.0)]
    public class RestoreTaskGroup : TaskGroupBase
    {
        public const string ContractName = "StartPage.ManageAndRestoreStartPageGroup";

        public override string GroupContractName
        {
            get { return ContractName; }
        }

        public override string Title
        {
            get
            {
                return UtilityFunctions.LoadString("IDS_MANAGE_AND_RESTORE");
            }

        }

        public override ImageSource Icon
        {
            get
            {
                // A new BitmapImage is built on every get, so callers never share one instance.
                return new BitmapImage(new Uri("../../../../Resources/Images/img_RestoreGroup.png", UriKind.Relative));
            }
        }
    }
}
