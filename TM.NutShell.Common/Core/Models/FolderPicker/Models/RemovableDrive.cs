using TM.NutShell.Common.Core.Models.TreeView;

namespace TM.NutShell.Common.Core.Models.FolderPicker.Models
{
    /// <summary>
    /// Folder picker node: a removable drive.
    /// </summary>
    public class RemovableDrive : TreeNode
    {
        public RemovableDrive(string path, string label = null)
            : base(path, label ?? path)
        {
        }
    }
}
