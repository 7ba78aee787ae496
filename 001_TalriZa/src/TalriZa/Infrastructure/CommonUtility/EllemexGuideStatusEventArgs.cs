using System;

namespace TalriZa.Infrastructure.CommonUtility
{
    public class EllemexGuideStatusEventArgs : EventArgs
    {
        public EllemexGuideStatus Status { get; set; }
    }
}
