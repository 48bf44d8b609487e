using System.Collections.ObjectModel;

namespace TM.NutShell.Common.Core.Models.TreeView
{
    /// <summary>
    /// A node of a tree that loads its children when it is expanded: what it shows, the path it
    /// stands for and its children (a null child stands for children not loaded yet).
    /// </summary>
    public interface ITreeNode
    {
        string Label { get; }

        string Path { get; }

        bool IsExpanded { get; set; }

        ObservableCollection<ITreeNode> Children { get; }
    }
}
