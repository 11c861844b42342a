/*
 * Plugs redaction into the host application as a module. Validate decides whether the module
 * loads. Initialize wires up toolbar items, menu entries and a processor on the Search dock tab.
 * RegisterFeatures and RegisterInteractions bind the three redaction commands and the AddRedact
 * input mode. RefreshDisplay recomputes which commands are enabled from the active document's
 * security flags and the text selection. Search results go through OnSearchProcess into
 * ProcessMarkForRedaction, which adds a redact annotation per hit, and then into
 * ProcessApplyRedactions, which offers to apply them; selected text follows a parallel path in
 * FeatureSelectedTextMarkForRedaction.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Mirilix.Core.Localization.Properties;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Security;
using DradeZa.Util;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.Dock;
using Mirilix.Windows.Menu;
using Mirilix.Windows.Modules;
using Mirilix.Windows.Tabs;
using Mirilix.Windows.Tabs.PropertyPanels;
using Mirilix.Windows.Tools;
using Mirilix.Windows.User;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Windows.Utilities.UI.Support;
using Mirilix.Windows.Utilities.Features;
using Mirilix.Windows.View;
using Mirilix.Windows.View.Input;
using Mirilix.Windows.View.Input.Select;
using Mirilix.Windows.View.Render;


namespace Mirilix.Windows.Redaction
{
	/// <summary>
	/// Initialize stores the instance in s_oModule, so Module returns null until Initialize runs
	/// and afterwards returns the most recently initialized instance.
	/// </summary>
	public class ModuleRedaction : AModule
	{
		#region Constants

		public const string KEY_EDIT_REDACTION = "Edit.Redaction";
		
		/// <summary>
		/// Serves as the interaction-mode key registered in RegisterInteractions and as the key for
		/// the default redact annotation in DefaultsManager; RefreshDisplay checks the
		/// Markup.Redaction button while the current interaction has this key.
		/// </summary>
		public const string AddRedact = "AddRedact";
		
		/// <summary>
		/// Group that RegisterFeatures fills with the three redaction features; RefreshDisplay
		/// enables or disables it as a whole.
		/// </summary>
		public const string GroupRedaction = "Group.Redaction";
		
		public const string DocumentApplyRedactions = "Document.ApplyRedactions";
		
		public const string MarkupRedaction = "Markup.Redaction";
		
		public const string SelectedTextMarkForRedaction = "SelectedText.MarkForRedaction";

		#endregion

		#region Private Static Members

		private static ModuleRedaction s_oModule = null;

		#endregion

		/// <summary>
		/// Processor added to the Search dock tab; it stays null until that tab is loaded, and both
		/// refresh handlers dereference it.
		/// </summary>
		private DockTabSearch2.SearchProcessor m_oSearchProcessor = null;

		public static ModuleRedaction Module
		{
			get
			{
				return s_oModule;
			}
		}

		public override string Name
		{
			get 
			{
				return "Redaction";
			}
		}

		/// <summary>
		/// The resource manager is initialized before any check, so that happens even when the
		/// module is rejected; the module loads only when BestCode is one of the two listed values
		/// and the redaction feature flag is set.
		/// </summary>
		public override bool Validate()
		{
			HighResResourceManager.Initialize( typeof( Mirilix.Windows.Redaction.Properties.Resources ), "Mirilix.Windows.Redaction.Properties.Resources" );

			if( Redline.Core.BestCode != 370 && Redline.Core.BestCode != 400 ) 
				return false;

			return Redline.FeatureSafe.GetFeature( FeatureSafe.FeatureSafeEnu.Redaction );
		}

		public override void Initialize()
		{
			s_oModule = this;

			// Init Array
			m_oRedactionCodeManager = new RedactionCodeManager();
            

			FeatureManager oFM = Redline.Core.FeatureManager;

			//
			// toolbar initializqtion
			ToolbarManager tbMgr = Revu.Application.ToolbarManager;
			tbMgr.InitializeItem( "Edit", MarkupRedaction, ToolbarItemFeature.FeatureTypeEnu.Default, null, true );
			tbMgr.InitializeItem( "Edit", DocumentApplyRedactions );
			tbMgr.InitializeItem( "Edit", SelectedTextMarkForRedaction );

			// main menu extension initialization
			MenuManager mmMgr = Revu.Application.MenuManager;

			// The text context-menu entry gets an ellipsis-suffixed label, while the main-menu
			// entries below use the parameterless BuildMenuItem.
			NorraReltripMenuItem sMIRedaction = ( NorraReltripMenuItem )oFM[ SelectedTextMarkForRedaction ].BuildMenuItem( Resources.StrFeatureMarkForRedaction + Resources.StrEllipsis, null );
			mmMgr.EmplaceMenu( MenuManager.RedactionTextCntxtMenuKey, sMIRedaction );

			mmMgr.EmplaceMenu( MenuManager.MarkupRedactionMenuKey, ( NorraReltripMenuItem )oFM[ MarkupRedaction ].BuildMenuItem() );
			mmMgr.EmplaceMenu( MenuManager.SelectedTextMarkForRedactionMenuKey, ( NorraReltripMenuItem )oFM[ SelectedTextMarkForRedaction ].BuildMenuItem() );
			mmMgr.EmplaceMenu( MenuManager.DocumentApplyRedactionsMenuKey, ( NorraReltripMenuItem )oFM[ DocumentApplyRedactions ].BuildMenuItem() );

			// If the Search tab already exists the processor is attached now; otherwise
			// DockTabs_OnDockTabLoaded attaches it when the tab loads, so attachment happens in
			// either load order.
			if( Redline.Core.DockTabLookup.IsLoaded( "Search" ) )
			{
				DockTabSearch2 oDockSearch = Redline.Core.DockTabLookup[ "Search" ] as DockTabSearch2;
				m_oSearchProcessor = oDockSearch.AddSearchProcessor( Resources.StrFeatureMarkForRedaction, Resources.StrMarkCheckedForRedaction, Properties.Resources.redaction, null, OnSearchProcess );
				m_oSearchProcessor.OnRefreshContext += new DradeZa.HandlerDocumentInt( m_oSearchProcessor_OnRefreshContext );
				m_oSearchProcessor.OnRefreshChecked += new DradeZa.HandlerBool( m_oSearchProcessor_OnRefreshChecked );
			}
			else
			{
				Redline.Core.DockTabLookup.OnDockTabLoaded += new DockTab.DockTabEventHandler( DockTabs_OnDockTabLoaded );
			}
		}

		/// <summary>
		/// Filters tab-load events by key and repeats the same attachment that Initialize does for
		/// an already loaded Search tab.
		/// </summary>
		private void DockTabs_OnDockTabLoaded( DockTab pDockTab )
		{
			if( pDockTab.Key == "Search" )
			{
				DockTabSearch2 oDockSearch = pDockTab as DockTabSearch2;
				m_oSearchProcessor = oDockSearch.AddSearchProcessor( Resources.StrFeatureMarkForRedaction, Resources.StrMarkCheckedForRedaction, Properties.Resources.redaction, null, OnSearchProcess );
				m_oSearchProcessor.OnRefreshContext += new DradeZa.HandlerDocumentInt( m_oSearchProcessor_OnRefreshContext );
				m_oSearchProcessor.OnRefreshChecked += new DradeZa.HandlerBool( m_oSearchProcessor_OnRefreshChecked );
			}
		}

		#region Redaction Code

		private RedactionCodeManager m_oRedactionCodeManager;

		internal RedactionCodeManager RedactionCodeManager
		{
			get
			{
				return m_oRedactionCodeManager;
			}
		}

		#endregion

		#region Load Property Panels

		#region Member Variables

		AnnotationRedactPropertyPanel m_oPPRedact = null;

		#endregion

		/// <summary>
		/// Supplies a panel only for redact annotations; each call builds a new panel and replaces
		/// the one held in m_oPPRedact, and any other type yields false with a null panel.
		/// </summary>
		public override bool TryLoadAnnotationPropertyPanel( AnnotationTypeEnu pType, out AnnotationPropertyPanel pAnnotationPropertyPanel )
		{
			pAnnotationPropertyPanel = null;

			if( pType == AnnotationTypeEnu.AnnotationRedact )
			{
				m_oPPRedact = new AnnotationRedactPropertyPanel();
				pAnnotationPropertyPanel = m_oPPRedact;

				return true;
			}

			return false;
		}

		#endregion

		#region Load Default Toolbars

		/// <summary>
		/// Recognizes only the toolbar key created in LoadDefaultToolbars and maps it to the
		/// localized redaction title.
		/// </summary>
		public override bool TryLookupLocalizedName( string pName, out string pLocalizedName )
		{
			pLocalizedName = null;

			if( pName == "toolStripRedaction" )
			{
				pLocalizedName = Resources.StrFeatureRedaction;

				return true;
			}
			else
				return false;
		}

		/// <summary>
		/// Builds the redaction toolbar from the Markup.Redaction and Apply Redactions items; the
		/// dictionary indexer throws KeyNotFoundException if either item is absent, and Add throws
		/// if the key is already in the map.
		/// </summary>
		public override void LoadDefaultToolbars( Dictionary<string, Toolbar> pToolbarMap, Dictionary<string, AToolbarItem> pItems )
		{
			string sKey = "toolStripRedaction";

			Toolbar oToolbar = new Toolbar( sKey, Resources.StrFeatureRedaction, this.Name, 
				pItems[ ModuleRedaction.MarkupRedaction ],
				pItems[ ModuleRedaction.DocumentApplyRedactions ] );
			
			pToolbarMap.Add( sKey, oToolbar );
		}

		#endregion

		#region RefreshDisplay

		/// <summary>
		/// To refresh the display depending on the current state of teh application
		/// </summary>
		public override void RefreshDisplay()
		{
			FeatureManager oFM = Redline.Core.FeatureManager;

			DocumentContext dcActive = Redline.Core.ActiveDocumentContext;

			Document oDoc = ( dcActive != null ) ? dcActive.Document : null;

			bool bDocActive = oDoc != null;

			bool bRemote = bDocActive ? oDoc.IsRemote : false;
			// With no document the flags fall back to SECURITY_FLAGS_NONE, so the checks below
			// read an empty flag set instead of dereferencing null.
			DocSecurityFlags dsf = bDocActive ? oDoc.DocSecurityFlags : DocSecurityFlags.SECURITY_FLAGS_NONE;

			bool bTextSelected = Redline.Core.TextManager.IsTextSelected();

			string sInteractionMode = Redline.Core.InputManager.CurrentInteraction.Key;

			// Marking and applying need both edit and remote-save rights, while marking selected
			// text needs only comment rights, a text selection and a non-remote document.
			oFM[ ModuleRedaction.DocumentApplyRedactions ].Enabled = dsf.CanEdit && dsf.CanSaveRemote;
			oFM[ ModuleRedaction.MarkupRedaction ].Enabled = dsf.CanEdit && dsf.CanSaveRemote;
			oFM[ ModuleRedaction.MarkupRedaction ].Checked = sInteractionMode == ModuleRedaction.AddRedact;

			oFM[ ModuleRedaction.SelectedTextMarkForRedaction ].Enabled = bTextSelected && dsf.CanComment && !bRemote;

			// Unlike the individual features, the group also requires an open document and the
			// redaction feature flag.
			oFM.GetGroup( ModuleRedaction.GroupRedaction ).Enabled = bDocActive && dsf.CanEdit && dsf.CanSaveRemote && Redline.FeatureSafe.GetFeature( FeatureSafe.FeatureSafeEnu.Redaction );
		}

		#endregion

		#region Search

		/// <summary>
		/// Called by the Search tab's processor. For All nothing happens unless at least one result
		/// is checked, while Checked runs without that test. Both modes add annotations through
		/// ProcessMarkForRedaction, validate each document with ValidateDocumentEdit, and hand the
		/// touched documents to ProcessApplyRedactions; other modes do nothing.
		/// </summary>
		private void OnSearchProcess( DockTabSearch2.ProcessModeEnum pProcessMode )
		{
			DockTabSearch2 oDockSearch = Redline.Core.DockTabLookup[ "Search" ] as DockTabSearch2;
			
			switch( pProcessMode )
			{
				#region ALL

				case DockTabSearch2.ProcessModeEnum.All:
				{
					if( oDockSearch.IsAnyChecked() )
					{
						List<Document> lProcessedDocs;
						
						oDockSearch.ProcessAnnotateSearchResults( DockTabSearch2.ProcessModeEnum.All,
							new DockTabSearch2.ProcessAnnotateHandler( this.ProcessMarkForRedaction ),
							new DockTabSearch2.ValidateDocumentHandler( oDockSearch.ValidateDocumentEdit ),
							Resources.StrFeatureMarkTextForRedaction, "Redact", out lProcessedDocs );
						
						this.ProcessApplyRedactions( lProcessedDocs );
					}

					return;
				}

				#endregion

				#region Checked

				case DockTabSearch2.ProcessModeEnum.Checked:
				{
					List<Document> lProcessedDocs;
						
					oDockSearch.ProcessAnnotateSearchResults( DockTabSearch2.ProcessModeEnum.Checked,
						new DockTabSearch2.ProcessAnnotateHandler( this.ProcessMarkForRedaction ),
						new DockTabSearch2.ValidateDocumentHandler( oDockSearch.ValidateDocumentEdit ),
						Resources.StrFeatureMarkTextForRedaction, "Redact", out lProcessedDocs );
					
					this.ProcessApplyRedactions( lProcessedDocs );

					return;
				}

				#endregion
			}
		}

		#region Process Annotate Handler - ProcessMarkForRedaction

		/// <summary>
		/// Adds one redact annotation to the result's page. With null metrics the caller's
		/// rectangle is used and no quad points are added. With one metric its bounds are used and
		/// the metric decides on quad points; with several, the box enclosing all their bounds is
		/// used and each metric adds a quad point.
		/// </summary>
		private void ProcessMarkForRedaction( DradeZa.Fonts.TextData.SearchResult.APDFSearchResult pSearchResult,
			List<DradeZa.Fonts.TextData.PDFTextSelectionMetric> pMetrics, Mirilix.Core.Graphics.BBRectangleF pRect, bool pIsNewDoc )
		{
			Page oPage = pSearchResult.Page;
			bool bDoQuadPoints = true;
			Mirilix.Core.Graphics.BBRectangleF oRect = pRect;
			if( null != pMetrics )
			{
				if( pMetrics.Count == 1 )
				{
					DradeZa.Fonts.TextData.PDFTextSelectionMetric oMetric = pMetrics[ 0 ];
					bDoQuadPoints = oMetric.DoQuadPoints( oPage );
					oRect = oMetric.Bounds;
				}
				else
				{
					List< Mirilix.Core.Graphics.BBRectangleF > lRect = new List< Mirilix.Core.Graphics.BBRectangleF >();

					foreach( DradeZa.Fonts.TextData.PDFTextSelectionMetric oMetric in pMetrics )
						lRect.Add( oMetric.Bounds );

					oRect = GraphicUtil.FindBoundingBoxRectangles( lRect );
				}
			}
			else
			{
				bDoQuadPoints = false;
			}

			// Create an instance of template that way if the attributes of this annot is
			// changed will not affect the DefaultsManager default
			AnnotationRedact oRedactTemplate = Revu.Application.DefaultsManager.GetDefaultAnnotation( ModuleRedaction.AddRedact ) as AnnotationRedact;
			
			// The default redact annotation stored under the AddRedact key is passed as the
			// template for the new annotation.
			AnnotationRedact oRedact = oPage.Annotations.Add( AnnotationTypeEnu.AnnotationRedact, oRedactTemplate ) as AnnotationRedact;
			Mirilix.Core.Graphics.BBRectangleF oRedactRect = oRect;
			// Only the annotation rectangle is padded by Inflate(0.5f, 0.5f); the quad points
			// below use the metrics' own geometry.
			oRedactRect.Inflate( 0.5f, 0.5f );
			if( bDoQuadPoints )
			{
				foreach( DradeZa.Fonts.TextData.PDFTextSelectionMetric oMetric in pMetrics )
				{
					oRedact.AddQuadPoint( oMetric.StartPoint, oMetric.EndPoint, oMetric.Ascent, oMetric.Descent );
				}
			}

			oRedact.RectangleF = oRedactRect;
			// Rebuild is called last, after the quad points and rectangle have been assigned.
			oRedact.Rebuild();
		}

		#endregion

		#region Process Apply Redactions - ProcessApplyRedactions

		/// <summary>
		/// Returns at once on an empty list; otherwise asks whether to apply now. On Yes the first
		/// processed document is activated and opened in the apply dialog at its active page with
		/// no page selection, and each other document is added as a batch entry; for example, with
		/// three documents the first drives the dialog and the second and third go through
		/// AddBatchDoc.
		/// </summary>
		private void ProcessApplyRedactions( List<DradeZa.Document> pProcessedDocs )
		{
			if( pProcessedDocs.Count == 0 )
				return;

			DialogQuestion oDialog = new DialogQuestion();
			oDialog.SetupQuestion( Resources.StrApplyRedaction, Resources.StrApplyRedactionNow, DialogQuestion.DialogQuestionEnum.YESNO );
			
			DialogResult eQuestionResult = oDialog.ShowDialog( Redline.Core.ParentWindow );
			oDialog.Dispose();

			if( eQuestionResult == DialogResult.Yes )
			{
				Document oFirstDoc = pProcessedDocs[ 0 ];
				Redline.Core.ActivateDocument( oFirstDoc );

				DialogApplyRedactions oDialogRedactions = new DialogApplyRedactions();
				DocumentContext dcActive = Redline.Core.ActiveDocumentContext;

				oDialogRedactions.Init( dcActive.Document, dcActive.ActivePageIndex, null );

				for( int i = 1; i < pProcessedDocs.Count; i++ )
				{
					oDialogRedactions.AddBatchDoc( pProcessedDocs[ i ] );
				}

				// On OK the active annotation is cleared and the document redrawn, matching the
				// single-document apply path.
				if( oDialogRedactions.ShowDialog( Redline.Core.ParentWindow ) == DialogResult.OK )
				{
					// removes annotation selection(if any)
					if( dcActive != null )
						dcActive.ActiveAnnotation = null;

					Redline.Core.RefreshDocument();
				}

				oDialogRedactions.Dispose();
			}
		}

		#endregion

		/// <summary>
		/// With exactly one node the context item also depends on that document's edit and
		/// remote-save rights, and a null document gets empty flags; with any other count only the
		/// feature flag decides.
		/// </summary>
		void m_oSearchProcessor_OnRefreshContext( Document pDocument, int pNodeCount )
		{
			if( pNodeCount == 1 )
			{
				DocSecurityFlags dsf = ( null != pDocument ) ? pDocument.DocSecurityFlags : DocSecurityFlags.SECURITY_FLAGS_NONE;
				m_oSearchProcessor.ContextItem.Enabled = dsf.CanEdit && dsf.CanSaveRemote && Redline.FeatureSafe.GetFeature( FeatureSafe.FeatureSafeEnu.Redaction );
			}
			else
				m_oSearchProcessor.ContextItem.Enabled = Redline.FeatureSafe.GetFeature( FeatureSafe.FeatureSafeEnu.Redaction );
		}

		/// <summary>
		/// The Checked action is enabled only when there are results and the feature flag is set.
		/// </summary>
		void m_oSearchProcessor_OnRefreshChecked( bool pHasResults )
		{
			m_oSearchProcessor.CheckedItem.Enabled = pHasResults && Redline.FeatureSafe.GetFeature( FeatureSafe.FeatureSafeEnu.Redaction );
		}

		#endregion

		#region Register Interactions

		/// <summary>
		/// Binds the AddRedact key to a factory delegate that creates a new AddRedact interaction
		/// for the given key.
		/// </summary>
		public override void RegisterInteractions( InputManager pInputManager )
		{
			#region AddRedact

			pInputManager.RegisterInteraction( AddRedact, delegate( string pKey )
				{
					return new Mirilix.Windows.Redaction.AddRedact( pInputManager, pKey );
				} );

			#endregion
		}

		#region From Annotation To Mode

		/// <summary>
		/// Maps the full type name of the redact annotation to the AddRedact mode; the comparison
		/// is exact, and any other type returns null.
		/// </summary>
		public override string LookupInteractionModeFromAnnotation( string pType )
		{
			string sMode = null;

			if( pType == "DradeZa.Annotations.AnnotationRedact" )
				sMode = ModuleRedaction.AddRedact;

			return sMode;
		}

		#endregion

		#endregion

		#region Register Features

		/// <summary>
		/// Registers the three commands and their group, each with the negated redaction feature
		/// flag and a shortcut: Shift+A applies, Shift+R enters marking mode and Shift+K marks
		/// selected text.
		/// </summary>
		public override void RegisterFeatures( FeatureManager pFeatureManager )
		{
			#region Apply Redactions

			pFeatureManager.Register( DocumentApplyRedactions, Resources.StrFeatureApplyRedactions, false, !Redline.FeatureSafe.GetFeature( FeatureSafe.FeatureSafeEnu.Redaction ),
				"ApplyRedaction",
				delegate( object sender, EventArgs pArgs )
				{
					DocumentContext dcActive = Redline.Core.ActiveDocumentContext;

					if( dcActive == null )
						return;
					
					DocSecurityFlags dsf = dcActive.Document.DocSecurityFlags;

					// Apply runs only with edit and remote-save rights, passing the pages from
					// GetSelectedPages; the bool read from the sender defaults to true here.
					if( dsf.CanEdit && dsf.CanSaveRemote )
						FeatureDocumentApplyRedactions( Redline.Core.ActiveDocumentContext.GetSelectedPages( FeatureManager.GetBool( sender, true ) ) );
				},
				Keys.Shift | Keys.A );

			#endregion

			#region Mark For Redaction

			pFeatureManager.Register( MarkupRedaction, Resources.StrFeatureMarkForRedaction + Resources.StrEllipsis, false, !Redline.FeatureSafe.GetFeature( FeatureSafe.FeatureSafeEnu.Redaction ),
				"Redact",
				delegate( object sender, EventArgs e )
				{
					MarkForRedaction();

					// When the sender's bool, defaulting to false, is true, the Properties tab is
					// shown after switching modes, provided it is loaded as a DockTabProperties.
					if( FeatureManager.GetBool( sender, false ) )
					{
						DockTabProperties oDockTabProperties = Redline.Core.DockTabLookup[ "Properties" ] as DockTabProperties;
						if( oDockTabProperties != null )
							oDockTabProperties.ShowTab();
					}
				},
				Keys.R | Keys.Shift );

			#endregion

			#region Selected Text Mark For Redaction

			pFeatureManager.Register( SelectedTextMarkForRedaction, Resources.StrFeatureMarkTextForRedaction, false, !Redline.FeatureSafe.GetFeature( FeatureSafe.FeatureSafeEnu.Redaction ),
				"Redact", FeatureSelectedTextMarkForRedaction,
				Keys.K | Keys.Shift );
		
			#endregion

			#region Group

			pFeatureManager.RegisterGroup( GroupRedaction, Resources.StrFeatureRedaction,
				MarkupRedaction, SelectedTextMarkForRedaction, DocumentApplyRedactions );

			#endregion
		}

		#region Feature Document Apply Redactions

		/// <summary>
		/// Returns true only when the apply dialog closes with OK. It first requires the feature
		/// flag and a successful switch to the default interaction, and it shows nothing if either
		/// fails. It then needs an active document context, and it passes pSelectedPages to the
		/// dialog together with the current page index.
		/// </summary>
		public bool FeatureDocumentApplyRedactions( List<int> pSelectedPages )
		{
			if( !Redline.FeatureSafe.GetFeature( FeatureSafe.FeatureSafeEnu.Redaction ) )
				return false;

			if( !Redline.Core.InputManager.SetDefaultInteractionAndClearInputFlags() )
				return false;

			bool bOK = false;
		
			DialogApplyRedactions oDialog = new DialogApplyRedactions();

			DocumentContext dcActive = Redline.Core.ActiveDocumentContext;

			if( dcActive == null )
				return bOK;

			oDialog.Init( dcActive.Document, dcActive.ActivePageIndex, pSelectedPages );

			if( oDialog.ShowDialog( Redline.Core.ParentWindow ) == DialogResult.OK )
			{
				bOK = true;
				
				// removes annotation selection(if any)
				dcActive.ActiveAnnotation = null;

                // force a full redraw here as certain conditions (destructive redaction) could change annotations underneath an active form field
                Redline.Core.RefreshDocument();
			}

			oDialog.Dispose();

			return bOK;
		}

		#endregion

		#region Mark For Redaction

		/// <summary>
		/// Shows the warning keyed "RedactionWarning" through DialogShowAgainManager, then switches
		/// input to the AddRedact interaction registered in RegisterInteractions; it does nothing
		/// when the feature flag is off.
		/// </summary>
		public void MarkForRedaction()
		{
			if( !Redline.FeatureSafe.GetFeature( FeatureSafe.FeatureSafeEnu.Redaction ) )
				return;

			Redline.Core.DialogShowAgainManager.ShowDialog( DialogQuestion.DialogQuestionEnum.OK, DialogMessage.DialogMessageEnum.Warning,
				Resources.StrFeatureMarkForRedaction, Resources.WarnStrMarkForRedaction, "RedactionWarning" );

			Redline.Core.InputManager.SetCurrentInteraction( AddRedact );
		}

		#endregion

		/// <summary>
		/// Turns the active page's text selection into one redact annotation inside a batch on the
		/// page's document; the selected-text flag is cleared before the metrics are read.
		/// </summary>
		private void FeatureSelectedTextMarkForRedaction( object sender, EventArgs e )
		{
			DocumentCanvas dvActive = Redline.Core.ActiveDocumentCanvas;
			// With no active canvas the context is null and nothing is done.
			DocumentContext dcActive = ( dvActive != null ) ? dvActive.DocumentContext : null;

			if( dcActive == null )
				return;
					
			Page pgActive = dcActive.ActivePage;
			DradeZa.Fonts.TextData.PDFTextData oTextData = pgActive.TextData;
			oTextData.ClearTextSelectedFlag();

			List<DradeZa.Fonts.TextData.PDFTextSelectionMetric> lMetrics = oTextData.GetSelectedTextMetrics();

			bool bIsNewBatch = false;
			AnnotationRedact oRedact = null;

			// Check if in middle of add redact operation
			AddRedact oRedactInter = Redline.Core.InputManager.CurrentInteraction as AddRedact;
			if( oRedactInter != null )
			{
				// use temp from add redact to save time and also update current temp.  surprisingly important as the remainder will be incorrect if you dont. 
				oRedact = Redline.Core.TempAnnotation as AnnotationRedact;

				// bIsNewBatch is true only on this path, and it later lets the created annotation
				// become the new default.
				bIsNewBatch = true;
			}
			else
			{
				// fall back to default annotation
				oRedact = Revu.Application.DefaultsManager.GetDefaultAnnotation(AddRedact) as AnnotationRedact;
			}

		    // An empty selection creates nothing and skips both the batch and the cleanup below.
		    if( lMetrics.Count > 0 )
		    {
		        Mirilix.Core.Graphics.BBRectangleF oRect = Mirilix.Core.Graphics.BBRectangleF.Empty;

		        bool bDoQuadPoints = true;
			    // Unlike ProcessMarkForRedaction, a single metric skips quad points when its start
			    // and end share the same Y. For example, StartPoint.Y = EndPoint.Y = 100 gives a
			    // plain rectangle built from the bounds only.
			    if( lMetrics.Count == 1 )
			    {
			        DradeZa.Fonts.TextData.PDFTextSelectionMetric oMetric = lMetrics[0];
			        if( Mirilix.Core.Graphics.BBMath.Equals( oMetric.StartPoint.Y, oMetric.EndPoint.Y ) )
			            bDoQuadPoints = false;
			        oRect = oMetric.Bounds;
			    }
			    else
			    {
			        List<Mirilix.Core.Graphics.BBRectangleF> lRect = new List<Mirilix.Core.Graphics.BBRectangleF>();

			        foreach( DradeZa.Fonts.TextData.PDFTextSelectionMetric oMetric in lMetrics )
			            lRect.Add( oMetric.Bounds );

			        oRect = GraphicUtil.FindBoundingBoxRectangles( lRect );
			    }

			    //Show Redaction Creation
			    try
			    {
			        // Begin and End bracket the add in try/finally, so the batch is closed and the
			        // selection reset even if creating the annotation throws.
			        Redline.Core.BatchAnnotationManager.Begin( pgActive.Document, Resources.StrFeatureMarkTextForRedaction );

			        AnnotationRedact oRedactCreate = pgActive.Annotations.Add( AnnotationTypeEnu.AnnotationRedact, oRedact ) as AnnotationRedact;

			        Mirilix.Core.Graphics.BBRectangleF oRectOut = oRect;
			        oRectOut.Inflate( 0.5f, 0.5f );
			        if( bDoQuadPoints )
			        {
			            foreach( DradeZa.Fonts.TextData.PDFTextSelectionMetric oMetric in lMetrics )
			            {
			                oRedactCreate.AddQuadPoint( oMetric.StartPoint, oMetric.EndPoint, oMetric.Ascent, oMetric.Descent );
			            }
			        }

			        oRedactCreate.RectangleF = oRectOut;
			        oRedactCreate.Rebuild();
			        
			        // Adjust Defaults if we created it in the default manager
			        if( bIsNewBatch && Revu.Application.DynamicDefault ) 
			        {
			            Revu.Application.DefaultsManager.SetDefaultAnnotation( oRedactCreate, true );
			        }
			    }
			    finally
			    {
			        Redline.Core.BatchAnnotationManager.End( pgActive.Document, Resources.StrFeatureMarkTextForRedaction, "Redact" );

			        // 570864, 592751, 589430 - Reset the regular selection 
			        Redline.Core.InputManager.CurrentInteraction.DeselectAllText( false, true );

			        // 590385 - reset cursor
			        Redline.Core.InputManager.SimulateMouseMove();
			        Redline.Core.DoViewRefresh( Mirilix.Core.Utilities.Graphics.RefreshFlags.All );

			        // If the interaction after deselection is SelectText, its start node is
			        // cleared and the cursor timer is restarted when the cursor is supported.
			        SelectText pSelect = Redline.Core.InputManager.CurrentInteraction as SelectText;
			        if( pSelect != null )
			        {
			            pSelect.SelectionStartNodeClear();
			            if( pSelect.IsCursorSupported )
			                pSelect.StartCursorTimer();
			        }
			    }
		    }
		}
		
		#endregion

		/// <summary>
		/// The module adds no dock tabs of its own; it only attaches a processor to the Search tab.
		/// </summary>
		public override void RegisterDockTabs( DockTabs docTabs )
		{
		
		}
	}
}
