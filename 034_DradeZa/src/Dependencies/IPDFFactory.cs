using Mirilix.Fonts;
using DradeZa.Fonts;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.JavaScript;
using DradeZa.PDFGraphics.ColorSpace.Patterns.Hatch;
using DradeZa.PDFGraphics.Rendering;
using Mirilix.Types.Core.Interfaces;

namespace DradeZa.Dependencies
{
	/// <summary>
	/// We will provide a singlton factory. It will register itself with the PDFGraphicsController when the plugin is loaded.
	///
	/// ForcesPDF needs to be able to create objects via a custom factory that we implement
	/// </summary>
	public interface IPDFFactory
	{
		/// <summary>
		/// Changes which factory GetActiveGraphicsFactory returns afterwards.
		/// </summary>
		void SetActiveGraphicsFactory(GraphicsFactory pFactory);

		/// <summary>
		/// RFS Graphics Factory is the factory for rasterizing a PDF document.
		/// </summary>
		IPDFGraphicsFactory RFSGraphicsFactory { get; }
		/// <summary>
		/// The active factory can differ from the UI factory and from the rasterizing
		/// RFSGraphicsFactory.
		/// </summary>
		IPDFGraphicsFactory GetActiveGraphicsFactory();
		IPDFGraphicsFactory GetUIGraphicsFactory();

		IFontServiceProvider GetFontServiceProvider();

		IFontCache GetFontCache();
		IPDFPathResolver GetPDFPathResolver();
		APreferences CreatePreferences();

		/// <summary>
		/// Normalizes a file name so that equal files produce equal lookup keys.
		/// </summary>
		string CleanseFilenameForLookup(string pFilename);

		IMessageItem CreateMessageItem(FormatterMessageType pFormatterMessageType, string pMessage);

		string[] GetFontFiles();

		IJSAppProvider GetJSAppProvider();
		IJSConsoleProvider GetJSConsoleProvider();

		ILineStyle GetLineStyle(string lineStyleName);
		/// <summary>
		/// pattern is a dash array, and cloudIntensity selects a cloud-style border.
		/// </summary>
		ILineStyle GetBuiltInLineStyle(float[] pattern, float cloudIntensity);
		HatchPattern GetHatchPattern(string hatchPatternName);
		IFontItem GetFontItem(PDFFontItem fontItem);
	}
}
