// Stand-in for CefSharp (the Chromium Embedded Framework for .NET, not served by any registry): the context
// menu handler interface and the types its members name, as 208_MirilixWindowsChromium's
// DisabledContextMenuHandler implements it.
namespace CefSharp
{
	/// <summary>
	/// What was right-clicked.
	/// </summary>
	public interface IContextMenuParams
	{
	}

	/// <summary>
	/// The context menu's items.
	/// </summary>
	public interface IMenuModel
	{
	}

	/// <summary>
	/// Lets a handler that shows its own menu report the choice.
	/// </summary>
	public interface IRunContextMenuCallback
	{
	}

	/// <summary>
	/// A context menu command's id.
	/// </summary>
	public enum CefMenuCommand
	{
	}

	/// <summary>
	/// The keys and mouse buttons held with a command.
	/// </summary>
	public enum CefEventFlags
	{
	}

	public interface IContextMenuHandler
	{
		void OnBeforeContextMenu(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model);

		bool OnContextMenuCommand(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IContextMenuParams parameters, CefMenuCommand commandId, CefEventFlags eventFlags);

		void OnContextMenuDismissed(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame);

		/// <summary>
		/// True where the handler shows the menu itself (or none).
		/// </summary>
		bool RunContextMenu(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model, IRunContextMenuCallback callback);
	}
}
