/*
 * Base class for a task group that MEF fills with exported quick tasks, each carrying metadata.
 * Tasks keeps only the exports whose GroupContractName matches the group's own and orders them by
 * Priority. Every group uses the same enter-group command and passes itself as the parameter.
 * Change notifications are raised for Tasks whenever MEF sets the imports, and for ColumnWidth.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Input;
using System.Windows.Media;
using TalriZa.ViewModels;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;


namespace TalriZa.AdditionalTasks
{

	public abstract class TaskGroupBase : ITaskGroup, INotifyPropertyChanged
	{
		#region Public Methods 

		public abstract string GroupContractName { get; }
		public abstract string Title { get; }
        public abstract ImageSource Icon { get; }
        
        public virtual ICommand Command
        {
            get
            {
                // The command is shared by all groups, so it can only tell which group was chosen
                // through CommandParameter.
                return DataManager.DataManagerInstance.MainCommandsManager.EnterGroupCommand;
            }
        }
        
        public virtual Object CommandParameter
        {
            get
            {
                return this;
            }
        }

		#endregion

		#region Public Properties 

		public IEnumerable<IQuickTask> Tasks
		{
			get 
			{ 
				// The query is deferred and runs again on each enumeration, so recomposed exports
				// show up. Only matching items have Value read, which creates just those tasks.
				// For example, priorities 3 and 1 yield the priority-1 task first.
				return from item in this.ExportedTasks
                       where item.Metadata.GroupContractName == this.GroupContractName
					   orderby item.Metadata.Priority
                       select item.Value;
			}
		}

        #endregion

        #region Private Property 

		[ImportMany(typeof(IQuickTask), AllowRecomposition = true)]
        private IEnumerable<Lazy<IQuickTask, IQuickTaskMetadata>> ExportedTasks
        {
            get { return exportedTasks; }
            set { 
				// MEF calls this setter on composition and on every recomposition. Raising "Tasks"
				// makes bindings read the filtered list again.
				exportedTasks = value;
				ReportPropertyChanged("Tasks");
			}
		}
        private IEnumerable<Lazy<IQuickTask, IQuickTaskMetadata>> exportedTasks;

		#endregion

		#region IColumn Interface 

		public double ColumnWidth
        {
            get { return this._columnWidth; }
            set {
                this._columnWidth = value;
				ReportPropertyChanged("ColumnWidth");
            }
        }
        private double _columnWidth;

		#endregion

		#region INotifyPropertyChanged Interface 

		public event PropertyChangedEventHandler PropertyChanged;

		private void ReportPropertyChanged(string propertyName)
		{
			// With no subscribers the notification is simply skipped.
			if (this.PropertyChanged != null)
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}

		#endregion

	}
}
