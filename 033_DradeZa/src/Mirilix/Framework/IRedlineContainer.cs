using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Xml;
using Mirilix.Framework;
using Mirilix.Framework.DocComponents;
using Mirilix.Framework.Dock;
using Mirilix.Framework.User;
using Mirilix.Framework.View;
using Mirilix.Framework.View.Input;
using DradeZa;
using DradeZa.Actions;
using DradeZa.Annotations;
using DradeZa.Fonts;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Remote;
using DradeZa.Spaces;
using Mirilix.Utilities;

namespace Mirilix.Framework
{
	//	
	//			      Enumerations and Interface Definations
	// 
	#region Enumerations and Interfaces

	/// <summary>
    /// Enumeration for specifying different context menu
    /// </summary>
	public enum ContextMenuEnu
	{
		/// <summary>
		/// The values are implicit (Page = 0, Annotation = 1, Text = 2). Inserting a member before
		/// an existing one renumbers everything after it, so append new kinds at the end.
		/// </summary>
		Page,
		Annotation,
		Text
	}

		/// <summary>
    /// IRedlingContainer interface for supporting multiple different parent types
    /// </summary>
    public interface IRedlineContainer : IDocComponentFactoryProvider
    {
		/// <summary>
		/// Returns the title for the container shown in the titlebar
		/// </summary>
		string Title
		{
			// Read-only: the container decides the titlebar text, and users of this contract can
			// only query it.
			get;
		}

		/// <summary>
		/// Return the filename of the container's log file
		/// </summary>
		string LogFileName
		{
			get;
		}

		/// <summary>
		/// Returns a list of the product codes this supports
		/// </summary>
		int[] ProductCodes
		{
			get;
		}

		/// <summary>
		/// Parent control
		/// </summary>
		IWin32Window ParentWindow
		{
			get;
		}

		/// <summary>
		/// Runs calls on the container's main (UI) thread.
		/// </summary>
		Mirilix.Core.Utilities.IMainThreadInvoker GetInvoker();

		/// <summary>
		/// Creates the engine's dependency factory that the framework installs at start-up.
		/// </summary>
		DradeZa.Dependencies.IFactory CreateFactory();

		/// <summary>
		/// Part of the container contract. The shown code gives no call order or timing for it.
		/// </summary>
		void OnInitialize();

		/// <summary>
		/// Returns or sets the status message
		/// </summary>
		string StatusMessage
		{
			// Settable, so any caller can overwrite a message another caller wrote. The text shown
			// is whatever was set last.
			get;
			set;
		}

		/// <summary>
		/// Sets the status cursor location
		/// </summary>
		/// <param name="pPoint"></param>
		void SetStatusXY(PointF pPoint);

		/// <summary>
		/// Redraws all viewing documents
		/// </summary>
		void DoRefreshDisplay();

		/// <summary>
		/// Returns whether or not the mouse crosshairs should show across the viewing window
		/// </summary>
		bool DrawCrosshairs
		{
			get;
		}

		/// <summary>
		/// Gets the display document context which rolls up to the active document, if not active active package document.
		/// </summary>
		DocumentContext ActiveDocumentContext
		{
			// When no document is active, this falls back to the active package document's
			// context, as the summary above says.
			get;
		}	

		/// <summary>
		/// Gets the document that is actively being viewed.  Can be null.
		/// </summary>
		DradeZa.Document ActivePackage
		{
			// Callers must check for null before using it, because no document may be in view.
			get;
		}

		/// <summary>
		/// Returns all of the aggregated documents.
		/// </summary>
		/// <returns></returns>
		List<DradeZa.Document> GetDocuments();

		/// <summary>
		/// Returns the associated DocumentContext
		/// </summary>
		/// <param name="pDoc"></param>
		/// <returns></returns>
		List<DocumentContext> GetDocumentContexts(DradeZa.Document pDoc);

		/// <summary>
		/// Returns the inactive DocumentContexts
		/// </summary>
		/// <param name="pDoc"></param>
		/// <returns></returns>
		List<DocumentContext> GetInactiveDocumentContexts(DradeZa.Document pDoc);

		/// <summary>
		/// Returns the DocumentContext for the given document, including packages.
		/// </summary>
		/// <param name="pDoc"></param>
		/// <returns></returns>
		DocumentContext FindDocumentContext(DradeZa.Document pDoc);

		/// <summary>
		/// Resets the progress bar to standby mode for the given DocumentContext
		/// </summary>
		/// <param name="pDocumentContext">The DocumentContext that you want to reset the progress bar for, see GetProgress for active DocumentContext</param>
		void ResetProgress(DocumentContext pDocumentContext);
		
		/// <summary>
		/// Sets the progress for the given DocumentContext
		/// </summary>
		/// <param name="pDocumentContext">The DocumentContext you want to set the progress for, see GetProgress documentation for active DocumentContext</param>
		/// <param name="pProgressMode">The ProgressModeEnu type.</param>
		/// <param name="pProgress">The progress from 0 to 100.  Valid values are -1 and 101 which reset the progress bar to standby.</param>
		void SetProgress(DocumentContext pDocumentContext, ProgressModeEnu pProgressMode, int pProgress);
		
		/// <summary>
		/// Returns the active DocumentView
		/// </summary>
		DocumentView ActiveDocumentView
		{
			get;
		}

		/// <summary>
		/// Returns all DocumentViews.  There may be more than one because a composite or container
		/// can have multiple open.  
		/// </summary>
		IEnumerable<DocumentView> DocumentViews
		{
			get;
		}

		/// <summary>
		/// Immediately activates the given pDocumentView as the new ActiveDocumentView
		/// </summary>
		/// <param name="pDocumentView"></param>
		void DoActivate(DocumentView pDocumentView);

		/// <summary>
		/// Attempts to activate the given pDocument.  
		/// If none of the views references this document, it will instead activate the first view it finds.
		/// </summary>
		/// <param name="pDocument"></param>
		void ActivateDocument(DradeZa.Document pDocument);

		/// <summary>
		/// Attempts to activate the given pDocument.  
		/// If none of the views references this document, it will instead activate the first view it finds.
		/// Optionally refocus the documents drawing window.
		/// </summary>
		/// <param name="pDocument"></param>
		/// <param name="pFocus"></param>
		void ActivateDocument(DradeZa.Document pDocument, bool pFocus);

		/// <summary>
		/// Activates the given DocumentContext
		/// </summary>
		/// <param name="pDocumentContext"></param>
		/// <param name="pFocus"></param>
		void ActivateDocumentContext(DocumentContext pDocumentContext, bool pFocus);

		/// <summary>
		/// Adds a new tab to the docking window
		/// </summary>
		/// <param name="pDockTab"></param>
		/// <param name="pDockSide"></param>
		/// <param name="pFirst"></param>
		/// <param name="pUncollapse"></param>
		void AddDockTab(DockTab pDockTab, DockSideEnu pDockSide, bool pFirst, bool pUncollapse);

		/// <summary>
		/// Used to build a tab header.  This is necesarry because the docktab part is responsible for painting the text.
		/// </summary>
		/// <param name="pDockTab"></param>
		/// <returns></returns>
		IDockTabHeader BuildDockTabHeader(ADockTabs.DockTabItem pDockTab);

		/// <summary>
		/// Go to the previous view (view = page)
		/// </summary>
		void PreviousView();

		/// <summary>
		/// Go to the next view (view = page)
		/// </summary>
		void NextView();

		/// <summary>
		/// Returns whether or if the viewer should redirect URL actions.  In general we only want
		/// Adobe Reader to redirect URL actions to a browser.  "Pages" has the option of choosing 
		/// any action type in its action panel.
		/// </summary>
		bool RedirectActionToURL
		{
			get;
		}

		/// <summary>
		/// Launches the URL
		/// </summary>
		/// <param name="pUrl"></param>
		/// <param name="bNewWindow"></param>
		/// <param name="pResolveRelativePaths"></param>
		/// <returns></returns>
		bool LaunchURL(string pUrl, bool? bNewWindow, bool pResolveRelativePaths);

		/// <summary>
		/// Gets a path to the configuration file for the given app java script files (var p='/absolute/path/to/config.ini')
		/// </summary>
		string ConfigurationPath
		{
			get;
		}

		/// <summary>
		/// Each of these returns bool except ProcessShift, ProcessPaint and ProcessMouseEnter. Only
		/// the move and paint calls are given the DocumentCanvas; the others rely on the
		/// MouseEventArgs and the annotation under the cursor, which may be passed as null only
		/// where the implementation accepts that.
		/// </summary>
		bool ProcessMouseWheel(MouseEventArgs e, Point pScreenPoint);
		bool ProcessMouseMove(DocumentCanvas pDocumentCanvas, MouseEventArgs e, Annotation pAnnotation);
		bool ProcessMouseDownLeft(MouseEventArgs e, Annotation pAnnotation);
		bool ProcessMouseUpLeft(MouseEventArgs e, Annotation pAnnotation);
		bool ProcessMouseMoveLeft(MouseEventArgs e, Annotation pAnnotation);
		bool ProcessMouseUpRight(MouseEventArgs e, Annotation pAnnotation);
		/// <summary>
		/// Takes only the new Shift state. The container has to remember it between mouse calls if
		/// it needs it.
		/// </summary>
		void ProcessShift(bool pDown);
		void ProcessPaint(DocumentCanvas pDocumentCanvas, APDFGraphics pGraphics);
		void ProcessMouseEnter(DocumentCanvas pDocumentCanvas);

		/// <summary>
		/// Returns the document canvas which contains the given screen point.
		/// </summary>
		/// <param name="pScreenPoint"></param>
		/// <returns></returns>
		DocumentCanvas GetDocumentCanvasFromPoint(Point pScreenPoint);

		/// <summary>
		/// Returns whether or not to snap to content.  Some apps may decide to never snap to 
		/// content regardless of the users preference.
		/// </summary>
		bool SnapToContentOverride
		{
			get;
		}

		/// <summary>
		/// Shows a context menu that is relative to the app.
		/// </summary>
		/// <param name="pContextMenu"></param>
		/// <param name="pPoint"></param>
		void ShowContextMenu(ContextMenuEnu pContextMenu, Point pPoint)
		;
		/// <summary>
		/// Registers app features, see class for complete documentation.
		/// </summary>
		AFeatures RegisterFeatures();

		/// <summary>
		/// Registers app dock tabs, see class for complete documentation.
		/// </summary>
		ADockTabs RegisterDockTabs();

		/// <summary>
		/// Refreshes the given document.  Optionally, if the document is the current search it will clear the search results.
		/// </summary>
		/// <param name="pDoc"></param>
		/// <param name="pClearSearchResults"></param>
		void RefreshDocument(DradeZa.Document pDoc, bool pClearSearchResults);

		/// <summary>
		/// Executes a known action
		/// </summary>
		/// <param name="pNamedAction"></param>
		/// <returns></returns>
		bool ExecuteNamedAction(ActionNamed pNamedAction);

		/// <summary>
		/// Closes a document
		/// </summary>
		/// <param name="pDocument"></param>
		/// <param name="pbNoSave">Not currently supported for non-composite containers</param>
		void CloseDocument(DradeZa.Document pDocument, bool pbNoSave);

		/// <summary>
		/// The bool result lets the caller tell whether a copy took place.
		/// </summary>
		bool CopyItem();

		/// <summary>
		/// The parameter name is kept with its spelling as declared. Renaming it would break
		/// callers that use named arguments.
		/// </summary>
		void PasteItem(bool pUseCurrentPossition);

		/// <summary>
		/// Performs the necessary action for mode switching
		/// </summary>
		/// <param name="pLastInteraction"></param>
		/// <param name="pInteraction"></param>
		void ProcessInteractionModeSwitch(string pLastInteraction, string pInteraction);

		/// <summary>
		/// Performs the neccesary action for selecting all
		/// </summary>
		void ProcessSelectAll();

		/// <summary>
		/// Returns whether the given feature can be pinned.
		/// </summary>
		/// <param name="pFeature"></param>
		/// <returns></returns>
		bool CanPinFeature(string pFeature);

		/// <summary>
		/// Pairs with CanPinFeature. Callers should ask CanPinFeature first rather than assume
		/// every feature has a drop-down.
		/// </summary>
		ToolStripDropDownMenu GetPinDropDown(string pFeature);

		/// <summary>
		/// True iff this instance is Reader.
		/// </summary>
		bool Reader
		{
			// Lets shared code branch on this flag instead of on the concrete container type.
			get;
		}

		/// <summary>
		/// Call this if somebody is interacting with the parent control.
		/// </summary>
		void CancelKeyboardAccelerators();

		/// <summary>
		/// handle to activate
		/// </summary>
		IntPtr ApplicationHandle
		{
			// A raw window handle. It is valid only while the owning window exists.
			get;
		}

		/// <summary>
		/// sets the focus for the application
		/// </summary>
		void DoFocus();
    }

#if REPEATED_DECLARATION
    /// <summary>
    /// Interface for saving/loading user settings
    /// Class must implement a public constructor that takes the parameters (Type TargetType, AUserSettingsContainer Settings)
    /// </summary>
    public interface IUserSettings
    {
		/// <summary>
		/// LoadUserSettings must read back exactly the structure SaveUserSettings writes. Change
		/// the two together, or settings saved earlier will not load.
		/// </summary>
		void LoadUserSettings(XmlNode pXmlNode);
		void SaveUserSettings(XmlTextWriter pXmlTextWriter);
    }

#endif

	/// <summary>
	/// Defines the progress modes shown for a document
	/// </summary>
	public enum ProgressModeEnu
	{
		/// <summary>
		/// The values are implicit, starting at Draw = 0. Add new modes at the end, so that any
		/// stored or compared numbers keep their meaning.
		/// </summary>
		Draw,
		Load,
		Save,
		Snapshot
	}

	/// <summary>
	/// Defines the save types for PDF,PDFA,TXT,JPEG,GIF,BMP,PNG,TIFF,DOCX,DOC,RTF,HTML,XLSX,XLS,PPTX,FORMS, FDF_FORMS, FDF_ANNOTS, FDF_FORMS_AND_ANNOTS
	/// </summary>
	public enum SaveAsType
	{
		/// <summary>
		/// The values are implicit and run from PDF = 0 to FDF_FORMS_AND_ANNOTS = 18. Inserting a
		/// member shifts every later number, so append new types instead.
		/// </summary>
		PDF,
		PDFA,
		TXT,
		JPEG,
		GIF,
		BMP,
		PNG,
		TIFF,
		DOCX,
		DOC,
		RTF,
		HTML,
		XLSX,
		XLS,
		PPTX,
		FORMS,
		FDF_FORMS,
		FDF_ANNOTS,
		FDF_FORMS_AND_ANNOTS,
		SaveToProject
	}
	#endregion // Enumerations and Interfaces

#if REPEATED_DECLARATION
	/// <summary>
	/// Represents the mode to use when trimming text.
	/// </summary>
	public enum TabTruncationEnum
	{
		/// <summary>
		/// Trim from the start of the specified text.
		/// </summary>
		Start,

		/// <summary>
		/// Trim from the end of the specified text.
		/// </summary>
		End,
	}
#endif
}
