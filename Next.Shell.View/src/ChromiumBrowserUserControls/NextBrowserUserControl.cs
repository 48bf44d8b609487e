/*
 * Hosts the NextBrowser element in a WPF control and prepares it in one pass per instance. Each
 * constructor first runs InitializeComponent, which creates NextBrowser, and then
 * InitializeBrowser. InitializeBrowser registers the two script objects, attaches the
 * context-menu, request, life-span and download handlers, and fills the command-to-translation
 * map. Later calls to UpdateContextMenuItems turn that map into menu texts. Address values and
 * navigation calls go straight to the browser. Downloads reported by either handler come back out
 * through the control's DownloadAndExecute event.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using CefSharp;
using CefSharp.Wpf;
using Next.Shell.Common;
using Next.Shell.Common.CefBrowser.JSObjects;
using Next.Shell.Common.Translations;
using Next.Shell.View.ChromiumBrowserUserControls.CefJSObjects;
using TM.NutShell.Common.CefBrowser.Enums;
using TM.NutShell.Common.CefBrowser.Errors.Cef.EventArgs;
using TM.NutShell.Common.CefBrowser.Errors.Http.EventArgs;
using TM.NutShell.Common.CefBrowser.Handlers;

namespace Next.Shell.View.ChromiumBrowserUserControls
{
  public partial class NextBrowserUserControl : UserControl
  {
    /// <summary>
    /// Maps each context-menu command to the integer index of its translation text. It is filled
    /// once by InitializeContextMenuTranslations, and UpdateContextMenuItems translates every entry
    /// in it.
    /// </summary>
    private readonly Dictionary<ECefMenuCommands, int> cefCommandTranslationIndexes = new Dictionary<ECefMenuCommands, int>();
    
    private readonly NextTMJSEvents tMJSEvents;
    private readonly NextTMJSShellMeta tMjsLog;

    public NextBrowserUserControl(NextTMJSEvents jsEvents, NextTMJSShellMeta jsLog)
    {
      InitializeComponent();

      tMJSEvents = jsEvents;
      tMjsLog = jsLog;

      // Each object is registered under its own JSEventKey, and page script reaches it by that
      // name.
      InitializeBrowser(tMJSEvents.JSEventKey, tMJSEvents, tMjsLog.JSEventKey, tMjsLog, new NextShellCefRequestHandler());
    }

    public NextBrowserUserControl(NextBrowserUserControlParameters parameters)
    {
      InitializeComponent();

      InitializeBrowser(parameters.JsEvents.JSEventKey, parameters.JsEvents, parameters.TMJsMeta.JSEventKey, parameters.TMJsMeta,
        new NextShellCefRequestHandler(parameters.CatId, parameters.NextShellConfiguration, parameters.SettingsController));
    }

    private void InitializeBrowser(string jsEventsKey, object jsEvents, string jsMetaKey, object jsMeta, NextShellCefRequestHandler requestHandler)
    {
      NextBrowser.RegisterJsObject(jsEventsKey, jsEvents);
      NextBrowser.RegisterJsObject(jsMetaKey, jsMeta);

      NextBrowser.CefBrowserContextMenuHandler = new BaseContextMenuHandler(NextBrowser.GetBrowser());
      NextBrowser.BrowserRequestHandler = requestHandler;
      
      var nextBrowserLifeSpanHandler = new NextShellBrowserLifeSpanHandler();
      // Both this handler and the download handler below feed the same forwarding method, so
      // subscribers get downloads from either source.
      nextBrowserLifeSpanHandler.DownloadAndExecute += OnDownloadAndExecute;
      NextBrowser.BrowserLifeSpanHandler = nextBrowserLifeSpanHandler;

      var cefBrowserDownloadHandler = new CefBrowserDownloadHandler();
      cefBrowserDownloadHandler.DownloadAndExecute += OnDownloadAndExecute;
      NextBrowser.BrowserDownloadHandler = cefBrowserDownloadHandler;

      InitializeContextMenuTranslations();
    }

    public event EventHandler<string> DownloadAndExecute;

    /// <summary>
    /// The change callback copies each new value to NextBrowser.Address, which starts navigation.
    /// The default is null, and setting the same value again raises no change, so no navigation
    /// follows.
    /// </summary>
    public static readonly DependencyProperty AddressProperty =
      DependencyProperty.Register("Address", typeof(string), typeof(NextBrowserUserControl),
        new PropertyMetadata(null, (d, e) => ((NextBrowserUserControl)d).NextBrowser.Address = (string)e.NewValue));

    public string Address
    {
      get => (string) GetValue(AddressProperty);
      set => SetValue(AddressProperty, value);
    }

    public bool CanGoBack => NextBrowser?.GetBrowser().CanGoBack ?? false;

    public bool CanGoForward => NextBrowser?.GetBrowser().CanGoForward ?? false;

    /// <summary>
    /// Holds a callback supplied by the host. Its default is null.
    /// </summary>
    public static readonly DependencyProperty FailedStatusCodeDetectedProperty = DependencyProperty.Register(
      "FailedStatusCodeDetected", typeof(Action<HttpStatusCodeEventArgs>), typeof(NextBrowserUserControl),
      new PropertyMetadata(null));

    public Action<HttpStatusCodeEventArgs> FailedStatusCodeDetected
    {
      get => (Action<HttpStatusCodeEventArgs>) GetValue(FailedStatusCodeDetectedProperty);
      set => SetValue(FailedStatusCodeDetectedProperty, value);
    }

    public static readonly DependencyProperty CefBrowserErrorCodeDetectedProperty = DependencyProperty.Register(
      "CefBrowserErrorCodeDetected", typeof(Action<CefLoadErrorEventArgs>), typeof(NextBrowserUserControl),
      new PropertyMetadata(null));

    public Action<CefLoadErrorEventArgs> CefBrowserErrorCodeDetected
    {
      get => (Action<CefLoadErrorEventArgs>) GetValue(CefBrowserErrorCodeDetectedProperty);
      set => SetValue(CefBrowserErrorCodeDetectedProperty, value);
    }

    public void AddPartsLinkArticlesToShoppingCart(string jsonArticleObject)
    {
      // The first script must define a global named x, because the second script posts x to the
      // parent window under the key addOePartsToBasket. Reversing the two calls would post before
      // x exists.
      NextBrowser.ExecuteJavaScriptAsync(jsonArticleObject);
      NextBrowser.ExecuteJavaScriptAsync("parent.postMessage({ addOePartsToBasket: x }, '*');");
    }

    /// <summary>
    /// Gives the context menu the texts of a catalogue's own language.
    /// </summary>
    public void UpdateContextMenuItems(short languageId)
    {
      // This overload translates into the given language; the overload below uses the language
      // manager's current language.
      UpdateContextMenuItems(index => LanguageManager.Instance.GetTranslation(index, languageId));
    }

    public void UpdateContextMenuItems()
    {
      UpdateContextMenuItems(index => LanguageManager.Instance.GetTranslation(index));
    }

    /// <summary>
    /// Builds one text per entry in cefCommandTranslationIndexes. For example, the key Back with
    /// value (int)ETranslationIndex.Back becomes Back mapped to translate of that index. The whole
    /// set is then passed to the browser in one call.
    /// </summary>
    private void UpdateContextMenuItems(Func<int, string> translate)
    {
      var contextMenuDescriptions = new Dictionary<ECefMenuCommands, string>();

      foreach (var translation in cefCommandTranslationIndexes)
      {
        contextMenuDescriptions.Add(translation.Key, 
          translate(translation.Value));
      }

      NextBrowser.UpdateDescription(contextMenuDescriptions);
    }

    public void ReloadPage()
    {
      // The cast yields null when the browser is not a ChromiumWebBrowser, and then the reload is
      // silently skipped.
      var chromiumWebBrowser = NextBrowser.GetBrowser() as ChromiumWebBrowser;
      chromiumWebBrowser?.ReloadCommand.Execute(null);
    }
    
    public void GoBack()
    {
      NextBrowser.GetBrowser().Back();
    }
    
    public void GoForward()
    {
      NextBrowser.GetBrowser().Forward();
    }

    private void OnDownloadAndExecute(object sender, string e)
    {
      // The sender is passed through unchanged, so handlers receive the originating handler
      // object, not this control.
      DownloadAndExecute?.Invoke(sender, e);
    }
    
    /// <summary>
    /// Registers 15 commands: eight for navigation, printing, source view, developer tools and
    /// loading, and seven for editing. Dictionary.Add throws on a duplicate key, so this may run
    /// only once per instance.
    /// </summary>
    private void InitializeContextMenuTranslations()
    {
      cefCommandTranslationIndexes.Add(ECefMenuCommands.Back, (int) ETranslationIndex.Back);
      cefCommandTranslationIndexes.Add(ECefMenuCommands.Forward, (int) ETranslationIndex.Forward);
      cefCommandTranslationIndexes.Add(ECefMenuCommands.Print, (int) ETranslationIndex.Print);
      cefCommandTranslationIndexes.Add(ECefMenuCommands.ViewSource, (int) ETranslationIndex.ViewSource);
      cefCommandTranslationIndexes.Add(ECefMenuCommands.ShowDevTools, (int)ETranslationIndex.ShowDevTools);
      cefCommandTranslationIndexes.Add(ECefMenuCommands.CloseDevTools, (int) ETranslationIndex.CloseDevTools);
      cefCommandTranslationIndexes.Add(ECefMenuCommands.Reload, (int) ETranslationIndex.Reload);
      cefCommandTranslationIndexes.Add(ECefMenuCommands.StopLoad, (int) ETranslationIndex.StopLoad);

      cefCommandTranslationIndexes.Add(ECefMenuCommands.Undo, (int) ETranslationIndex.Undo);
      cefCommandTranslationIndexes.Add(ECefMenuCommands.Redo, (int) ETranslationIndex.Redo);
      cefCommandTranslationIndexes.Add(ECefMenuCommands.Cut, (int) ETranslationIndex.Cut);
      cefCommandTranslationIndexes.Add(ECefMenuCommands.Copy, (int) ETranslationIndex.Copy);
      cefCommandTranslationIndexes.Add(ECefMenuCommands.Paste, (int) ETranslationIndex.Paste);
      cefCommandTranslationIndexes.Add(ECefMenuCommands.Delete, (int) ETranslationIndex.Delete);
      cefCommandTranslationIndexes.Add(ECefMenuCommands.SelectAll, (int) ETranslationIndex.SelectAll);
    }
  }
}
