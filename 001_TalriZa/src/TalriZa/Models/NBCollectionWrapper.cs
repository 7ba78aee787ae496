using System;
using System.Collections.Generic;
using System.Linq;
using NBEngineLib;

namespace TalriZa.Models
{
    /// <summary>
    /// Converts between the engine's collections (INBCollection) and .NET lists of wrappers.
    /// </summary>
    public static class NBCollectionWrapper
    {
        /// <summary>
        /// Appends each path item of the engine collection to target, converted. A null source adds
        /// nothing.
        /// </summary>
        public static void ConvertAll<TTarget>(this INBCollection source, ICollection<TTarget> target, Func<IPathItem, TTarget> converter)
        {
            if (source == null)
            {
                return;
            }
            for (ulong i = 0; i < source.GetCount(); i++)
            {
                target.Add(converter((IPathItem)source.At(i)));
            }
        }

        /// <summary>
        /// Appends each path list item of the engine collection to target, converted. A null source
        /// adds nothing.
        /// </summary>
        public static void ConvertAll<TTarget>(this INBCollection source, ICollection<TTarget> target, Func<IPathListItem, TTarget> converter)
        {
            if (source == null)
            {
                return;
            }
            for (ulong i = 0; i < source.GetCount(); i++)
            {
                target.Add(converter((IPathListItem)source.At(i)));
            }
        }

        /// <summary>
        /// Appends each item of the engine collection to target, converted; without a converter
        /// the items are taken as they are. A null source adds nothing.
        /// </summary>
        public static void ConvertAll<TSource, TTarget>(this INBCollection source, ICollection<TTarget> target, Func<TSource, TTarget> converter)
        {
            if (source == null)
            {
                return;
            }
            for (ulong i = 0; i < source.GetCount(); i++)
            {
                TSource item = (TSource)source.At(i);
                target.Add(converter == null ? (TTarget)(object)item : converter(item));
            }
        }

        /// <summary>
        /// A new engine collection holding each item of source, converted. A null source gives
        /// null.
        /// </summary>
        public static INBCollection ConvertAll<TSource, TTarget>(IEnumerable<TSource> source, Func<TSource, TTarget> converter)
        {
            if (source == null)
            {
                return null;
            }
            INBCollection collection = new NBCollection();
            foreach (TSource item in source)
            {
                collection.Add(converter(item));
            }
            return collection;
        }

        /// <summary>
        /// As above; without a converter the items go into the engine collection as they are.
        /// </summary>
        public static INBCollection ConvertAll<TSource>(IEnumerable<TSource> source, Func<TSource, object> converter)
        {
            return ConvertAll<TSource, object>(source, converter ?? (item => item));
        }

        /// <summary>
        /// True when both lists hold equal items in the same order, or both are null.
        /// </summary>
        public static bool Equals<T>(IEnumerable<T> first, IEnumerable<T> second)
        {
            if (first == null || second == null)
            {
                return first == null && second == null;
            }
            return first.SequenceEqual(second);
        }
    }
}
