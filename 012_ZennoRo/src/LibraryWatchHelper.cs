/*
 * Polls the shell every two seconds on a background thread and raises ShellChanged when the items
 * under one fixed library node, or the child paths of any of those items, differ from the last
 * stored snapshot. Start launches the polling loop only when a handler is attached, and Stop sets
 * a flag that the loop checks at the top of each pass. The first pass only records snapshots, and
 * later passes compare against them. An exception in a pass is logged, and the loop carries on
 * after the sleep.
 */
using System;
using System.Linq;
using System.Threading;
using System.Collections.Generic;
using ZennoRo.Shell;
using ZennoRo.Model;

namespace ZennoRo
{
    public class LibraryWatchHelper
    {
        /// <summary>
        /// Invoked on the polling thread, not the caller's thread, with the parsing name of the
        /// node whose contents differ.
        /// </summary>
        public event ShellChangedEventhandler ShellChanged;

        /// <summary>
        /// Top-level parsing names from the previous pass; null until the first pass stores them.
        /// </summary>
        private IEnumerable<string> _currentShellItems;

        /// <summary>
        /// Maps each top-level item's parsing name to its child paths. It is filled only on the
        /// first pass. Later an entry is replaced only when a change is raised, and items that
        /// appear afterwards are never added.
        /// </summary>
        Dictionary<string, List<string>> _currentSubShellItems;

        /// <summary>
        /// Checked at the top of each pass, so the loop ends at the start of its next pass after
        /// Stop.
        /// </summary>
        private bool _isStop = false;

        public void Start()
        {
            // Without a subscriber there is nothing to notify, so no thread is started.
            if (ShellChanged==null)
            {
                return;
            }

            // A background thread does not keep the process alive at exit.
            Thread thread = new Thread(Scan)
            {
                IsBackground = true,
                Name = "library watch  "
            };

            thread.Start();
        }


        public void Stop()
        {
            _isStop = true;
        }

        /// <summary>
        /// Each pass opens a fresh shell data source and disposes it when the pass ends, then
        /// sleeps two seconds.
        /// </summary>
        private void Scan()
        {
            while (true)
            {
                if (_isStop)
                {
                    return;
                }

                try
                {
                    using (DataSourceShell shell = new DataSourceShell())
                    {
                        // Finds the library root among the shell's top-level items by a fixed
                        // parsing name; when it is absent, the pass only sleeps.
                        var libraryNode = shell.GetSubItems().FirstOrDefault(o => o.ParsingName == "::{031E4825-7B94-4DC3-B131-E946B44C8DD5}");
                        if (libraryNode != null)
                        {
                            var subitems = libraryNode.GetSubItems();

                            IEnumerable<string> currentShellItems = subitems.Select(o => o.ParsingName);


                            // The first pass only stores the snapshot, so no event fires at
                            // startup.
                            if (_currentShellItems == null)
                            {
                                _currentShellItems = currentShellItems;
                            }
                            else
                            {
                                // Removed names and added names are tested separately, and each
                                // can raise ShellChanged with the library node's own name rather
                                // than the changed item's.
                                var old = _currentShellItems.Except(currentShellItems);
                                if (old.IsNotNull())
                                {

                                    ShellChanged(libraryNode.ParsingName);
                                }

                                var add = currentShellItems.Except(_currentShellItems);
                                if (add.IsNotNull())
                                {
                                    ShellChanged(libraryNode.ParsingName);
                                }

                                _currentShellItems = currentShellItems;
                            }

                            //inner item
                            if (_currentSubShellItems == null)
                            {
                                var subShellItems = new Dictionary<string, List<string>>();
  
                                foreach (var item in subitems)
                                {
                                    var subPaths = item.GetSubItems().Select(o => o.Path).ToList();
                                    subShellItems.Add(item.ParsingName, subPaths);
                                }

                                _currentSubShellItems = subShellItems;
                            }
                            else
                            {
                                // Compares each item's current child paths with its stored list in
                                // both directions; on a difference it raises the item's parsing
                                // name and stores the new list.
                                foreach (var item in subitems)
                                {
                                    var subPaths = item.GetSubItems().Select(o => o.Path).ToList();

                                    if (_currentSubShellItems.Keys.Contains(item.ParsingName))
                                    {
                                        var curShellItems = _currentSubShellItems[item.ParsingName];

                                        if (curShellItems.Except(subPaths).IsNotNull() || subPaths.Except(curShellItems).IsNotNull())
                                        {
                                            ShellChanged(item.ParsingName);
                                            _currentSubShellItems[item.ParsingName] = subPaths;
                                        }
                                    }
                                }
                            }


                            // The item wrappers are disposed each pass because the next pass
                            // enumerates fresh ones.
                            foreach (var item in subitems)
                            {
                                item?.Dispose();
                            }
                        }

                        libraryNode?.Dispose();
                    }
                }
                catch (Exception ex)
                {
                    // Any failure in a pass, including shell access, is logged, and polling
                    // resumes after the sleep.
                    LogHelper.Log(ex);
                }
                Thread.Sleep(2000);
            }
        }
    }
}
