/*
 * Exposes a ValueChanged event that uses the standard property-changed handler signature.
 */
using System.ComponentModel;

namespace MILATIA.WPF.Common.Interfaces
{
    public interface INotifyValueChanged
    {
        event PropertyChangedEventHandler ValueChanged;
    }
}
