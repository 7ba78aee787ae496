using System;
using System.ComponentModel.Composition;

namespace TalriZa.AdditionalTasks
{
    /// <summary>
    /// Exports a task group under the ITaskGroup contract
    /// together with its priority.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    [MetadataAttribute]
    public sealed class ExportTaskGroupAttribute : ExportAttribute, IPriorityMetadata
    {
        private double priority;

        public ExportTaskGroupAttribute(double priority)
            : base(typeof(ITaskGroup))
        {
            this.priority = priority;
        }

        public double Priority
        {
            get { return priority; }
        }
    }
}
