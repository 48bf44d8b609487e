using System;

namespace MILATIA.WPF.Common.TMChronoComponents.Event
{
    /// <summary>
    /// Arguments of a single chrono's event (<see cref="TMChronoEventHandler"/>).
    /// </summary>
    public class TMChronoEventArgs : EventArgs
    {
    }

    /// <summary>
    /// Arguments of a chrono group's event (<see cref="TMChronoGroupEventHandler"/>).
    /// </summary>
    public class TMChronoGroupEventArgs : EventArgs
    {
    }
}
