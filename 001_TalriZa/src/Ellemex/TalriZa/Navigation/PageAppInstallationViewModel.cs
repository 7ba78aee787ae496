using TalriZa.Common;

namespace Ellemex.TalriZa.Navigation
{
    /// <summary>
    /// The step that tells the user how to install the phone app. The page only shows the
    /// instructions: it takes nothing in and gives nothing back, so each step succeeds.
    /// </summary>
    public class PageAppInstallationViewModel : INavigationStepController
    {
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
    }
}
