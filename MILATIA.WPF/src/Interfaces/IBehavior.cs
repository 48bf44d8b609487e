namespace MILATIA.WPF.Interfaces
{
    /// <summary>
    /// Marks a behavior that can be listed in a <see cref="Helpers.StyleBehaviorCollection"/>.
    /// </summary>
    public interface IBehavior
    {
    }
}
