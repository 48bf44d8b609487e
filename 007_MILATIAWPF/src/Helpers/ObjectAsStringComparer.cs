namespace MILATIA.WPF.Helpers
{
    using System.Collections;

    public class ObjectAsStringComparer : IComparer
    {
        /// <summary>
        /// Compares upper-cased text; if either side is null the result is -1, even when both are
        /// null.
        /// </summary>
        public int Compare(object x, object y)
        {
            if (x != null && y != null)
            {
                return x.ToString().ToUpper().CompareTo(y.ToString().ToUpper());
            }
            else
            {
                return -1;
            }
        }
    }
}
