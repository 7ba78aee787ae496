using System.Collections.Generic;
using TalriZa.Common;

namespace Ellemex.TalriZa.Navigation
{
    /// <summary>
    /// This interface is controller of host navigation service.
    /// Host navigation service is view model for a set group of navigation steps.
    /// For example, all steps are related with 'file backup' group. New backup wizard is one of host type.
    /// </summary>
    public interface INavigationHostController
    {
        /// <summary>
        /// common steps no matter project related or action related.
        /// All steps must have different source so the step can be located.
        /// </summary>
        IEnumerable<INavigationStep> Steps { get; set; }

        /// <summary>
        /// Pretreatment for all steps. After creating necessary controllers and navigation services, this method will be called for once.
        /// </summary>
        ResultCode Preprocessor();

        /// <summary>
        /// Save all user input data.
        /// </summary>
        ResultCode SaveData();

        /// <summary>
        /// Finish all related jobs.
        /// </summary>
        ResultCode Leave(INavigationStep step);
        
        /// <summary>
        /// Whether we can navigate between two specified steps.
        /// </summary>
        /// <param name="stepFrom"></param>
        /// <param name="stepTo"></param>
        bool CanNavigate(INavigationStep stepFrom, INavigationStep stepTo);

        /// <summary>
        /// Whether we can click 'Finish' button.
        /// </summary>
        bool CanFinish();
    }
}
