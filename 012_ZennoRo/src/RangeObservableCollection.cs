/*
 * ObservableCollection with bulk and ordered helpers. AddOrderBy inserts an item at its sorted
 * position found by binary search. AddRange and RemoveRange apply a sequence one item at a time,
 * so every item raises its own collection change.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace ZennoRo
{
    public class RangeObservableCollection<T> : ObservableCollection<T>
    {
        /// <summary>
        /// Expects the collection to be sorted already by T's IComparable&lt;T&gt; order. Null
        /// items are ignored, and the first item or an item that does not implement
        /// IComparable&lt;T&gt; is simply appended.
        /// </summary>
        public void AddOrderBy(T item)
        {
            if (item == null)
            {
                return;
            }

            IComparable<T> cItem = item as IComparable<T>;


            if (this.Count <= 0 || cItem == null)
            {
                this.Add(item);
            }
            else
            {
                int minIndex = 0;
                int maxIndex = this.Count - 1;
                int currentIndex = 0;

                while (minIndex <= maxIndex)
                {
                    currentIndex = (minIndex + maxIndex) / 2;
                    int compareResult = cItem.CompareTo(this.ElementAt(currentIndex));
                    // The item is not below the middle element. It goes right after that element
                    // if there is no next element or the item is not above the next one; otherwise
                    // the right half is searched.
                    if (compareResult >= 0)
                    {
                        if ((currentIndex + 1) >= Count)
                        {
                            currentIndex = currentIndex + 1;
                            break;
                        }
                        else
                        {
                            int gRresult = cItem.CompareTo(this.ElementAt(currentIndex + 1));
                            if (gRresult <= 0)
                            {
                                currentIndex = currentIndex + 1;
                                break;
                            }
                            else
                            {
                                minIndex = currentIndex + 1;
                                continue;
                            }
                        }
                    }
                    else
                    {
                        // The item is below the middle element. It goes at the middle index if
                        // that is the first position or the item is not below the previous
                        // element; otherwise the left half is searched.
                        if (currentIndex - 1 < 0)
                        {
                            break;
                        }

                        int lResult = cItem.CompareTo(this.ElementAt(currentIndex - 1));
                        if (lResult >= 0)
                        {
                            break;
                        }
                        else
                        {
                            maxIndex = currentIndex - 1;
                        }
                    }


                }


                // Example: in [1,3,5], inserting 4 probes index 1 (value 3), finds 4 <= 5 and
                // inserts at 2, giving [1,3,4,5]. Inserting 0 probes 3, narrows to index 0 (value
                // 1) and inserts at 0.
                this.Insert(currentIndex, item);

            }

        }

        /// <summary>
        /// Adds a range of items
        /// </summary>
        public void AddRange(IEnumerable<T> rangeData)
        {
            if (rangeData == null)
            {
                return;
            }

            foreach (var item in rangeData)
            {
                this.Add(item);
            }
        }
        /// <summary>
        /// Removes a range of items
        /// </summary>
        public void RemoveRange(IEnumerable<T> rangeData)
        {
            if (rangeData == null)
            {
                return;
            }

            foreach (var item in rangeData)
            {
                // Each call removes the first equal occurrence; items that are not present are
                // skipped.
                this.Remove(item);
            }
        }
        /// <summary>
        /// Only forwards to the base class, which raises CollectionChanged.
        /// </summary>
        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnCollectionChanged(e);
        }
    }
}
