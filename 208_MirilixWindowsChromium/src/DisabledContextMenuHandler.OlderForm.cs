/*
 * Suppresses the page's context menu in a CefSharp browser; since the class holds no state, the
 * single Default instance can be shared by any number of browsers.
 */
using CefSharp;

namespace Mirilix.Windows.Chromium
{
   public class DisabledContextMenuHandler : IContextMenuHandler
   {
      public static readonly DisabledContextMenuHandler Default = new DisabledContextMenuHandler();

      public void OnBeforeContextMenu( IWebBrowser browserControl , IBrowser browser , IFrame frame , IContextMenuParams parameters , IMenuModel model ) { }
      public bool OnContextMenuCommand( IWebBrowser browserControl , IBrowser browser , IFrame frame , IContextMenuParams parameters , CefMenuCommand commandId , CefEventFlags eventFlags )
      {
         return false; // Don't want any context menu.
      }
      public void OnContextMenuDismissed( IWebBrowser browserControl , IBrowser browser , IFrame frame ) { }
      /// <summary>
      /// Returning true tells CefSharp the menu is handled here, so no default menu appears and the
      /// callback is never used.
      /// </summary>
      public bool RunContextMenu( IWebBrowser browserControl , IBrowser browser , IFrame frame , IContextMenuParams parameters , IMenuModel model , IRunContextMenuCallback callback )
      {
         return true;
      }
   }
}
