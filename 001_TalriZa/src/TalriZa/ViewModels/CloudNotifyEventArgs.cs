using TalriZa.Common;
using Ellemex.TalriZa.Threads;

namespace TalriZa.ViewModels
{
    /// <summary>
    /// implements of generic order completed
    /// </summary>
    public class CloudNotifyEventArgs : OderCompletedEventArgs
    {
        public CloudNotifyEventArgs(OderCompletedEventArgs e) : base(e.Result)
        {
            // When the result's DataContext is a TalriZaResult, it replaces Result, so handlers
            // can cast Result directly.
            TalriZaResult result = this.Result.DataContext as TalriZaResult;
            if (null != result)
            {
                this.Result = result;
            }

            // Copies the handling flags, since the base constructor takes only the result.
            this.Handled = e.Handled;
            this.CanContinue = e.CanContinue;
        }
    }
}
