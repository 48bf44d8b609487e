/*
 * Filters an ICollectionView by combining several row predicates with AND. OnFilter puts the given
 * predicates into a new GroupFilter and installs that filter's delegate as View.Filter, which
 * replaces any earlier filter. PredicateFactory builds substring-match predicates for a column,
 * looked up by display index in the field-info dictionary.
 */
using MILATIA.WPF.Controls.CustomControls.DataGrid.Structure.Field;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace MILATIA.WPF.Controls.CustomControls.DataGrid.Feature.Filter
{
    public class CollectionViewFilter : TmDataGridFilterBase
    {
        public CollectionViewFilter(ICollectionView view, IReadOnlyDictionary<int, TmDataGridFieldInfo> fieldInfos)
            : base(view, fieldInfos)
        {
        }

        public override ITmDataGridFilter CreateNewFilter(ICollectionView view, IReadOnlyDictionary<int, TmDataGridFieldInfo> fieldInfos)
        {
            return new CollectionViewFilter(view, fieldInfos);
        }

        public override void OnFilter(List<Predicate<object>> predicates)
        {
            // A new GroupFilter is built on each call, so predicates from earlier calls are
            // dropped rather than added to. A null list still installs a filter that passes every
            // non-null row.
            groupfilter = new GroupFilter();
            if (predicates != null)
            {
                foreach (var filterPredicates in predicates)
                {
                    groupfilter.AddFilter(filterPredicates);
                }
            }

            View.Filter = groupfilter.Filter;
        }

        private GroupFilter groupfilter;
    }

    public class GroupFilter
    {
        public Predicate<object> Filter { get; private set; }

        public GroupFilter()
        {
            filters = new List<Predicate<object>>();
            // Filter is bound once to InternalFilter, which reads the live list, so predicates
            // added or removed later apply the next time the view evaluates its filter.
            Filter = InternalFilter;
        }

        private bool InternalFilter(object o)
        {
            // Null rows are always rejected, and with no predicates every other row passes.
            // Predicates run in insertion order and stop at the first false: with [p1, p2] and p1
            // false, p2 is never called.
            if (o != null)
            {
                if (filters?.Count > 0)
                {
                    foreach (var item in filters)
                    {
                        if (!item(o))
                            return false;
                    }
                }
                return true;
            }
            else return false;
        }

        public void AddFilter(Predicate<object> filter)
        {
            filters.Add(filter);
        }

        public void RemoveFilter(Predicate<object> filter)
        {
            // Remove takes out only the first delegate that compares equal, so a predicate added
            // twice stays active until it is removed twice.
            if (filters.Contains(filter))
            {
                filters.Remove(filter);
            }
        }

        private List<Predicate<object>> filters;
    }

    public static class PredicateFactory
    {
        internal static Predicate<object> CreatePredicate(
            IReadOnlyDictionary<int, TmDataGridFieldInfo> fieldInfos,
            int displayIndex, string filterTerm, bool isCaseSensitive = false)
        {
            // The dictionary, index and term are captured here, but the field lookup happens again
            // for each row at evaluation time.
            return new Predicate<object>(
                source =>
                {
                    if (fieldInfos.TryGetValue(displayIndex, out var fieldInfo))
                    {
                        // Resolves the property by name on each row's runtime type, once per row
                        // on every pass; a missing property throws here, a null value matches
                        // only an empty term.
                        var pi = source.GetType().GetProperty(fieldInfo.PropertyName);
                        var val = pi.GetValue(source, null);
                        string value = val?.ToString() ?? string.Empty;

                        // A non-null term is matched as a substring, with the current culture when
                        // case-sensitive and ordinal ignoring case otherwise. For example, "ab"
                        // matches "xABy" by default, and an empty term matches every row.
                        return value.IndexOf(filterTerm,
                            isCaseSensitive ? StringComparison.CurrentCulture : StringComparison.OrdinalIgnoreCase) >= 0;
                    }
                    // A display index that is not in the dictionary excludes every row.
                    return false;
                }

            );
        }
    }
}
