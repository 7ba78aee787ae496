using Ellemex.TalriZa.Navigation;
using TalriZa.Common;

namespace Ellemex.TalriZa.Common
{
    /// <summary>
    /// The upgrade step that shows the online shop in the page's frame. The purchase happens in the
    /// shop, not in this program: the step has no data of its own, so each step succeeds.
    /// </summary>
    public class PageCleverBridgeViewModel : INavigationStepController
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
