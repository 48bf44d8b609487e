/*
 * Sort comparers. DateTimeCompare orders DateTime values chronologically, and TmCompare adapts a
 * typed comparer to the non-generic IComparer.
 */
using System.Collections;
using System.Collections.Generic;

namespace MILATIA.WPF.Controls.CustomControls.DataGrid.Feature.Sort.Comparers
{
    public class DateTimeCompare : IComparer<System.DateTime>
    {
        public int Compare(System.DateTime x, System.DateTime y)
        {
            return x.CompareTo(y);
        }
    }

    public class TmCompare<T> : IComparer
    {
        private IComparer<T> innerComparer;

        public TmCompare(IComparer<T> comparer)
        {
            innerComparer = comparer;
        }

        public int Compare(object x, object y)
        {
            if (x is T && y is T)
            {
                return innerComparer.Compare((T)x, (T)y);
            }

            // Any pair where either value is not a T, including null, compares as equal.
            return 0;
        }
    }
}
