/*
 * Managed copy of an engine IPathListItem: its type, default and excluded flags, filter names and
 * a list of PathItemWrapper paths. The Converter overloads copy between the wrapper and the engine
 * item in either direction, or flatten many items into plain path strings. Filter names travel as
 * one comma-separated string and paths through NBCollectionWrapper. Equality and hashing depend
 * only on the paths, in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TalriZa.Models
{
	/// <summary>
	/// Wrapper class of NBPathListItem
	/// </summary>
	public class PathListItemWrapper:ModelBase
	{
		public bool IsDefault { get; set; }
		public NBEngineLib.PATHLIST_TYPE MyFiletype { get; set; }
		public bool IsExcluded { get; set; }
		public List<string> FilterNames { get; set; }
		public List<PathItemWrapper> Paths { get; set; }

		public PathListItemWrapper() { }

		/// <summary>
		/// Builds a Custom item holding the single given path; both flags stay false and
		/// FilterNames stays null.
		/// </summary>
		public PathListItemWrapper(string path)
		{
			this.MyFiletype = NBEngineLib.PATHLIST_TYPE.Custom;
			this.Paths = new List<PathItemWrapper>();
			this.Paths.Add(new PathItemWrapper(path));
		}

		public string FirstPath()
		{
			// Null when Paths is null or empty.
			if (this.Paths != null)
			{
				if(this.Paths.Count > 0)
					return this.Paths[0].Path;
			}

			return null;
		}

		public static class FilterName
		{
			public const string Documents = "Documents";
			public const string Audios = "Audios";
			public const string Videos = "Videos";
			public const string Pictures = "Pictures";
		}

		public static PathListItemWrapper Converter(NBEngineLib.IPathListItem iItem)
		{
			if (iItem != null)
			{
				PathListItemWrapper newObj = new PathListItemWrapper();
				newObj.MyFiletype = (NBEngineLib.PATHLIST_TYPE)iItem.GetProperty(NBEngineLib.NB_PATHLIST_ITEM_PROPERTY.NB_PATHLIST_ITEM_PROPERTY_TYPE);
				newObj.IsExcluded = (bool)iItem.GetProperty(NBEngineLib.NB_PATHLIST_ITEM_PROPERTY.NB_PATHLIST_ITEM_PROPERTY_IS_EXCLUDED);
				newObj.IsDefault = (bool)iItem.GetProperty(NBEngineLib.NB_PATHLIST_ITEM_PROPERTY.NB_PATHLIST_ITEM_PROPERTY_IS_DEFAULT);

				string sourceFilterName = (string)iItem.GetProperty(NBEngineLib.NB_PATHLIST_ITEM_PROPERTY.NB_PATHLIST_ITEM_PROPERTY_FILTER_NAME);
				// A null or empty filter string leaves FilterNames null. Split keeps surrounding
				// spaces, so "Documents, Videos" gives "Documents" and " Videos".
				if (!string.IsNullOrEmpty(sourceFilterName))
				{
					var filterNames = sourceFilterName.Split(',');
					newObj.FilterNames = new List<string>(filterNames);
				}
				NBEngineLib.INBCollection sourceCollection = iItem.GetCollection(NBEngineLib.NB_PATHLIST_ITEM_COLLECTION.NB_PATHLIST_ITEM_COLLECTION_PATHS) as NBEngineLib.INBCollection;
				// A missing paths collection leaves Paths null rather than empty.
				if (sourceCollection != null)
				{
					newObj.Paths = new List<PathItemWrapper>();
					NBCollectionWrapper.ConvertAll(sourceCollection, newObj.Paths, PathItemWrapper.Converter);
					Common.UtilityFunctions.DisposeCOMObject(sourceCollection);
				}
				else
				{
					newObj.Paths = null;
				}

				return newObj;
			}
			return null;
		}

		public static NBEngineLib.IPathListItem Converter(PathListItemWrapper itemWrapper)
		{
			if (itemWrapper != null)
			{
				NBEngineLib.IPathListItem newItem = new NBEngineLib.PathListItem();
				newItem.SetProperty(NBEngineLib.NB_PATHLIST_ITEM_PROPERTY.NB_PATHLIST_ITEM_PROPERTY_TYPE, itemWrapper.MyFiletype);
				newItem.SetProperty(NBEngineLib.NB_PATHLIST_ITEM_PROPERTY.NB_PATHLIST_ITEM_PROPERTY_IS_DEFAULT, itemWrapper.IsDefault);
				newItem.SetProperty(NBEngineLib.NB_PATHLIST_ITEM_PROPERTY.NB_PATHLIST_ITEM_PROPERTY_IS_EXCLUDED, itemWrapper.IsExcluded);
				// Joins with a trailing comma and then trims it, so Documents and Pictures give
				// "Documents,Pictures". An empty list sets an empty string, and a null list leaves
				// the property unset.
				if (itemWrapper.FilterNames != null)
				{
					var filterNamesStr = "";
					foreach (var filterName in itemWrapper.FilterNames)
					{
						filterNamesStr += filterName;
						filterNamesStr += ",";
					}
					filterNamesStr = filterNamesStr.TrimEnd(',');
					newItem.SetProperty(NBEngineLib.NB_PATHLIST_ITEM_PROPERTY.NB_PATHLIST_ITEM_PROPERTY_FILTER_NAME, filterNamesStr);
				}

				NBEngineLib.INBCollection outCollection = NBCollectionWrapper.ConvertAll(itemWrapper.Paths,PathItemWrapper.Converter);
				newItem.SetCollection(NBEngineLib.NB_PATHLIST_ITEM_COLLECTION.NB_PATHLIST_ITEM_COLLECTION_PATHS, outCollection);
				Common.UtilityFunctions.DisposeCOMObject(outCollection);

				return newItem;
			}
			return null;
		}

		public static List<string> Converter(IEnumerable<PathListItemWrapper> enumerableSource)
		{
			List<string> targetCollection = null;
			// Concatenates every item's paths in order. A null source gives null, and items with
			// null Paths add nothing.
			if (enumerableSource != null)
			{
				targetCollection = new List<string>();
				foreach (var e in enumerableSource)
				{
					if (e.Paths != null)
						foreach (var path in e.Paths)
							targetCollection.Add(path.Path);
				}
			}
			return targetCollection;
		}


		public override bool Equals(object obj)
		{
			var o = obj as PathListItemWrapper;
			// Both path lists must exist and have equal counts. Then each path here must have an
			// equal path in the other list, in any position; the other properties are not
			// compared.
			if (this.Paths == null || o == null ||
				o.Paths == null || this.Paths.Count != o.Paths.Count)
				return false;

			foreach (var item in this.Paths)
				if (!o.Paths.Exists(p => item.Equals(p)))
					return false;

			return true;
		}

		public override int GetHashCode()
		{
			// Summing makes the hash independent of order, like Equals. Null Paths hashes to 0.
			if (this.Paths == null)
				return 0;

			int hashCode = 0;
			foreach (var item in this.Paths)
			{
				hashCode += item.GetHashCode();
			}
			return hashCode;
		}

		/// <summary>
		/// Returns the first path of the first item that has a non-empty paths collection. It returns null
		/// for a null or empty collection.
		/// </summary>
		public static string FirstPath(NBEngineLib.INBCollection sourceNBCollection)
		{
			if ((sourceNBCollection == null) || (sourceNBCollection.GetCount() == 0))
				return null;

			string srcRootFolder = null;

			for (ulong i = 0; i < sourceNBCollection.GetCount(); i++)
			{
				var itemWrapper = Converter(sourceNBCollection.At(i) as NBEngineLib.IPathListItem);
				if (itemWrapper != null && itemWrapper.Paths != null && itemWrapper.Paths.Count > 0)
				{
					srcRootFolder = itemWrapper.Paths[0].Path;
					break;
				}
			}
			return srcRootFolder;
		}

		public static PathItemWrapper FirstPathItem(IList<PathListItemWrapper> list)
		{
			// Unlike FirstPath, this examines only the first list item. If that item has no paths,
			// the result is null even when later items have some.
			if (list == null || list.Count <= 0) return null;
			var item = list[0];
			if (item == null || item.Paths == null || item.Paths.Count <= 0) return null;
			return item.Paths[0];
		}
	}
}
