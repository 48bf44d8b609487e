namespace MILATIA.WPF.Enums
{
    /// <summary>
    /// The items control whose item FrameworkElementSelectionOnContentClickBehavior selects.
    /// </summary>
    public enum EFrameworkElementParentType
    {
        ListView,
        TreeView
    }
}
