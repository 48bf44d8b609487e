/*
 * Drives a folder picker dialog. Initialize builds the top-level nodes on a worker thread: Desktop
 * and My Documents, then fixed, removable and network drives, then the share of a UNC starting
 * folder. It then walks down from the top, expanding each node that contains the starting folder.
 * Expanding a node raises PropertyChanged, and OnNodePropertyChanged handles it by replacing a
 * lone null child with the node's subdirectories. Select records the chosen node's path, and
 * SaveSelectionCommand, enabled while that path is not blank, sets SaveSelection and closes the
 * window through the view service. Every list of nodes passes through Arrange, so a Sort handler
 * decides the order at each level.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using MILATIA.WPF.Command;
using MILATIA.WPF.Interfaces.Service;
using MILATIA.WPF.Service;
using TM.NutShell.Common.Core.Interfaces;
using TM.NutShell.Common.Core.Models.FolderPicker.Models;
using TM.NutShell.Common.Core.Models.TreeView;
using TM.NutShell.Common.Core.Types;
using TM.NutShell.Common.Logging;

namespace TM.NutShell.Common.Core.Models.FolderPicker
{
    /// <summary>
    /// Lets the user pick a folder from a tree of the special folders, the drives and the network
    /// share of the starting folder. A node's subfolders are read when it is first expanded; the
    /// tree opens at the starting folder. <see cref="Sort"/> orders each list of nodes.
    /// </summary>
    public class FolderPickerViewModel : Bindable, ISelectable
    {
        /// <summary>
        /// The order here is the order of the first root nodes before Sort runs. A folder whose
        /// path comes back empty is skipped.
        /// </summary>
        private static readonly Environment.SpecialFolder[] SpecialFolders =
        {
            Environment.SpecialFolder.Desktop,
            Environment.SpecialFolder.MyDocuments
        };

        private readonly ITracer logger;
        private readonly string root;
        private ObservableCollection<ITreeNode> nodes;
        private string selectedFolderPath;

        /// <summary>
        /// This event returns a value. With several handlers, Invoke returns only the last
        /// handler's list; with none, Arrange keeps the list in the order it was built.
        /// </summary>
        public event Func<IList<ITreeNode>, IList<ITreeNode>> Sort;

        public FolderPickerViewModel(ITracer logger, string root)
        {
            this.logger = logger;
            this.root = root;
            // Because the starting folder is preselected, the save command is enabled at once
            // whenever root is not blank.
            selectedFolderPath = root;
            SaveSelectionCommand = new RelayCommand(ExecuteSaveSelectionCommand, () => !string.IsNullOrWhiteSpace(SelectedFolderPath));
        }

        public ObservableCollection<ITreeNode> Nodes
        {
            get => nodes;
            private set => SetNotify(ref nodes, value);
        }

        public string SelectedFolderPath
        {
            get => selectedFolderPath;
            private set => SetNotify(ref selectedFolderPath, value);
        }

        /// <summary>
        /// True once the user saved the selection.
        /// </summary>
        public bool SaveSelection { get; private set; }

        public ICommand SaveSelectionCommand { get; }

        /// <summary>
        /// Builds the top of the tree and expands it down to the starting folder.
        /// </summary>
        public async Task Initialize()
        {
            // CreateRootNodes lists the drives on a worker thread. Arrange and the Nodes
            // assignment run after the await, back on the caller's context.
            Nodes = Arrange(await Task.Run(() => CreateRootNodes()));

            var level = Nodes;
            // Each pass expands the first node that contains root. Example for root C:\Data\X: the
            // node C:\ matches and is expanded, which loads its children. C:\Data then matches and
            // is expanded in turn, and the walk stops when no child contains root. The walk relies
            // on expansion filling Children before they are read.
            while (level != null)
            {
                // The null check skips a placeholder child that stands for subfolders not read
                // yet.
                var next = level.FirstOrDefault(n => n != null && Contains(n.Path, root));
                if (next == null)
                {
                    break;
                }

                next.IsExpanded = true;
                level = next.Children;
            }
        }

        public void Select(object item)
        {
            // Items that are not tree nodes are ignored, and the previous path stays selected.
            if (item is ITreeNode node)
            {
                SelectedFolderPath = node.Path;
            }
        }

        private IList<ITreeNode> CreateRootNodes()
        {
            var list = new List<ITreeNode>();
            foreach (var folder in SpecialFolders)
            {
                var path = Environment.GetFolderPath(folder);
                if (!string.IsNullOrEmpty(path))
                {
                    // The node is labelled with the last segment of the folder's path.
                    list.Add(Watch(new SpecialFolder(path, Path.GetFileName(path))));
                }
            }

            // If listing the drives throws, the error is logged and the nodes added so far are
            // kept, so the tree still opens.
            try
            {
                foreach (var drive in DriveInfo.GetDrives())
                {
                    // Any other drive type, such as optical, RAM or unknown drives, is left out.
                    switch (drive.DriveType)
                    {
                        case DriveType.Fixed:
                            list.Add(Watch(new FixedDrive(drive.Name)));
                            break;
                        case DriveType.Removable:
                            list.Add(Watch(new RemovableDrive(drive.Name)));
                            break;
                        case DriveType.Network:
                            list.Add(Watch(new NetworkDrive(drive.Name)));
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                logger?.Error(ex);
            }

            // \\server\share\folder: the share is the top of the path
            var parts = root?.StartsWith(@"\\") == true ? root.Substring(2).Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries) : null;
            // Example: \\srv\share\a\b splits into srv, share, a and b, so \\srv\share is added.
            // \\srv alone gives one part and adds nothing. A root that doesn't start with \\ gives
            // null, and the comparison on null is false.
            if (parts?.Length >= 2)
            {
                list.Add(Watch(new NetworkShare($@"\\{parts[0]}\{parts[1]}")));
            }

            return list;
        }

        /// <summary>
        /// Lazy loading only happens for nodes subscribed here, and every node the picker creates
        /// passes through this method.
        /// </summary>
        private ITreeNode Watch(TreeNode node)
        {
            node.PropertyChanged += OnNodePropertyChanged;
            return node;
        }

        private void OnNodePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Loading runs only on the first expansion. After that the children are real nodes or
            // none at all, so the check fails; collapsing a node also returns here.
            var node = (ITreeNode)sender;
            // the one null child stands for the subfolders not read yet
            if (e.PropertyName != nameof(ITreeNode.IsExpanded) || !node.IsExpanded || node.Children.Count != 1 || node.Children[0] != null)
            {
                return;
            }

            // Clearing removes the placeholder, so later expansions of this node don't load it
            // again, even when no folders are found.
            node.Children.Clear();
            // Reading happens synchronously inside the PropertyChanged handler, on the thread that
            // set IsExpanded.
            foreach (var child in Arrange(LoadFolders(node.Path)))
            {
                node.Children.Add(child);
            }
        }

        private IList<ITreeNode> LoadFolders(string path)
        {
            try
            {
                // Only direct subdirectories are read. Each becomes a Folder named by its last
                // segment and is watched so that it can load its own children.
                return Directory.GetDirectories(path).Select(d => Watch(new Folder(d, Path.GetFileName(d)))).ToList();
            }
            catch (Exception ex)
            {
                // A folder that can't be read is logged and expands to no children; the
                // placeholder is already gone at this point.
                logger?.Error(ex);
                return new List<ITreeNode>();
            }
        }

        private ObservableCollection<ITreeNode> Arrange(IList<ITreeNode> list)
        {
            // If Sort returns null, the list is used in the order it was built.
            return new ObservableCollection<ITreeNode>(Sort?.Invoke(list) ?? list);
        }

        /// <summary>
        /// True when the folder is the node's path or lies beneath it.
        /// </summary>
        private static bool Contains(string nodePath, string folder)
        {
            // With no starting folder nothing matches, so Initialize expands nothing.
            if (string.IsNullOrEmpty(folder))
            {
                return false;
            }

            // Trailing separators are trimmed so that C:\ and C:\Data\ compare as C: and C:\Data.
            // Example: for node C:\ and folder C:\Data, the child starts with "C:\", so the result
            // is true. Node C:\Da doesn't match C:\Data, because a separator must follow the
            // parent. An empty parent, from a node path made only of separators, matches any
            // folder that starts with /.
            var parent = nodePath.TrimEnd('\\', '/');
            var child = folder.TrimEnd('\\', '/');
            return child.Equals(parent, StringComparison.OrdinalIgnoreCase)
                || child.StartsWith(parent + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase)
                || child.StartsWith(parent + @"\", StringComparison.OrdinalIgnoreCase)
                || (parent.Length == 0 && child.StartsWith("/"));
        }

        private void ExecuteSaveSelectionCommand()
        {
            // The flag is set before the window closes, so the code that opened the dialog can
            // read it afterwards.
            SaveSelection = true;
            ServiceManager.GetService<IViewService>().CloseWindow(this);
        }
    }
}
