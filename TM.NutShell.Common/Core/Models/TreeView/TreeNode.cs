using System.Collections.ObjectModel;
using TM.NutShell.Common.Core.Types;

namespace TM.NutShell.Common.Core.Models.TreeView
{
    /// <summary>
    /// A tree node that starts with one null child, so that it can be expanded before its children
    /// are loaded.
    /// </summary>
    public abstract class TreeNode : Bindable, ITreeNode
    {
        private bool isExpanded;

        protected TreeNode(string path, string label)
        {
            Path = path;
            Label = label;
            Children = new ObservableCollection<ITreeNode> { null };
        }

        public string Label { get; }

        public string Path { get; }

        public bool IsExpanded
        {
            get => isExpanded;
            set => SetNotify(ref isExpanded, value);
        }

        public ObservableCollection<ITreeNode> Children { get; }
    }
}
