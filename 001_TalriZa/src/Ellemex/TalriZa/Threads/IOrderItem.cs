/*
 * Describes one item of an IPipelineOrder: ExecuteMethod runs work with MethodParameters and
 * returns a TalriZaResult, and the Completed and Abort events announce how it ended.
 */
using TalriZa.Common;

namespace Ellemex.TalriZa.Threads
{
    public delegate void OderCompletedEventHandler(object sender, OderCompletedEventArgs e);
    public interface IOrderItem
    {
        uint ID { get; }
        string Name { get; }
        object[] MethodParameters { get; }
        event OderCompletedEventHandler Completed;
        event System.EventHandler Abort;
        object DataContext { get; set; }

        TalriZaResult ExecuteMethod();
        bool RaiseCompleted(TalriZaResult myResult);
        void RaiseAbort();
    }
}
