// Stands in for the classes NBDataPaires and the data collection of the COM library NBOnlineServiceLib.
using System.Collections.Generic;

namespace NBOnlineServiceLib
{
    /// <summary>
    /// A set of string values by key; a missing key reads as null.
    /// </summary>
    public class NBDataPaires : INBDataPaires
    {
        internal readonly SortedDictionary<short, string> Values = new SortedDictionary<short, string>();

        public string GetData(short type)
        {
            string value;
            return Values.TryGetValue(type, out value) ? value : null;
        }

        public void SetData(short type, string value)
        {
            Values[type] = value;
        }
    }

    internal class NBDataCollection : INBDataCollection
    {
        internal readonly List<INBDataPaires> Items = new List<INBDataPaires>();

        public uint GetCount()
        {
            return (uint)Items.Count;
        }

        public INBDataPaires At(uint index)
        {
            return Items[(int)index];
        }
    }
}
