/*
 * Two loading-indicator flags on an object that also supports property-change notification.
 */
using System.ComponentModel;

namespace MILATIA.WPF.Common.Interfaces
{
    public interface IShowLoading : INotifyPropertyChanged
    {
        bool ShowLoading { get; set; }
        bool ShowLoadingChild { get; set; }
    }
}
