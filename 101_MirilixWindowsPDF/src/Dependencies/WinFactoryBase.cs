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
    using Mirilix.Windows.PDF.PDFGraphicsWin.DrawImage;
    using Mirilix.Utilities.Interop;
    using Mirilix.Windows.Registration.Dependencies;
    using Mirilix.Windows.Utilities.Dependencies;
    using Mirilix.Core.Utilities;
    using DradeZa.Dependencies;
    using DradeZa.Dependencies.DocComponents;
    using DradeZa.Fonts;
    using DradeZa.Annotations;
    using Mirilix.Core.Registration.Dependencies;
    using DradeZa.Dependencies.Commands;
    using Mirilix.Utilities.GUI.Support;
    using DradeZa.PDFGraphics.ColorSpace.Patterns.Hatch;
    using Mirilix.Utilities.Win32;
    using Mirilix.Utilities.Windows;
    using Mirilix.Utilities.Win32.Input;
    using Mirilix.Windows.PDF.DocComponents;
    using DradeZa.PDF;
    using Mirilix.Windows.PDF.Signature;
    using DradeZa.Forms;
    using Mirilix.Utilities.Redline;
    using Mirilix.Core.Graphics;
    using Mirilix.JavaScript;
    using Mirilix.JavaScript.Interfaces;
    using DradeZa.Util.Report;
    using Mirilix.Windows.Utilities;

    /// <summary>
    /// Windows implementation of the PDF dependency factory. Most services are created lazily once
    /// per factory instance, while the create methods return a new object on every call.
    /// </summary>
    public class WinFactoryBase : DradeZa.Dependencies.Factory
    {
        #region Private Members

        private Lazy<WinMIMETypeResolver> mWinMIMETypeResolver;
        private Lazy<FontServiceProvider> mFontServiceProvider;
        private Lazy<WinPathResolverBase> mPathResolver;
        private Lazy<WinHitTestFactory> mHitTestFactory;
        private Lazy<WinFormUtility> mFormUtility;
        private Lazy<WinSignatureProcessor> mSignatureProcessor;
        private Lazy<WinDllLoader> mDllLoader;
        private Lazy<WinProductInformationBase> mProductInformation;
        private Lazy<WinJSAppProviderBase> mJSAppProvider;
        private Lazy<WinJSHTTPProviderBase> mJSHTTPProvider;
        private Lazy<WinReportFactory> mReportFactory;
        private static Iconinator mIconinator;

        #endregion Private Members

        #region Constructors

        public WinFactoryBase()
        {
            // Lazy defaults to thread-safe execution and publication, so each service is built at
            // most once even when first requested from several threads at the same time.
            mWinMIMETypeResolver = new Lazy<WinMIMETypeResolver>(() => new WinMIMETypeResolver());
            mFontServiceProvider = new Lazy<FontServiceProvider>(() => new FontServiceProvider());
            mPathResolver = new Lazy<WinPathResolverBase>(() => new WinPathResolverBase());
            mHitTestFactory = new Lazy<WinHitTestFactory>(() => new WinHitTestFactory());
            mFormUtility = new Lazy<WinFormUtility>(() => new WinFormUtility());
            mSignatureProcessor = new Lazy<WinSignatureProcessor>(() => new WinSignatureProcessor());
            mDllLoader = new Lazy<WinDllLoader>(() => new WinDllLoader());
            mProductInformation = new Lazy<WinProductInformationBase>(() => new WinProductInformationBase());
            mJSAppProvider = new Lazy<WinJSAppProviderBase>(() => new WinJSAppProviderBase());
            mJSHTTPProvider = new Lazy<WinJSHTTPProviderBase>(() => new WinJSHTTPProviderBase());
            mReportFactory = new Lazy<WinReportFactory>(() => new WinReportFactory());

            // The registration and utilities factories are installed only when no worker exists
            // yet, so an earlier registration takes precedence. The internal factory is replaced
            // on every construction.
            if (Mirilix.Core.Registration.Dependencies.Factory.Worker == null)
                Mirilix.Core.Registration.Dependencies.Factory.Create(new Mirilix.Windows.Registration.Dependencies.WinFactory());
            if (Mirilix.Core.Utilities.Dependencies.Factory.Worker == null)
                Mirilix.Core.Utilities.Dependencies.Factory.Create(new Mirilix.Windows.Utilities.Dependencies.WinFactory());
            DradeZa.Dependencies.Factory.CreateInternalFactory(new WinCoreInternalFactory());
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
            return mFontServiceProvider.Value;
        }

        public override IPathResolver GetPathResolver()
        {
            return mPathResolver.Value;
        }

        #endregion Resolve Objects

        #region Create PDFGraphics

        public override DradeZa.PDFGraphics.Rendering.APDFGraphics CreatePDFGraphics(DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFBitmap bitmap, DradeZa.PDFGraphics.Rendering.APDFGraphicsType pPDFGraphicType)
        {
            return new PDFGraphicsGDIBuffered(bitmap, pPDFGraphicType);
        }

        public override DradeZa.PDFGraphics.Rendering.APDFGraphics CreatePDFGraphics(DradeZa.PDFGraphics.Rendering.APDFGraphics pBasePDFGraphics, bool pUsedTileGraphicsState, DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFBitmap bitmap, DradeZa.PDFGraphics.Rendering.APDFGraphicsType pPDFGraphicType)
        {
            return new PDFGraphicsGDIBuffered(pBasePDFGraphics, pUsedTileGraphicsState, bitmap, pPDFGraphicType);
        }

        public override DradeZa.PDFGraphics.Rendering.APDFGraphics CreatePDFGraphicsExtended(DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFBitmap bitmap, DradeZa.PDFGraphics.Rendering.APDFGraphicsType pPDFGraphicType)
        {
            return new PDFGraphicsGDIBufferedExtended(bitmap, pPDFGraphicType);
        }

        #endregion Create PDFGraphics

        #region Create PDFBitmap

        public override DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFBitmap CreatePDFBitmap(String pFileName)
        {
            // The 'as' cast gives a null bitmap if the file decodes to a non-Bitmap image, such as
            // a metafile.
            return new PDFBitmapGDI(System.Drawing.Image.FromFile(pFileName) as System.Drawing.Bitmap, 1.0f);
        }

        public override DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFBitmap CreatePDFBitmap(Stream pStream)
        {
            // GDI+ requires the stream to stay open for the bitmap's lifetime.
            return new PDFBitmapGDI(new System.Drawing.Bitmap(pStream), 1.0f);
        }

        public override DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFBitmap CreatePDFBitmap(bool pIsFolder, String pFileExt)
        {
            // The large icon is used. The image comes from the shared image list, so disposing it
            // would affect every other caller.
            IconIndex lIconIndex = ICONINATOR.GetIconIndex(pIsFolder,pFileExt);
            System.Drawing.Bitmap lBitmap = (ICONINATOR.IconImageListLarge.Images[lIconIndex.LargeIcon] as System.Drawing.Bitmap);
            return new PDFBitmapGDI(lBitmap, 1.0f);
        }
        /// <summary>
        /// Lazily created process-wide instance, with no locking, so concurrent first use can build
        /// two of them.
        /// </summary>
        public static Iconinator ICONINATOR
        {
            get
            {
                if (mIconinator == null)
                {
                    mIconinator = new Iconinator();
                }

                return mIconinator;
            }
        }
        public override DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFBitmap CreatePDFBitmap(int pWidth, int pHeight, DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat pPixelFormat, float pRenderScale = 1.0f)
        {
            return new PDFBitmapGDI(pWidth, pHeight, pPixelFormat, pRenderScale);
        }

        public override DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFBitmap CreatePDFBitmap(int pWidth, int pHeight, DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat pPixelFormat, byte[] pData, System.Int32[] pPaletteEntries = null)
        {
            return new PDFBitmapGDI(pWidth, pHeight, pPixelFormat, pData, pPaletteEntries);
        }

        public override DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFBitmap CreatePDFBitmap(int pWidth, int pHeight, int pStride, DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat pPDFPixelFormat, IntPtr pFixedDataPtr, int[] pPaletteEntries = null)
        {
            return new PDFBitmapGDI(pWidth, pHeight, pStride, pPDFPixelFormat, pFixedDataPtr, pPaletteEntries);
        }

        public override DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFBitmap CreatePDFBitmap(DradeZa.Page pPage, DradeZa.PDFGraphics.PDFContent pPDFContent, int pWidth, int pHeight, DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat pPDFPixelFormat, bool pAllowStripping, bool pInterpolate)
        {
            return ADrawImage.CreateNew(pPage, pPDFContent, pWidth, pHeight, pPDFPixelFormat, pAllowStripping, pInterpolate);
        }

        public override DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFBitmap CreatePDFBitmapNoInterpolation(int pWidth, int pHeight, DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat pPDFPixelFormat)
        {
            return new DrawImageTiny(pWidth, pHeight, pPDFPixelFormat);
        }

        public override DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFBitmap Get3DImageStatic(Annotation3D pAnnotation3D, int pWidth, int pHeight, bool pFlipImage)
        {
            return SharpDXTextureRenderer.CreateImage3D(pAnnotation3D, pWidth, pHeight, pFlipImage); 
        }

        #endregion Create PDFBitmap

        #region Create PDFGraphicsPath

        public override DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFGraphicsPath CreateGraphicsPathDynamic()
        {
            return new PDFGraphicsPathGDIDynamic();
        }

        #endregion Create PDFGraphicsPath

        public override IFontServiceProvider CreatePDFFontServiceProvider(PDFFont pFont)
        {
            return new PDFFontServiceProvider(pFont);
        }

        public override ICommandCenter3D CreateCommandCenter3D(DradeZa.PDFGraphics3D.Scene.Scene3D pScene)
        {
            return new WinCommandCenter3DDefault(pScene);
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
                return System.Windows.Forms.Application.CurrentCulture.TextInfo.ListSeparator;
            }
        }

        /// <summary>
        /// A new invoker on every call. Work therefore always runs synchronously on the caller's
        /// thread.
        /// </summary>
        public override IMainThreadInvoker GetInvoker()
        {
            return new MainThreadInvokerDefault();
        }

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

        /// <summary>
        /// Asks the shell for the fonts folder. Returns an empty string when the lookup fails or
        /// throws, so callers must check for empty before building paths.
        /// </summary>
        public override string GetFontsFolder()
        {
            StringBuilder lBuf = new StringBuilder();
            try
            {
                Shell32.ITEMIDLIST pidl;
                if (Shell32.SHGetSpecialFolderLocation(IntPtr.Zero, Shell32.CSIDL_FONTS, out pidl) == 0)
                {
                    // The pidl comes from the shell allocator and is not freed here.
                    if (Shell32.SHGetPathFromIDList(pidl.mkid.cb, lBuf) != false)
                    {
                        return lBuf.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                DradeZa.Util.PDFUtil.Report.Err(ex);
            }
            return "";
        }

        public override string GetUserDataFolder()
        {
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

        /// <summary>
        /// Copies a WinForms mouse event into the platform-neutral args type: button, clicks,
        /// position and wheel delta.
        /// </summary>
        public BBMouseEventArgs GetBBMouseEventArgs(System.Windows.Forms.MouseEventArgs e)
        {
            BBMouseEventArgs lBBMouseEventArgs = new BBMouseEventArgs(e.Button,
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
            return BBFileAccess.GetFileAccess(pFilePath);
        }

        public override IPreviewClientPipeChecker CreatePreviewClientPipeChecker(string pFileName)
        {
            return new WinPreviewClientPipeChecker(pFileName);
        }

        public override void PreviewShareFileClearPreview(string pOpenSharedID, string pFileName)
        {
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
            pFileInfo.IsReadOnly = pIsReadOnly;
        }

        public override int ScaleForUI(int pSize)
        {
            // Scales a pixel size by the high-resolution UI factor. At a factor of 1.5, 16 becomes
            // 24.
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
