/*
 * Controls order processing: BookAnOrder adds an IPipelineOrder, Start and Stop toggle processing,
 * and CancelAllOrders takes an optional name defaulting to null.
 */
namespace Ellemex.TalriZa.Threads
{
    public delegate void OrderProcessingEventHandler(object sender, OrderProcessingEventArgs e);
    public interface IOrderProcessingFactory
    {
        bool IsRunning { get; }
        void CancelAllOrders(string name = null);
        void BookAnOrder(IPipelineOrder oder);
        bool StartOrderProcessing();
        bool StopOrderProcessing();
    }
}
