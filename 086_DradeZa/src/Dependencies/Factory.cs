extern alias smjs;
using System;
using System.Drawing.Drawing2D;
using System.IO;
using Mirilix.Core.Utilities;
using Mirilix.Fonts;
using smjs::Mirilix.JavaScript.Interfaces;
using DradeZa.Annotations;
using DradeZa.Dependencies.DocComponents;
using DradeZa.Fonts;
using DradeZa.Fonts.Cache;
using DradeZa.Forms.Signature;
using DradeZa.JavaScript;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.ColorSpace.Patterns.Hatch;
using DradeZa.PDFGraphics3D.Scene;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Properties;
using DradeZa.Security;
using DradeZa.Util;
using DradeZa.Util.Report;

namespace DradeZa.Dependencies
{
    /// <summary>
    /// Provide all the environment dependent objects for use by C# PDF
    /// </summary>
    public abstract class Factory : IFactory
    {
        #region Member Variables

        /// <summary>
        /// Process-wide instance that every static caller reaches through Worker. It stays null
        /// until Create is called, so setup has to run before any code that reads Worker.
        /// </summary>
        private static IFactory s_oFactory;
        /// <summary>
        /// Kept apart from the public factory and exposed only through the internal Internal
        /// property. It is null until CreateInternalFactory has been called.
        /// </summary>
        private static ICoreInternalFactory s_oCoreInternalFactory;

        /// <summary>
        /// Lazy defers FontCache.Create until the first GetFontCache call. Each Factory instance
        /// holds its own cache, so only one instance should be registered if a single shared cache
        /// is wanted.
        /// </summary>
        private readonly System.Lazy<FontCache> m_oFontCacheResolver = new System.Lazy<FontCache>(() => FontCache.Create());
        /// <summary>
        /// Created on first use and then reused, so every GetJSConsoleProvider call on one factory
        /// returns the same console provider.
        /// </summary>
        private readonly System.Lazy<JSConsoleProviderBase> m_oJSConsoleProviderBaseResolver = new System.Lazy<JSConsoleProviderBase>(() => new JSConsoleProviderBase());

        #endregion

        #region Abstract Functions

        /// <summary>
        /// Fetches a new IMIMETypeResolver 
        /// </summary>
        /// <returns></returns>
        public abstract IMIMETypeResolver GetMIMETypeResolver();

        /// <summary>
        /// Gets a Font Service Provider
        /// </summary>
        /// <returns></returns>
        public abstract IFontServiceProvider GetFontServiceProvider();

        /// <summary>
        /// Fetches a new IPathResolver 
        /// </summary>
        /// <returns></returns>
        public abstract IPathResolver GetPathResolver();

        /// <summary>
        /// Creates an APDFGraphics Object based on the requested type
        /// </summary>
        /// <param name="bitmap">The Underlying bitmap Object that all graphics content will be drawn into</param>
        /// <param name="pPDFGraphicType">The Desired Graphics Type to create</param>
        /// <returns></returns>
        public abstract APDFGraphics CreatePDFGraphics(IPDFBitmap bitmap, APDFGraphicsType pPDFGraphicType);

        /// <summary>
        /// Creates an APDFGraphics Object based on the requested type
        /// </summary>
        /// <param name="pBasePDFGraphics"></param>
        /// <param name="pUsedTileGraphicsState"></param>
        /// <param name="bitmap"></param>
        /// <param name="pPDFGraphicType"></param>
        /// <returns></returns>
        public abstract APDFGraphics CreatePDFGraphics(APDFGraphics pBasePDFGraphics, bool pUsedTileGraphicsState,
                                                       IPDFBitmap bitmap, APDFGraphicsType pPDFGraphicType);

        /// <summary>
        /// Creates an APDFGraphics Object based on the requested type
        /// </summary>
        /// <param name="bitmap">The Underlying bitmap Object that all graphics content will be drawn into</param>
        /// <param name="pPDFGraphicType">The Desired Graphics Type to create</param>
        /// <returns></returns>
        public abstract APDFGraphics CreatePDFGraphicsExtended(IPDFBitmap bitmap, APDFGraphicsType pPDFGraphicType);

        /// <summary>
        /// Creates an IPDFBitmap of bitmap
        /// </summary>
        /// <param name="pIsFolder">True if the parent file is a folder / packaged pdf and will therefore require special handling when loading the thumbnail</param>
        /// <param name="pFileExt">File extension</param>
        /// <returns></returns>
        public abstract IPDFBitmap CreatePDFBitmap(bool pIsFolder, string pFileExt);

        /// <summary>
        /// open a pdf image from a specific file path
        /// </summary>
        /// <param name="pFileName">fullpath to file</param>
        /// <returns></returns>
        public abstract IPDFBitmap CreatePDFBitmap(string pFileName);

        /// <summary>
        /// opens a a pdf image from a stream object
        /// </summary>
        /// <param name="pStream"></param>
        /// <returns></returns>
        public abstract IPDFBitmap CreatePDFBitmap(Stream pStream);

        /// <summary>
        /// Creates an empty bitmap of a specific width and height
        /// </summary>
        /// <param name="pWidth"></param>
        /// <param name="pHeight"></param>
        /// <param name="pPixelFormat"></param>
        /// <param name="pRenderScale">This value is tied to the apps UI setting for rendering images at larger resolution.  It will be passed in and used when calculating the backing memory block for the image data gray=1.0F, color=2.0F.</param>
        /// <returns></returns>
        public abstract IPDFBitmap CreatePDFBitmap(int pWidth, int pHeight, PDFPixelFormat pPixelFormat, float pRenderScale = 1.0F);

        /// <summary>
        /// opens a pdf image from a array of bytes
        /// </summary>
        /// <param name="pWidth">non zero width</param>
        /// <param name="pHeight">non zero height</param>
        /// <param name="pPixelFormat">the pixel format to use</param>
        /// <param name="pData">the array of data to populate bitmap from</param>
        /// <param name="pPaletteEntries"> array of palette entries</param>
        /// <returns></returns>
        public abstract IPDFBitmap CreatePDFBitmap(int pWidth, int pHeight, PDFPixelFormat pPixelFormat, byte[] pData, int[] pPaletteEntries);

        /// <summary>
        /// opens a pdf image from a pointer to the data
        /// </summary>
        /// <param name="pWidth">non zero width</param>
        /// <param name="pHeight">non zero height</param>
        /// <param name="pStride">how many bytes per line in the data</param>
        /// <param name="pPDFPixelFormat"></param>
        /// <param name="pFixedDataPtr">pointer to the allocated data</param>
        /// <param name="pPaletteEntries">array of palette entries</param>
        /// <returns></returns>
        public abstract IPDFBitmap CreatePDFBitmap(int pWidth, int pHeight, int pStride, PDFPixelFormat pPDFPixelFormat, IntPtr pFixedDataPtr, int[] pPaletteEntries);

        /// <summary>
        /// Creates a Render of given dimensions from a PDF page
        /// </summary>
        /// <param name="pPage">Page to draw</param>
        /// <param name="pPDFContent">Page content to draw (ALL,AnnotationsOnly,NoAnnotations)</param>
        /// <param name="pWidth">Renders width. If Zero it will use the original page width</param>
        /// <param name="pHeight">Rendered height. If Zero it will use the original page height</param>
        /// <param name="pPDFPixelFormat">Pixel format to use</param>
        /// <param name="pAllowStripping">True if the stripping of content is ok and no UI is needed in the calling context</param>
        /// <param name="pInterpolate">True to use higher quality (slower) interpolation</param>
        /// <returns></returns>
        public abstract IPDFBitmap CreatePDFBitmap(Page pPage, PDFContent pPDFContent, int pWidth, int pHeight, PDFPixelFormat pPDFPixelFormat, bool pAllowStripping, bool pInterpolate);

        /// <summary>
        /// Create an empty bitmal of the specified dimensions and pixel format
        /// </summary>
        /// <param name="pWidth"></param>
        /// <param name="pHeight"></param>
        /// <param name="pPDFPixelFormat"></param>
        /// <returns></returns>
        public abstract IPDFBitmap CreatePDFBitmapNoInterpolation(int pWidth, int pHeight, PDFPixelFormat pPDFPixelFormat);

        /// <summary>
        /// Get a bitmap/static image for the given 3D Annotation.
        /// </summary>
        /// <param name="pAnnotation3D"></param>
        /// <param name="pWidth"></param>
        /// <param name="pHeight"></param>
        /// <param name="pFlipImage"></param>
        /// <returns></returns>
        public abstract IPDFBitmap Get3DImageStatic(Annotation3D pAnnotation3D, int pWidth, int pHeight, bool pFlipImage);

        /// <summary>
        /// Create a new graphics path
        /// </summary>
        /// <returns></returns>
        public abstract IPDFGraphicsPath CreateGraphicsPathDynamic();

        /// <summary>
        /// Create a font service provider for a specific PDF Font
        /// </summary>
        /// <param name="pFont">Font to get service provider for</param>
        /// <returns></returns>
        public abstract IFontServiceProvider CreatePDFFontServiceProvider(PDFFont pFont);

        /// <summary>
        /// Build a CommandCenter3D
        /// </summary>
        /// <param name="pScene">Scene object to render</param>
        /// <returns></returns>
        public abstract ICommandCenter3D CreateCommandCenter3D(Scene3D pScene);

        /// <summary>
        /// Builds the component manager for one document, using the given component factory.
        /// </summary>
        public abstract IDocComponentManager<Document> CreateDocComponentManager(IDocComponentFactory pFactory, Document pDocument);
        public abstract IDocComponentFactory CreateDocComponentFactory();
        public abstract IProductInformation GetProductInformation();
        public abstract IMainThreadInvoker GetInvoker();
    
        /// <summary>
        /// Queues document to be Rebuilt
        /// </summary>
        /// <param name="pDoc"></param>
        /// <param name="pText"></param>
        public abstract void RebuildDocEvent(Document pDoc, string pText);

        /// <summary>
        /// Creates An Empty IMessageItem for Loggin Purposes
        /// </summary>
        /// <param name="pFormatterMessageType"></param>
        /// <param name="pMessage"></param>
        /// <returns></returns>
        public abstract IMessageItem CreateMessageItem(FormatterMessageType pFormatterMessageType, string pMessage);

        /// <summary>
        /// Creates and returns a curve fitter object.
        /// </summary>
        /// <returns></returns>
        public abstract ICurveFitter CreateCurveFitter();

        /// <summary>
        /// Returns the directory that windows fonts are installed in.
        /// </summary>
        /// <returns></returns>
        public abstract string GetFontsFolder();

        /// <summary>
        /// Returns the directory that we store User Data in
        /// </summary>
        /// <returns></returns>
        public abstract string GetUserDataFolder();

        /// <summary>
        /// Returns the directory that we store System Data in
        /// </summary>
        /// <returns></returns>
        public abstract string GetProgramDataFolder();

        /// <summary>
        /// Returns the IHatchPatternRenderer associated with the passed HatchPattern object
        /// </summary>
        /// <param name="pHatchPattern">The HatchPattern to get the renderer for</param>
        public abstract IHatchPatternRenderer CreateHatchPatternRenderer(HatchPattern pHatchPattern);
        /// <summary>
        /// Initializes a new IHitTestFactory.
        /// </summary>
        public abstract IHitTestFactory GetHitTestFactory();

        /// <summary>
        /// Uses the functions in dependencies to create a new Form Utility Obj.
        /// </summary>
        public abstract IFormUtility GetFormUtility();

        /// <summary>
        /// The members below carry no documentation here. Platform subclasses supply each of them.
        /// </summary>
        public abstract IDllLoader GetDllLoader();

        public abstract ISignatureProcessor GetSignatureProcessor();

        /// <summary>
        /// Reports the access available for the file at the given path.
        /// </summary>
        public abstract BBFileAccessEnum GetFileAccess(string pFilePath);

        public abstract bool GetIsFileReadOnly(FileInfo pFileInfo);
        public abstract void SetIsFileReadOnly(FileInfo pFileInfo, bool pIsReadOnly);

        /// <summary>
        /// Scales a UI size by the platform's display scaling, with UIScaleFactor as the matching
        /// factor.
        /// </summary>
        public abstract int ScaleForUI(int pSize);
        public abstract float UIScaleFactor { get; }

        public abstract ISynchronousTimer CreateSynchronousTimer();
        public abstract ILibraryLoader CreateLibraryLoader();
        public abstract IFileAttachmentPreviewer CreateFileAttachmentPreviewer();
        public abstract IJSAppProvider GetJSAppProvider();
        public abstract IJSHTTPProvider GetJSHTTPProvider();
        public abstract IReportFactory GetReportFactory();
        #endregion

        #region Static Functions

        /// <summary>
        /// Gets the Established IFactory Settings
        /// </summary>
        public static IFactory Worker
        {
            // Returns null until Create has run. Callers that dereference it before setup throw
            // NullReferenceException.
            get { return s_oFactory; }
        }

        internal static ICoreInternalFactory Internal
        {
            // Returns null until CreateInternalFactory has run.
            get { return s_oCoreInternalFactory; }
        }

        /// <summary>
        /// Sets the established IFactory to the passed Factory.
        /// </summary>
        /// <param name="pFactory"></param>
        public static void Create(IFactory pFactory)
        {
            // Replaces any factory set earlier without checking or locking. Services already
            // obtained from the previous factory stay in use by whoever holds them.
            s_oFactory = pFactory;
        }

        internal static void CreateInternalFactory(ICoreInternalFactory pFactory)
        {
            // Replaces any internal factory set earlier, with no null check.
            s_oCoreInternalFactory = pFactory;
        }

        #endregion

        #region Interface Functions

        /// <summary>
        /// Fetches the shared IFontCache 
        /// </summary>
        /// <returns></returns>
        public virtual IFontCache GetFontCache()
        {
            // The lock is taken on the Lazy object itself. Its default mode already makes Value
            // thread-safe, so the lock only serialises readers.
            lock (m_oFontCacheResolver)
            {
                return m_oFontCacheResolver.Value;
            }
        }

        /// <summary>
        /// Fetches a new ISecurityHandler
        /// </summary>
        /// <returns></returns>
        public virtual ISecurityHandler CreateSecurityHandler(DocSecurityManager pDocSecurityManager, string pFilter)
        {
            // Only the "Standard" filter is handled here. A subclass can override this method to
            // support more filters.
            switch (pFilter)
            {
                case "Standard":
                    return new SecurityHandlerStandard(pDocSecurityManager);

                default:
                    // The filter, version and length are reported first and then included in the
                    // exception message, so an unsupported encryption appears both in the report
                    // and in the error.
                    PDFUtil.Report.Msg("Crypt\\Filter",
                                       pDocSecurityManager.Filter + " v: " + pDocSecurityManager.Version + " len: " + pDocSecurityManager.Length);
                    // NotImplementedException marks a filter that is not handled, as opposed to
                    // bad input. A null pDocSecurityManager throws NullReferenceException while
                    // this message is being built.
                    throw new NotImplementedException(Resources.ErrMsgEncryptedWithAnUnsupportedFilter + pDocSecurityManager.Filter + " v: " + pDocSecurityManager.Version.ToString() + " len: " +
                                                      pDocSecurityManager.Length.ToString());
            }
        }

        /// <summary>
        /// Fetches a new IPreferences 
        /// </summary>
        /// <returns></returns>
        public virtual APreferences CreatePreferences()
        {
            // Returns a new instance on each call, never a shared one.
            return new APreferences();
        }

        /// <summary>
        /// many cultures don't work with , as list separator use something that is appropriate for your code.
        /// </summary>
        public virtual String ListSeparator { get { return ","; } }

        /// <summary>
        /// What ever the OS uses to lookup names (ie case insensitivity()
        /// </summary>
        /// <param name="pFilename"></param>
        /// <returns></returns>
        public virtual string CleanseFilenameForLookup(string pFilename)
        {
            // ToLower uses the current culture, so lookup keys can differ between cultures. A null
            // filename throws NullReferenceException.
            return pFilename.ToLower();
        }

        /// <summary>
        /// Get the signature validation renderer, if there is one.
        /// </summary>
        /// <returns></returns>
        public virtual ISignatureValidationRenderer GetSignatureValidationRenderer()
        {
            // The null default means no renderer exists. Callers must handle null unless a
            // subclass overrides this.
            return null;
        }

        /// <summary>
        /// Create an appropriate client part checker (or null if you don't need one)
        /// </summary>
        /// <param name="pFileName"></param>
        public virtual IPreviewClientPipeChecker CreatePreviewClientPipeChecker(string pFileName)
        {
            // The null default means no checker is needed.
            return null;
        }

        /// <summary>
        /// No-op by default. Platforms that share previews override this and the add method below.
        /// </summary>
        public virtual void PreviewShareFileClearPreview(String pOpenSharedID, String pFileName)
        { }

        public virtual void PreviewShareFileAddPreview(String pOpenSharedID, String pFileName)
        { }

        public virtual IJSConsoleProvider GetJSConsoleProvider()
        {
            // No lock is taken here, unlike GetFontCache. Lazy's default thread-safe mode still
            // creates only one instance.
            return m_oJSConsoleProviderBaseResolver.Value;
        }

        #endregion
    }
}
