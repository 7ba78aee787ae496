using System;
using System.ComponentModel.Composition;

namespace TalriZa.AdditionalTasks
{
    /// <summary>
    /// Exports a quick task under the IQuickTask contract
    /// together with its group and its priority in that group.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    [MetadataAttribute]
    public sealed class ExportQuickTaskAttribute : ExportAttribute, IQuickTaskMetadata
    {
        private string groupContractName;
        private double priority;

        public ExportQuickTaskAttribute(string groupContractName, double priority)
            : base(typeof(IQuickTask))
        {
            this.groupContractName = groupContractName;
            this.priority = priority;
        }

        public string GroupContractName
        {
            get { return groupContractName; }
        }

        public double Priority
        {
            get { return priority; }
        }
    }
}
