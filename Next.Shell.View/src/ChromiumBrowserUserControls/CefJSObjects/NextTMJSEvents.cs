/*
 * Exposes page-side calls as .NET events: the host registers an instance with the browser, and
 * script on the page calls PartslinkRedirect, OnExportShoppingBasket or Logout. Each call raises
 * the matching event, or does nothing when no handler is attached.
 */
using System;
using TM.NutShell.Common.CefBrowser.Events;
using TM.NutShell.Common.Events;

namespace Next.Shell.View.ChromiumBrowserUserControls.CefJSObjects
{
  public class NextTMJSEvents : TMJSEvents
  {
    public event EventHandler<GenericEventArgs<string>> PartsLink24Redirected;
    public event EventHandler<GenericEventArgs<string>> ExportShoppingBasket;
    public event EventHandler NextShellLogout;

    public NextTMJSEvents() : base(NextEventName)
    {
    }

    public void PartslinkRedirect(string data)
    {
      PartsLink24Redirected?.Invoke(this, new GenericEventArgs<string>(data));
    }

    public void OnExportShoppingBasket(string data)
    {
      ExportShoppingBasket?.Invoke(this, new GenericEventArgs<string>(data));
    }

    public void Logout()
    {
      // No event data is passed, so handlers of NextShellLogout receive null as their EventArgs.
      NextShellLogout?.Invoke(this, null);
    }

    /// <summary>
    /// Being static, this field can be used in the base(...) call, where instance members are not
    /// yet reachable.
    /// </summary>
    private static readonly string NextEventName = "tmJSEvents";
  }
}
