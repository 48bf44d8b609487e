/*
 * Casts a list to a list of another reference type, but only when the list is non-empty and its
 * first element is a TOut; a null or empty list gives false and a null outList.
 */
namespace MILATIA.WPF.Helpers
{
    using System.Collections.Generic;

    public static class ParseHelpers<TIn, TOut> where TIn : class where TOut : class
    {
        public static bool TryParseList(List<TIn> sentList, out List<TOut> outList)
        {
            if (sentList?.Count > 0 && sentList[0] is TOut)
            {
                outList = new List<TOut>();

                foreach(TIn sent in sentList)
                {
                    // Only the first element was type-checked, so any later element that is not a
                    // TOut is added as null.
                    outList.Add(sent as TOut);
                }

                return true;
            }

            outList = null;
            return false;
        }
    }
}
