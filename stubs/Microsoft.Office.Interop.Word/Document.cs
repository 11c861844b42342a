// Stand-in for the office suite's Word API (Microsoft.Office.Interop.Word): a document and the window showing it.
// Only the members the project's add-ins read.
namespace Microsoft.Office.Interop.Word
{
	public interface Document
	{
		string FullName { get; }
	}

	public interface Window
	{
		bool EnvelopeVisible { get; }
		void GetPoint(out int ScreenPixelsLeft, out int ScreenPixelsTop, out int ScreenPixelsWidth, out int ScreenPixelsHeight, object obj);
	}
}
