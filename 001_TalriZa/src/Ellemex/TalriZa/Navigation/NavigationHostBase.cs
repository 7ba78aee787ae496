/*
 * Default host behaviour over a sequence of navigation steps: each step's ViewModel is checked at
 * run time for a controller interface, and only view models that implement it take part.
 * Preprocessor lets each step prepare itself, CanFinish polls each step's validity, and Leave
 * hands exit handling to the step's own controller. SaveData and CanNavigate are virtual and
 * accept everything until a subclass overrides them.
 */
using System.Collections.Generic;
using TalriZa.Common;

namespace Ellemex.TalriZa.Navigation
{
    public class NavigationHostBase : INavigationHostController
    {
        public virtual IEnumerable<INavigationStep> Steps { get; set; }

        #region INavigationHostController Members

        /// <summary>
        /// Results from the step Preprocessor calls are not checked, so this returns OK, as it also
        /// does when Steps is null.
        /// </summary>
        public virtual ResultCode Preprocessor()
        {
            if (Steps == null)
            {
                return ResultCode.OK;
            }

            foreach (INavigationStep iNavigationStep in Steps)
            {
                INavigationStepController iNavigationViewModel = iNavigationStep.ViewModel as INavigationStepController;

                if (iNavigationViewModel != null)
                {
                    iNavigationViewModel.Preprocessor(iNavigationStep);
                }
            }

            return ResultCode.OK;
        }

        public virtual ResultCode SaveData()
        {
            return ResultCode.OK;
        }

        public virtual bool CanNavigate(INavigationStep stepFrom, INavigationStep stepTo)
        {
            return true;
        }

        /// <summary>
        /// Returns false at the first step whose view model is an INavigationBarController
        /// reporting IsValidData false; null steps and other view models count as valid, so null
        /// Steps gives true.
        /// </summary>
        public virtual bool CanFinish()
        {
            if (Steps == null)
            {
                return true;
            }

            INavigationBarController iNavigationStepViewModel;
            bool result = true;
            foreach (INavigationStep iNavigationStep in Steps)
            {
                if (iNavigationStep != null)
                {
                    iNavigationStepViewModel = iNavigationStep.ViewModel as INavigationBarController;
                    if (iNavigationStepViewModel != null && !iNavigationStepViewModel.IsValidData)
                    {
                        result = false;
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Passes null as the destination to LeaveTo and returns its result; a null step or a view
        /// model without the controller interface gives OK.
        /// </summary>
        public virtual ResultCode Leave(INavigationStep step)
        {
            if (step != null)
            {
                INavigationStepController iNavigationStepController = step.ViewModel as INavigationStepController;
                if (iNavigationStepController != null)
                {
                    return iNavigationStepController.LeaveTo(step, null);
                }
            }

            return ResultCode.OK;
        }

        #endregion
    }
}
