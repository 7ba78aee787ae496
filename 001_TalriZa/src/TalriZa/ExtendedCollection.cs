/*
 * A Collection backed by a List that adds array and range copies, reaching the list through a cast
 * of Items.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace TalriZa
{
    public class ExtendedCollection<T> : Collection<T>
    {
        public ExtendedCollection()
            : base(new List<T>())
        {
        }

        public T[] ToArray()
        {
            // The cast holds because the constructor always passes a List.
            return ((List<T>)Items).ToArray();
        }

        public Collection<T> GetRange(int index, int count)
        {
            // GetRange throws for an index or count outside the list, and the items are copied
            // into a new collection.
            List<T> range = ((List<T>)Items).GetRange(index, count);
            Collection<T> collection = new Collection<T>();
            foreach (T item in range)
                collection.Add(item);
            return collection;
        }
    }

}
