/*
 * Sets a filter predicate on a collection view and does nothing when the view is null.
 */
using System;
using System.Windows.Data;

namespace Next.Shell.Common.Extensions
{
    public static class CollectionViewExtensions
    {
        public static void SetFilter(this CollectionView collectionView, Predicate<object> predicate)
        {
            if(collectionView != null) collectionView.Filter = predicate;
        }
    }
}
