namespace MILATIA.Updater.V2.Client.UI.ViewModel.Message
{
    /// <summary>
    /// Result of a message box; a caller compares it with the buttons that were shown.
    /// </summary>
    public enum WPFMessageBoxResult
    {
        Yes,
        No,
        Ok,
        Cancel,
        Close,
    }

    /// <summary>
    /// Button sets a message box can show; each maps onto values of WPFMessageBoxResult.
    /// </summary>
    public enum WPFMessageBoxButtons
    {
        YesNo,
        YesNoCancel,
        OKCancel,
        OKClose,
        OK,
        Close,
    }

    /// <summary>
    /// A simple lightweight img source enum
    /// </summary>
    public enum WPFMessageBoxImage
    {
        /// <summary>Information icon.  Displays as a white 'i' in a blue circle.</summary>
        Information,
        /// <summary>Question icon. Displays as a white '?' in a blue circle.</summary>
        Question,
        /// <summary>Error icon.  Displays as a white 'X' in a red circle.</summary>
        Error,
        /// <summary>OK icon.  Displays as a white 'v' underneath a green circle.</summary>
        OK,
        /// <summary>Alert icon.  Displays as a black '!' in a yellow triangle.</summary>
        Alert,
        /// <summary>No icon.  Nothing is displayed.</summary>
        Default
    }
}
