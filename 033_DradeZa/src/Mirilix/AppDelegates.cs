using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Framework;
using Mirilix.Framework.DMS;
using Mirilix.Framework.View;
using Mirilix.Framework.View.BB3D.SectionPlane;
using Mirilix.Framework.View.Input;
using Mirilix.JavaScript;
using DradeZa;
using DradeZa.Actions;
using DradeZa.Annotations;
using DradeZa.Documents;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.Fonts.RichText.Elements;
using DradeZa.Forms;
using DradeZa.OptionalContent;
using DradeZa.PDFGraphics.Cleanse;
using DradeZa.PDFGraphics3D;
using DradeZa.Remote;
using DradeZa.Sequences;
using DradeZa.Spaces;

namespace Mirilix
{
	#region Delegates
	/// <summary>
	/// Represent a delegate that takes no parameter and returns nothing.
	/// </summary>
	/// <comment>Delgates used for event Handlers</comment>
	public delegate void Handler();

	/// <summary>
	/// Handler for notification of an ADMS
	/// </summary>
	/// <param name="pDMS"></param>
	public delegate void HandlerADMS(ADMS pDMS);
	
	/// <comment>
	/// Handler for notification of an ADMSDocument
	/// </comment>
	public delegate void HandlerADMSDocument(ADMSDocument pADMSDocument);
	
	/// <comment>
	/// Handler for notification of an ADMSDocument with a boolean
	/// </comment>
	public delegate void HandlerADMSDocumentBool(ADMSDocument pADMSDocument, bool pBool);
	
	/// <comment>
	/// Handler for requesting a boolean with a boolean from a ADMSDocument
	/// </comment>
	public delegate bool HandlerADMSDocumentBoolRetBool(ADMSDocument pADMSDocument, bool pBool);
	
	/// <comment>
	/// Handler for requesting an boolean from a ADMS
	/// </comment>
	public delegate bool HandlerADMSRetBool(ADMS pDMS);
	
	/// <comment>
	/// Handler for notification of an AFontItem object
	/// </comment>
	public delegate void HandlerAFontItem(AFontItem pFontItem);
	
	/// <comment>
	/// Handler for notification of an AAction with an AJavaScriptEvent
	/// </comment>
	public delegate void HandlerAction(AAction pAction, JavaScript.JavaScriptEvent pEvent, bool pIsOpenAction);
	
	/// <comment>
	/// Handler for notification of an Annotation
	/// </comment>
	public delegate void HandlerAnnotation(Annotation pAnnotation);
	
	/// <comment>
	/// Handler for notification of a 3D Annotation
	/// </comment>
	public delegate void HandlerAnnotation3D(Annotation3D pAnnotation3D);
	
	/// <comment>
	/// Handler for notification of a 3D Annotation with an Annotation
	/// </comment>
	public delegate void HandlerAnnotation3DAnnotation(Annotation3D pAnnotation3D, Annotation pAnnotation);
	
	/// <comment>
	/// Handler for notification of a 3D Annotation with a boolean
	/// </comment>
	public delegate void HandlerAnnotation3DBool(Annotation3D pAnnotation3D, bool pBool);
	
	/// <comment>
	/// Handler for notification of a 3D Annotation that reports selective parts
	/// </comment>
	public delegate void HandlerAnnotation3DPartSelected(APart3D part, List<APart3D> selectedParts);
	
	/// <comment>
	/// Handler for notification of a 3D Annotation with a Rectangle and a boolean
	/// </comment>
	public delegate BB3DControl HandlerAnnotation3DRectangleFBool(Annotation3D pAnnotation3D, RectangleF pRectangleF, bool pBool);
	
	/// <comment>
	/// Handler for notification of a 3D Annotation with a View3D
	/// </comment>
	public delegate void HandlerAnnotation3DView3D(Annotation3D pAnnotation3D, View3D pView3D);
	
	/// <comment>
	/// Handler for notification of an list of Annotations
	/// </comment>
	public delegate void HandlerAnnotationList(List<Annotation> pAnnotation);
	
	/// <comment>
	/// Handler for notification of a list of Annotations with a boolean
	/// </comment>
	public delegate void HandlerAnnotationListBool(List<Annotation> pAnnotation, bool pBool);
	
	/// <comment>
	/// Handler for notification of a boolean
	/// </comment>
	public delegate void HandlerBool(bool pBool);
	
	/// <comment>
	/// Handler for notification of two booleans
	/// </comment>
	public delegate void HandlerBoolBool(bool pBool1, bool pBool2);
	
	/// <comment>
	/// Handler for notification of CrossSectionValueID and a float
	/// </comment>
	public delegate void HandlerCSIDfloat(CrossSectionValueID pID, float pPercent);
	
	/// <summary>
	/// Represent a delegate that takes the check closing event arguments and returns nothing.
	/// </summary>
	/// <comment>Delgates used for Check Closing</comment>
	public delegate void HandlerCheckClosing(EventArgsCheckClosing e);
	
	/// <comment>
	/// Handler for constructing a JavaScript extender for a JSObject
	/// </comment>
	public delegate IJSExtender HandlerConstructJSExtender(JSObject pObject);
	
	/// <comment>
	/// Handler for notification of a Control
	/// </comment>
	public delegate void HandlerControl(Control pControl);
	
	/// <comment>
	/// Handler for notification of a DateTime
	/// </comment>
	public delegate void HandlerDateTime(DateTime pDateTime);
	
	/// <comment>
	/// Handler for notification of an Destination
	/// </comment>
	public delegate void HandlerDestination(Destination pAction);
	
	/// <comment>
	/// Handler for notification of a Document
	/// </comment>
	public delegate void HandlerDocument(Document pDocument);
	
	/// <comment>
	/// Handler for notification of a Document with a Boolean
	/// </comment>
	public delegate void HandlerDocumentBool(Document pDocument, bool pBool);
	
	/// <comment>
	/// Handler for notification of a Document with two Booleans
	/// </comment>
	public delegate void HandlerDocumentBoolBool(Document pDocument, bool pBool1, bool pBool2);
	
	/// <comment>
	/// Handler for notification of a DocumentContext
	/// </comment>
	public delegate void HandlerDocumentContext(DocumentContext pDocumentContext);
	
	/// <comment>
	/// Handler for notification of two DocumentContexts
	/// </comment>
	public delegate void HandlerDocumentContext2(DocumentContext pOldDocumentContext, DocumentContext pNewDocumentContext);
	
	/// <comment>
	/// Handler for notification of a DocumentContext with a Boolean
	/// </comment>
	public delegate void HandlerDocumentContextBool(DocumentContext pDocumentContext, bool pBool);
	
	/// <comment>
	/// Handler for notification of a Document with a Float
	/// </comment>
	public delegate void HandlerDocumentFloat(Document pDocument, float pFloat);
	
	/// <comment>
	/// Handler for notification of a Document with an Int
	/// </comment>
	public delegate void HandlerDocumentInt(Document pDocument, int pInt);
	
	/// <comment>
	/// Handler for prompting for a password
	/// </comment>
	public delegate void HandlerDocumentPassword(Document pDocument, PromptPasswordEventArgs e);
	
	/// <comment>
	/// Handler for notification of a Document with a Float and Int
	/// </comment>
	public delegate void HandlerDocumentProgress(Document pDocument, float pProgress, int pProgressID);
	
	/// <comment>
	/// Handler for notification of a Document with a Float, String and Int
	/// </comment>
	public delegate void HandlerDocumentProgressSubMessage(Document pDocument, float pProgress, string pSubMessage, int pProgressID);
	
	/// <comment>
	/// Handler for requesting a boolean returned from a Document
	/// </comment>
	public delegate bool HandlerDocumentRetBool(Document pDocument);
	
	/// <comment>
	/// Handler for notificaion of a Document with a string.
	/// </comment>
	public delegate void HandlerDocumentString(Document pDocument, string pString);

	/// <comment>
	/// Handler for notification of a Document with a string and Boolean
	/// </comment>
	public delegate void HandlerDocumentStringBool(Document pDocument, string pString, bool pBool);

	/// <comment>
	/// Handler for requesting a DialogResult from a document with a String and Boolean
	/// </comment>
	public delegate DialogResult HandlerDocumentStringBoolRetDialogResult(Document pDocument, string pMsg, bool pBool);
	
	/// <summary>
	/// Unlike HandlerDocumentStringBoolRetDialogResult, this variant has no flag. The caller acts
	/// on the returned DialogResult, so every handler must return a definite value.
	/// </summary>
	public delegate DialogResult HandlerDocumentStringRetDialogResult(Document pDocument, string pMsg);
	
	/// <comment>
	/// Handler for notification of a DocumentTransaction
	/// </comment>
	public delegate void HandlerDocumentTransaction(Document pDocument, DocumentTransaction pDocTran);
	
	/// <comment>
	/// Handler for notification of a DocumentView
	/// </comment>
	public delegate void HandlerDocumentView(DocumentView pDocumentView);
	
	/// <comment>
	/// Handler for notification of a DocumentView with a list of PageViews
	/// </comment>
	public delegate void HandlerDocumentViewPageViewList(DocumentView pDocumentView, List<PageView> pPageViews);
	
	/// <comment>
	/// Handler for notification of an double
	/// </comment>
	public delegate void HandlerDouble(double pDouble);
	
	/// <comment>
	/// Handler for notification of an error message
	/// </comment>
	public delegate void HandlerErrMessage(Mirilix.Framework.Dialogs.DialogMessage.DialogMessageEnum pMsgType, string pMessage);
	
	/// <comment>
	/// Handler for notification of a FileAttachment with how to launch
	/// </comment>
	public delegate void HandlerFileAttachmentLaunch(FileAttachment pFileAttachment, FileAttachment.FileAttachmentLaunchMode pLaunchMode);
	
	/// <comment>
	/// Handler for notification of how to get at FileAttachment Document
	/// </comment>
	public delegate Document HandlerFileAttachmentPDFOpen(FileAttachment pFileAttachment);
	
	/// <comment>
	/// Handler for notification of a Float
	/// </comment>
	public delegate void HandlerFloat(float pFloat);
	
	/// <comment>
	/// Handler for notification of a Form field
	/// </comment>
	public delegate void HandlerFormField(AcroFormField pField);
	
	/// <comment>
	/// Handler for notification of a Form field with how to set the text
	/// </comment>
	public delegate void HandlerFormFieldString(AcroFormField pField, string pText);

	/// <comment>
	/// Handler for requesting a DialogResult from a Form
	/// </comment>
	public delegate DialogResult HandlerFormRetDialogResult(Form pForm);
	
	/// <comment>
	/// Handler for notification of an int
	/// </comment>
	public delegate void HandlerInt(int pInt);
	
	/// <comment>
	/// Handler for notification of an int and a float
	/// </comment>
	public delegate void HandlerIntFloat(int pInt, float pFloat);
	
	/// <comment>
	/// Handler for notification of two ints
	/// </comment>
	public delegate void HandlerIntInt(int pInt1, int pInt2);
	
	/// <comment>
	/// Handler for notification of set JavaScript global
	/// </comment>
	public delegate void HandlerJavaScriptInit(JavaScriptContext pContext, IntPtr pGlobal);	
	
	/// <comment>
	/// Handler for notification of a name with a Destination
	/// </comment>
	public delegate void HandlerNamedDestination(String pName, Destination pDestination);
	
	/// <comment>
	/// Handler for notification of an edited namec Destination
	/// </comment>
	public delegate void HandlerNamedDestinationEdited(String pOldName, String pNewName, Destination pDestination);
	
	/// <comment>
	/// Handler for notification of an OCGroup
	/// </comment>
	public delegate void HandlerOCGroup(OCGroup pOCGroup);
	
	/// <comment>
	/// Handler for notification of a PDFRenderCleanse and progressid
	/// </comment>
	public delegate void HandlerPDFContentCleanse(PDFContentCleanseWrapper pContentCleanser, int pProgressID);
	
	/// <comment>
	/// Handler for notification of an package document
	/// </comment>
	public delegate void HandlerPackageDocument(PackageDocument pPackage);
	
	/// <comment>
	/// Handler for notification of an Page
	/// </comment>
	public delegate void HandlerPage(Page pPage);
	
	/// <comment>
	/// Handler for notification of a page and Boolean
	/// </comment>
	public delegate void HandlerPageBool(Page pPage, bool pBool);
	
	/// <comment>
	/// Handler for notification of a page and List
	/// </comment>
	public delegate void HandlerPageList(List<Page> pPageList);
	
	/// <comment>
	/// Handler for notification of a page, float (progress), and int (progressCtrId)
	/// </comment>
	public delegate void HandlerPageProgress(Page pPage, float pProgress, int pProgressID);
	
	/// <comment>
	/// Handler for notification of a PageSetFile
	/// </comment>
	public delegate void HandlerPageSet(Mirilix.Framework.Tabs.PageSet.PageSetBEXFile pPageSetBEXFile);
	
	/// <comment>
	/// Handler for notification of a PointF
	/// </comment>
	public delegate void HandlerPointF(PointF pPoint);
	
	/// <comment>
	/// Handler for notification of two PointF's
	/// </comment>
	public delegate void HandlerPointFPointF(PointF pPoint1, PointF pPoint2);
	
	/// <comment>
	/// Handler for requesting a PointF from a PointF
	/// </comment>
	public delegate PointF HandlerPointFRetPointF(PointF pPoint);
	
	/// <comment>
	/// Handler for notification of a PointF with a string
	/// </comment>
	public delegate void HandlerPointFString(PointF pPoint, string pString);
	
	/// <comment>
	/// Handler for notification of a List of PreferencePanels
	/// </comment>
	public delegate void HandlerPreferencePanelList(List<Mirilix.Framework.Dialogs.Preferences.Panels.APreferencePanel> pPreferencePanels);
	
	/// <comment>
	/// Handler for notification of a RectangleF
	/// </comment>
	public delegate void HandlerRectangleF(RectangleF pRect);
	
	/// <comment>
	/// Handler for notification of two RectangleF
	/// </comment>
	public delegate void HandlerRectangleFRectangleF(RectangleF pRect, RectangleF pRect2);

	/// <comment>
	/// Handler for notification of a Remote Document
	/// </comment>
	public delegate void HandlerRemoteDocument(BFXRemoteDocument pDocument);
	
	/// <comment>
	/// Handler for notification of a Remote Document with a float and int
	/// </comment>
	public delegate void HandlerRemoteDocumentProgress(BFXRemoteDocument pDocument, float pProgress, int pProgressID);
	
	/// <comment>
	/// Handler for notification of a Remote Package
	/// </comment>
	public delegate void HandlerRemotePackage(BFXRemoteDocumentPackage pRemotePackage);

	/// <comment>
	/// Handler for requesting a Boolean
	/// </comment>
	public delegate bool HandlerRetBool();
	
	/// <comment>
	/// Handler for requesting a Float
	/// </comment>
	public delegate float HandlerRetFloat();
	
	/// <comment>
	/// Handler for requesting a String
	/// </comment>
	public delegate string HandlerRetString();
	
	/// <comment>
	/// Handler for rich text comparison
	/// </comment>
	public delegate bool HandlerRichTextStyleComparison(AElement pElement, object pStyle);
	
	/// <comment>
	/// Handler for rich text style setter
	/// </comment>
	public delegate void HandlerRichTextStyleSetter(AElement pElement, object pStyle);
	
	/// <comment>
	/// Handler for requesting a save
	/// </comment>
	public delegate bool HandlerSave(Document.SaveTypeEnum pSaveMode, int pProgressID);
	
	/// <comment>
	/// Handler for notification of a squence item
	/// </comment>
	public delegate void HandlerSequence(BSISequenceItem pSequenceItem);

	/// <comment>
	/// Handler for notification of a space
	/// </comment>
	public delegate void HandlerSpace(Space pSpace);
	
	/// <comment>
	/// Handler for notification of a string
	/// </comment>
	public delegate void HandlerString(string pStr);

	/// <comment>
	/// Handler for notification of a string Array
	/// </comment>
	public delegate void HandlerStringArray(string[] pArray);


	/// <comment>
	/// Handler for notification of a string with a boolean
	/// </comment>
	public delegate void HandlerStringBool(string pMsg, bool pVal);

	/// <comment>
	/// Handler for notification of a string with 2 booleans
	/// </comment>
	public delegate void HandlerStringBoolBool(string pMsg, bool pVal1, bool pVal2);
	
	/// <comment>
	/// Handler for notification of a Hash of strings
	/// </comment>
	public delegate void HandlerStringHash(HashSet<string> pHash);

	/// <comment>
	/// Handler for notification of a String and an Int
	/// </comment>
	public delegate void HandlerStringInt(string pStr, int pInt);
	
	/// <comment>
	/// Handler for requesting an Array of ADMSDocument
	/// </comment>
	public delegate ADMSDocument[] HandlerStringRetADMSDocs(string pFilterByExt);
	
	/// <comment>
	/// Handler for requesting a boolean from a string
	/// </comment>
	public delegate bool HandlerStringRetBool(string pStr);

	/// <comment>
	/// Handler for requesting a DialogResult for a string
	/// </comment>
	public delegate DialogResult HandlerStringRetDialogResult(string pStr);

	/// <comment>
	/// Handler for requesting a float from a string
	/// </comment>
	public delegate float HandlerStringRetFloat(string pMsg);
	
	/// <comment>
	/// Handler for requesting an InteractionMode from a string
	/// </comment>
	public delegate AInteraction HandlerStringRetInteractionMode(string pKey);

	/// <comment>
	/// Handler for notification of two strings
	/// </comment>
	public delegate void HandlerStringString(string pStr1, string pStr2);

	/// <comment>
	/// Handle for notification of two string and a boolean
	/// </comment>
	public delegate void HandlerStringStringBool(string pStr1, string pStr2, bool pVal);

	/// <comment>
	/// Handler for notification of two strings and two booleans
	/// </comment>
	public delegate void HandlerStringStringBoolBool(string pStr1, string pStr2, bool pVal1, bool pVal2);

	/// <comment>
	/// Handler for notification of a string and UserSettings requiring a bool
	/// </comment>
	public delegate bool HandlerStringUserSettingsRetBool(string pString, IUserSettings pUserSettings);

	/// <comment>
	/// Handler for notification of a submit mail with email address, subject, contents and file name
	/// </comment>
	public delegate void HandlerSubmitEmailPost(String pEmailAddress, String pSubject, String pContents, String pFileName);
	
	/// <comment>
	/// Handler for notification of how to submit an HTML Post
	/// </comment>
	public delegate void HandlerSubmitHTMLPost(string pURIL, byte[] pPostData, string pContentType);
	
	/// <comment>
	/// Handler for notification of a View3D
	/// </comment>
	public delegate void HandlerView3D(View3D pView3D);

	/// <comment>
	/// Handler for notification of a Widget
	/// </comment>
	public delegate void HandlerWidget(AnnotationWidget pWidget);
	#endregion
}
