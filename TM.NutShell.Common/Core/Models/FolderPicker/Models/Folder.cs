using TM.NutShell.Common.Core.Models.TreeView;

namespace TM.NutShell.Common.Core.Models.FolderPicker.Models
{
    /// <summary>
    /// Folder picker node: a folder inside another node; its label is its name.
    /// </summary>
    public class Folder : TreeNode
    {
        public Folder(string path, string label = null)
            : base(path, label ?? path)
        {
        }
    }
}
