extern alias smjs;
using System;
using System.IO;
using Mirilix.Core.Utilities;
using Mirilix.Fonts;
using DradeZa.Annotations;
using DradeZa.Fonts;
using DradeZa.Forms.Signature;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.ColorSpace.Patterns.Hatch;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics3D.Scene;
using DradeZa.PDFTypes.Extended;
using DradeZa.Security;
using DradeZa.Util.Report;
using DradeZa.Dependencies.DocComponents;
using DradeZa.JavaScript;

namespace DradeZa.Dependencies
{

   /// <summary>
   /// A Simple factory that Incapsules common creation methods for our dependencies.
   /// </summary>
   public interface IFactory
   {
      #region Dependant methods

      /// <summary>
      /// Creates the Mime Type Resolver.
      /// </summary>
      /// <returns></returns>
      IMIMETypeResolver GetMIMETypeResolver();

      /// <summary>
      /// Creates the font service provider.
      /// </summary>
      /// <returns></returns>
      IFontServiceProvider GetFontServiceProvider();

      /// <summary>
      /// Creates the font cache.
      /// </summary>
      /// <returns></returns>
      IFontCache GetFontCache();

      /// <summary>
      /// Creates the path resolver.
      /// </summary>
      /// <returns></returns>
      IPathResolver GetPathResolver();

      #region Create PDFGraphics

      /// <summary>
      /// Creates the comand center3 d.
      /// </summary>
      /// <param name="pScene">The scene.</param>
      /// <returns></returns>
      ICommandCenter3D CreateCommandCenter3D(Scene3D pScene);

      /// <summary>
      /// Dependant method for creating PDF Graphics
      /// </summary>
      /// <param name="bitmap">The bitmap.</param>
      /// <param name="pPDFGraphicType">Type of the p PDF graphic.</param>
      /// <returns></returns>
      APDFGraphics CreatePDFGraphics(IPDFBitmap bitmap, APDFGraphicsType pPDFGraphicType);

      /// <summary>
      /// Creates the PDF graphics.
      /// </summary>
      /// <param name="pBasePDFGraphics">The p base PDF graphics.</param>
      /// <param name="pUsedTileGraphicsState">if set to <c>true</c> [p used tile graphics state].</param>
      /// <param name="bitmap">The bitmap.</param>
      /// <param name="pPDFGraphicType">Type of the p PDF graphic.</param>
      /// <returns></returns>
      APDFGraphics CreatePDFGraphics(APDFGraphics pBasePDFGraphics, bool pUsedTileGraphicsState, IPDFBitmap bitmap, APDFGraphicsType pPDFGraphicType);

      /// <summary>
      /// Creates the PDF graphics extended.
      /// </summary>
      /// <param name="bitmap">The bitmap.</param>
      /// <param name="pPDFGraphicType">Type of the p PDF graphic.</param>
      /// <returns></returns>
      APDFGraphics CreatePDFGraphicsExtended(IPDFBitmap bitmap, APDFGraphicsType pPDFGraphicType);

      #endregion

      /// <summary>
      /// Dependant method that creates our IPDFBitmap's
      /// </summary>
      /// <param name="pFileName"></param>
      /// <returns></returns>
      IPDFBitmap CreatePDFBitmap(string pFileName);

      /// <summary>
      /// Creates the PDF bitmap.
      /// </summary>
      /// <param name="pStream">The p stream.</param>
      /// <returns></returns>
      IPDFBitmap CreatePDFBitmap(Stream pStream);

      /// <summary>
      /// Creates the PDF bitmap from file.
      /// </summary>
      /// <param name="pIsFolder">if set to <c>true</c> [p is folder].</param>
      /// <param name="pFileExt">The p file ext.</param>
      /// <returns></returns>
      IPDFBitmap CreatePDFBitmap(bool pIsFolder, string pFileExt);

      /// <summary>
      /// Creates the PDF bitmap.
      /// </summary>
      /// <param name="pWidth">Width of the p.</param>
      /// <param name="pHeight">Height of the p.</param>
      /// <param name="pPixelFormat">The p pixel format.</param>
      /// <param name="pRenderScale">The p render scale.</param>
      /// <returns></returns>
      IPDFBitmap CreatePDFBitmap(int pWidth, int pHeight, PDFPixelFormat pPixelFormat, float pRenderScale = 1.0F);

      /// <summary>
      /// Creates the PDF bitmap.
      /// </summary>
      /// <param name="pWidth">Width of the p.</param>
      /// <param name="pHeight">Height of the p.</param>
      /// <param name="pPixelFormat">The p pixel format.</param>
      /// <param name="pData">The p data.</param>
      /// <param name="pPaletteEntries">The p palette entries.</param>
      /// <returns></returns>
      IPDFBitmap CreatePDFBitmap(int pWidth, int pHeight, PDFPixelFormat pPixelFormat, byte[] pData, int[] pPaletteEntries);

      /// <summary>
      /// Creates the PDF bitmap.
      /// </summary>
      /// <param name="pWidth">Width of the p.</param>
      /// <param name="pHeight">Height of the p.</param>
      /// <param name="pStride">The p stride.</param>
      /// <param name="pPDFPixelFormat">The p PDF pixel format.</param>
      /// <param name="pFixedDataPtr">The p fixed data PTR.</param>
      /// <param name="pPaletteEntries">The p palette entries.</param>
      /// <returns></returns>
      IPDFBitmap CreatePDFBitmap(int pWidth, int pHeight, int pStride, PDFPixelFormat pPDFPixelFormat, IntPtr pFixedDataPtr, int[] pPaletteEntries);

      /// <summary>
      /// Create the PDF bitmap and allow stripping for annotations based off
      /// of the page buffer.
      /// </summary>
      /// <param name="pPage">the page</param>
      /// <param name="pPDFContent">the pdf content</param>
      /// <param name="pWidth">the width</param>
      /// <param name="pHeight">the height</param>
      /// <param name="pPDFPixelFormat">the pixel format</param>
      /// <param name="pInterpolate"></param>
      /// <param name="pAllowStripping"></param>
      /// <returns>
      /// the PDF bitmap.
      /// </returns>
      IPDFBitmap CreatePDFBitmap(Page pPage, PDFContent pPDFContent, int pWidth, int pHeight, PDFPixelFormat pPDFPixelFormat, bool pAllowStripping, bool pInterpolate);

      /// <summary>
      /// Creates the PDF bitmap with nearest neighbor interpolation no interpolation.
      /// </summary>
      /// <param name="pWidth">Width of the p.</param>
      /// <param name="pHeight">Height of the p.</param>
      /// <param name="pPDFPixelFormat">The p PDF pixel format.</param>
      /// <returns></returns>
      IPDFBitmap CreatePDFBitmapNoInterpolation(int pWidth, int pHeight, PDFPixelFormat pPDFPixelFormat);

      /// <summary>
      /// Dependant method that creates our IPDFGraphicsPath's
      /// </summary>
      /// <returns></returns>
      IPDFGraphicsPath CreateGraphicsPathDynamic();

      /// <summary>
      /// Creates the static 3D image.
      /// </summary>
      /// <param name="pAnnotation3D">The p annotation3 d.</param>
      /// <param name="pWidth">Width of the p.</param>
      /// <param name="pHeight">Height of the p.</param>
      /// <param name="pFlipImage">if set to <c>true</c> [p flip image].</param>
      /// <returns></returns>
      IPDFBitmap Get3DImageStatic(Annotation3D pAnnotation3D, int pWidth, int pHeight, bool pFlipImage);

      /// <summary>
      /// Creates the PDF font service provider.
      /// </summary>
      /// <param name="pFont">The p font.</param>
      /// <returns></returns>
      IFontServiceProvider CreatePDFFontServiceProvider(PDFFont pFont);

      /// <summary>
      /// Creates the security handler.
      /// </summary>
      /// <param name="pDocSecurityManager">The p doc security manager.</param>
      /// <param name="pFilter">The p filter.</param>
      /// <returns></returns>
      ISecurityHandler CreateSecurityHandler(DocSecurityManager pDocSecurityManager, string pFilter);

      /// <summary>
      /// Creates the preferences.
      /// </summary>
      /// <returns></returns>
      APreferences CreatePreferences();

      /// <summary>
      /// Creates the doc component manager.
      /// </summary>
      /// <param name="pFactory">The p factory.</param>
      /// <param name="pDocument">The p document.</param>
      /// <returns></returns>
      IDocComponentManager<Document> CreateDocComponentManager(IDocComponentFactory pFactory, Document pDocument);

      /// <summary>
      /// Creates the doc component factory.
      /// </summary>
      /// <returns></returns>
      IDocComponentFactory CreateDocComponentFactory();

      /// <summary>
      /// Gets the product information.
      /// </summary>
      /// <returns></returns>
      IProductInformation GetProductInformation();

      /// <summary>
      /// Gets the list separator.
      /// </summary>
      /// <value>The list separator.</value>
      string ListSeparator { get; }

      /// <summary>
      /// Correct file separators
      /// </summary>
      /// <param name="pFilename"></param>
      /// <returns></returns>
      string CleanseFilenameForLookup(string pFilename);

      /// <summary>
      /// Gets the invoker.
      /// </summary>
      /// <returns></returns>
      IMainThreadInvoker GetInvoker();

      /// <summary>
      /// Rebuilds the doc event.
      /// </summary>
      /// <param name="pDoc">The p doc.</param>
      /// <param name="pText">The p text.</param>
      void RebuildDocEvent(Document pDoc, string pText);

      /// <summary>
      /// Creates the message item.
      /// </summary>
      /// <param name="pFormatterMessageType">Type of the p formatter message.</param>
      /// <param name="pMessage">The p message.</param>
      /// <returns></returns>
      IMessageItem CreateMessageItem(FormatterMessageType pFormatterMessageType, string pMessage);

      /// <summary>
      /// Creates the curve fitter.
      /// </summary>
      /// <returns></returns>
      ICurveFitter CreateCurveFitter();

      /// <summary>
      /// Gets the fonts folder.
      /// </summary>
      /// <returns></returns>
      string GetFontsFolder();

      /// <summary>
      /// Gets the user data folder.
      /// </summary>
      /// <returns></returns>
      string GetUserDataFolder();

      /// <summary>
      /// Gets the program data folder.
      /// </summary>
      /// <returns></returns>
      string GetProgramDataFolder();

      /// <summary>
      /// Creates the hatch pattern renderer.
      /// </summary>
      /// <param name="pHatchPattern">The p hatch pattern.</param>
      /// <returns></returns>
      IHatchPatternRenderer CreateHatchPatternRenderer(HatchPattern pHatchPattern);

      /// <summary>
      /// Gets the hit test factory.
      /// </summary>
      /// <returns></returns>
      IHitTestFactory GetHitTestFactory();

      /// <summary>
      /// Gets the form utility.
      /// </summary>
      /// <returns></returns>
      IFormUtility GetFormUtility();

      /// <summary>
      /// Gets the PDF signature validation renderer.
      /// </summary>
      /// <returns></returns>
      ISignatureValidationRenderer GetSignatureValidationRenderer();

      /// <summary>
      /// get the pdf dll loader
      /// </summary>
      /// <returns></returns>
      IDllLoader GetDllLoader();

      /// <summary>
      /// Gets the PDF signature processor.
      /// </summary>
      /// <returns></returns>
      ISignatureProcessor GetSignatureProcessor();

      /// <summary>
      /// Retrieves the whether the file has at least Read, GenericWrite or Full control rights.
      /// </summary>
      /// <param name="pFilePath"></param>
      /// <returns></returns>
      BBFileAccessEnum GetFileAccess(string pFilePath);

      /// <param name="pFileName"></param>
      /// <returns>A Preview Client Pipe Checker class instance</returns>
      IPreviewClientPipeChecker CreatePreviewClientPipeChecker(string pFileName);

      /// <summary>
      /// Removes the preview registered for this file under the given open-share ID; the add method
      /// is its pairing counterpart.
      /// </summary>
      void PreviewShareFileClearPreview(string pOpenSharedID, string pFileName);

      /// <summary>
      /// Registers a preview for this file under the given open-share ID, to be removed by the
      /// clear method.
      /// </summary>
      void PreviewShareFileAddPreview(string pOpenSharedID, string pFileName);

      /// <param name="pFileInfo"></param>
      /// <returns>whether a file has the ReadyOnly local attribute.  Not associated with your computer being in Work or Home Mode.
      /// You should always ask this function when determining if a file is readonly</returns>
      bool GetIsFileReadOnly(FileInfo pFileInfo);

      /// <summary>
      /// Sets or clears the read-only attribute; read it back through GetIsFileReadOnly rather than
      /// the file attributes directly.
      /// </summary>
      void SetIsFileReadOnly(FileInfo pFileInfo, bool pIsReadOnly);

      /// <summary>
      /// Scales the specified p size.
      /// </summary>
      /// <param name="pSize">Size of the p.</param>
      /// <returns></returns>
      int ScaleForUI(int pSize);

      /// <summary>
      /// Factor that ScaleForUI applies to UI sizes; 1.0 means no scaling.
      /// </summary>
      float UIScaleFactor { get; }

      /// <summary>
      /// Creates the synchronous timer.
      /// </summary>
      /// <returns></returns>
      ISynchronousTimer CreateSynchronousTimer();
      /// <summary>
      /// Gets the library loader.
      /// </summary>
      /// <returns></returns>
      smjs::Mirilix.JavaScript.Interfaces.ILibraryLoader CreateLibraryLoader();

      /// <summary>
      /// Creates the component that shows previews of file attachments.
      /// </summary>
      IFileAttachmentPreviewer CreateFileAttachmentPreviewer();

      /// <summary>
      /// Supplies the app object that document JavaScript runs against.
      /// </summary>
      IJSAppProvider GetJSAppProvider();

      /// <summary>
      /// Supplies the console that document JavaScript writes to.
      /// </summary>
      IJSConsoleProvider GetJSConsoleProvider();

      /// <summary>
      /// Supplies HTTP access for document JavaScript.
      /// </summary>
      IJSHTTPProvider GetJSHTTPProvider();

      /// <summary>
      /// Supplies the factory used to build reports.
      /// </summary>
      IReportFactory GetReportFactory();

      #endregion
   }
}
