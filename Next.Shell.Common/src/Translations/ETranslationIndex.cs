/*
 * Takes each member's value from its constant in TranslationIndexes, so casting a member to its
 * integer type gives that constant.
 */
namespace Next.Shell.Common.Translations
{
    /// <summary>
    /// The texts of the browser's context menu commands, by their <see cref="TranslationIndexes"/>.
    /// </summary>
    public enum ETranslationIndex
    {
        /// <summary>
        /// Member order carries no meaning here; two members whose constants are equal would be the
        /// same value.
        /// </summary>
        Back = TranslationIndexes.BackNST,
        Forward = TranslationIndexes.ForwardNST,
        Print = TranslationIndexes.PrintNST,
        ShowDevTools = TranslationIndexes.ShowDevToolsNST,
        ViewSource = TranslationIndexes.ViewSourceNST,
        Reload = TranslationIndexes.ReloadNST,
        StopLoad = TranslationIndexes.StopLoadNST,
        Undo = TranslationIndexes.UndoNST,
        Redo = TranslationIndexes.RedoNST,
        Cut = TranslationIndexes.CutNST,
        Copy = TranslationIndexes.CopyNST,
        Paste = TranslationIndexes.PasteNST,
        Delete = TranslationIndexes.DeleteNST,
        SelectAll = TranslationIndexes.SelectAllNST,
        CloseDevTools = TranslationIndexes.CloseDevToolsNST
    }
}
