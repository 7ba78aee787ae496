/*
 * Supplies the start page with its title and with the task groups that MEF imports, ordered by
 * ascending priority metadata. Recomposition replaces the imported set and raises a change for
 * Groups, so a bound view reads the list again. Each read of Groups builds a fresh list, in which
 * a SyncTaskGroup may be dropped after a licensing check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TalriZa.Common;
using TalriZa.ViewModels;
using System.ComponentModel.Composition;
using System.Resources;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows.Resources;

namespace TalriZa.AdditionalTasks.ViewModels
{
    /// <summary>
    /// The view model for the start page.
    /// </summary>
    [ExportViewModel("StartPage.Default")]
    [Export]
    [ExportViewModel(StartPageViewModel.ContractName)]
    public class StartPageViewModel : ViewModelBase
    {
        /// <summary>
        /// Contract name under which the class is also exported as a view model, next to the
        /// literal name on the first attribute.
        /// </summary>
        public const string ContractName = "StartPage.StartPageViewModel";
        /// <summary>
        /// Holds the imported groups unordered; it is null until MEF has assigned it, and both
        /// getters call OrderBy on it.
        /// </summary>
        private IEnumerable<Lazy<ITaskGroup, IPriorityMetadata>> exportedGroups;

        public string Title
        {
            get { return Ellemex.Framework.Wpf.EllemexApplication.Current.Name; }
        }

        /// <summary>
        /// AllowRecomposition lets MEF assign a new set whenever ITaskGroup exports change after
        /// composition.
        /// </summary>
        [ImportMany(typeof(ITaskGroup), AllowRecomposition = true)]
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "Is used for MEF injection.")]
        internal IEnumerable<Lazy<ITaskGroup, IPriorityMetadata>> ExportedGroups
        {
            get
            {
                return exportedGroups.OrderBy(item => item.Metadata.Priority);
            }
            set
            {
                exportedGroups = value;
                // Raises "Groups" because Groups is computed from this field on each read, so
                // views bound to it pick up the new set.
                OnPropertyChanged("Groups");
            }
        }

        public IList<ITaskGroup> Groups
        {
            get
            {
                // OrderBy is stable, so groups with equal priority keep their import order, e.g.
                // priorities 3, 1, 2 come out as 1, 2, 3; Value creates each group on first
                // access, and ToList gives a list the loop below can remove from.
                IList<ITaskGroup> aTaskGroups = exportedGroups.OrderBy(item => item.Metadata.Priority).Select(item => item.Value).ToList();

                // When the engine reports the syncing module feature as not allowed for this usage
                // type, the sync group is left out of the start page.
                if (App.NBEngine.IsFeatureAllowed(NBEngineLib.NB_LICENSE_LIMITATION_TYPE.NB_LicenseLim_BIU_Module_Syncing,
                                                 NBEngineLib.NB_FEATURE_USAGE_TYPE.NB_FEATURE_USAGE_ADVERTISEMENT) == false)
                {
                    for (int i = 0; i < aTaskGroups.Count; i++)
                    {
                        SyncTaskGroup syncTasksGroup = aTaskGroups[i] as SyncTaskGroup;
                        if (syncTasksGroup != null)
                        {
                            aTaskGroups.RemoveAt(i);
                            // Only the first SyncTaskGroup found is removed; breaking right after
                            // RemoveAt also stops the loop from reading on over shifted indices.
                            break;
                        }
                    }
                }
                 
                return aTaskGroups;
            }
        }

        public StartPageViewModel()
        {
        }
    }
}
