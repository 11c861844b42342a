using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DradeZa;
using DradeZa.PDFGraphics3D.Scene;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Utilities;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels;
using Mirilix.Types.Core.Interfaces;
using Mirilix.Windows.Dock;
using Mirilix.Windows.Support;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Windows.Support.AutoComplete;
using Mirilix.Framework.Support.DialogShowAgain;
using Mirilix.Framework.Support.PageMan;
using Mirilix.Framework.Support.Security;
using Mirilix.Framework.Support.SpellCheck;
using Mirilix.Windows.Support.Undo;
using Mirilix.Framework.Support.Units;
using Mirilix.Windows.Tabs.PageSet;
using Mirilix.Windows.User;
using Mirilix.Windows.View;
using Mirilix.Framework;
using Mirilix.Framework.Dock;
using Mirilix.Framework.Support;
using Mirilix.Framework.Support.Annotations;
using Mirilix.Framework.Support.AutoComplete;
using Mirilix.Framework.Support.Undo;
using Mirilix.Framework.Tabs.PageSet;
using Mirilix.Framework.User;
using DradeZa.JavaScript;
using RefreshFlags = Mirilix.Core.Utilities.GraphicsUtil.RefreshFlags;

namespace Mirilix.Windows
{
	/// <summary>
	/// The main program as its documents, tabs, dialogs and commands reach it through Redline.Core:
	/// the open documents and the active one, the program's managers, saving and printing, and the
	/// events raised when a document, a view, a page set or the markups change.
	/// </summary>
	public interface IRedline : IRefreshView, IShowMessage, IActiveDataOLD, IFullScreen
	{
		event Handler OnRedlineLoadComplete;

		event Handler OnRedlineClosing;

		event Handler OnRedlineShutdown;

		event HandlerDocumentView OnBeforeViewSwitch;

		event HandlerDocumentView OnViewSwitch;

		event Handler OnBeforeDocumentRebuild;

		event HandlerDocumentString OnDocumentRebuild;

		event HandlerDocumentContext2 OnBeforeDocumentContextSwitch;

		event HandlerDocumentContext OnDocumentContextSwitch;

		event HandlerDocumentContextBool OnDocumentContextOpened;

		event HandlerDocumentContext OnBeforeDocumentContextPageSwitch;

		event HandlerDocumentContext OnDocumentContextPageSwitch;

		event HandlerDocumentContext OnBeforeDocumentContextClose;

		event HandlerDocumentContext OnDocumentContextClosed;

		event HandlerDocumentContext OnDocumentContextSettled;

		event HandlerDocumentContextBool OnDocumentContextUpdate;

		event Handler OnSelectedPagesUpdate;

		event HandlerPageSet OnPageSetOpened;

		event HandlerPageSet OnPageSetUpdate;

		event HandlerPageSet OnPageSetSaved;

		event HandlerDocument OnAnnotationsLoaded;

		event HandlerAnnotationList OnAnnotationsSwitch;

		event HandlerAnnotation OnAnnotationPrimarySwitch;

		event Handler OnAnnotation3DSwitch;

		event HandlerDocumentString OnAnnotationsRebuild;

		event Handler OnTempAnnotationSwitch;

		event Handler OnDrawIdleStart;

		event Handler OnDrawIdleStop;

		event HandlerCheckClosing OnBeforeCheckClosingDocuments;

		event HandlerDocument OnPDFARefresh;

		event HandlerErrMessage InterceptDialogMessages;

		event Handler OnColorUpdate;

		INamedUserTokenCache NamedUserTokenCache { get; }

		string MirilixCloudUrl { get; }

		bool Closing { get; }

		ADockTabs DockTabs { get; }

		Mirilix.Framework.View.Input.InputManager InputManager { get; }

		FeatureManager FeatureManager { get; }

		AutoCompleteManager AutoCompleteManager { get; }

		DigitalIDManager DigitalIDManager { get; }

		Mirilix.Windows.DMS.IWinDMSManager DMSManager { get; }

		PageManager PageManager { get; }

		TextManager TextManager { get; }

		IPreferenceManagerBase PreferenceManager { get; }

		IEditTextManager EditTextManager { get; }

		UndoManager UndoManager { get; }

		AnnotationManager AnnotationManager { get; }

		SpellManager SpellManager { get; }

		BatchAnnotationManager BatchAnnotationManager { get; }

		UnitsManager UnitsManager { get; }

		EulaManager EulaManager { get; }

		DialogShowAgainManager DialogShowAgainManager { get; }

		DradeZa.Document TempDocument { get; }

		DradeZa.Page TempPage { get; }

		IEnumerable<DocumentView> DocumentViews { get; }

		DocumentView ActiveDocumentView { get; }

		Documents Documents { get; }

		DradeZa.Page ActivePage { get; }

		DocumentCanvas ActiveDocumentCanvas { get; }

		IRevuContextModel RevuContextModel { get; }

		string VersionNumber { get; }

		IWin32Window ParentWindow { get; }

		bool ParentWindowHasValidHandle { get; }

		bool IsInViewMode { get; }

		void RaiseResetPenPlugins();

		void ActivateDocumentContext(DocumentContext pDocumentContext, bool pFocus);

		List<DocumentContext> GetDocumentContexts(DradeZa.Document pDocument);

		DocumentContext FindDocumentContext(DradeZa.Document pDoc);

		IMainThreadInvoker GetInvoker();

		void DrawIdleStart(bool pUnlock);

		void DrawIdleStop(bool pLock);

		List<DradeZa.Document> GetDocuments();

		void DoActivate(DocumentView pDocumentView);

		bool SaveAs(SaveAsType pSaveAsType = SaveAsType.PDF, SaveAsSettings pSettings = null);

		bool SaveAs(SaveAsType pSaveAsType, List<int> pSelectedPages, bool pMarkupsOnly);

		bool SaveAs(DradeZa.Document pDocument, SaveAsType pSaveAsType = SaveAsType.PDF, SaveAsSettings pSettings = null);

		bool DocumentPDFArchive(DradeZa.Document pDocument, string pFilename);

		bool PDFAUnlock(DradeZa.Document pDocument, bool pShowMessage);

		bool OpenFileNamePrompt(string pCaption, ref string pFilePath, string pFileExtension);

		bool JSPrintDocParams(DradeZa.Document pDocument, JSPrintParams pJSPrintParams);

		bool JSPrintDoc(DradeZa.Document pDocument, bool pbUI, int pnStart, int pnEnd, bool pbSilent, bool pbShrinkToFit, bool pbPrintAsImage, bool pbReverse, bool pbAnnotations);

		bool ExtractPagesLayers(DradeZa.Document pDoc, List<int> pages, HashSet<DradeZa.OptionalContent.OCGroup> pOCGroups, string pFilename, int pProgressID);

		void RebuildDocument(DradeZa.Document pDoc, DocTransRebuildEnum pDocTransRebuildEnum, UndoStatusEnum pUndoStatus, string pText);

		void RefreshDocument(DradeZa.Document pDoc);

		void RefreshDocument();

		void RefreshDocument(DradeZa.Document pDoc, bool pForceRefresh);

		void RebuildMarkupList(DocumentContext documentContext = null);

		void RefreshDocumentAndTabs(DradeZa.Document pDoc);

		void RefreshDocumentAndTabs(DradeZa.Document pDoc, bool pClearSearchResults);

		void DoPDFARefresh(DradeZa.Document pDoc);

		void RefreshFeatures();

		void RefreshDockTabThumbnails();

		void ResetActiveAnnotation();

		void DocumentsOnPromptPassword(DradeZa.Document pDocument, Documents.PromptPasswordEventArgs e);

		void ProcessComboBoxNumberEntryKeyPress(string pCurrentText, KeyPressEventArgs e);

		void DoBeforeDocumentContextSwitch(DocumentContext pOldDocumentContext, DocumentContext pNewDocumentContext);

		void DoDocumentContextSwitch(DocumentContext pDocumentContext);

		void DoDocumentContextOpened(DocumentContext pDocumentContext, bool pActive);

		void DoDocumentContextSettled(IDocumentContextCore pDocumentContext);

		void DoPackageDocumentSwitch(PackageDocument pPackage);

		void DoBeforePackageDocumentClose(PackageDocument pPackage);

		void DoDocumentContextPageSwitch();

		void DoDocumentContextPageSwitch(DocumentContext pDocumentContext);

		void DoBeforeDocumentContextClose(DocumentContext pDocumentContext, bool pRefreshDisplay);

		void DoDocumentContextClosed(DocumentContext pDocumentContext);

		void DoBeforeViewSwitch(DocumentView pOldDocumentView);

		void DoViewSwitch(DocumentView pDocumentView);

		void DoPageSetOpened(PageSetBEXFile pPageSetBEXFile);

		void DoPageSetUpdate(PageSetBEXFile pPageSetBEXFile);

		void DoPageSetSaved(PageSetBEXFile pPageSetBEXFile);

		void DoPageSetClosed(PageSetBEXFile pPageSetBEXFile);

		void DoRefreshStudioPanel();

		void DoAnnotationsLoaded(DradeZa.Document pDocument);

		void DoAnnotation3DPartSelected(SceneNode part3D, List<SceneNode> selectedParts);

		void DoViewRefreshAllViews(RefreshFlags flags);

		void DoSuspendRefresh();

		void DoResumeRefresh();

		void DoPageInActiveView(DradeZa.Page pPage);

		void DoPageNotInActiveView(DradeZa.Page pPage);

		void DoScaleUpdated(DocumentContext pDocumentContext);

		void DoDocumentCustomColumnsUpdated(DradeZa.Document pDoc);

		void DoAction(Action pAction);
	}
}
