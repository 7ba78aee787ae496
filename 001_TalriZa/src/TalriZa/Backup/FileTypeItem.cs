/*
 * Models one selectable file-type entry in a tree of backup choices, and turns it into an engine
 * path-list item. Each node keeps its parent from the constructor and its children from AddChild,
 * and the two links drive the check-box behaviour. Unchecking a node unchecks every ancestor, and
 * checking one checks its whole subtree. GetDefaultPaths asks the engine for a type's built-in
 * paths, which feed both the tooltip and IsMyPathsIncluded. GetIPathListItem packs the type, the
 * default flag, the exclusion state and Paths into a new engine item.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ellemex.TalriZa.Models;
using NBEngineLib;
using TalriZa.Common;
using TalriZa.Models;
using System.Windows.Media;

namespace TalriZa.Backup
{
    public class FileTypeItem : ModelBase
    {
        /// <summary>
        /// Used only for pushing an uncheck upward; a null parent marks a root.
        /// </summary>
        private FileTypeItem _parent;
        private ObservableCollection<FileTypeItem> _childItems;
        private bool? _isChecked = false;
        public FileTypeItem(FileTypeItem parent, PATHLIST_TYPE eType, string name, string description = null)
        {
            Description = description;
            _parent = parent;
            MyFiletype = eType;
            Name = name;
        }

        public string Tooltip
        {
            get
            {
                string result = Description;
                // AllLocalFiles skips the engine lookup, so its tooltip is always the Description.
                List<string> defaultPaths = MyFiletype == PATHLIST_TYPE.AllLocalFiles ? null : GetDefaultPaths(MyFiletype);
                if (defaultPaths != null && defaultPaths.Count > 0)
                {
                    string pathsDisplay = string.Empty;
                    defaultPaths.ForEach((item) =>
                    {
                        // Each path gets a trailing CRLF, e.g. paths "A" and "B" give
                        // "A\r\nB\r\n", which replaces the Description entirely.
                        pathsDisplay += item;
                        pathsDisplay += "\r\n";
                    });

                    result = pathsDisplay;
                }

                return result;
            }
        }

        public List<string> Paths { get; set; }

        public bool IsDefault { get; set; }

        public PATHLIST_TYPE MyFiletype { get; private set; }

        public bool IsVisible { get; private set; }


        public bool? IsChecked
        {
            get { return _isChecked; }
            set
            {
                if (_isChecked == value)
                {
                    return;
                }

                _isChecked = value;

                // Going through the parent's setter repeats this check at each level, so false
                // climbs to the root; true and null never move upward.
                if (_isChecked == false && _parent != null)
                {
                    _parent.IsChecked = false;
                }

                // Runs after the parent is cleared and before this node raises its own change
                // notification.
                OnChangeChildCheckedStatus();
                OnPropertyChanged("IsChecked");
            }
        }

        public string Name { get; private set; }

        public string Description { get; private set; }

        public ImageSource CheckedImage
        { get; set; }

        public ImageSource NormalImage
        { get; set; }

        public IPathListItem GetIPathListItem()
        {
            IPathListItem item = new PathListItem();
            item.SetProperty(NB_PATHLIST_ITEM_PROPERTY.NB_PATHLIST_ITEM_PROPERTY_TYPE, MyFiletype);
            item.SetProperty(NB_PATHLIST_ITEM_PROPERTY.NB_PATHLIST_ITEM_PROPERTY_IS_DEFAULT, IsDefault);
            // Anything other than a definite true, including the null indeterminate state, marks
            // the item as excluded.
            item.SetProperty(NB_PATHLIST_ITEM_PROPERTY.NB_PATHLIST_ITEM_PROPERTY_EXCLUDE, IsChecked != true);

            INBCollection pathCollection = NBCollectionWrapper.ConvertAll<string, IPathItem>(Paths, PathItemWrapper.Converter);
            item.SetCollection(NB_PATHLIST_ITEM_COLLECTION.NB_PATHLIST_ITEM_COLLECTION_PATHS, pathCollection);
            // The item has already received the collection, so the local wrapper is released here.
            pathCollection.DisposeCOMObject();

            return item;
        }

        public void AddChild(FileTypeItem item)
        {
            if (_childItems == null)
            {
                _childItems = new ObservableCollection<FileTypeItem>();
            }

            // Does not set the child's parent; that link comes only from the child's constructor.
            _childItems.Add(item);
        }

        public static List<string> GetDefaultPaths(PATHLIST_TYPE eType)
        {
            INBCollection col = App.NBEngine.GetCollection2(NB_ENGINE_COLLECTION_TYPE.NB_ENGINE_COLLECTION_PATHS_OF_FILE_TYPE, eType) as INBCollection;
            if (col != null)
            {
                List<string> result = new List<string>();
                // Returns an empty list when the engine collection has no entries, and null when
                // the engine gives no collection.
                col.ConvertAll<string, string>(result, null);
                col.DisposeCOMObject();

                return result;
            }

            return null;
        }

        /// <summary>
        /// Returns true only when every one of this item's paths is covered by some entry of the
        /// collection, as judged by UtilityFunctions.IsPathIncluded(entry, path).
        /// </summary>
        public bool IsMyPathsIncluded(IEnumerable<string> collection)
        {
            if (collection == null)
                return false;

            IEnumerator<string> backupItemEnumerator = collection.GetEnumerator();
            if (backupItemEnumerator == null)
                return false;

            backupItemEnumerator.Reset();
            // An empty collection covers nothing, so it returns false without looking up any
            // paths.
            if (!backupItemEnumerator.MoveNext())
            {
                return false;
            }

            bool isMyPathsIncluded = false;
            // Default items are checked against the engine's paths for their type, and others
            // against Paths.
            List<string> defaultPaths = IsDefault ? GetDefaultPaths(MyFiletype) : Paths;

            if (defaultPaths != null && defaultPaths.Count > 0)
            {
                isMyPathsIncluded = true;
                foreach (var pathItem in defaultPaths)
                {
                    bool isIncluded = false;
                    // The collection is scanned again from the start for each path; e.g. paths P1
                    // and P2 with only P1 covered stop at P2 and return false.
                    backupItemEnumerator.Reset();
                    while (backupItemEnumerator.MoveNext())
                    {
                        if (UtilityFunctions.IsPathIncluded(backupItemEnumerator.Current, pathItem))
                        {
                            isIncluded = true;
                            break;
                        }
                    }

                    if (!isIncluded)
                    {
                        isMyPathsIncluded = false;
                        break;
                    }
                }
            }

            // Also false when there are no paths to check.
            return isMyPathsIncluded;
        }

        private void OnChangeChildCheckedStatus()
        {
            if (_childItems != null)
            {
                // Only a true state cascades down; false and null leave the children as they are.
                if (_isChecked == true)
                {
                    foreach (var childItem in _childItems)
                    {
                        // Writes the field directly rather than the setter, so children do not
                        // push the change back up to this node.
                        childItem._isChecked = IsChecked;
                        childItem.OnPropertyChanged("IsChecked");
                        childItem.OnChangeChildCheckedStatus();
                    }
                }
            }
        }
    }
}
