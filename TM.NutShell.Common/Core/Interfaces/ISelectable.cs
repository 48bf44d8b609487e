namespace TM.NutShell.Common.Core.Interfaces
{
    /// <summary>
    /// A view model told which item the user selected.
    /// </summary>
    public interface ISelectable
    {
        void Select(object item);
    }
}
