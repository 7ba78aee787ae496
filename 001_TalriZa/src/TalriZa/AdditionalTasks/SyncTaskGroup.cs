using System.Windows.Media;
using System.Windows.Media.Imaging;
using System;
using TalriZa.ViewModels;
using TalriZa.Common;

namespace TalriZa.AdditionalTasks
{
    /// <summary>
    /// The number in ExportTaskGroup is passed to the MEF export attribute and is presumably used
    /// to order this group among the exported task groups.
    /// </summary>
    [ExportTaskGroup(2.0)]
    public class SyncTaskGroup : TaskGroupBase
    {
        /// <summary>
        /// The contract name -- needed by the custom provider.
        /// </summary>
        public const string ContractName = "StartPage.SyncStartPageGroup";

        /// <summary>
        /// Gets a unique name for this task group.
        /// </summary>
        /// <value>The unique name.</value>
        public override string GroupContractName
        {
            get
            {
                // Returns the constant so that the custom provider and this instance use the same
                // name.
                return ContractName;
            }
        }

        /// <summary>
        /// Gets the title.
        /// </summary>
        /// <value>The title.</value>
        public override string Title
        {
            get
            {
                // Loaded on every get, so the title follows the current string resources.
                return UtilityFunctions.LoadString("IDS_SYNC");
            }
        }

        /// <summary>
        /// Gets the icon.
        /// </summary>
        /// <value>The icon.</value>
        public override ImageSource Icon
        {
            get
            {
                // A new BitmapImage is created on each get. The relative URI resolves against the
                // caller's location, so moving this file or the image breaks the icon.
                return new BitmapImage(new Uri("../../../../Resources/Images/img_SyncGroup.png",UriKind.Relative));
            }
        }
    }
}
