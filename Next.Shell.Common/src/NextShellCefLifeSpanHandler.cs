/*
 * Decides what happens to each CEF popup request. A blank target URL gets default popup handling.
 * Any other URL goes through a TargetUrlHandler chain (executable, media, document, different base
 * domain), and the popup is cancelled when the chain marks it handled.
 */
using CefSharp;
using Next.Shell.Common.TargetUrlHandling;
using System;

namespace Next.Shell.Common
{
	public class NextShellCefLifeSpanHandler : ILifeSpanHandler
	{
		/// <summary>
		/// Handed to the executable step of the chain on every popup request.
		/// </summary>
		public event EventHandler<string> DownloadAndExecute;

		public bool DoClose(IWebBrowser chromiumWebBrowser, IBrowser browser)
		{
			// Returning false lets CEF go on with its normal close.
			return false;
		}

		public void OnAfterCreated(IWebBrowser chromiumWebBrowser, IBrowser browser)
		{
			//Empty method of Interface
		}

		public void OnBeforeClose(IWebBrowser chromiumWebBrowser, IBrowser browser)
		{
			//Empty method of Interface
		}

		public bool OnBeforePopup(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, string targetUrl, string targetFrameName, WindowOpenDisposition targetDisposition, bool userGesture, IPopupFeatures popupFeatures, IWindowInfo windowInfo, IBrowserSettings browserSettings, ref bool noJavascriptAccess, out IWebBrowser newBrowser)
		{
			newBrowser = null;

			if (string.IsNullOrWhiteSpace(targetUrl))
			{
				return false;
			}

			var targetUrlHandler = new TargetUrlHandler(targetUrl);
			// Each '?.' skips the later steps once a step returns null, so the chain stops at the
			// first step that yields null.
			targetUrlHandler
				.HandleExecutable(DownloadAndExecute)
				?.HandleMediaUrl()?.HandleDocumentUrl()?.HandleDifferentBaseDomainUrl(chromiumWebBrowser);

			// In CefSharp, returning true cancels the popup; false lets CEF open it.
			return targetUrlHandler.IsHandled;
		}
	}
}
