namespace MILATIA.WPF.Enums
{
    using System;

    /// <summary>
    /// The caption buttons a window shows.
    /// </summary>
    [Flags]
    public enum EWindowButtonOption
    {
        None = 0,
        Minimize = 1,
        Maximize = 2,
        Close = 4
    }
}
