using System.Reflection.Emit;

namespace TalriZa.AdditionalTasks
{
    /// <summary>
    /// Used to decorate the exported classes which provide priority value
    /// </summary>
    public interface IPriorityMetadata
    {
        /// <summary>
        /// Priority value read from the export metadata; its range and ordering direction are set
        /// by whoever consumes it.
        /// </summary>
        double Priority
        {
            get;
        }
    }
}
