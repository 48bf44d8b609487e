using TM.NutShell.Common.Core.Models.TreeView;

namespace TM.NutShell.Common.Core.Models.FolderPicker.Models
{
    /// <summary>
    /// Folder picker node: a fixed drive.
    /// </summary>
    public class FixedDrive : TreeNode
    {
        public FixedDrive(string path, string label = null)
            : base(path, label ?? path)
        {
        }
    }
}
