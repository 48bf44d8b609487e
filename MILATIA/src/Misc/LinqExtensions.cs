/*
 * Extension helpers for sequences and collections: iteration, membership and range tests, bulk add
 * and remove, max by key or comparer, distinct by key, removal by index, sorted insertion and
 * reverse index search. Iterator-based helpers (DistinctBy, GetReverseIndices) are lazy, while the
 * others run as soon as they are called. Comparisons use the default equality of the element or
 * key type.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace MILATIA.Misc
{
    public static class LinqExtensions
    {
        /// <summary>
        /// Runs the action immediately on every item, unlike a lazy LINQ operator.
        /// </summary>
        public static void ForEach<T> ( this IEnumerable<T> @enum, Action<T> function )
        {
            foreach ( T item in @enum )
            {
                function( item );
            }
        }

        public static bool IsAnyOf<T> ( this T source, params T[] list )
        {
            // Uses default equality; an empty list gives false. For example 3.IsAnyOf(1, 2, 3) is
            // true.
            return list.Contains( source );
        }

        public static bool IsBetween<T> ( this T source, T lower, T upper ) where T : IComparable<T>
        {
            // The range is half-open: 1.IsBetween(1, 5) is true but 5.IsBetween(1, 5) is false.
            return source.CompareTo( lower ) >= 0 && source.CompareTo( upper ) < 0;
        }

        public static bool NotAny<T> ( this IEnumerable<T> source )
        {
            return source.Any() == false;
        }

        public static bool NotAny<T> ( this IEnumerable<T> source, Func<T, bool> predicate )
        {
            return source.Any( predicate ) == false;
        }

        public static void AddRange<T> ( this Collection<T> source, IEnumerable<T> itemsToAdd )
        {
            foreach ( var item in itemsToAdd )
            {
                source.Add( item );
            }
        }

        public static void AddRange<T> ( this HashSet<T> source, IEnumerable<T> itemsToAdd )
        {
            foreach ( var item in itemsToAdd )
            {
                // HashSet.Add returns false for items already present, and that result is ignored,
                // so duplicates are dropped silently.
                source.Add( item );
            }
        }


        public static int RemoveAll<T> ( this Collection<T> coll, Func<T, bool> condition )
        {
            // Matches are copied into a list first, so the collection is not changed while Where
            // is still enumerating it.
            var itemsToRemove = coll.Where( condition ).ToList();

            foreach ( var item in itemsToRemove )
            {
                // Each Remove deletes the first equal occurrence. For [a, b, a] with a matching
                // condition, two matches are listed, both a's are removed, and 2 is returned.
                coll.Remove( item );
            }

            return itemsToRemove.Count;
        }

        /// <summary>
        /// Gets the element with the maximum selected value in a generic sequence.
        /// </summary>
        public static T1 MaxBy<T1, T2> ( this IEnumerable<T1> source, Func<T1, T2> selector ) where T2 : IComparable<T2>
        {
            // An empty source returns default(T1). The comparison is strictly greater-than, so on
            // ties the earliest item wins: keys 3, 7, 7 return the first item keyed 7.
            T1   maxEntity = default(T1);
            var  first     = true;
            var  maxKey    = default(T2);
            var  key       = default(T2);

            foreach ( var item in source )
            {
                key = selector( item );
                if ( first )
                {
                    first     = false;
                    maxEntity = item;
                    maxKey    = key;
                }
                else if ( key.CompareTo( maxKey ) > 0 )
                {
                    maxEntity = item;
                    maxKey    = key;
                }
            }

            return maxEntity;
        }

        /// <summary>
        /// Gets the max value in a generic sequence given the comparison function.
        /// </summary>
        public static T Max<T> ( this IEnumerable<T> source, Func<T, T, bool> comparer )
        {
            // comparer(item, current) returning true means item replaces the current maximum. An
            // empty source returns default(T).
            T     maxEntity = default(T);
            bool  isFirst   = true;

            foreach ( T item in source )
            {
                if ( isFirst )
                {
                    isFirst = false;
                    maxEntity = item;
                    continue;
                }

                if ( comparer( item, maxEntity ) == true )
                {
                    maxEntity = item;
                }
            }

            return maxEntity;
        }

        public static IEnumerable<TSource> DistinctBy<TSource, TKey> ( this IEnumerable<TSource> source, Func<TSource, TKey> keySelector )
        {
            // Keeps the first item seen for each key; later items whose key is already in the set
            // are skipped. The set grows as the output is enumerated.
            HashSet<TKey> hashSet = new HashSet<TKey>();

            foreach ( var item in source )
            {
                if ( !hashSet.Add( keySelector( item ) ) )
                {
                    continue;
                }

                yield return item;
            }
        }

        public static T PopAt<T> ( this List<T> list, int index )
        {
            // An invalid index throws from the indexer before anything is removed.
            var val = list[index];
            list.RemoveAt(index);
            return val;
        }

        /// <summary>
        /// http://stackoverflow.com/a/3720212
        /// </summary>
        public static void InsertWithOrder<TSource> ( this ObservableCollection<TSource> list, TSource item, Func<TSource, TSource, bool> comparer )
        {
            // Binary search for the first position where comparer(existing, item) is false, so the
            // list must already be ordered by the same comparer. For [1, 3, 5], item 4 and a <=
            // comparer: mid 1 (3 <= 4) sets begin to 2, mid 2 (5 <= 4 fails) sets end to 1, and 4
            // is inserted at index 2. With <=, equal items go after existing ones.
            int begin = 0, end = list.Count - 1;

            while ( begin <= end )
            {
                var mid = (begin + end) / 2;
                if ( comparer( list[mid], item ) )
                {
                    begin = mid + 1;
                }
                else
                {
                    end = mid - 1;
                }
            }

            list.Insert( begin, item );
        }

        /// <summary>
        /// http://stackoverflow.com/questions/695713/find-indexof-a-given-item-in-a-list
        /// </summary>
        public static IEnumerable<int> GetReverseIndices<TSource> ( this IList<TSource> list, Func<TSource, bool> predicate )
        {
            // Yields matching indices from highest to lowest, so calling RemoveAt in that order
            // leaves the indices still to be used valid.
            for ( int i = list.Count - 1; i >= 0; --i )
            {
                if ( predicate( list[i] ) )
                {
                    yield return i;
                }
            }
        }


        public static IEnumerable<int> GetReverseIndices<TSource> ( this IList<TSource> list, IEnumerable<TSource> source )
        {
            // This overload is not an iterator, so the set is built at once when the method is
            // called; later lookups run while the returned sequence is enumerated.
            HashSet<TSource> items = new HashSet<TSource>();
            foreach ( var item in source )
            {
                items.Add( item );
            }

            return list.GetReverseIndices( x => items.Contains( x ) );
        }

        public static void AddIfNotNull<T> ( this ICollection<T> collection, T item )
        {
            // A null collection or a null item is ignored without error. For non-nullable value
            // types the item test always passes.
            if ( collection != null && item != null )
            {
                collection.Add( item );
            }
        }
    }
}
