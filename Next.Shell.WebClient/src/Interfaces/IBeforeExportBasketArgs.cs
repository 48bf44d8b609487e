namespace Next.Shell.WebClient.Interfaces
{
    /// <summary>
    /// Set by a handler before a basket export: true empties the basket after the export.
    /// </summary>
    public interface IBeforeExportBasketArgs
    {
        bool ConfirmationResult { get; set; }
    }
}
