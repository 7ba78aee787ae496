/*
 * View model for the help options page, with a show-tooltips flag and a tooltip for its check box
 * built from a resource key.
 */
using TalriZa.Infrastructure;
using TalriZa.Theme;
using TalriZa.Theme.CustomControl;

using Utilities.Common;
using Utilities.Settings;
using Microsoft.Win32;
using System.Windows.Controls;

namespace TalriZa.GlobalOptions.Models
{
    public class PageHelpData : ViewModelBase
    {
   
  
        #region Members
        public  PageHelpData()
        {
            
        }
        private bool isShowToolTips;
 
        private ToolTip checkBoxShowToolTipsToolTip;
        #endregion

        #region Public Attributes
        public bool IsShowToolTips
        {
            get
            {
                return isShowToolTips;
            }
            set
            {
                // PropertyChanged fires only when the new value differs from the current one.
                if (isShowToolTips != value)
                {
                    isShowToolTips = value;
                    RaisePropertyChanged("IsShowToolTips");
                }
            }

        }
        #endregion

        #region Tool Tips
        public ToolTip CheckBoxShowToolTipsToolTip
        {
            get
            {

                // A new ToolTip is built from IDS_TOOLTIP_SHOW_TOOLTIPS on every read of this
                // property, and each one replaces the stored field.
                checkBoxShowToolTipsToolTip = ToolTipHelper.CreateTooltip(
                    new ToolTipData("IDS_TOOLTIP_SHOW_TOOLTIPS"));
                return checkBoxShowToolTipsToolTip;
            }
        }
        #endregion
    }
}
