namespace MILATIA.WPF.Interfaces
{
    using System.Collections;
    using System.ComponentModel;

    /// <summary>
    /// A comparer that DataGridCustomSortBehavior hands to a ListCollectionView as its CustomSort,
    /// after setting the member and the direction to sort by.
    /// </summary>
    public interface ICustomSort : IComparer
    {
        ListSortDirection SortDirection { get; set; }

        string SortedMember { get; set; }
    }
}
