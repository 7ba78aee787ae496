

/*
 * View model holding the two update check boxes of the general options page, raising a change
 * notice only when a value actually changes.
 */
using Utilities.Common;
using Utilities.Settings;
using Microsoft.Win32;
using TalriZa.Infrastructure;
using Utilities.Extensions;

namespace TalriZa.GlobalOptions.Models
{
    public class PageGeneralData : ViewModelBase
    {

        #region Members

        private bool isUpdateCheck;

        private bool isAutomaticUpdate;
        #endregion

        #region Public Attributes
        public bool IsUpdateCheck
        {
            get
            {
                return isUpdateCheck;
            }
            set
            {
                // An equal value returns without notifying, so assigning the current value again
                // does not fire PropertyChanged.
                if (isUpdateCheck != value)
                {
                    isUpdateCheck = value;
                 
     RaisePropertyChanged("IsUpdateCheck");
                }
            }
        }

        public bool IsAutomaticUpdate
        {
            get
            {
                return isAutomaticUpdate;
            }
            set
            {
                // Follows the same change-only rule as IsUpdateCheck.
                if (isAutomaticUpdate != value)
                {
                    isAutomaticUpdate = value;
                    RaisePropertyChanged("IsAutomaticUpdate");
                }
            }
        } 
        #endregion
    }
}
