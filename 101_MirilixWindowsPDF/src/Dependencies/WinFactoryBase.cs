/*
 * Provides the Windows implementations the PDF engine asks its factory for: GDI bitmaps and
 * graphics, path, MIME and font services, previews, file access, UI scaling and JavaScript hosts.
 * Long-lived services sit in Lazy fields, so each is built on first request and then shared by
 * that factory; other helpers are built fresh on each call. The constructor makes sure the
 * registration and utilities factories exist before it creates the Windows PDF factory, which then
 * serves font service requests. Graphics objects are built over a render-surface wrapper of the
 * bitmap passed in.
 */
using Mirilix.Core;

namespace Mirilix.Windows.PDF.Dependencies
{
    using System;
    using System.IO;
    using System.Text;
    using DradeZa;
    using DradeZa.PDFTypes.Extended;
    using Mirilix.Fonts;
    using Mirilix.Utilities;
    using Mirilix.Windows.PDF.PDFGraphics3DWin.RSharpDX;
    using Mirilix.Windows.PDF.PDFGraphicsWin;
    using Mirilix.Windows.PDF.PDFGraphicsWin.GDI;
    using DradeZa.PDFGraphicsWin;
    using Mirilix.Core.Utilities.Interop;
    using Mirilix.Windows.Registration.Dependencies;
    using Mirilix.Windows.Utilities.Dependencies;
    using Mirilix.Core.Utilities;
    using DradeZa.Dependencies;
    using DradeZa.Dependencies.DocComponents;
    using DradeZa.Fonts;
    using DradeZa.Annotations;
    using Mirilix.Core.Registration.Dependencies;
    using Mirilix.Utilities.GUI.Support;
    using DradeZa.PDFGraphics.ColorSpace.Patterns.Hatch;
    using Mirilix.Utilities.Windows;
    using Mirilix.Windows.PDF.DocComponents;
    using DradeZa.Forms;
    using Mirilix.Utilities.Redline;
    using Mirilix.Core.Graphics;
    using Mirilix.JavaScript;
    using Mirilix.JavaScript.Interfaces;
    using DradeZa.Util.Report;
    using Mirilix.Windows.Utilities;
    using Iconinator = Mirilix.Core.Utilities.Iconinator;
    using IconIndex = Mirilix.Core.Utilities.IconIndex;
    using BBFileAccessEnum = Mirilix.Core.Utilities.BBFileAccessEnum;
    using ISynchronousTimer = DradeZa.Dependencies.ISynchronousTimer;
    using BitmapGDI = Mirilix.Windows.PDF.PDFGraphicsWin.GDI.PDFBitmapGDI;
    using IRenderSurface = DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IRenderSurface;
    using APDFGraphics = DradeZa.PDFGraphics.Rendering.APDFGraphics;
    using APDFGraphicsType = DradeZa.PDFGraphics.Rendering.APDFGraphicsType;

    /// <summary>
    /// Overrides the engine's Factory hooks; some hooks throw NotSupportedException or return null
    /// instead of an object, so callers of those get no result from this factory.
    /// </summary>
    public class WinFactoryBase : DradeZa.Dependencies.Factory
    {
        #region Private Members

        /// <summary>
        /// A Lazy&lt;T&gt; built with only a factory delegate is thread-safe by default, so each of
        /// these services is created at most once, even under concurrent first calls.
        /// </summary>
        private Lazy<WinMIMETypeResolver> mWinMIMETypeResolver;
        /// <summary>
        /// Created eagerly in the constructor, unlike the Lazy services.
        /// </summary>
        private DradeZa.Dependencies.WinPDFFactoryBase mPDFFactory;
        private Lazy<WinPathResolverBase> mPathResolver;
        private Lazy<WinHitTestFactory> mHitTestFactory;
        private Lazy<WinFormUtility> mFormUtility;
        private Lazy<WinSignatureProcessorDefault> mSignatureProcessor;
        private Lazy<WinDllLoader> mDllLoader;
        private Lazy<WinProductInformationBase> mProductInformation;
        private Lazy<WinJSAppProviderBase> mJSAppProvider;
        private Lazy<WinJSHTTPProviderBase> mJSHTTPProvider;
        private Lazy<WinReportFactory> mReportFactory;
        /// <summary>
        /// Static, so one icon helper is shared by every factory instance.
        /// </summary>
        private static Iconinator mIconinator;

        #endregion Private Members

        #region Constructors

        public WinFactoryBase()
        {
            mWinMIMETypeResolver = new Lazy<WinMIMETypeResolver>(() => new WinMIMETypeResolver());
            mPathResolver = new Lazy<WinPathResolverBase>(() => new WinPathResolverBase());
            mHitTestFactory = new Lazy<WinHitTestFactory>(() => new WinHitTestFactory());
            mFormUtility = new Lazy<WinFormUtility>(() => new WinFormUtility());
            mSignatureProcessor = new Lazy<WinSignatureProcessorDefault>(() => new WinSignatureProcessorDefault());
            mDllLoader = new Lazy<WinDllLoader>(() => new WinDllLoader());
            mProductInformation = new Lazy<WinProductInformationBase>(() => new WinProductInformationBase());
            mJSAppProvider = new Lazy<WinJSAppProviderBase>(() => new WinJSAppProviderBase());
            mJSHTTPProvider = new Lazy<WinJSHTTPProviderBase>(() => new WinJSHTTPProviderBase());
            mReportFactory = new Lazy<WinReportFactory>(() => new WinReportFactory());

            // Creates a registration factory only when none is registered yet, so a global worker
            // already set by the host is kept.
            if (Mirilix.Core.Registration.Dependencies.Factory.Worker == null)
                Mirilix.Core.Registration.Dependencies.Factory.Create(new Mirilix.Windows.Registration.Dependencies.WinFactory());
            // Same check for the utilities factory; CreatePreviewClientPipeChecker later uses its
            // Worker, so that worker must exist once construction ends.
            if (Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker == null)
                Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
            // Created last, after both global workers are in place, and kept per factory instance.
            mPDFFactory = DradeZa.Dependencies.WinPDFFactoryBase.Create(false);
        }

        #endregion Constructors

        #region Factory Methods

        #region Resolve Objects

        public override IMIMETypeResolver GetMIMETypeResolver()
        {
            return mWinMIMETypeResolver.Value;
        }

        public override IFontServiceProvider GetFontServiceProvider()
        {
            // Delegated to the PDF factory rather than built here, so each call returns whatever
            // that factory hands out.
            return mPDFFactory.GetFontServiceProvider();
        }

        public override IPathResolver GetPathResolver()
        {
            return mPathResolver.Value;
        }

        #endregion Resolve Objects

        #region Create PDFGraphics

        public override DradeZa.PDFGraphics.Rendering.APDFGraphics CreatePDFGraphics(DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFBitmap bitmap, DradeZa.PDFGraphics.Rendering.APDFGraphicsType pPDFGraphicType)
        {
            // The caller's bitmap is wrapped as a render surface, and buffered GDI graphics draws
            // into it.
            return new PDFGraphicsGDIBuffered(AsRenderSurface(bitmap), pPDFGraphicType);
        }

        public override DradeZa.PDFGraphics.Rendering.APDFGraphics CreatePDFGraphics(DradeZa.PDFGraphics.Rendering.APDFGraphics pBasePDFGraphics, bool pUsedTileGraphicsState, DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFBitmap bitmap, DradeZa.PDFGraphics.Rendering.APDFGraphicsType pPDFGraphicType)
        {
            // Variant seeded from existing graphics; pUsedTileGraphicsState is passed through
            // unchanged.
            return new PDFGraphicsGDIBuffered(pBasePDFGraphics, pUsedTileGraphicsState, AsRenderSurface(bitmap), pPDFGraphicType);
        }

        public override DradeZa.PDFGraphics.Rendering.APDFGraphics CreatePDFGraphicsExtended(DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFBitmap bitmap, DradeZa.PDFGraphics.Rendering.APDFGraphicsType pPDFGraphicType)
        {
            return new PDFGraphicsGDIBufferedExtended(AsRenderSurface(bitmap), pPDFGraphicType);
        }

        /// <summary>
        /// The GDI render surface over the same System.Drawing bitmap, so what is drawn lands in
        /// the factory's bitmap.
        /// </summary>
        private static IRenderSurface AsRenderSurface(DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFBitmap bitmap)
        {
            // A bitmap that is not a BitmapGDI must already be an IRenderSurface, or the cast
            // throws InvalidCastException; a null bitmap passes through as null.
            BitmapGDI lBitmap = bitmap as BitmapGDI;
            return lBitmap != null ? new DradeZa.PDFGraphicsWin.GDI.PDFBitmapGDI(lBitmap.Bitmap) : (IRenderSurface)bitmap;
        }

        #endregion Create PDFGraphics

        #region Create PDFBitmap

        public override DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFBitmap CreatePDFBitmap(String pFileName)
        {
            // Image.FromFile can return a non-bitmap image such as a metafile, in which case the
            // as cast yields null; GDI+ also keeps the file locked while the image lives.
            return new BitmapGDI(System.Drawing.Image.FromFile(pFileName) as System.Drawing.Bitmap, 1.0f);
        }

        public override DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFBitmap CreatePDFBitmap(Stream pStream)
        {
            // GDI+ needs the stream to stay open for the life of a bitmap built from it, so the
            // caller must not close pStream early.
            return new BitmapGDI(new System.Drawing.Bitmap(pStream), 1.0f);
        }

        public override DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFBitmap CreatePDFBitmap(bool pIsFolder, String pFileExt)
        {
            // The icon helper looks up the shell icon for a folder or a file extension, and that
            // icon's large image-list entry becomes the bitmap.
            IconIndex lIconIndex = ICONINATOR.GetIconIndex(pIsFolder,pFileExt);
            System.Drawing.Bitmap lBitmap = (ICONINATOR.IconImageListLarge.Images[lIconIndex.LargeIcon] as System.Drawing.Bitmap);
            return new BitmapGDI(lBitmap, 1.0f);
        }
        public static Iconinator ICONINATOR
        {
            get
            {
                // Created on first access and then reused by every caller and every factory
                // instance.
                if (mIconinator == null)
                {
                    mIconinator = new Iconinator();
                }

                return mIconinator;
            }
        }
        public override DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFBitmap CreatePDFBitmap(int pWidth, int pHeight, DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat pPixelFormat, float pRenderScale = 1.0f)
        {
            // pRenderScale is passed through, while the other bitmap overloads here fix the scale
            // at 1.0f.
            return new BitmapGDI(pWidth, pHeight, pPixelFormat, pRenderScale);
        }

        public override DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFBitmap CreatePDFBitmap(int pWidth, int pHeight, DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat pPixelFormat, byte[] pData, System.Int32[] pPaletteEntries = null)
        {
            // Wraps pixel data supplied by the caller; the palette is optional and only passed on.
            return new BitmapGDI(pWidth, pHeight, pPixelFormat, pData, pPaletteEntries);
        }

        public override DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFBitmap CreatePDFBitmap(int pWidth, int pHeight, int pStride, DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat pPDFPixelFormat, IntPtr pFixedDataPtr, int[] pPaletteEntries = null)
        {
            // Same as the overload above, but over memory at pFixedDataPtr with an explicit
            // stride, for pixels held outside managed arrays.
            return new BitmapGDI(pWidth, pHeight, pStride, pPDFPixelFormat, pFixedDataPtr, pPaletteEntries);
        }

        public override DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFBitmap CreatePDFBitmap(DradeZa.Page pPage, DradeZa.PDFGraphics.PDFContent pPDFContent, int pWidth, int pHeight, DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat pPDFPixelFormat, bool pAllowStripping, bool pInterpolate)
        {
            // The content is drawn by the active graphics factory onto a render surface of the size
            // asked for; its pixels come back as a GDI bitmap in the pixel format asked for.
            IPDFGraphicsFactory lFactory = PDFFactory.Worker.GetActiveGraphicsFactory();
            // Both using blocks dispose of their objects once the copy has been taken, so only the
            // returned GDI bitmap outlives the call.
            using (IRenderSurface lSurface = lFactory.CreateRenderSurface(pWidth, pHeight))
            {
                // The graphics block ends before the surface is read, so drawing is over when the
                // pixels are taken; passing CancellationToken.None means the drawing cannot be
                // cancelled.
                using (APDFGraphics lGraphics = lFactory.CreatePDFGraphics(lSurface, APDFGraphicsType.Normal))
                    pPDFContent.Draw(lGraphics, System.Threading.CancellationToken.None, null);
                BitmapGDI lBitmap = new BitmapGDI(lSurface.GetPDFBitmap().CopyToBitmap(), 1.0f);
                // Converts only when the formats differ: a copy in another format is converted,
                // and one already in pPDFPixelFormat is returned as is.
                if (lBitmap.PDFPixelFormat != pPDFPixelFormat)
                    lBitmap.ConvertPixelFormat(pPDFPixelFormat);
                return lBitmap;
            }
        }

        public override DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFBitmap CreatePDFBitmapNoInterpolation(int pWidth, int pHeight, DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat pPDFPixelFormat)
        {
            // Builds a blank bitmap of the given size at scale 1.0f.
            return new BitmapGDI(pWidth, pHeight, pPDFPixelFormat, 1.0f);
        }

        public override DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFBitmap Get3DImageStatic(DradeZa.Annotations.Annotation3D pAnnotation3D, int pWidth, int pHeight, bool pFlipImage)
        {
            // Callers asking for a static 3D image get an exception, not a blank bitmap.
            throw new NotSupportedException("No static 3D image here: 3D views draw through the SharpDX renderer.");
        }

        #endregion Create PDFBitmap

        /// <summary>
        /// No hatch pattern renderer at this level: the application's factory supplies one.
        /// </summary>
        public override IHatchPatternRenderer CreateHatchPatternRenderer(HatchPattern pHatchPattern)
        {
            return null;
        }

        #region Create PDFGraphicsPath

        public override DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFGraphicsPath CreateGraphicsPathDynamic()
        {
            // Always a GDI path, whichever graphics factory is active for rendering.
            return PDFGraphicsFactoryGDI.Instance.CreateGraphicsPath();
        }

        #endregion Create PDFGraphicsPath

        public override IFontServiceProvider CreatePDFFontServiceProvider(PDFFont pFont)
        {
            // Always throws, so callers cannot get a per-font provider from this factory.
            throw new NotSupportedException("The engine keeps its per-font service provider to itself.");
        }

        public override ICommandCenter3D CreateCommandCenter3D(DradeZa.PDFGraphics3D.Scene.Scene3D pScene)
        {
            // This and the Create methods that follow return a new object on every call.
            return new Annotation3D.WinCommandCenter3DDefault(pScene);
        }

        public override DradeZa.APreferences CreatePreferences()
        {
            return new WinPreferencesBase();
        }

        public override IDocComponentManager<Document> CreateDocComponentManager(IDocComponentFactory pFactory, Document pDocument)
        {
            return new DocComponentManager(pFactory, pDocument);
        }

        public override IDocComponentFactory CreateDocComponentFactory()
        {
            return new DocComponentFactoryDefault();
        }

        public override IProductInformation GetProductInformation() { return mProductInformation.Value; }

        public override string ListSeparator
        {
            get
            {
                // Follows the current UI culture: for example, a comma for en-US and a semicolon
                // for many European cultures.
                return System.Windows.Forms.Application.CurrentCulture.TextInfo.ListSeparator;
            }
        }

        public override IMainThreadInvoker GetInvoker()
        {
            // A new invoker on each call; it runs work on the calling thread.
            return new MainThreadInvokerDefault();
        }

        /// <summary>
        /// Empty here, so rebuild notices have no effect at this level.
        /// </summary>
        public override void RebuildDocEvent(Document pDoc, string pText)
        {
            
        }

        public override IMessageItem CreateMessageItem(FormatterMessageType pFormatterMessageType, string pMessage)
        {
            return new MessageItemDefault(pFormatterMessageType, pMessage);
        }

        public override ICurveFitter CreateCurveFitter()
        {
            return new WinCurveFitter();
        }

        public override string GetFontsFolder()
        {
            // 260 characters is the Windows MAX_PATH length that SHGetPathFromIDList needs its
            // buffer to hold.
            StringBuilder lBuf = new StringBuilder(260);
            try
            {
                Shell32.ITEMIDLIST pidl;
                // The .NET SpecialFolder values match the shell's CSIDL values, so Fonts can be
                // passed as the folder id; a return of zero means success.
                if (Shell32.SHGetSpecialFolderLocation(IntPtr.Zero, (int)Environment.SpecialFolder.Fonts, out pidl) == 0)
                {
                    if (Shell32.SHGetPathFromIDList(pidl.mkid.cb, lBuf) != false)
                    {
                        return lBuf.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are reported through Report.Err and then fall through to the
                // empty-string result, which is also returned when either shell call fails.
                DradeZa.Util.PDFUtil.Report.Err(ex);
            }
            return "";
        }

        public override string GetUserDataFolder()
        {
            // Both folders come from PreferenceCan; the program-data one is the same base under
            // which FontServiceProvider extracts its CMaps.
            return PreferenceCan.PREFERENCE_LOCATION_PATH;
        }

        public override string GetProgramDataFolder()
        {
            return PreferenceCan.PROGRAMDATA_FILES_LOCATION;
        }

        public override DradeZa.Dependencies.IHitTestFactory GetHitTestFactory()
        {
            return mHitTestFactory.Value;
        }

        public override DradeZa.Dependencies.IFormUtility GetFormUtility()
        {
            return mFormUtility.Value;
        }

        public BBMouseEventArgs GetBBMouseEventArgs(System.Windows.Forms.MouseEventArgs e)
        {
            // The cast keeps the raw MouseButtons value, so BBMouseButtons must share its numeric
            // flag values; clicks, position and wheel delta are copied as they are.
            BBMouseEventArgs lBBMouseEventArgs = new BBMouseEventArgs((BBMouseButtons)e.Button,
                                                                      e.Clicks,
                                                                      e.X,
                                                                      e.Y,
                                                                      e.Delta);            
            return lBBMouseEventArgs;
        }

        public override IDllLoader GetDllLoader()
        {
            return mDllLoader.Value;
        }

        public override DradeZa.Forms.Signature.ISignatureProcessor GetSignatureProcessor()
        {
            return mSignatureProcessor.Value;
        }

        public override BBFileAccessEnum GetFileAccess(string pFilePath)
        {
            // BBFileAccess's result is cast by numeric value to the enum this factory exposes.
            return (BBFileAccessEnum)BBFileAccess.GetFileAccess(pFilePath);
        }

        public override IPreviewClientPipeChecker CreatePreviewClientPipeChecker(string pFileName)
        {
            // Uses the utilities worker that the constructor ensured, wrapping the named file in a
            // file source for the pipe checker.
            return new WinPreviewClientPipeChecker(Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker.CreateFileSourceFactory().Create(pFileName));
        }

        public override void PreviewShareFileClearPreview(string pOpenSharedID, string pFileName)
        {
            // Both preview methods forward the shared-open id and file name to PreviewShareFile.
            PreviewShareFile.ClearPreview(pOpenSharedID, pFileName);
        }

        public override void PreviewShareFileAddPreview(string pOpenSharedID, string pFileName)
        {
            PreviewShareFile.AddPreview(pOpenSharedID, pFileName);
        }

        public override bool GetIsFileReadOnly(FileInfo pFileInfo)
        {
            return pFileInfo.IsReadOnly;
        }

        public override void SetIsFileReadOnly(FileInfo pFileInfo, bool pIsReadOnly)
        {
            // Sets the file's read-only attribute; on a file that does not exist this throws
            // FileNotFoundException.
            pFileInfo.IsReadOnly = pIsReadOnly;
        }

        public override int ScaleForUI(int pSize)
        {
            // Scales a pixel size for high-DPI displays through FormsUtil.
            return FormsUtil.ScaleUIHiRes(pSize);
        }

        public override float UIScaleFactor
        {
            get
            {
                return FormsUtil.ScaleFactorHiRes;
            }
        }

        #region ISynchronousTimer

        public override ISynchronousTimer CreateSynchronousTimer()
        {
            // Unlike the Lazy services, timers, library loaders and attachment previewers are
            // created anew on each call.
            return new WinSynchronousTimer();
        }

        #endregion ISynchronousTimer

        #region ILibraryLoader

        public override ILibraryLoader CreateLibraryLoader()
        {
            return new DefaultLibraryLoader();
        }

        #endregion ILibraryLoader

        public override IFileAttachmentPreviewer CreateFileAttachmentPreviewer()
        {
            return new WinFileAttachmentPreviewer();
        }

        #region IJSAppProvider

        public override DradeZa.JavaScript.IJSAppProvider GetJSAppProvider()
        {
            // This and the HTTP and report getters below return one lazily created instance per
            // factory.
            return mJSAppProvider.Value;
        }

        #endregion IJSAppProvider

        #region IJSHTTPProvider

        public override DradeZa.JavaScript.IJSHTTPProvider GetJSHTTPProvider()
        {
            return mJSHTTPProvider.Value;
        }

        #endregion IJSHTTPProvider

        #region IReporting

        public override IReportFactory GetReportFactory()
        {
            return mReportFactory.Value;
        }

        #endregion IReporting

        #endregion Factory Methods
    }
}
