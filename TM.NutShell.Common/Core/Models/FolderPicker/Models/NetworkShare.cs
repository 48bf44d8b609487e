using TM.NutShell.Common.Core.Models.TreeView;

namespace TM.NutShell.Common.Core.Models.FolderPicker.Models
{
    /// <summary>
    /// Folder picker node: the share of a network path (\\server\share).
    /// </summary>
    public class NetworkShare : TreeNode
    {
        public NetworkShare(string path, string label = null)
            : base(path, label ?? path)
        {
        }
    }
}
