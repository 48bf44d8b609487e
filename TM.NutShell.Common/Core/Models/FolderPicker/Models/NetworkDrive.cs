using TM.NutShell.Common.Core.Models.TreeView;

namespace TM.NutShell.Common.Core.Models.FolderPicker.Models
{
    /// <summary>
    /// Folder picker node: a network drive mapped to a drive letter.
    /// </summary>
    public class NetworkDrive : TreeNode
    {
        public NetworkDrive(string path, string label = null)
            : base(path, label ?? path)
        {
        }
    }
}
