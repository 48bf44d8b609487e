/*
 * Exposes three .NET events that fire when the matching public method is called: two carry the
 * string payload and the logout one carries none. The base TMJSEvents is built with the key
 * "tmJSEvents". Each event is raised only when a handler is attached.
 */
using System;
using TM.NutShell.Common.CefBrowser.Events;
using TM.NutShell.Common.Events;

namespace Next.Shell.Common.CefJsObjects
{
	public class NextTMJSEvents : TMJSEvents
	{
		private static readonly string NextEventName = "tmJSEvents";

		public NextTMJSEvents()
			: base(NextEventName)
		{
		}

		public event EventHandler<GenericEventArgs<string>> PartsLink24Redirected;

		public event EventHandler<GenericEventArgs<string>> ExportShoppingBasket;

		public event EventHandler NextShellLogout;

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
			// Logout handlers receive null event args, so they must not read the second parameter.
			NextShellLogout?.Invoke(this, null);
		}
	}
}
