using System.Threading;

namespace MILATIA.WPF.Async
{
    /// <summary>
    /// A view model whose work AsyncController runs in the background: finished work is sent back
    /// through Context, and ShowLoading is set while work is pending.
    /// </summary>
    public interface IAsyncVM
    {
        SynchronizationContext Context { get; }

        bool ShowLoading { get; set; }
    }
}
