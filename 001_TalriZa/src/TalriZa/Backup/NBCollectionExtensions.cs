using System;
using System.Collections.Generic;
using NBEngineLib;

namespace TalriZa.Backup
{
    /// <summary>
    /// The engine collection copied into a managed collection.
    /// </summary>
    public static class NBCollectionExtensions
    {
        /// <summary>
        /// Adds every item of the engine collection to target, converted by converter; without a
        /// converter the item is taken as it is.
        /// </summary>
        public static void ConvertAll<TSource, TTarget>(this INBCollection source, ICollection<TTarget> target, Func<TSource, TTarget> converter)
        {
            if (source == null || target == null)
            {
                return;
            }

            for (ulong index = 0; index < source.GetCount(); index++)
            {
                object item = source.At(index);
                target.Add(converter == null ? (TTarget)item : converter((TSource)item));
            }
        }
    }
}
