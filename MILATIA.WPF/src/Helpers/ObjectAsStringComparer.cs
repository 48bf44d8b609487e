namespace MILATIA.WPF.Helpers
{
    using System.Collections;

    public class ObjectAsStringComparer : IComparer
    {
        /// <summary>
        /// Compares upper-cased text; null sorts before any value, and two nulls are equal.
        /// </summary>
        public int Compare(object x, object y)
        {
            if (x != null && y != null)
            {
                return x.ToString().ToUpper().CompareTo(y.ToString().ToUpper());
            }
            else
            {
                return x == null ? (y == null ? 0 : -1) : 1;
            }
        }
    }
}
