/*
 * Acts as the view model for one navigation step, and every INavigationStepController callback
 * (Preprocessor, LoadData, SaveData, LeaveTo, Close) returns ResultCode.OK without doing any work.
 * The only state it carries is a license limitation value and an upgrade description string that
 * raises a change notification for bound views.
 */
using TalriZa.Common;
using Ellemex.TalriZa.Navigation;
using TalriZa.FileExplorerDatas;
using NBEngineLib;
using System.Windows;

namespace TalriZa.Backup
{
    public class PageTargetSelectionViewModel : TalriZa.ViewModels.ViewModelBase, INavigationStepController
    {
        #region ViewModels

        private string _toUpgradeDesc;
        #endregion
        #region INavigationStepController
        public ResultCode Preprocessor(INavigationStep stepMyself)
        {
            return ResultCode.OK;
        }

        public ResultCode LoadData(bool isFirst, INavigationStep stepMyself, INavigationStep navigationStepFrom)
        {



            return ResultCode.OK;
        }
        public ResultCode SaveData(INavigationStep stepMyself)
        {
            return ResultCode.OK;
        }
        public ResultCode LeaveTo(INavigationStep stepMyself, INavigationStep navigationStepTo)
        {
            return ResultCode.OK;
        }
        public ResultCode Close(INavigationStep stepMyself)
        {
            return ResultCode.OK;
        }

        public NB_LICENSE_LIMITATION_TYPE LicenseLimitation { get; set; }

        public string ToUpgradeDesc
        {
            get { return _toUpgradeDesc; }
            set
            {
                _toUpgradeDesc = value;
                // The string must match the property name exactly, or bindings to ToUpgradeDesc
                // will not refresh.
                OnPropertyChanged("ToUpgradeDesc");
            }
        }


        #endregion
    }
}
