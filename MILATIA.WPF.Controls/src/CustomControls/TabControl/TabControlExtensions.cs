using System.Windows.Controls;

namespace MILATIA.WPF.Controls.CustomControls.TabControl
{
    /// <summary>
    /// Set of most used tab control extensions
    /// </summary>
    public static class TabControlExtensions
    {
        /// <summary>
        /// Gets tabitem on tabcontrol recognision by tabitem or tabitem content
        /// </summary>
        /// <param name="tabControl">tabcontrol</param>
        /// <param name="item">tabitem or tabitem content</param>
        /// <returns>tabitem</returns>
        public static System.Windows.Controls.TabItem GetTabItem(this System.Windows.Controls.TabControl tabControl, object item)
        {
            // Returns null for a null control or item, or when no TabItem container exists for the
            // item yet.
            if (tabControl == null || item == null)
            {
                return null;
            }

            System.Windows.Controls.TabItem result = null;

            // Items added directly as TabItem are their own containers. Data items go through the
            // container generator.
            if (item is System.Windows.Controls.TabItem)
            {
                result = (System.Windows.Controls.TabItem)item;
            }
            else
            {
                result = tabControl.ItemContainerGenerator?.ContainerFromItem(item) as System.Windows.Controls.TabItem;
            }

            return result;
        }
    }
}
