using System;
using Next.Shell.WebClient.Types.RedesignCatalog.ExportBasket;
namespace Next.Shell.WebClient.Types
{
    /// <summary>
    /// Export lifecycle hooks; the before-event lets a handler confirm or hold back the export
    /// through its args.
    /// </summary>
    public interface IExportBasketEvents
    {
        // Occurs before export completed.
        event EventHandler<BeforeExportBasketArgs> BeforeExportBasketCompleted;

        // Occurs after export completed.
        event EventHandler AfterExportBasketCompleted;
    }
}
