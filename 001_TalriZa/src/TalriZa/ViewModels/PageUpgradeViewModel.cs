/*
 * Exposes DataManager.MyCloudInstance's plans for binding, with an empty Dispose(bool) that
 * subclasses can override.
 */
using System.Collections.ObjectModel;
using Ellemex.CloudAccess;
using System;

namespace TalriZa.ViewModels
{
	internal class PageUpgradeViewModel : ViewModelBase, IDisposable
	{
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		protected virtual void Dispose(bool disposing)
		{
		}

		public ObservableCollection<ICloudPlan> CurrentPlanItems
		{
			get { return DataManager.MyCloudInstance.Plans; }
		}
	}
}
