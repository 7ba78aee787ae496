/*
 * Walks a set of starting entries on a background thread, raising CollectDataUpdate with each
 * batch of entries that a filter yields, then CollectDataFinish. StartCollectPathAsync stores the
 * folder flag and runs CollectPaths on a new background thread. CollectPaths hands each start
 * entry to CollectPathCheckedFilesByRecursion, which reports files per filter and descends into
 * subdirectories. When folder matching is on, FilterDriectories also reports directories whose
 * names contain a filter's non-'*' text. The stop flag and a thread-ID token are checked between
 * steps, so a stopped run ends early.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace ZennoRo
{
	public class SearchHelper
	{
		private Thread _thread;

		private List<string> _fileFilters = new List<string>();

		private List<FileExplorerData> _checkedPaths = new List<FileExplorerData>();

		private bool _isStopCollectPathThread;

		private int _currentThreadID;

		private bool isIncludeFolderPath;

		public event CollectDataUpdateEventHandle CollectDataUpdate;

		public event CollectDataFinishEventHandle CollectDataFinish;

		public event CollectEventHandle CollectPathStarted;

		public SearchHelper(List<FileExplorerData> checkPaths, List<string> filters)
		{
			// Both lists are kept only if neither is null per CommonProvider.IsNull; otherwise the
			// empty defaults stay and a run collects nothing.
			if (!(this._thread != null && this._thread.IsAlive) && !CommonProvider.IsNull(checkPaths) && !CommonProvider.IsNull(filters))
			{
				this._fileFilters = filters;
				this._checkedPaths = checkPaths;
			}
		}

		public void StartCollectPathAsync(bool isIncludeFolderPath = false)
		{
			LogHelper.Log("SearchHelper start");
			// Both fields are set before the alive check, so a call during a running collection
			// clears a pending stop and switches folder matching for the rest of that run, without
			// starting a second thread.
			this._isStopCollectPathThread = false;
			this.isIncludeFolderPath = isIncludeFolderPath;
			if (this._thread != null && this._thread.IsAlive)
			{
				return;
			}
			this._thread = new Thread(CollectPaths);
			this._thread.Name = "SearchHelper Thread";
			this._thread.IsBackground = true;
			// The ID is passed as the thread argument and compared with _currentThreadID in
			// CollectPaths; a run whose token no longer matches stops before its next start entry.
			this._currentThreadID = this._thread.ManagedThreadId;
			this._thread.Start(this._currentThreadID);
		}

		public void StopCollectPathAsync()
		{
			LogHelper.Log("SearchHelper stop");
			// The flag is set first so the loops exit at their next check; Abort is then repeated
			// every 10 ms until the thread is dead, and any exception is swallowed.
			this._isStopCollectPathThread = true;
			try
			{
				while (_thread != null && _thread.IsAlive)
				{
					_thread.Abort();
					Thread.Sleep(10);
				}
			}
			catch
			{
			}
		}

		private void NotifyCollectDatas(IEnumerable<FileExplorerData> allCollectDatas)
		{
			this.CollectDataUpdate?.Invoke(allCollectDatas);
		}

		private void CollectPaths(object parms)
		{
			LogHelper.Log("collectPaths Start==========");
			int num = (int)parms;
			this.CollectPathStarted?.Invoke();
			if (isIncludeFolderPath)
			{
				// Matches the start entries themselves as folders before recursing into them.
				FilterDriectories(_checkedPaths);
			}
			foreach (FileExplorerData checkedPath in _checkedPaths)
			{
				if (num != _currentThreadID || _isStopCollectPathThread)
				{
					break;
				}
				CollectPathCheckedFilesByRecursion(checkedPath);
			}
			// Also raised after a stop-flag break, but an abort ends the thread before this line.
			this.CollectDataFinish?.Invoke();
			LogHelper.Log("collectPaths end==========");
		}

		private void CollectPathCheckedFilesByRecursion(FileExplorerData data)
		{
			IEnumerable<FileExplorerData> enumerable = null;
			IEnumerable<FileExplorerData> enumerable2 = null;
			foreach (string fileFilter in _fileFilters)
			{
				if (_isStopCollectPathThread)
				{
					break;
				}
				enumerable = data.EnumerateFiles(fileFilter);
				if (CommonProvider.IsNotNull(enumerable))
				{
					NotifyCollectDatas(enumerable);
				}
			}
			// Subdirectories are listed with an empty pattern, so the file filters do not limit
			// the descent.
			enumerable2 = data.EnumerateDirectories(string.Empty);
			if (!CommonProvider.IsNotNull(enumerable2))
			{
				return;
			}
			if (isIncludeFolderPath)
			{
				FilterDriectories(enumerable2);
			}
			foreach (FileExplorerData item in enumerable2)
			{
				if (_isStopCollectPathThread)
				{
					break;
				}
				if (CommonProvider.CheckFileAttributes(item.FullPath))
				{
					CollectPathCheckedFilesByRecursion(item);
				}
			}
		}

		private void FilterDriectories(IEnumerable<FileExplorerData> directories)
		{
			if (CommonProvider.IsNull(directories))
			{
				return;
			}
			IEnumerable<char> enumerable;
			IEnumerable<FileExplorerData> fil;
			foreach (var fileFilter in _fileFilters)
			{
				if (_isStopCollectPathThread)
				{
					break;
				}
				if (fileFilter != null)
				{
					// For "*.txt" the search word becomes ".txt"; a filter of only '*' characters
					// leaves nothing and is skipped.
					enumerable = fileFilter.ToArray().Where(o => o != '*');
					if (enumerable.Count() > 0)
					{
						var searchword = new string(enumerable.ToArray());
						// fil is a deferred query, so the name test runs whenever a
						// CollectDataUpdate handler enumerates it.
						fil = directories.Where(o => o != null && CommonProvider.IsContains(Path.GetFileName(o.DisplayName), searchword));
						if (CommonProvider.IsNotNull(fil))
						{
							NotifyCollectDatas(fil);
						}
					}
				}
			}
		}
	}
}
