using TM.NutShell.Common.Core.Types;

namespace TM.NutShell.Common.Core.Models.MultiSelectDropdown
{
    /// <summary>
    /// An entry of a multi-select list: its label and whether it is checked.
    /// </summary>
    public abstract class MultiSelectItemBase : Bindable
    {
        private string label;
        private bool isChecked;

        public string Label
        {
            get => label;
            set => SetNotify(ref label, value);
        }

        public bool IsChecked
        {
            get => isChecked;
            set => SetNotify(ref isChecked, value);
        }
    }
}
