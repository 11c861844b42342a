// Stand-in for CefSharp (the Chromium Embedded Framework for .NET, not served by any registry): the browser,
// frame and request types that 208_MirilixWindowsChromium's handlers are handed. Nothing renders.
namespace CefSharp
{
	/// <summary>
	/// The browser control a handler belongs to.
	/// </summary>
	public interface IWebBrowser
	{
	}

	/// <summary>
	/// The browser behind the control.
	/// </summary>
	public interface IBrowser
	{
	}

	/// <summary>
	/// A frame of the page.
	/// </summary>
	public interface IFrame
	{
	}

	/// <summary>
	/// A request the browser is about to make.
	/// </summary>
	public interface IRequest
	{
		string Url { get; }
	}
}
