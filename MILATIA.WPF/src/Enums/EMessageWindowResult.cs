namespace MILATIA.WPF.Enums
{
    /// <summary>
    /// The button a dialog was closed with. Ok and OK, Cancel and CANCEL are one value each under
    /// two spellings.
    /// </summary>
    public enum EMessageWindowResult
    {
        NotSpecified,
        Ok,
        OK = Ok,
        Cancel,
        CANCEL = Cancel,
        Yes,
        No,
        Retry
    }
}
