/*
 * Declares the contracts used to drive document output: saving, stamps, annotations, links,
 * bookmarks, appearance-stream drawing, job options, stamp previews, printer forms and text
 * fragments. Every interface except the two Distillery ones carries a Guid and per-member DispId
 * attributes. These fix each interface's COM identity and dispatch IDs, so late-bound callers
 * depend on those numbers and not on member order. IPSDoc is the hub: its members hand out
 * IAnnotation, IBookmarks, IABrewFile and IUtilities objects. IABrewFile and
 * IBreweryStaticFunctions in turn yield IJobOptions, and IUtilities leads on to IAConverter.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Mirilix.COM.Interfaces
{
    /// <summary>
    /// Carries no Guid or DispId attributes, so this declaration does not pin its COM identity.
    /// Pages here are addressed by a string, while IPSDoc takes int page numbers.
    /// </summary>
    public interface IDistilleryDoc
    {
        /// <summary>
        /// Takes the same parameters as IDistilleryDocuments.DoSaveAs plus a trailing finalize
        /// flag, and returns an int code rather than a bool.
        /// </summary>
        int DoSaveAs(IWin32Window pOwner, string pFileName, string pAppName, int[] pRegCodes, bool pReadOpenInViewer, bool pSilent, bool pApplySecurity, bool finalize);

        /// <summary>
        /// Returns only a bool, while IPSDoc.DoAddFileAttach, with the same remaining parameters,
        /// takes an int page and returns an IAnnFileAttachment.
        /// </summary>
        bool DoAddFileAttach(string pageName, double pX, double pY, string pFileName, bool pIsHidden);

        /// <summary>
        /// Differs from IPSDoc.DoAddDigSig only in taking the page as a string and returning a bool
        /// instead of an IAnnDigSig.
        /// </summary>
        bool DoAddDigSig(string pageName, double x1, double y1, double x2, double y2, string name, string description);

        /// <summary>
        /// Matches IPSDoc.DoAddBrxStamp2 parameter for parameter except that the page is a string
        /// rather than an int.
        /// </summary>
        bool DoAddStamp(string pFileName, string pPage, float pX, float pY, float pOpacity, int pBlendMode, float pRotation, float pScale);

        string TemporaryFilename { get; }
    }

    /// <summary>
    /// Groups IDistilleryDoc instances. AddDoc is the only way in, and PrimaryDocument is the only
    /// member that reads a single document back out.
    /// </summary>
    public interface IDistilleryDocuments
    {
        /// <summary>
        /// Lacks the finalize flag of IDistilleryDoc.DoSaveAs, so a caller saving through the
        /// collection cannot pass one.
        /// </summary>
        int DoSaveAs(IWin32Window pOwner, string pFileName, string pAppName, int[] pRegCodes, bool pReadOpenInViewer, bool pSilent, bool pApplySecurity);

        void AddDoc(IDistilleryDoc doc);

        /// <summary>
        /// Takes an int code, the same type that both DoSaveAs methods return.
        /// </summary>
        string GetErrorString(int code);

        IDistilleryDoc PrimaryDocument { get; }
    }

    /// <summary>
    /// The Guid is the interface ID that COM clients bind to. Changing it, or any DispId, breaks
    /// already-built clients, and nothing on the managed side reports an error.
    /// </summary>
    [Guid("9245C14E-A95F-42D9-9D47-494098B3DD94")]
    public interface IABrewFile
    {
        [DispId(1)]
        IJobOptions GetJobOptions();

        [DispId(2)]
        string GetFileName();

        [DispId(3)]
        int GetIndex();
    }

    [Guid("4D740039-A605-4EB6-829F-833AAD79D694")]
    public interface IAConverter
    {
        /// <summary>
        /// File types travel as plain ints, and the other members of this interface each take one
        /// of these values back.
        /// </summary>
        [DispId(1)]
        int[] GetSupportedFileTypes();

        [DispId(2)]
        string GetFileExtension(int pFileType);

        [DispId(3)]
        string GetFileTypeDescription(int pFileType);

        [DispId(4)]
        string GetColorDepthDescription(int pColorDepth);

        [DispId(5)]
        bool DoIsColorDepthAvail(int pFileType, int pColorDepth);

        /// <summary>
        /// The caller supplies an IConvertFileEventWrapper. Its CallEvent receives the owner
        /// window, file type, source paths, target path, color depth and silent flag.
        /// </summary>
        [DispId(6)]
        bool DoOverrideSupportedFileType(int pFileType, IConvertFileEventWrapper pIConvertFileEventWrapper);
    }

    /// <summary>
    /// Extends IAnnotation. Its own DispId starts at 100, well apart from the 1–10 range that
    /// IAnnotation uses, so the two sets of IDs cannot collide.
    /// </summary>
    [Guid("AF0CA0F1-9550-4996-8F30-158ABB37A03E")]
    public interface IAnnFreeText : IAnnotation
    {
        [DispId(100)]
        void SetTextAlignment(int pTextAlignment);
    }

    [Guid("381A1929-D578-40B3-8FED-9C9AA8962B4B")]
    public interface IAnnotation
    {
        /// <summary>
        /// Overloaded by DispId 8, which adds pScale. COM dispatch has no overloading, so each
        /// overload needs its own DispId, and type-library export gives the second one a decorated
        /// name.
        /// </summary>
        [DispId(1)]
        IAppearanceStream DoGetAppearanceStream(string pKey, double pX1, double pY1, double pX2, double pY2, double pRotation);

        [DispId(2)]
        double GetWidth();

        [DispId(3)]
        double GetHeight();

        [DispId(4)]
        double GetApRotation();

        [DispId(5)]
        void SetBorderRect(double x1, double y1, double x2, double y2, double width);

        [DispId(6)]
        void SetName(string pName);

        [DispId(7)]
        void SetSubject(string pSubject);

        [DispId(8)]
        IAppearanceStream DoGetAppearanceStream(string pKey, double pX1, double pY1, double pX2, double pY2, double pRotation, double pScale);

        /// <summary>
        /// Takes eight independent bools in a fixed order. Swapping two of them still compiles, so
        /// passing them by name guards against silent mix-ups.
        /// </summary>
        [DispId(9)]
        void SetFlags(bool Invisible, bool Hidden, bool Printed, bool NoZoom, bool NoRotate, bool NoView, bool ReadOnly, bool Locked);

        [DispId(10)]
        void SetForeColor(int pColor);
    }

    [Guid("4890CF62-8A33-4E10-AC09-A67486EF28C5")]
    public interface IAppearanceStream
    {
        [DispId(1)]
        void SetAPBox(double x1, double y1, double x2, double y2);

        [DispId(2)]
        void Clip(bool pNonZeroWidening);

        [DispId(3)]
        void DrawClosePath();

        [DispId(4)]
        void DrawCurveTo(double x1, double y1, double x2, double y2, double x3, double y3);

        /// <summary>
        /// Takes only the first and end points of DrawCurveTo; the second control point (x2, y2) is
        /// absent.
        /// </summary>
        [DispId(5)]
        void DrawCurveToB(double x1, double y1, double x3, double y3);

        /// <summary>
        /// Takes only the second and end points of DrawCurveTo; the first control point (x1, y1) is
        /// absent.
        /// </summary>
        [DispId(6)]
        void DrawCurveToE(double x2, double y2, double x3, double y3);

        [DispId(7)]
        void DrawLineTo(double x1, double y1);

        [DispId(8)]
        void DrawMoveTo(double x1, double y1);

        [DispId(9)]
        void DrawRect(double x1, double y1, double width, double height);

        [DispId(10)]
        void Fill(bool pAndStroke, bool pNonZeroWidening);

        /// <summary>
        /// Declared as a parameterless pair with PushGraphicsState. The contract itself does
        /// nothing to enforce balanced calls.
        /// </summary>
        [DispId(11)]
        void PopGraphicsState();

        [DispId(12)]
        void PushGraphicsState();

        [DispId(13)]
        void DoPutImage(string fileName);

        [DispId(14)]
        void PutImageInline(string pFileName);

        [DispId(15)]
        void SetAPMatrix(double a, double b, double c, double d, double e, double f);

        [DispId(16)]
        void SetCM(double a, double b, double c, double d, double e, double f);

        /// <summary>
        /// Color is given as three doubles here, whereas SetAxialGradient takes
        /// System.Drawing.Color values.
        /// </summary>
        [DispId(17)]
        void SetColorFill(double red, double green, double blue);

        [DispId(18)]
        void SetColorStroke(double red, double green, double blue);

        [DispId(19)]
        void SetGraphicsState(int pBlendMode, double pPenAlpha, double pBrushAlpha, bool pTextKnockout);

        [DispId(20)]
        void SetGrayFill(double gray);

        [DispId(21)]
        void SetGrayStroke(double gray);

        [DispId(22)]
        void SetLineCap(int pLineStyle);

        [DispId(23)]
        void SetLineJoin(int pLineJoin);

        [DispId(24)]
        void SetPenWidth(double width);

        [DispId(25)]
        void SetTM(double a, double b, double c, double d, double e, double f);

        [DispId(26)]
        void Stroke(bool closePath);

        [DispId(27)]
        void TextBegin(double x, double y, string fontName, double fontSize);

        [DispId(28)]
        void TextEnd();

        [DispId(29)]
        void TextFont(string fontName, double fontSize);

        /// <summary>
        /// Extends TextBegin with character and word spacing, horizontal scale, leading, render
        /// mode and rise. TextFontEx carries the same extras without a position.
        /// </summary>
        [DispId(30)]
        void TextBeginEx(double x, double y, string pFontName, double pFontSize, double pCharSpace, double pWordSpace, double pHoriScale, double pLeading, int pRender, double pRise);

        [DispId(31)]
        void TextFontEx(string pFontName, double pFontSize, double pCharSpace, double pWordSpace, double pHoriScale, double pLeading, int pRender, double pRise);

        [DispId(32)]
        void TextMoveTo(double x, double y);

        [DispId(33)]
        void TextRender(int render);

        [DispId(34)]
        void TextWrite(string text);

        [DispId(35)]
        void TextWriteEx(string text, double charSpace, double wordSpace, double horiScale, double rise);

        [DispId(36)]
        void TextWriteFormat(string text);

        [DispId(37)]
        void TextWriteLns(string text);

        [DispId(38)]
        void TextWriteNextLn(string text);

        [DispId(39)]
        void UserCommand(string command);

        /// <summary>
        /// Overloads TextWrite (DispId 34) by adding leading, so it needs a separate DispId for
        /// dispatch.
        /// </summary>
        [DispId(40)]
        void TextWrite(string text, double leading);

        /// <summary>
        /// The only member of this interface that takes System.Drawing types. PointF and Color are
        /// .NET structs, not plain doubles.
        /// </summary>
        [DispId(41)]
        void SetAxialGradient(PointF p1, PointF p2, Color pC1, Color pC2, bool pOutline);
    }

    [Guid("DBE3728F-921B-4CF6-B3BD-A7DA37055E89")]
    public interface IBBPostProcessDialog
    {
        /// <summary>
        /// Options come as Get/Set pairs with consecutive DispIds. DoShowDialog holds 13 and the
        /// clipping pair follows at 14 and 15, so any new member needs an unused ID above 15.
        /// </summary>
        [DispId(1)]
        int GetPDFVersion();

        [DispId(2)]
        void SetPDFVersion(int pPDFVersion);

        [DispId(3)]
        bool GetProcessMasks();

        [DispId(4)]
        void SetProcessMasks(bool pProcessMasks);

        [DispId(5)]
        bool GetFixStripedImageTransparency();

        [DispId(6)]
        void SetFixStripedImageTransparency(bool pFixStripedImageTransparency);

        [DispId(7)]
        bool GetCombineAdjacentImages();

        [DispId(8)]
        void SetCombineAdjacentImages(bool pCombineAdjacentImages);

        [DispId(9)]
        bool GetOptimizeSolidColorImages();

        [DispId(10)]
        void SetOptimizeSolidColorImages(bool pOptimizeSolidColorImages);

        [DispId(11)]
        bool GetRemoveTextClipping();

        [DispId(12)]
        void SetRemoveTextClipping(bool pRemoveTextClipping);

        [DispId(13)]
        int DoShowDialog(IWin32Window owner);

        [DispId(14)]
        bool GetSimplifyClippingPaths();

        [DispId(15)]
        void SetSimplifyClippingPaths(bool pSimplifyClippingPaths);
    }

    [Guid("ED212A31-0FAD-416F-93CD-2B24AC67C280")]
    public interface IBitmapData
    {
        /// <summary>
        /// Returns the raw pixel buffer. Its layout is described only by the int from
        /// GetPixelFormat together with width and height, and DPI is given separately per axis as
        /// floats.
        /// </summary>
        [DispId(1)]
        byte[] GetBuffer();

        [DispId(2)]
        int GetPixelFormat();

        [DispId(3)]
        int GetWidth();

        [DispId(4)]
        int GetHeight();

        [DispId(5)]
        float GetDPIX();

        [DispId(6)]
        float GetDPIY();
    }

    [Guid("D409CB12-032D-48E0-B3C7-A8E747678EE2")]
    public interface IBookmarks
    {
        [DispId(1)]
        void Clear();

        /// <summary>
        /// Every Add method takes a title, color, style and page. AddLinkToFile is the only one
        /// without pCount.
        /// </summary>
        [DispId(2)]
        void AddSnapshotView(string pTitle, int pCount, int pColor, int pStyle, int pPage, double pX1, double pY1, double pX2, double pY2);

        [DispId(3)]
        void AddLinkToFile(string pTitle, int pColor, int pStyle, int pPage, string pFile);

        [DispId(4)]
        void AddJumpToPage(string pTitle, int pCount, int pColor, int pStyle, int pPage);

        [DispId(5)]
        void AddHyperlink(string pTitle, int pCount, int pColor, int pStyle, int pPage, string pURL);
    }

    [Guid("60B303FB-1CE5-443E-81B2-62EF0B5E6F0A")]
    public interface IBreweryStaticFunctions
    {
        /// <summary>
        /// Overloaded with DispId 2: this form takes a full path, and the other takes an
        /// application name plus a job-options string.
        /// </summary>
        [DispId(1)]
        IJobOptions LoadJobOptions(string pFullPathFileName);

        [DispId(2)]
        IJobOptions LoadJobOptions(string pAppName, string pJobOptions);

        [DispId(3)]
        IJobOptions FindBestJobOptions(string pAppName, string pExeName);

        /// <summary>
        /// A C# long is 64 bits, so COM callers receive a 64-bit value.
        /// </summary>
        [DispId(4)]
        long GetPrinterSyncronizeTime();

        [DispId(5)]
        bool IsFileLocked(string pFile);

        [DispId(6)]
        string GetTempFile();

        [DispId(7)]
        void PageSizeConfigSynchronize();

        [DispId(8)]
        string[] DoGetResolutions();
    }

    [Guid("83F5B138-4B8C-4BA6-9FB7-888E0AF94357")]
    public interface IConvertFileEventWrapper
    {
        /// <summary>
        /// Takes an array of source paths but only one target path, along with the silent flag that
        /// IAConverter's caller decides.
        /// </summary>
        [DispId(1)]
        bool CallEvent(IWin32Window pOwner, int pFileType, string[] pSource, string pTarget, int pColorDepth, bool pSilent);
    }

    [Guid("71324BC1-4C5E-42EC-A1C7-DA73849226B4")]
    public interface IJobOptions
    {
        /// <summary>
        /// DispIds start at 3; 1 and 2 are unused in this interface, which is legal because IDs
        /// need not be contiguous.
        /// </summary>
        [DispId(3)]
        void SetBlendAlpha(double pBlendAlpha);

        [DispId(4)]
        double GetBlendAlpha();

        [DispId(5)]
        void SetBlendMode(int pBlendMode);

        [DispId(6)]
        int GetBlendMode();

        [DispId(7)]
        IJobOptions DoCopy();

        [DispId(8)]
        void SetHeight(double pHeight);

        [DispId(9)]
        double GetHeight();

        [DispId(10)]
        void SetImageAliasingGraphics(int pImageAliasingGraphics);

        [DispId(11)]
        int GetImageAliasingGraphics();

        [DispId(12)]
        void SetImageAliasingText(int pImageAliasingText);

        [DispId(13)]
        int GetImageAliasingText();

        [DispId(14)]
        void SetImageCompression(int pImageCompression);

        [DispId(15)]
        int GetImageCompression();

        [DispId(16)]
        void SetImageResolution(int pImageResolution);

        [DispId(17)]
        int GetImageResolution();

        [DispId(18)]
        void SetJpegQuality(int pJpegQuality);

        [DispId(19)]
        int GetJpegQuality();

        [DispId(20)]
        void SetLineMergeOn(bool pLineMergeOn);

        [DispId(21)]
        bool GetLineMergeOn();

        [DispId(22)]
        void SetOrient(int pOrient);

        [DispId(23)]
        int GetOrient();

        /// <summary>
        /// The PostProcess options that follow mirror IBBPostProcessDialog's settings by name,
        /// except that this interface says CombineStripedImages where the dialog says
        /// CombineAdjacentImages. Nothing in either interface moves values between them.
        /// </summary>
        [DispId(24)]
        void SetPDFPostProcess(bool pPDFPostProcess);

        [DispId(25)]
        bool GetPDFPostProcess();

        [DispId(26)]
        void SetPostProcessCombineStripedImages(bool pPostProcessCombineStripedImages);

        [DispId(27)]
        bool GetPostProcessCombineStripedImages();

        [DispId(28)]
        void SetPostProcessFixStripedImageTransparency(bool pPostProcessFixStripedImageTransparency);

        [DispId(29)]
        bool GetPostProcessFixStripedImageTransparency();

        [DispId(30)]
        void SetPostProcessOptimizeSolidColorImages(bool pPostProcessOptimizeSolidColorImages);

        [DispId(31)]
        bool GetPostProcessOptimizeSolidColorImages();

        [DispId(32)]
        void SetPostProcessPDFVersion(int pPostProcessPDFVersion);

        [DispId(33)]
        int GetPostProcessPDFVersion();

        [DispId(34)]
        void SetPostProcessProcessMasks(bool pPostProcessProcessMasks);

        [DispId(35)]
        bool GetPostProcessProcessMasks();

        [DispId(36)]
        void SetPostProcessRemoveTextClipping(bool pPostProcessRemoveTextClipping);

        [DispId(37)]
        bool GetPostProcessRemoveTextClipping();

        [DispId(38)]
        void Reload();

        [DispId(39)]
        bool Save();

        /// <summary>
        /// Takes the blend mode as a string plus alpha, whereas SetBlendMode takes an int.
        /// </summary>
        [DispId(40)]
        void SetPageTransparentcy(string pBlendMode, double pAlpha);

        [DispId(41)]
        double GetWidth();

        [DispId(42)]
        void SetWidth(double pWidth);

        [DispId(43)]
        void SetPostProcessSimplifyClippingPaths(bool pPostProcessSimplifyClippingPaths);

        [DispId(44)]
        bool GetPostProcessSimplifyClippingPaths();
    }

    [Guid("09E32225-E6C3-479F-83FD-5E714AC5360E")]
    public interface IPSDoc
    {
        /// <summary>
        /// Pages in IPSDoc are ints, unlike the string page names of IDistilleryDoc.
        /// </summary>
        [DispId(1)]
        IAnnotation DoAddAnnotation(int pPage, double pRotation);

        [DispId(2)]
        void DoAddBrxStamp2(string pFileName, int pPage, float pX, float pY, float pOpacity, int pBlendMode, float pRotation, float pScale);

        [DispId(3)]
        void AddCustomInfo(string pKey, string pValue);

        [DispId(4)]
        IAnnDigSig DoAddDigSig(int pPage, double pX1, double pY1, double pX2, double pY2, string pName, string pDescription);

        [DispId(5)]
        IAnnFileAttachment DoAddFileAttach(int pPage, double pX, double pY, string pFileName, bool pIsHidden);

        [DispId(6)]
        IAnnFreeText DoAddFreeText(int pPage, double pX, double pY, string pText, string pFont, int pSize);

        /// <summary>
        /// Differs from DoAddHyperLink only in letter case. IDispatch name lookup ignores case, so
        /// the distinct DispIds are what separate these members for late-bound callers.
        /// </summary>
        [DispId(7)]
        void DoAddHyperlink(int pSourcePage, double pX1, double pY1, double pX2, double pY2, int pDestPage);

        [DispId(8)]
        void DoAddHyperLink(int pPage, double pX1, double pY1, double pX2, double pY2, string pURL);

        /// <summary>
        /// Third hyperlink overload, with source and destination pages followed by an
        /// IHyperLinkData. It has its own DispId for the same dispatch reason.
        /// </summary>
        [DispId(9)]
        void DoAddHyperLink(int pSourcePage, int pDestPage, double pX1, double pY1, double pX2, double pY2, IHyperLinkData link);

        /// <summary>
        /// Returns an int and takes an IJobOptions per call, so different added files can carry
        /// different options.
        /// </summary>
        [DispId(10)]
        int DoAddPsFileEx(string pFileName, int pPageCount, IJobOptions pJobOptions, int pSpecialType, string pPageLabel);

        [DispId(11)]
        void DoAddSHXText(string pSHXFont, string pText, int pPage, float pX, float pY, float pScale, ITextData pData);

        [DispId(12)]
        void ClearAnnots();

        [DispId(13)]
        int GetAnnotationCount();

        [DispId(14)]
        void AppendRawPostscript(string pData);

        [DispId(15)]
        IBookmarks GetBookmarks();

        [DispId(16)]
        void ClearPostProcessTasks();

        /// <summary>
        /// Looks up an input file by index. InputFileCount gives the count, and DispId 19 looks one
        /// up by file name instead.
        /// </summary>
        [DispId(17)]
        IABrewFile DoGetInputFile(int pIndex);

        [DispId(18)]
        int InputFileCount();

        [DispId(19)]
        IABrewFile DoGetInputFile(string pFileName);

        [DispId(20)]
        void SetPageOffset(int pPageOffset);

        [DispId(21)]
        int GetPageOffset();

        [DispId(22)]
        bool HasPostProcessTasks();

        /// <summary>
        /// DispId jumps from 22 to 24, which is legal: dispatch IDs only need to be unique within
        /// the interface.
        /// </summary>
        [DispId(24)]
        void ReverseInputFiles(int reverseIndex);

        /// <summary>
        /// Takes the same parameters as IDistilleryDocuments.DoSaveAs.
        /// </summary>
        [DispId(25)]
        int DoSaveAs2(IWin32Window pOwner, string pFileName, string pAppName, int[] pRegCodes, bool pReadOpenInViewer, bool pSilent, bool pApplySecurity);

        [DispId(26)]
        void SetDocInfo(string pTitle, string pAuthor, string pSubject, string pKeywords, DateTime pModDate, DateTime pCreateDate);

        [DispId(27)]
        void SetDocView(string pKey, string pValue);

        /// <summary>
        /// pJobOptions is an out parameter, so every implementation must assign it before returning
        /// normally, even when the dialog returns no file name.
        /// </summary>
        [DispId(28)]
        string DoShowSaveAs(IWin32Window pOwner, string pNativeDocFileName, string pAppName, string pExeName, bool pAlwaysPromt, out IJobOptions pJobOptions);

        /// <summary>
        /// Adds a title and pCanPrepend, and replaces the bool pAlwaysPromt with an int pPrompt, so
        /// more than two prompt modes can be passed.
        /// </summary>
        [DispId(29)]
        string DoShowSaveAsEx2(IWin32Window pOwner, string pNativeDocFileName, string pAppName, string pExeName, string pTitle, int pPrompt, bool pCanPrepend, out IJobOptions pJobOptions);

        [DispId(30)]
        void SetStampPage(int pStampPage);

        [DispId(31)]
        void SetUserEnteredPassword(string pPassword);

        [DispId(32)]
        string GetUserEnteredPassword();

        [DispId(33)]
        string GetUtilsConverterErrorDescription();

        [DispId(34)]
        IUtilities GetUtils();

        /// <summary>
        /// Keys and values come back as two separate arrays rather than as pairs, mirroring
        /// AddCustomInfo's key/value arguments.
        /// </summary>
        [DispId(35)]
        string[] GetCustomInfoKeys();

        [DispId(36)]
        string[] GetCustomInfoValues();

        /// <summary>
        /// Takes colors rather than coordinates, unlike the DoAddHyperlink members, and adds a
        /// target color, a restore color and a drop flag.
        /// </summary>
        [DispId(37)]
        void AddHyperlink(Color pColor, string pUrl, Color pTargetColor, Color pRestoreColor, bool pDrop);

        [DispId(38)]
        void AddHyperlinkTarget(Color pColor, Color pRestoreColor);
    }

    [Guid("C881FA2E-7ED9-49CD-BFB4-60185AE3EAD3")]
    public interface IStampPreviewer
    {
        [DispId(1)]
        string GetStampName();

        [DispId(2)]
        string GetStampAuthor();

        /// <summary>
        /// The defaults are ints and floats, while the current rotation and opacity below are
        /// get/set as doubles.
        /// </summary>
        [DispId(3)]
        int GetDefaultBlendMode();

        [DispId(4)]
        float GetDefaultOpacity();

        [DispId(5)]
        float GetDefaultRotation();

        [DispId(6)]
        float GetStampWidth();

        [DispId(7)]
        float GetStampHeight();

        /// <summary>
        /// The hot spot is an integer Point, while the stamp width and height are floats.
        /// </summary>
        [DispId(8)]
        Point GetHotSpot();

        [DispId(9)]
        IBitmapData GetGDIBitmap();

        [DispId(10)]
        bool GetKeepAnnotAlive();

        [DispId(11)]
        void SetKeepAnnotAlive(bool pVal);

        /// <summary>
        /// Reports success as a bool. CloseStamp is its counterpart, with no return value.
        /// </summary>
        [DispId(12)]
        bool LoadStamp(string pFileName);

        [DispId(13)]
        string GetToolTip();

        [DispId(14)]
        void SetToolTip(string pVal);

        [DispId(15)]
        double GetRotation();

        [DispId(16)]
        void SetRotation(double pVal);

        [DispId(17)]
        double GetOpacity();

        [DispId(18)]
        void SetOpacity(double pVal);

        [DispId(19)]
        void CloseStamp();
    }

    [Guid("F9D36F23-7DE1-45BD-91B3-2800634B3DA8")]
    public interface ISystemPrinter
    {
        [DispId(1)]
        void SetDriverName(string pDriverName);

        [DispId(2)]
        int ResetPageToLetter();

        [DispId(3)]
        int DoSetDrawingColor(int pColor);

        [DispId(4)]
        int DoSetPageEx(double pWidth, double pHeight, int pOrientation, int pResolution, int pColor);

        [DispId(5)]
        string GetPrinterName();

        /// <summary>
        /// Returns an int. The form accessors below each take an int index, and the sizes come back
        /// as uint.
        /// </summary>
        [DispId(6)]
        int DoGetForms();

        [DispId(7)]
        uint GetFormFlags(int pIndex);

        [DispId(8)]
        uint GetFormSizeX(int pIndex);

        [DispId(9)]
        uint GetFormSizeY(int pIndex);

        [DispId(10)]
        string GetFormName(int pIndex);

        [DispId(11)]
        void SetDPI(int dpi);

        [DispId(12)]
        int GetDPI();
    }

    [Guid("0EB837E3-0DC7-4AE0-A6B2-C22EF2940840")]
    public interface ITSPDFMarkChannel
    {
        /// <summary>
        /// Its only member takes an IAppearanceStream, the same drawing contract that IAnnotation
        /// hands out.
        /// </summary>
        [DispId(1)]
        void SetAppearanceStream(IAppearanceStream pAppearanceStream);
    }

    [Guid("2AD03807-21E9-4CB0-A022-B7B792B3D817")]
    public interface ITextData
    {
        [DispId(1)]
        string GetText();

        [DispId(2)]
        string GetFileName();

        [DispId(3)]
        float GetTextSize();

        [DispId(4)]
        float GetViewportScale();

        [DispId(5)]
        float GetScaleFactor();

        [DispId(6)]
        bool GetIsMText();

        [DispId(7)]
        float GetRotation();

        [DispId(8)]
        bool GetIsModelSpace();

        /// <summary>
        /// Paired with GetITextFragment. The interface does not state which index base that
        /// accessor accepts.
        /// </summary>
        [DispId(9)]
        int GetTextFragmentCount();

        [DispId(10)]
        ITextFragment GetITextFragment(int index);
    }

    [Guid("8BAEAC10-ADB9-45E9-8ECD-1CAFDC5E6571")]
    public interface ITextFragment
    {
        /// <summary>
        /// Location, height, rotation, width factor and bounding box are all floats.
        /// </summary>
        [DispId(1)]
        float GetLocationX();

        [DispId(2)]
        float GetLocationY();

        [DispId(3)]
        string GetText();

        [DispId(4)]
        string GetFontFile();

        [DispId(5)]
        float GetHeight();

        [DispId(6)]
        bool GetIsItalics();

        [DispId(7)]
        bool GetIsUnderlined();

        [DispId(8)]
        bool GetIsBold();

        [DispId(9)]
        bool GetIsOverline();

        [DispId(10)]
        float GetRotation();

        [DispId(11)]
        float GetWidthFactor();

        [DispId(12)]
        float GetBoundingBoxX();

        [DispId(13)]
        float GetBoundingBoxY();

        [DispId(14)]
        float GetBoundingBoxWidth();

        [DispId(15)]
        float GetBoundingBoxHeight();
    }

    [Guid("8FDA854D-87FB-4F70-AA9A-6671A0923D7F")]
    public interface IUtilities
    {
        /// <summary>
        /// Together with GetConverter, this is the only route from IPSDoc.GetUtils to IAConverter.
        /// </summary>
        [DispId(1)]
        string GetVersion();

        [DispId(2)]
        IAConverter GetConverter();
    }
}
