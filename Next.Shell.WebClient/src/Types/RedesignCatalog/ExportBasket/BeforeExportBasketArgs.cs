/*
 * Lets an event handler report the outcome of a confirmation before the basket export.
 */
using System;
using Next.Shell.WebClient.Interfaces;

namespace Next.Shell.WebClient.Types.RedesignCatalog.ExportBasket
{
    public class BeforeExportBasketArgs : EventArgs, IBeforeExportBasketArgs
    {
        public bool ConfirmationResult { get; set; }
    }
}
