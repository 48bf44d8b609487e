namespace MILATIA.WPF.Enums
{
    /// <summary>
    /// How TabControlContentPresenter hides the content of the tabs that are not selected.
    /// </summary>
    public enum EHidingStartegy
    {
        Collapse,
        Opacity,
        ZIndex
    }
}
