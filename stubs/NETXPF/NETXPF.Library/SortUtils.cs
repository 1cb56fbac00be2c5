// Stand-in for the NETXPF library: sorting and filtering by property values.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace NETXPF.Library
{
    public static class SortUtils
    {
        /// <summary>The items as an array, sorted by the comparer, in their order when it is null.</summary>
        public static T[] SortedArray<T>(this IEnumerable<T> items, IComparer<T> comparer)
        {
            return comparer == null ? items.ToArray() : items.OrderBy(item => item, comparer).ToArray();
        }

        /// <summary>The items whose named properties equal the values, sorted by the comparer.</summary>
        public static T[] SortedArray<T>(this IEnumerable<T> items, IComparer<T> comparer, string[] propertyNames, object[] values)
        {
            return items.Where(item => Enumerable.Range(0, propertyNames.Length)
                    .All(i => Equals(typeof(T).GetProperty(propertyNames[i]).GetValue(item, null), values[i])))
                .SortedArray(comparer);
        }

        /// <summary>Compares two objects by the value of one property, nulls first.</summary>
        public class PropertyComparer<T> : IComparer<T>, IComparer
        {
            public PropertyComparer() { }

            public PropertyComparer(string propertyName)
            {
                PropertyName = propertyName;
            }

            public string PropertyName { get; set; }

            public bool Reversed { get; set; }

            /// <summary>Indexes into the property's value, when it is an array.</summary>
            public object[] PropertyIndexers { get; set; }

            public int Compare(T x, T y)
            {
                int result = Compare(Value(x), Value(y));
                return Reversed ? -result : result;
            }

            int IComparer.Compare(object x, object y)
            {
                return Compare((T)x, (T)y);
            }

            static int Compare(IComparable x, IComparable y)
            {
                if (x == null)
                    return y == null ? 0 : -1;
                return y == null ? 1 : x.CompareTo(y);
            }

            IComparable Value(T item)
            {
                object value = typeof(T).GetProperty(PropertyName).GetValue(item, null);
                if (PropertyIndexers != null && value != null)
                    value = ((Array)value).GetValue(PropertyIndexers.Select(Convert.ToInt32).ToArray());
                return (IComparable)value;
            }
        }
    }
}
