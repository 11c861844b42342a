using Mirilix.Plugin;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using DradeZa.Forms;
using DradeZa.Fonts.RichText;
using DradeZa.Measurement;
using DradeZa.OptionalContent;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics3D;
using static DradeZa.Pages;
using DradeZa.PDFTypes;
using DradeZa.Remote;
using DradeZa.Security;
using DradeZa.Sequences;
using static DradeZa.StudioDocumentController;
using static DradeZa.Documents;
using DradeZa.Tags;
using DradeZa.Util;
using Mirilix.Core.Graphics;
using Mirilix.Core.Logger;
using Mirilix.Core.PDF;
using Mirilix.Core.Utilities.GraphicsUtil;
using Mirilix.Core.Utilities.GUI;
using BBDialogResult = Mirilix.Core.Utilities.GUI.BBDialogResult;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Text;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Reflection;
using DradeZa.PDFTypes.Filters.JBig2;
using Microsoft.Win32;
using SharpDX.Direct2D1;
using SharpDX.Direct3D11;
using SharpDX.DXGI;
using PixelFormat = SharpDX.Direct2D1.PixelFormat;
using DradeZa.PDFGraphics3D.Rendering;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Annotations.DrawInfo;
using DradeZa.PDFGraphics.ColorSpace;
using DradeZa.PDFTypes.Filters;
using DradeZa.Fonts;
using System.Runtime.InteropServices.ComTypes;
using DradeZa.Fonts.TextData;
using System.DirectoryServices;
using System.Collections.Specialized;
using DradeZa.PDFGraphics.ColorSpace.Patterns;
using DradeZa.PDFGraphics.ColorSpace.Patterns.Shading;
using static DradeZa.PDFTypes.Filters.AFilterDCT;
using SkiaSharp;
using System.Windows.Forms;

#region EXT STRUCT

namespace DradeZa
{
    // Non-Team //
#if REPEATED_DECLARATION // type HandlerDocumentBoolStringRetBool repeats the copy kept in 086_DradeZa/src/HandlerDocumentBoolStringRetBool.cs
    public delegate bool HandlerDocumentBoolStringRetBool(Document pDocument, bool pBool, string pString);
#endif // REPEATED_DECLARATION
#if REPEATED_DECLARATION // type HandlerDocumentCollectionChanged repeats the copy kept in 086_DradeZa/src/HandlerDocumentCollectionChanged.cs
    public delegate void HandlerDocumentCollectionChanged(Document pDocument, object pSourceObject, NotifyCollectionChangedEventArgs pArgs);
#endif // REPEATED_DECLARATION
#if REPEATED_DECLARATION // type HandlerDocumentFloat repeats the copy kept in 086_DradeZa/src/HandlerDocumentFloat.cs
    public delegate void HandlerDocumentFloat(Document pDocument, float pFloat);
#endif // REPEATED_DECLARATION
#if REPEATED_DECLARATION // type HandlerDocumentInt repeats the copy kept in 086_DradeZa/src/HandlerDocumentInt.cs
    public delegate void HandlerDocumentInt(Document pDocument, int pInt);
#endif // REPEATED_DECLARATION
#if REPEATED_DECLARATION // type HandlerDocumentListInt repeats the copy kept in 086_DradeZa/src/HandlerDocumentListInt.cs
    public delegate void HandlerDocumentListInt(Document pDocument, List<int> pListInt);
#endif // REPEATED_DECLARATION
#if REPEATED_DECLARATION // type HandlerDocumentOCGChangeMode repeats the copy kept in 086_DradeZa/src/HandlerDocumentOCGChangeMode.cs
    public delegate void HandlerDocumentOCGChangeMode(Document pDocument, OptionalContent.OCChangedModeEnum pChangeMode);
#endif // REPEATED_DECLARATION
#if REPEATED_DECLARATION // type HandlerDocumentPassword repeats the copy kept in 086_DradeZa/src/HandlerDocumentPassword.cs
    public delegate void HandlerDocumentPassword(Document pDocument, PromptPasswordEventArgs e);
#endif // REPEATED_DECLARATION
    /// <summary>
    /// pProgressID lets a listener tell apart reports from different operations running at the same
    /// time.
    /// </summary>
#if REPEATED_DECLARATION // type HandlerDocumentProgress repeats the copy kept in 086_DradeZa/src/HandlerDocumentProgress.cs
    public delegate void HandlerDocumentProgress(Document pDocument, float pProgress, int pProgressID);
#endif // REPEATED_DECLARATION
#if REPEATED_DECLARATION // type HandlerDocumentProgressSubMessage repeats the copy kept in 086_DradeZa/src/HandlerDocumentProgressSubMessage.cs
    public delegate void HandlerDocumentProgressSubMessage(Document pDocument, float pProgress, string pSubMessage, int pProgressID);
#endif // REPEATED_DECLARATION
#if REPEATED_DECLARATION // type HandlerDocumentRetBool repeats the copy kept in 086_DradeZa/src/HandlerDocumentRetBool.cs
    public delegate bool HandlerDocumentRetBool(Document pDocument);
#endif // REPEATED_DECLARATION
#if REPEATED_DECLARATION // type HandlerDocumentString repeats the copy kept in 086_DradeZa/src/HandlerDocumentString.cs
    public delegate void HandlerDocumentString(Document pDocument, string pString);
#endif // REPEATED_DECLARATION
#if REPEATED_DECLARATION // type HandlerDocumentStringBool repeats the copy kept in 086_DradeZa/src/HandlerDocumentStringBool.cs
    public delegate void HandlerDocumentStringBool(Document pDocument, string pString, bool pBool);
#endif // REPEATED_DECLARATION
    public delegate BBDialogResult HandlerDocumentStringBoolRetDialogResult(Document pDocument, string pMsg, bool pBool);
    public delegate bool HandlerDocumentStringRetBool(Document pDocument, string pString);
    public delegate BBDialogResult HandlerDocumentStringRetDialogResult(Document pDocument, string pMsg);
    public delegate void HandlerDocumentTransaction(Document pDocument, DocumentTransaction pDocTran);
    public delegate void HandlerDouble(double pDouble);
    public delegate void HandlerFileAttachmentLaunch(FileAttachment pFileAttachment, FileAttachment.FileAttachmentLaunchMode pLaunchMode);
    public delegate Document HandlerFileAttachmentPDFOpen(FileAttachment pFileAttachment);
    public delegate void HandlerFloat(float pFloat);
    public delegate void HandlerFloatFloat(float pFloat1, float pFloat2);
    public delegate float HandlerFloatRetFloat(float pFloat);
    public delegate void HandlerFormField(AcroFormField pField);
    public delegate void HandlerFormFieldString(AcroFormField pField, string pText);
    public delegate Measure HandlerGetTempPageScale(Page pPage);
    public delegate Measure HandlerGetTempViewportScale(ViewPort pViewport);
    public delegate Security.ISecurityHandler HandlerGetThridPartySecurityHandler(Security.DocSecurityManager pDocSecurityManager, string pFilter);
    public delegate void HandlerInt(int pInt);
    public delegate void HandlerIntFloat(int pInt, float pFloat);
    public delegate void HandlerIntInt(int pInt1, int pInt2);
    public delegate void HandlerNamedDestination(Document pDocument, string pName, Actions.Destination pDestination);
    public delegate void HandlerNamedDestinationDeleted(Document pDocument, HashSet<string> pHash);
    public delegate void HandlerNamedDestinationEdited(Document pDocument, string pOldName, string pNewName, Actions.Destination pDestination);
    public delegate void HandlerOCGroup(OptionalContent.OCGroup pOCGroup);
    public delegate void HandlerPDFContentCleanse(PDFGraphics.Cleanse.PDFContentCleanseWrapper pContentCleanser, int pProgressID);
    public delegate void HandlerPackageDocument(PackageDocument pPackage);
    public delegate void HandlerPage(Page pPage);
    public delegate void HandlerPageBool(Page pPage, bool pBool);
    public delegate void HandlerPageCollectionChanged(Page pPage, object pSourceObject, NotifyCollectionChangedEventArgs pArgs);
    public delegate void HandlerPageList(List<Page> pPageList);
    public delegate void HandlerPageProgress(Page pPage, float pProgress, int pProgressID);
    public delegate void HandlerPageTextData(Page pPage, PDFTextData pTextData);
    public delegate void HandlerPointF(BBPointF pPoint);
    public delegate void HandlerPointFPointF(BBPointF pPoint1, BBPointF pPoint2);
    public delegate BBPointF HandlerPointFRetPointF(BBPointF pPoint);
    public delegate void HandlerPointFString(BBPointF pPoint, string pString);
    /// <summary>
    /// pStart and pEnd bound the page range to print; pReverse and pShrinkToFit change how those
    /// pages are emitted.
    /// </summary>
    public delegate void HandlerPrintDocument(Document pDoc, bool pShowUI, int pStart, int pEnd, bool pNoCancel, bool pShrinkToFit, bool pPrintAsImage, bool pReverse, bool pAnnotations);
    public delegate void HandlerPropertyChanged(Document pDocument, object pSourceObject, string pPropertyName);
    public delegate void HandlerRectangleF(BBRectangleF pRect);
    public delegate void HandlerRectangleFRectangleF(BBRectangleF pRect, BBRectangleF pRect2);
    public delegate void HandlerRectangleFString(BBRectangleF pRect, string pStr);
    public delegate void HandlerRectangleFStringInt(BBRectangleF pRect, string pStr, int pInt);
    public delegate void HandlerRemoteDocument(ARemoteDocument pDocument);
    public delegate void HandlerRemoteDocumentProgress(BFXRemoteDocument pDocument, float pProgress, int pProgressID);
    public delegate void HandlerRemotePackage(BFXRemoteDocumentPackage pRemotePackage);
    public delegate bool HandlerRetBool();
    public delegate System.Threading.Tasks.Task<bool> HandlerRetBoolAsync();
    public delegate float HandlerRetFloat();
    public delegate Measure HandlerRetMeasure();
    public delegate string HandlerRetString();
    public delegate bool HandlerRichTextStyleComparison(Fonts.RichText.Elements.AElement pElement, object pStyle);
    public delegate void HandlerRichTextStyleSetter(Fonts.RichText.Elements.AElement pElement, object pStyle);
    /// <summary>
    /// The return value reports to the caller whether saving in pSaveMode succeeded.
    /// </summary>
    public delegate bool HandlerSave(Document.SaveTypeEnum pSaveMode, int pProgressID);
    public delegate string HandlerSelectFile(SelectFileFilter pFilter);
    public delegate void HandlerSequence(BSISequenceItem pSequenceItem);
    public delegate void HandlerShouldClearDigitalSignatures(ShouldClearDigitalSignaturesEventArgs pArgs);
    public delegate void HandlerSpace(Spaces.Space pSpace);
    public delegate void HandlerString(string pStr);
    public delegate void HandlerStringArray(string[] pArray);
    public delegate void HandlerStringBool(string pMsg, bool pVal);
    public delegate void HandlerStringBoolBool(string pMsg, bool pVal1, bool pVal2);
    public delegate bool HandlerStringBoolRetBool(string pMsg, bool pVal);
    public delegate void HandlerStringHash(HashSet<string> pHash);
    public delegate void HandlerStringInt(string pStr, int pInt);
    public delegate bool HandlerStringRetBool(string pStr);
    public delegate BBDialogResult HandlerStringRetDialogResult(string pStr);
    public delegate float HandlerStringRetFloat(string pMsg);
    public delegate void HandlerStringString(string pStr1, string pStr2);
    public delegate void HandlerStringStringBool(string pStr1, string pStr2, bool pVal);
    public delegate void HandlerStringStringBoolBool(string pStr1, string pStr2, bool pVal1, bool pVal2);
    public delegate void HandlerSubmitEmailPost(string pEmailAddress, string pCCs, string pBCCs, string pSubject, string pContents, string pFileName);
    public delegate void HandlerSubmitHTMLPost(string pURIL, byte[] pPostData, string pContentType);
    public delegate void HandlerTag(Tags.Tag tag);
    public delegate View3D HandlerView3DRetView3D(View3D pView3D);
    public delegate void HandlerWidget(AnnotationWidget pWidget);
    /// <summary>
    /// Both results are out parameters, so every handler has to assign pColumnName and pMarkupData
    /// before it returns.
    /// </summary>
    public delegate void MarkupPropertyLookupHandler(AnnotationMarkup pMarkup, string pKey, out string pColumnName, out string pMarkupData);
}

#endregion EXT STRUCT

#region EXT INT
namespace DradeZa
{
	/// <summary>
	/// Optional protocol for resources that may be saved by an eDocument DMS system.
    /// To be returned from GetDocumentService in ARunContext, as a service of type IDMSSaveable.
	/// </summary>
	public interface IDMSSaveable
	{
		/// <summary>
		/// Returns the DMS document requested.
		/// </summary>
		Dependencies.IDocumentSource DMSDocument { get; }

		/// <summary>
		/// Returns the local filename tried this session to save the document.
		/// Returning a local filename does not imply a successful save.
		/// </summary>
		string LocalFileName { get; }

		/// <summary>
		/// Returns the local path tried this session of the full filename.
		/// Returning a full path does not imply a successful save.
		/// </summary>
		string FullFileName { get; }

		/// <summary>
		/// Returns the default full filename last successfully saved to or opened.
		/// Setting will only stick for the rest of the session and set the value of EventualFileName.
		/// </summary>
		string DefaultSavePath { get; set; }

		/// <summary>
		/// Returns the base filename last successfully saved to or opened.
		/// </summary>
		string BaseFileName { get; }

		/// <summary>
		/// Returns true if Document have been saved. In cases of saving a new document to a network location, this value
		/// will be false until the underline document has been saved.
		/// </summary>
		bool IsNew { get; }

		/// <summary>
		/// This save path is used solely for converting any type of PDF content into a full PDF doc. The DMS
		/// IDMSSavable interface will create the actual file if it has to to get the local file name to it's DMS API
		/// and the temproary file will be copied to the DMS implementation as well as setting save filename and
		/// document settings as if we did the actual save.
		/// </summary>
		/// <param name="pTmpFileName"></param>
		bool SaveAsTempFile(string pTmpFileName, Document.SaveTypeEnum pSaveType);
	}
}

namespace DradeZa
{
    /// <summary>
    /// Internal interface between any element that has the ability to edit any PDFRootContent type.
    /// </summary>
    internal interface IDocumentEditor
    {
        /// <summary>
        /// There is one overload for each editable root content shape, an array, a dictionary or a
        /// pointer, and each returns the cross-reference entry that holds the edited object.
        /// </summary>
        PDFTypes.PDFXRef Edit(PDFTypes.PDFArray pArray);
        PDFTypes.PDFXRef Edit(PDFTypes.PDFDictionary pDict);
        PDFTypes.PDFXRef Edit(PDFTypes.PDFXRefPtr pPtr);
    }
}

namespace DradeZa
{
	/// <summary>
	/// Interface used by ActivePDF Document.InsertLayer.
	/// </summary>
	public interface IInsertLayerData
	{

		#region Fields

		/// <summary>
		/// The Document to insert.
		/// </summary>
		Document Document { get; }

		/// <summary>
		/// The source pages to insert.
		/// </summary>
		List<Int32> Pages { get; }

		/// <summary>
		/// The destination region on the destination document to overlay.
		/// </summary>
		List<BBPointF> Region { get; }

		#endregion Fields

		#region Properties

		/// <summary>
		/// The clip rect of the inserted content. Will be Rectangle.Empty if there is no clip rect.
		/// </summary>
		BBRectangleF ClipRect { get; }

		/// <summary>
		/// True if the inserted content will be combined with the Destination document Layer. One document layer per Page.
		/// False if the inserted content will be added as a separate Layer. Will not cause the option flattening of the added
		/// Document layer so the Illustrator Overlay tag will still be present on the added artwork but independent of
		/// other layers in the Document.
		/// </summary>
		bool HasTransparency { get; }

		/// <summary>
		/// One of BlendModeEnum of the added Document content. ActivePDF Document.InsertLayer will add a BlendModePDFGraphics
		/// if content has a blend mode.
		/// </summary>
		BlendModeEnum BlendMode { get; }

		/// <summary>
		/// The opacity of the inserted content. The content will have a uniform opactiy. ActivePDF Document.InsertLayer should add a graphics state ExtGStates ca
		/// and CA opacity values since they are uniform.
		/// </summary>
		Single Opacity { get; }

		/// <summary>
		/// The background color of the inserted content. BBColor.Empty if the background has no color.
		/// </summary>
		BBColor BackgroundColor { get; }

		/// <summary>
		/// True if merging document layers created by InsertLayer is desired.
		/// </summary>
		Boolean MergeDocumentLayers { get; }

		#endregion Properties

		#region Methods

		/// <summary>
		/// The name of the inserted layer content. If null and pUseFileNameAsLayerName
		/// is true then generate one.
		/// </summary>
		/// <param name="pUseFileNameAsLayerName"></param>
		String GetLayerName(Boolean pUseFileNameAsLayerName, Int32 pPageIndex);

		/// <summary>
		/// Transform matrix of the inserted contents. If the add document IF and the destination IFs are from
		/// the same document pIFDBase will be null and the pBasePageIndex and pPageIndex
		/// will determine the transform of the inserted contents.
		/// </summary>
		/// <param name="pIFDBase"></param>
		/// <param name="pBasePageIndex"></param>
		/// <param name="pPageIndex"></param>
		BBMatrix BuildTransform(IInsertLayerData pIFDBase, Int32 pBasePageIndex, Int32 pPageIndex, Boolean pAddToActivePage);

		#endregion Methods

	}
}

#pragma warning restore 25002

namespace DradeZa
{
    /// <summary>
    /// Internal interface for handling IPDFResources lookup by name.
    /// </summary>
    internal interface IPDFResourceResolver
    {
        /// <summary>
        /// Fetches a resource from the given resource given the key into the resource dictionary and the name of the resource desired.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        PDFTypes.PDFObject GetResource(string key, string name);
    }
}

#pragma warning restore 25002

namespace DradeZa
{
	/// <summary>
	/// Interface used to generate a Document object from a IPageRangeDocItem.
	/// </summary>
	public interface IPageRangeDocItem
	{

        #region Methods

        /// <summary>
        /// Output location of the document generated from this item.
        /// </summary>
        string OutputPath { get; set; }
		string Directory { get; set; }

		/// <summary>
		/// Clones IPageRangeDocItem.
		/// </summary>
		Object Clone();

		/// <summary>
		/// Refreshes display values of cached properties.
		/// </summary>
		void RefreshDisplay();

		/// <summary>
		/// Replaces the currently displayed document with the provided document.
		/// </summary>
		Boolean ReplaceDocument(Document pDoc, List<Int32> pPages, Int32 pActivePage);

		/// <summary>
		/// Replaces the currently displayed document with the provided document.
		/// </summary>
		Boolean ReplaceDocument(Document pDoc);

		/// <summary>
		/// Returns subitem column text at the specified index.
		/// </summary>
		String GetSubItemText(Int32 pIndex);

		#endregion Methods

		#region Properties

		/// <summary>
		/// Short form of file name.
		/// </summary>
		String ShortFileName { get; }

		/// <summary>
		/// File name fully qualified.
		/// </summary>
		String FileName { get; }

		/// <summary>
		/// File name fully qualified.
		/// Returns FileName if not available.
		/// </summary>
		String UniqueDocumentIdentifier { get; }

		/// <summary>
		/// File name to display fully qualified.
		/// </summary>
		String FullyQualifiedDisplayName { get; }

		/// <summary>
		/// Document loaded as default.
		/// </summary>
		Document Document { get; }

		/// <summary>
		/// Returns selected page set.
		/// </summary>
		List<Int32> Pages { get; }

        /// <summary>
        /// Get only custom selected pages regardless of selected flags.
        /// Sorting does not affect the order returned.
        /// </summary>
        List<int> CustomSelectedPages { get; }

        /// <summary>
        /// Get/set the custom page range text regadless of selected flags.
        /// </summary>
        string CustomSelectedPagesText { get; set; }

        /// <summary>
        /// Returns true if some pages were selected.
        /// </summary>
        Boolean HasSelectedPages { get; }

        /// <summary>
        /// Returns user displayable range text if HasSelectedPages else full page data.
        /// </summary>
        /// <returns></returns>
        String FullLabelFromPageRange(Mirilix.Types.Core.Enums.PageRangeFlags pFlags);

		/// <summary>
		/// Last known windows display location.
		/// </summary>
		BBRectangleF WindowRect { get; set; }

		/// <summary>
		/// True to sort the pages in reverse order when in custom mode.
		/// </summary>
		Boolean PageReverse { get; set; }

		/// <summary>
		/// Returns the preview page index.
		/// </summary>
		Int32 PreviewPageIndex { get; set; }

		/// <summary>
		/// Returns the preview page.
		/// </summary>
		Page PreviewPage { get; }

		/// <summary>
		/// Returns the flags used to select pages from the document being set.
		/// </summary>
		Mirilix.Types.Core.Enums.PageRangeFlags SelectedFlags { get; set; }

		#endregion Properties

		#region Methods

		/// <summary>
		/// Returns the full text for the currently selected flags.
		/// </summary>
		String GetFullTextForSelectedFlags();

		/// <summary>
		/// Returns the page range data of this item.
		/// </summary>
		HeaderFooter.PageRangeData GetPageRangeData();

		/// <summary>
		/// Updates the selection from user input.
		/// </summary>
		String UpdateSelection(String pUserInput, Boolean pValidateCustom);

		#endregion Methods

	}
}

namespace DradeZa
{
    /// <summary>
    /// Exposes the wrapped page range item to the view layer.
    /// </summary>
    public interface IPageRangeDocItemViewModel
    {
        IPageRangeDocItem DocItem { get; }
    }
}

namespace DradeZa
{
    /// <summary>
    /// Interface for an object that can present annotations that represent remotely stored markup.
    /// </summary>
    public interface IRemoteAnnotationSource
    {
        /// <summary>
        /// Maps a displayed annotation back to the remote markup it represents.
        /// </summary>
        IRemoteDocumentMarkup GetRemoteMarkup(Annotation markup);
    }
}

namespace DradeZa
{
	/// <summary>
	/// Interface used to serialize and de-serialize transaction item data between files.
	/// </summary>
	public interface ITransactionItemSerializer
	{
		#region Methods

		/// <summary>
		/// Reads data from file into Undo state.
		/// </summary>
		void ReadDataUndo();

		/// <summary>
		/// Reads data from file into Redo state.
		/// </summary>
		void ReadDataRedo();

		#endregion
	}
}

#pragma warning restore 25002

namespace DradeZa
{
    /// <summary>
    /// Internal interface between any element that has the ability to resolve any PDFXRefPtr to a PDFXRef and object.
    /// </summary>
    internal interface IXRefPtrResolver
    {
        /// <summary>
        /// GetXRef takes a typed pointer, while GetXRefItem accepts any PDFObject and returns the
        /// object it resolves to.
        /// </summary>
        PDFTypes.PDFXRef GetXRef(PDFTypes.PDFXRefPtr pXRefPtr);
        PDFTypes.PDFObject GetXRefItem(PDFTypes.PDFObject xrefPtr);
		/// <summary>
		/// JBIG2 global segments are resolved through the same pointer path as other objects, so a
		/// decoder can share them across streams.
		/// </summary>
		PDFTypes.Filters.JBig2.GlobalContext GetJBIG2Global(PDFTypes.PDFXRefPtr pXrefPtr);
		/// <summary>
		/// Optional content groups are looked up by pointer, so two references to the same object
		/// resolve to one group.
		/// </summary>
		IOCGroup OCPropertiesLookup(PDFTypes.PDFXRefPtr pXRefPtr);
        /// <summary>
        /// Returns true if the document has been rebuilt while opening.
        /// </summary>
        Boolean IsRebuilt { get; }
    }
}

#pragma warning restore 25002
#region Interface

#endregion Interface
#endregion EXT INT
namespace DradeZa
{
    #region EXT ENUM

    /// <summary>
    /// All asks for both page and thumbnail images to be cached.
    /// </summary>
    public enum PageCachedImageType
    {
        /// <summary>
        /// Document Page image.
        /// </summary>
        Page,

        /// <summary>
        /// Document Thumb image.
        /// </summary>
        Thumb,

        /// <summary>
        /// Cache all images.
        /// </summary>
        All,

        /// <summary>
        /// Low resolution page image shown in the document view while the page draws.
        /// </summary>
        DocumentPrewview,

        /// <summary>
        /// Page image of the interactive view buffer.
        /// </summary>
        Interactive,

        /// <summary>
        /// Thumbnail image (the same image as Thumb).
        /// </summary>
        Thumbnail,

        /// <summary>
        /// Page image (the same image as Page).
        /// </summary>
        PageImage,

        /// <summary>
        /// Page image kept while a text search highlights the page.
        /// </summary>
        BeforeTextSearch
    }

    /// <summary>
    /// These values correspond to the PDF catalog PageMode names.
    /// </summary>
    public enum PageModeEnum
    {
        UseNone,
        UseOutlines,
        UseThumbs,
        FullScreen,
        UseOC,
        UseAttachments
    }

    /// <summary>
    /// Sort keys for the page range item list.
    /// </summary>
    public enum PageRangeSortByEnum
    {
        Name, 
        Path,
        Date,
        StartPage,
        EndPage
    }

    /// <summary>
    /// Auto leaves the cursor size decision to the application.
    /// </summary>
    public enum UIUseLargeCursorsEnum
    {
        Normal,
        Large,
        Auto
    }
    #endregion EXT ENUM
}
namespace DradeZa.Actions
{
	#region EXT ENUM

	/// <summary>
	/// The possible return values for the various boolean and geometric triggered events fired.
	/// </summary>
	public enum TriggerReturnEnu
	{
		/// <summary>
		/// (None) No return value.
		/// </summary>
		None = 1,

		/// <summary>
		/// (Exit) Pointer just exited enclosing rectangle region.
		/// </summary>
		Exit ,

		/// <summary>
		/// (Enter) Pointer just entered enclosing rectangle region.
		/// </summary>
		Enter,  

		/// <summary>
		/// (Inside) Pointer was previously inside region and still is.
		/// </summary>
		Inside,

		// results that Annotation.ProcessTrigger tells apart (newer callers)
		NoTriggerProcessed,
		ActionPerformed,
		ActionPerformedNoHighlightWhileDown
	}
	#endregion EXT ENUM
}

namespace DradeZa.Annotations
{
    #region EXT ENUM
    
    /// <summary>
    /// The side of a box that an anchored element attaches to.
    /// </summary>
    public enum AnchorSide
    {
		Left,
		Right,
		Top,
		Bottom
    }

    /// <summary>
    /// FlagsAttribute lets a value combine properties with bitwise OR.
    /// </summary>
    [FlagsAttribute]
    public enum AnnotationPropertyEnu : ulong
    {
        /// <summary>
        /// None is zero, so testing a set against None with HasFlag is always true; test each bit
        /// on its own instead.
        /// </summary>
        None = 0,
        /// <summary>
        /// Color, ColorFill and ColorMask are 1, 2 and 4, so a mask of 7 selects all three colour
        /// properties at once.
        /// </summary>
        Color = 1,
        ColorFill = 2,
        ColorMask = 4,
        Opacity = 8,
        OpacityFill = 16,
        Icon = 32,
        LineWidth = 64,
        LineStyle = 128, 
		LineEffect = 256,
        LineStart = 512,
        LineEnd = 1024,
        ShowCaption = 2048,
        Font = 4096,
        FontAlignment = 8192,
        Rotation = 16384,
        Encoding = 32768,
        Image = 65536,
        ColorFont = 131072,
        LayoutLocation = 262144,
        LayoutSize = 524288,
		Mirror = 1048576,
		FontSize = 2097152,
		LineHeight = 4194304,
		Label = 8388608,
        HatchPattern = 16777216,
		TextMargin = 33554432,
		ShowAllMeasurements = 67108864,
		BlendMode = 134217728,
		LineStyleCustom = 268435456,
        TextShape = 536870912,
		AutoFontSize = 1073741824,
		FontVAlignment = 2147483648,
        /// <summary>
        /// Flag values double each step so every property owns exactly one bit; the type is ulong
        /// because members from here on lie above 2^32 and would not fit an int-based enum, so a
        /// new member must take the next free power of two after 281474976710656.
        /// </summary>
        LineStartScale = 4294967296,			// Cloud MUST have the feature separate b/c "LineStart" is already used for Cloud9. 
		LineEndScale = 8589934592,				// Arrow MUST have the feature separate b/c "LineEnd" is already used for Cloud9.
		Bold = 17179869184,
		Italic = 34359738368,
		LineStyleCloudSize = 68719476736,
		ShowCentroid = 137438953472,
        CountScale = 274877906944,
		ShowLeaderCaptionLine = 549755813888,

		// Special
		UnderlineStyle = 1099511627776,
		/// <summary>
		/// FontUnderline (2^41) and FontStrikeThrough (2^42) continue the single-bit sequence after
		/// UnderlineStyle (2^40); a combined value such as Color | Opacity is 1 + 8 = 9.
		/// </summary>
		FontUnderline = 2199023255552,
		FontStrikeThrough = 4398046511104,
		Subject = 8796093022208,
		Author = 17592186044416,
		Lock = 35184372088832,
        /// <summary>
        /// HatchColor, HatchScale and LineEndInteriorColor take 2^46, 2^47 and 2^48, so the highest
        /// bit in use is 48 and bits 49 to 63 remain free.
        /// </summary>
        HatchColor = 70368744177664,
        HatchScale = 140737488355328,
        LineEndInteriorColor = 281474976710656,
        SUPPORT_GROUPING = 562949953421312,
    }
    
    /// <summary>
    /// The underlying type is short, and members after Text take consecutive values from 1 in
    /// declaration order, so inserting a member in the middle renumbers every later kind; append
    /// new kinds at the end instead.
    /// </summary>
    public enum AnnotationTypeEnu : short
    {
        /// <summary>
        /// Both unknown kinds are negative so they can never collide with a real kind, which starts
        /// at Text = 0.
        /// </summary>
        UnknownMarkup = -2,
        Unknown = -1,
        Text = 0,
        Link,
        FreeText,
        Typewriter,
        Callout,
        Flag,
        Line,
        LineDimension,
        LineArrow,
        Square,
        Circle,
        Polygon,
        Polyline,
        PolygonSketchToScale,
        RectangleSketchToScale,
        EllipseSketchToScale,
        PolylineSketchToScale,
        Cloud,
        Highlight,
        Underline,
        Squiggly,
        StrikeOut,
        Stamp,
        Caret,
        Ink,
        Popup,
        FileAttachment,
        Sound,
        Movie,
        Widget,
        Screen,
        PrinterMark,
        TrapNet,
        Watermark,
        ThreeD,
		BBImage,
		MeasureArea,
		MeasureDiameter,
		MeasureCount,
		MeasurePerimeter,
		MeasureAngle,
		MeasureRadius,
		Redact,
		Arc,
		Markup,
		MeasureLength,
		MeasureVolume,
		/// <summary>
		/// SnapShot sits at position 47 only because of the members listed before it; its value
		/// moves if any earlier member is added or removed.
		/// </summary>
		SnapShot,				// 47 special PDF Info for spread utility snapshot of a view
		TextHighlight,
		TextInsert,
	    RichMedia,
        Camera,
        Cloud9Callout,
        Cloud9Cloud,
		Legend,
		MeasurePolylength,
		/// <summary>
		/// RoomExtraction is the last member; a new kind added after it takes the next value
		/// without shifting any existing one.
		/// </summary>
		RoomExtraction,
		// Other names that newer callers pass for Link and Popup (CreateAnnotation makes the same
		// annotation for them); separate values keep Link's and Popup's names for ToString/Parse.
		Hyperlink,
		Annot_Link,
		popup,
		// Kinds that the collaboration server reads from the stored markups' type names.
		Undefined,
		Watermark3DIntent,
		Rubber,
		Arrow,
		Leader,
		Sticky,
		ProjectLine,
		Ellipse,
		Helix,
		ProjectPolygon,
		Rectangle,
		TextBox,
		Highlight2,
		Marker,
		Stamp2,
		FreehandGroup,
		SmudgeTool,
		// The markup tools whose icons the framework looks up (AnnotationImages) by these names.
		Annot3D,
		BubbleBall,
		Capture,
		CloudPlus,
		CloudPlus9,
		FlattenedMarkup,
		Highlighter,
		Image,
		ImageRaw,
		Pen,
		PostIt,
		RICHTEXT,
		TextReplace,
		TextSquigly,
		TextStrikeOut,
		TextUnderline,
		TypeWriter,
		// The kinds the session report gives icons of their own.
		Group,
		CloudPlusPolygon,
		// The stitching tab's matchline: a line with the Matchline intent (AnnotationMatchline).
		Matchline
    }
    
    /// <summary>
	/// Flags define what should be included or filtered when calling GetData on Annotation objects
	/// </summary>
	[FlagsAttribute]
    public enum GetDataFlgs
    {
		/// <summary>
		/// These are single-bit flags, so callers combine them; for example, IncludeDrawingData |
		/// ForCompare is 1 + 4 = 5.
		/// </summary>
		None = 0,
		
        /// <summary>
        /// Data that is included for use when drawing the annotation. This data is removed by PDF Info
        /// Export Annotation Summary, but is included in BWS files saved as external. 
        /// External BWS files should include this data as well.
        /// </summary>
		IncludeDrawingData = 1,
		
		/// <summary>
        /// Data that will be presented by PDF Info Export flats.
        /// </summary>
		ForExport = 2,
		
		/// <summary>
        /// Data for comparing annotations to determine changes
        /// </summary>
		ForCompare = 4,

        /// <summary>
        /// Data about custom columns should be included.
        /// </summary>
        IncludeCustomData = 8,

        /// <summary>
        /// Retrieve default values
        /// </summary>
        GetDefaults = 16,

        /// <summary>
        /// Retrieve data for summary
        /// </summary>
        ForSummary = 32,

        /// <summary>
        /// Retrieve data for cut
        /// </summary>
        ForCut  =	64,

        /// <summary>
        /// Annots
        /// </summary>
        Annots = 128,

        /// <summary>
        /// Boxes
        /// </summary>
        Boxes = 256,
    }

	/// <summary>
	/// A node is either a single markup or a group holding child nodes.
	/// </summary>
	public interface IMarkupTreeNode
	{
		#region Properties

		/// <summary>
		/// Markup in the node.
		/// </summary>
		AnnotationMarkup Markup { get; }

		/// <summary>
		/// The children, if any, of this node if it represents a group.
		/// </summary>
		List<IMarkupTreeNode> GroupChildren { get; }

		/// <summary>
		/// Is a BST item not in use. (on Toolchest)
		/// </summary>
		Boolean IsSequenceToolChestItem { get; }

		/// <summary>
        /// Is this node for a BST item instead of or milestone
		/// </summary>
		BSISequenceItem Sequence { get; }

		#endregion Properties
	}

    /// <summary>
    /// Markup that can be moved to a normalized position and back again for translation.
    /// </summary>
    public interface ITranslatable
    {
        #region Properties

        /// <summary>
        /// Cloud9-specific format that contains data to capture comments in a location-agnostic format to allow for translation.
        /// </summary>
        Cloud9Translator Cloud9Translator { get; }

        #endregion Properties

        #region Methods

		/// <summary>
		/// Retrieve the normalized position of this markup.
		/// </summary>
		/// <returns>Point representing the normalized position. If it cannot be retrieved, <see cref="BBPointF.Empty"/> is returned.</returns>
		BBPointF GetNormalizedPosition();

		/// <summary>
		/// Revert the provided displacement to the normalized position of the markup.
		/// </summary>
		/// <param name="pDisplacement">Point that represents the displacement to be reverted.</param>
		void RevertNormalizedPosition(BBPointF pDisplacement);

        #endregion Methods
    }

	/// <summary>
	/// The measure or sketch intent that a polygon annotation carries.
	/// </summary>
	public enum PolygonMeasureIntentEnum
	{
		MeasureArea,
		MeasureVolume,
		SketchToScalePolygon,
		SketchToScaleRectangle,
		SketchToScaleEllipse,
		// a polygon with no measure intent (newer callers compare against it)
		DefaultPolygonIntent,
		// an area measured over an image
		ImageMeasureArea
	}

	/// <summary>
	/// The measure or sketch intent that a polyline annotation carries.
	/// </summary>
	public enum PolylineMeasureIntentEnum
	{
		MeasurePerimeter,
		PolylineSketchToScale
	}
	#endregion EXT ENUM
}

namespace DradeZa.Annotations.DrawInfo
{

	#region INT ENUM

	/// <summary>
	/// Enumeration used to determine how or if the 3D annotation should be drawn.
	/// </summary>
	public enum Annotation3DDrawState
	{
		/// <summary>
		/// 3D Annotations are disabled. The icon is used.
		/// </summary>
		Disabled = 0,
		/// <summary>
		/// U3D cannot be rendered. A static image is used.
		/// </summary>
		Static = 1,
		/// <summary>
		/// Drawing the 3D file. A blank area is displayed.
		/// </summary>
		Blank = 2,
		/// <summary>
		/// An error has occurred either parsing the 3D data, or decoding it.
		/// </summary>
		Error = 3
	}

	#endregion

	#region INT STRUCT
	#endregion

	#region INT INT

	/// <summary>
	/// Interface for the annotation renderer.
	/// </summary>
	public interface IAnnotationRenderer
	{

		/// <summary>
		/// Matrix to apply to Form matrix, if any, to determine the rendering transform.
		/// If no Form exists then this AAMatrix will (should) take you from PDF space to the Annotation's space..
		/// PreviewAnnotation from Regions takes an m and as a result passes in shapes that need to be transformed.
		/// It passes in the transform and renders as if it passed our m overriding the annot AAMatrix.
		/// </summary>
        BBMatrix AAMatrix { get; }

        /// <summary>
        /// Returns the annotation rectangle.
        /// </summary>
        BBRectangleF Rect { get; }

        /// <summary>
        /// True if the annotation will contain alpha artwork. Such as stroke opacity, or fill opacity.
        /// </summary>
        bool HasTransparency { get; }



		/// <summary>
		/// Markup painted with this renderer can use devices that support blending between layers.
		/// If this is False SMask will be ignored and no BlendMode will apply.
		/// Typically only enabled for printing mode, but can be turned on in other modes if needed, i.e. export to image.
		/// </summary>
		bool EnableBlending { get; }

		/// <summary>
		/// True of the MK has SMask. In areas where SMask.S is Alpha or SMask.G is not null.
		/// </summary>
		bool HasGSSMask { get; }



		/// <summary>
        /// Render the annotation with an annotation renderer.
        /// </summary>
        /// <param name="g">The rendered used to render this annotation.</param>
        /// <param name="cancel">The cancellation token used to cancel rendering tasks.</param>
        /// <param name="pDrawParams">A set of parameters that modify how the annotation is drawn.</param>
        /// <param name="pauseEvent">Raised when a rendering task is paused.</param>
        /// <returns>True if the renderer completed the drawing task without being cancelled.</returns>
        bool Draw(APDFGraphics g, CancellationToken cancel, DrawParams pDrawParams, IRenderServicePrioritySync pauseEvent = null);
    }

    #endregion
}

namespace DradeZa.Dependencies
{
    #region EXT ENUM

    /// <summary>
    /// The bit values here, 0x00100000 through 0x01000000, are the same ones
    /// System.Windows.Forms.MouseButtons uses, so converting between the two types by casting keeps
    /// the meaning of each button.
    /// </summary>
    [Flags]
	public enum BBMouseButtons
	{
		/// <summary>
		/// The none.
		/// </summary>
		None = 0,

		//
		// Summary:
		//     The left mouse button.
		Left = 1048576, //0x00100000

		//
		// Summary:
		//     The right mouse button.
		Right = 2097152, //0x00200000

		//
		// Summary:
		//     The middle mouse button.
		Middle = 4194304, //0x00400000

		//
		// Summary:
		//     The first XButton.
		XButton1 = 8388608, //0x00800000

		//
		// Summary:
		//     The second XButton.
		XButton2 = 16777216, //0x01000000
	}

    /// <summary>
    /// Severity or outcome attached to a message from a formatter.
    /// </summary>
    public enum FormatterMessageType
    {
        Error,
        Warning,
        Message,
        Verified,
        Saved,
    }

    /// <summary>
    /// Selects which graphics back end performs rendering.
    /// </summary>
    public enum GraphicsFactory
    {
        /// <summary>
        /// The Skiasharp graphics factory implementation.
        /// </summary>
        Skia,
        /// <summary>
        /// The GDI+ graphics factory implementation.
        /// </summary>
        GDI,
        /// <summary>
        /// The CoreGraphics graphics factory implementation.
        /// </summary>
        CG,
        /// <summary>
        /// The DirectX graphics factory implementation.
        /// </summary>
        DirectX,
    }

    #endregion EXT ENUM

    #region EXT STRUCT

    /// <summary>
    /// pException comes alongside the request stream, so a handler has to check it before it reads
    /// pStream.
    /// </summary>
    public delegate void HTTPHandler(Stream pRequestStream, String pURL, HTTPException pException, List<Tuple<String, String>> pHeaders);

    #endregion

    #region EXT INT
    #endregion

    #region INT INT
    /// <summary>
    /// Colour spaces that refer to other objects take an IXRefPtrResolver, and shadings also take a
    /// resource resolver; device spaces need neither.
    /// </summary>
    internal interface IColorspaceFactory
    {
        PDFGraphics.ColorSpace.CIECalGray CreateCIECalGray(PDFTypes.PDFDictionary pDict);
        PDFGraphics.ColorSpace.CIECalRGB CreateCIECalRGB(PDFTypes.PDFDictionary pDict);
        PDFGraphics.ColorSpace.CIELab CreateCIELab(PDFTypes.PDFDictionary pDict);
        PDFGraphics.ColorSpace.DeviceCMYK CreateDeviceCMYK();
        PDFGraphics.ColorSpace.DeviceGray CreateDeviceGray();
        /// <summary>
        /// DeviceN, Indexed and Separation are built from a PDF array, whose entries may be
        /// indirect and so need pPtrResolver.
        /// </summary>
        PDFGraphics.ColorSpace.DeviceN CreateDeviceN(IXRefPtrResolver pPtrResolver, PDFTypes.PDFArray pArray);
        PDFGraphics.ColorSpace.DeviceRGB CreateDeviceRGB();
        PDFGraphics.ColorSpace.ICCBased CreateICCBased(IXRefPtrResolver pPtrResolver, PDFTypes.PDFDictionary pDict);
        PDFGraphics.ColorSpace.Indexed CreateIndexed(IXRefPtrResolver pPtrResolver, PDFTypes.PDFArray pArray);
        PDFGraphics.ColorSpace.Separation CreateSeparation(IXRefPtrResolver pPtrResolver, PDFTypes.PDFArray pArray);
        PDFGraphics.ColorSpace.Patterns.Shading.ShadingAxial CreateShadingAxial(IXRefPtrResolver pPtrResolver, IPDFResourceResolver pResourceResolver, PDFTypes.PDFDictionary pDict, PDFTypes.PDFStream pStream);
        PDFGraphics.ColorSpace.Patterns.Shading.ShadingRadial CreateShadingRadial(IXRefPtrResolver pPtrResolver, IPDFResourceResolver pResourceResolver, PDFTypes.PDFDictionary pDict, PDFTypes.PDFStream pStream);
        /// <summary>
        /// Creates the function pattern.
        /// </summary>
        PDFGraphics.ColorSpace.Patterns.PatternTiling CreateTilingPattern(PDFGraphics.ColorSpace.CSPattern pCSPattern, DocObject pDocObj, PDFTypes.PDFObject pObj, bool pReleaseStream);
    }
    #endregion INT INT

    #region INT ENUM
    #endregion INT ENUM

    #region INT STRUCT
    #endregion INT STRUCT

    #region INT INT

    /// <summary>
    /// This is the single entry point from which internal code gets its colour space factory and
    /// its copy item builders.
    /// </summary>
    internal interface ICoreInternalFactory
    {
        IColorspaceFactory GetColorSpaceFactory();
        PDFTypes.Filters.AFilterDCT.ADCTDecodeStream CreateDCTDecodeStream(Stream pStream);
        Util.ICopyItem CreateCopyItem(Page page);
        /// <summary>
        /// Each inner list holds one group of rich text characters.
        /// </summary>
        Fonts.RichText.IRichTextCopyItem CreateRichTextCopyItem(List<List<Fonts.RichText.RTChar>> groups);
        Fonts.RichText.IRichTextCopyItemItem CreateRichTextCopyItemItem(String text);
    }

    #endregion INT INT

    #region EXT INT

    /// <summary>
    /// Interface that is used by Mirilix.Core.Graphics.BBImage.Crop to crop the image using spline
    /// </summary>
    public interface ICurveFitter
    {
        /// <summary>
        /// Fit the curves to the provided path
        /// </summary>
        void FitCurve(DradeZa.PDFGraphics.PDFContentBuilder pPCB, List<BBPointF[]> pSegments, Boolean pFill, Boolean pStroke);
    }

    /// <summary>
    /// Defines the path for a file being opened from or saved to a remote location
    /// (e.g. DMS systems or SaaS services)
    /// </summary>
    public interface IDMSDocumentPaths
    {
        /// <summary>
        /// Determines if the path to the file is remote and can be relative in the process.
        /// This property is false if, for example, your remote path is a fully qualified path
        /// and not something like a "," delimited series
        /// </summary>
        Boolean AllowRelativePath { get; }

        /// <summary>
        /// Returns the full path to the remote document file (not a URL).
        /// </summary>
        String RemoteFilePath { get; }

        /// <summary>
        /// Returns the full path to the remote document file (not a URL), but formatted for display if necessary.
        /// </summary>
        String RemoteFilePathDisplay { get; }

        /// <summary>
        /// Returns the filename portion of the remote file path.
        /// </summary>
        String FileNameOnly { get; }

        /// <summary>
        /// Returns the remote file path as a URI string.
        /// </summary>
        String RemoteFilePathUriString { get; }
    }

    /// <summary>
    /// Interface through which document paths (local and/or remote) are retrieved.
    /// </summary>
    public interface IDocumentPaths
    {
        /// <summary>
        /// The document whose paths these are.
        /// </summary>
        Document Document { get; }

        /// <summary>
        /// Remote file path if file opened from a DMS.
        /// </summary>
        IDMSDocumentPaths DMSDocumentPaths { get; }

        /// <summary>
        /// Local filename for non-new documents.
        /// </summary>
        String LocalFileName { get; }

        /// <summary>
        /// Filename only.
        /// </summary>
        String BaseFileName { get; }

        /// <summary>
        /// Current event/default filename.
        /// </summary>
        String EventualFileName { get; }
    }

    #endregion EXT INT
}
