using System;

namespace TalriZa.Infrastructure.CommonUtility
{
    /// <summary>
    /// The outcome of an update check: whether a newer version is offered, which, its release notes
    /// and whether installing it is required.
    /// </summary>
    public class NewVersionEventArgs : EventArgs
    {
        public NewVersionEventArgs(bool isNewVersionExist, string version, string releaseNote, bool isForceUpdate)
        {
            IsNewVersionExist = isNewVersionExist;
            Version = version;
            ReleaseNote = releaseNote;
            IsForceUpdate = isForceUpdate;
        }

        public bool IsNewVersionExist { get; private set; }

        public string Version { get; private set; }

        public string ReleaseNote { get; private set; }

        public bool IsForceUpdate { get; private set; }
    }
}
