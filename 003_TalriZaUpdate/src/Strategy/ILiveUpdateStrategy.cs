using System;
using TalriZa.LiveUpdate;

namespace TalriZaUpdate.Strategy
{
    /// <summary>
    /// How one kind of caller runs the update: what it starts, how it answers the live update
    /// states, and whether the window is shown.
    /// </summary>
    interface ILiveUpdateStrategy
    {
        /// <summary>
        /// The caller name the updater was started with.
        /// </summary>
        String Creator { get; set; }

        bool Init(MainWindowViewModel viewModel);

        void Uninit();

        bool Run();

        /// <summary>
        /// Called with every live update state, after the view model has shown it.
        /// </summary>
        void ExcuteEvent(LiveUpdateProcess process);

        Boolean IsShowWindow();
    }
}
