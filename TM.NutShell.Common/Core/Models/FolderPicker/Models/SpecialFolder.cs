using TM.NutShell.Common.Core.Models.TreeView;

namespace TM.NutShell.Common.Core.Models.FolderPicker.Models
{
    /// <summary>
    /// Folder picker node: a folder the system names (desktop, documents); its label is that name.
    /// </summary>
    public class SpecialFolder : TreeNode
    {
        public SpecialFolder(string path, string label = null)
            : base(path, label ?? path)
        {
        }
    }
}
