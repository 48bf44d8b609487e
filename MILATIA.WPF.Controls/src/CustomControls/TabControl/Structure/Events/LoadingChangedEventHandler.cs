/*
 * Delegate signature for handlers of loading-change events carrying LoadingChangedEventArgs.
 */
namespace MILATIA.WPF.Controls.CustomControls.TabControl.Structure.Events {
    
    public delegate void LoadingChangedEventHandler(object sender, LoadingChangedEventArgs e);
}
