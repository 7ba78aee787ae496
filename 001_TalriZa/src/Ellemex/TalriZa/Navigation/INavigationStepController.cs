using TalriZa.Common;

namespace Ellemex.TalriZa.Navigation
{
    /// <summary>
    /// Preprocessor runs once, before any LoadData. LoadData may run many times, with isFirst true
    /// only on the first call. The step passed in as from or to may lie before or after this one,
    /// so do not assume forward movement.
    /// </summary>
    public interface INavigationStepController
    {
        /// <summary>
        /// Preprocess arguments before loading data,it will be execute only once.
        /// </summary>
        /// <param name="stepMyself">current navigation step</param>
        ResultCode Preprocessor(INavigationStep stepMyself);

        /// <summary>
        /// Load data from user inputs or previous page.
        /// Common data always needs to be set.
        /// </summary>
        /// <param name="isFirst">indicate whether it's the first time to load data.</param>
        /// <param name="stepMyself">current navigation step</param>
        /// <param name="navigationStepFrom">the navigation step where the step is from,could be previous or next step</param>
        ResultCode LoadData(bool isFirst, INavigationStep stepMyself, INavigationStep navigationStepFrom);

        /// <summary>
        /// Save data.
        /// </summary>
        /// <param name="stepMyself">current navigation step</param>
        ResultCode SaveData(INavigationStep stepMyself);

        /// <summary>
        /// Leave a step.
        /// </summary>
        /// <param name="stepMyself">current navigation step</param>
        /// <param name="navigationStepTo">the navigation step will go to,may be previous or next</param>
        ResultCode LeaveTo(INavigationStep stepMyself, INavigationStep navigationStepTo);

        /// <summary>
        /// Close page
        /// </summary>
        /// <param name="stepMyself">current navigation step</param>
        ResultCode Close(INavigationStep stepMyself);
    }
}
