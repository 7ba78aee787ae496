/*
 * Worker contract: Assign takes one order and returns a bool, and Abort and Stop end work.
 */
namespace Ellemex.TalriZa.Threads
{
    public interface IOrderProcessingWorker
    {
        bool IsWorking { get; }
        string WorkingOrderName { get; }
        bool Assign(IPipelineOrder oder);
        void Abort();
        void Stop();
    }
}
