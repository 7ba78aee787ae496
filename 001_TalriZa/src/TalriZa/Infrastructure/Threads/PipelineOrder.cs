using System.Collections.ObjectModel;

namespace TalriZa.Infrastructure.Threads
{
    /// <summary>
    /// A named order: its items run one after another, then Completed is raised.
    /// </summary>
    public interface IPipelineOrder
    {
        string Name { get; }

        event OderCompletedEventHandler Completed;

        object DataContext { get; set; }

        Collection<IOrderItem> OrderItems { get; set; }

        void RaiseCompleted(TalriZaResult result);
    }

    public class PipelineOrder : IPipelineOrder
    {
        public PipelineOrder(string name, string description = null)
        {
            Name = name;
            Description = description;
        }

        public event OderCompletedEventHandler Completed;

        public string Name { get; private set; }

        public string Description { get; private set; }

        public object DataContext { get; set; }

        public Collection<IOrderItem> OrderItems { get; set; }

        public void RaiseCompleted(TalriZaResult result)
        {
            OderCompletedEventHandler handler = Completed;
            if (handler != null)
            {
                handler(this, new OderCompletedEventArgs(result));
            }
        }
    }
}
