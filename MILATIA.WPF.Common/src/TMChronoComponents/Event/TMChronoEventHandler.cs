/*
 * Delegate signatures for chronometer events, taking a sender plus either TMChronoEventArgs or
 * TMChronoGroupEventArgs.
 */
using System;
using MILATIA.WPF.Common.TMChronoComponents.Constants;

namespace MILATIA.WPF.Common.TMChronoComponents.Event
{
    public delegate void TMChronoEventHandler(Object sender, TMChronoEventArgs e);
    
    public delegate void TMChronoGroupEventHandler(Object sender, TMChronoGroupEventArgs e);
}
