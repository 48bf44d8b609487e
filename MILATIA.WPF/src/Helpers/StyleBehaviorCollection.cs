/*
 * A named collection of IBehavior items that adds no behavior of its own.
 */
namespace MILATIA.WPF.Helpers
{
    using System.Collections.ObjectModel;
    using MILATIA.WPF.Interfaces;

    public class StyleBehaviorCollection : Collection<IBehavior>
    {
    }
}
