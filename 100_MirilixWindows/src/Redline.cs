/*
 * Implements the abstract application core that owns the shared document collection, the temporary
 * document, the shared save and open dialogs and the managers built at start-up, and exposes the
 * instance through the static Core property. Derived classes supply the windows, views, document
 * contexts and main-thread invoker, and this base class builds saving, exporting, publishing,
 * printing and document rebuilding on top of them. Most state changes are announced through event
 * raisers that do nothing once Closing is set. View refreshes run at once, or are queued per view
 * while a nested suspend counter is above zero. OnInitialize must run before OnInitialize_part2,
 * which uses the dock tabs and managers it creates, and DoLoad later replays any messages held
 * back while the parent window had no valid handle.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml.Linq;
using Mirilix.Admin.Library;
using Mirilix.Autoalignment;
using Mirilix.NORTEVEX;
using Mirilix.Common.SphericalPhotos;
using Mirilix.Core.Application;
using Mirilix.Core.Application.InAppUpdate;
using Mirilix.Core.Application.Rendering;
using Mirilix.Core.Application.Rendering.BB3D;
using Mirilix.Core.Application.Rendering.BB3D.Renderer;
using Mirilix.Core.Application.Rendering.BB3D.Utils;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Analytics;
using Mirilix.Core.Utilities.Authenticators;
using Mirilix.Core.Utilities.Brand;
using Mirilix.Core.Utilities.Collections;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Extensions;
using Mirilix.Core.Utilities.Features;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Core.Utilities.Interfaces;
using Mirilix.Core.Utilities.IO;
using Mirilix.Core.Utilities.MediaFoundation;
using Mirilix.Core.Utilities.UI.Support;
using Mirilix.Core.XFA;
using Mirilix.CosturaHelpers;
using Mirilix.CosturaHelpers.Core;
using Mirilix.Fonts;
using Mirilix.MIP;
using ZenneTra;
using Mirilix.Output;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Capture;
using DradeZa.Dependencies;
using DradeZa.FDF;
using DradeZa.Forms;
using DradeZa.JavaScript;
using DradeZa.Misc3D;
using DradeZa.PDFGraphics3D.Scene;
using DradeZa.PDFMath;
using DradeZa.POI;
using DradeZa.Security;
using DradeZa.Spaces;
using DradeZa.Util;
using Mirilix.Revu.Model.Core.ApplicationModel;
using Mirilix.Revu.Model.Core.Enums;
using Mirilix.Revu.Model.Core.Interfaces;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels.Interactions.Add;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.Model.Core.Measurements;
using Mirilix.Revu.Model.PDF.Core.DocumentModels;
using Mirilix.Revu.Model.PDF.Core.Measurements;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Script.Commands;
using Mirilix.StampPreview;
using Mirilix.Studio.API.Client;
using Mirilix.Studio.Client;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.SDK.Authentication;
using Mirilix.Types.Core;
using Mirilix.Types.Core.Interfaces;
using Mirilix.Util;
using Mirilix.ViewModel.Core.BindingLists;
using Mirilix.Windows.Bim360DocSync.Service;
using Mirilix.Windows.Bim360DocSync.ViewModels;
using Mirilix.Windows.Bim360DocSync.Web;
using Mirilix.Windows.Chromium;
using Mirilix.Windows.DMS;
using Mirilix.Windows.Dock;
using Mirilix.Windows.Dependencies;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.Dialogs.PagesManagement;
using Mirilix.Windows.Helpers;
using Mirilix.Windows.InAppUpdate;
using Mirilix.Windows.License;
using Mirilix.Windows.Menus.Model;
using Mirilix.Windows.Printing;
using Mirilix.Windows.Script.Commands;
using Mirilix.Windows.Support;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Windows.Support.AutoComplete;
using Mirilix.Windows.Support.CommentsManager;
using Mirilix.Windows.Support.DialogShowAgain;
using Mirilix.Windows.Support.Markups;
using Mirilix.Windows.Support.PageMan;
using Mirilix.Windows.Support.Preferences;
using Mirilix.Windows.Support.Security;
using Mirilix.Windows.Support.SpellCheck;
using Mirilix.Windows.Support.Undo;
using Mirilix.Windows.Support.Units;
using Mirilix.Windows.Tabs;
using Mirilix.Windows.Tabs.PageSet;
using Mirilix.Windows.Tabs.Studio;
using Mirilix.Windows.Tabs.Studio.Helper;
using Mirilix.Windows.Tabs.Studio.Model;
using Mirilix.Windows.Tabs.Studio.ViewModel;
using Mirilix.Windows.Tabs.Thumbnail;
using Mirilix.Windows.User;
using Mirilix.Windows.View;
using Mirilix.Windows.View.DocumentTab.HTMLTab;
using Mirilix.Windows.View.DocumentTab.PDFTab;
using Mirilix.Windows.View.Input;
using Mirilix.Windows.View.Input.Edit;
using Mirilix.Windows.View.Input.Get;
using Mirilix.Windows.View.Input.Select;
using Mirilix.Windows.View.Input.Tablet;
using Mirilix.Windows.View.MarkupButtons.Common;
using Mirilix.Windows.View.MarkupButtons.PhotoPreview;
using CefSharp;
using Mirilix.Windows.StampPreviewer;
using Mirilix.Windows.Script.Core;
using RefreshFlags = Mirilix.Core.Utilities.GraphicsUtil.RefreshFlags;

namespace Mirilix.Windows
{
	/// <summary>
	/// One instance serves IRedline, the message interface and the focus, full-screen and refresh
	/// interfaces. The constructor points _messageManager at this same instance, so managers given
	/// the message interface end up calling the DoMessage, DoWarningMessage and DoErrorMessage
	/// methods below.
	/// </summary>
	public abstract class Redline : IRedline, IActiveDataOLD, IFullScreen, IFocus, IRefreshView, IShowMessage
	{
		/// <summary>
		/// True while a RefreshDisplayPrivate call is queued on the main thread; RefreshDisplay
		/// checks it so that many requests made before the queued call runs lead to a single
		/// refresh.
		/// </summary>
		private bool m_bRefreshWaiting;

		/// <summary>
		/// Protected so derived classes can read the invoker stored by RegisterMockInvoker; nothing
		/// in this class reads it.
		/// </summary>
		protected static IMainThreadInvoker _registeredMockInvoker;

		private const string FEATUREFLAGSFILE = "FeatureFlags.xml";

		private AlternateAnalyticsUploader _altAnalyticsUploader;

		protected readonly IShowMessage _messageManager;

		/// <summary>
		/// Equal to 1/16.
		/// </summary>
		public const float ZOOM_MINIMUM = 0.0625f;

		public event Handler OnRedlineLoadComplete;

		public event Handler OnRedlineClosing;

		public event Handler OnRedlineShutdown;

		public event HandlerDocumentView OnViewRefresh;

		public event HandlerDocumentView OnBeforeViewSwitch;

		public event HandlerDocumentView OnViewSwitch;

		public event HandlerDocumentContext OnScaleUpdated;

		public event Handler OnBeforeDocumentRebuild;

		public event HandlerDocumentString OnDocumentRebuild;

		public event HandlerDocumentContext2 OnBeforeDocumentContextSwitch;

		public event HandlerDocumentContext OnDocumentContextSwitch;

		public event HandlerDocumentContextBool OnDocumentContextOpened;

		public event HandlerPackageDocument OnPackageDocumentSwitch;

		public event HandlerPackageDocument OnBeforePackageDocumentClose;

		public event HandlerDocumentContext OnBeforeDocumentContextPageSwitch;

		public event HandlerDocumentContext OnDocumentContextPageSwitch;

		public event HandlerDocumentContext OnBeforeDocumentContextClose;

		public event HandlerDocumentContext OnDocumentContextClosed;

		public event HandlerDocumentContext OnDocumentContextSettled;

		public event HandlerDocumentContextBool OnDocumentContextUpdate;

		public event Handler OnSelectedPagesUpdate;

		public event Handler OnRefreshStudioPanel;

		public event HandlerPageSet OnPageSetOpened;

		public event HandlerPageSet OnPageSetUpdate;

		public event HandlerPageSet OnPageSetSaved;

		public event HandlerPageSet OnPageSetClosed;

		public event HandlerPageSet OnPageSetBatchMatch;

		public event HandlerPageSet OnPageSetOverlayPages;

		public event HandlerDocument OnAnnotationsLoaded;

		public event HandlerAnnotationList OnAnnotationsSwitch;

		public event HandlerAnnotation OnFocusedAnnotationSwitch;

		public event HandlerAnnotation OnAnnotationPrimarySwitch;

		public event Handler OnAnnotation3DSwitch;

		public event HandlerAnnotation3DPartSelected OnAnnotation3DPartSelected;

		public event Handler OnBeforeAnnotationsRebuild;

		public event HandlerDocumentString OnAnnotationsRebuild;

		public event Handler OnTempAnnotationSwitch;

		public event HandlerBool OnFullScreenToggle;

		public event HandlerBool OnFullScreenInitialLoad;

		public event Handler OnDocumentPropertiesUpdate;

		public event HandlerDocument OnSpacesUpdate;

		public event Handler OnDrawIdleStart;

		public event Handler OnDrawIdleStop;

		public event Handler OnSuspendRefresh;

		public event Handler OnResumeRefresh;

		public event HandlerPage OnPageInActiveView;

		public event HandlerPage OnPageNotInActiveView;

		public event HandlerCheckClosing OnBeforeCheckClosingDocuments;

		public event HandlerDocument OnDocumentCustomColumnsUpdated;

		public event EventHandler<EventArgs> OnLeftProject;

		public event HandlerDocument OnPDFARefresh;

		public event Handler OnResetPenPlugins;

		public event HandlerErrMessage InterceptDialogMessages;

		/// <summary>
		/// Raises OnLeftProject with this instance as sender and empty arguments; nothing happens
		/// when no handler is attached.
		/// </summary>
		public void RaiseOnLeftProject()
		{
			if (this.OnLeftProject != null)
			{
				this.OnLeftProject(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Raises OnResetPenPlugins only when at least one handler is attached.
		/// </summary>
		public void RaiseResetPenPlugins()
		{
			if (this.OnResetPenPlugins != null)
			{
				this.OnResetPenPlugins();
			}
		}

		/// <summary>
		/// Window DPI divided by 72, measured by LoadDPI. It stays 1 until LoadDPI runs and serves
		/// as the fallback base scale when the resolution preference is below 50.
		/// </summary>
		public static float SystemBaseScaleX = 1f;

		public static float SystemBaseScaleY = 1f;

		/// <summary>
		/// Becomes true once a resolution preference of 50 or more has set the base scale; LoadDPI
		/// then leaves BaseScaleX and BaseScaleY alone.
		/// </summary>
		internal static bool LoadedResolution = false;

		/// <summary>
		/// Written by DoFullScreenToggle and DoFullScreenInitialLoad before their events fire, so
		/// handlers already read the new value.
		/// </summary>
		public static bool FullScreen = false;

		/// <summary>
		/// Assigned as the first step of the instance constructor; a later instance replaces the
		/// earlier one.
		/// </summary>
		private static IRedline _core;

		/// <summary>
		/// Opened once in the static constructor and queried in SaveAs to decide whether office
		/// export formats are offered.
		/// </summary>
		public static readonly FeatureSafe FeatureSafe;

		private const string KEY_ViewModeMsg = "KeyViewModeMsg";

		private readonly RevuContextModel _revuContextModel;

		private readonly Documents _documents;

		private readonly SaveFileDialog _saveFileDialog;

		private readonly OpenFileDialog _openFileDialog;

		/// <summary>
		/// Views that asked for a refresh while Suspended was true, each paired with the OR of all
		/// flags requested for it. DoResumeRefresh replays and clears it when the counter falls to
		/// zero or below.
		/// </summary>
		private readonly Dictionary<DocumentView, RefreshFlags> _suspendedDocumentViewsToRefresh;

		/// <summary>
		/// Nesting depth of DoSuspendRefresh calls not yet matched by DoResumeRefresh; Suspended is
		/// true while it is above zero.
		/// </summary>
		private int _suspendRefreshCounter;

		protected bool _isRedlineLoadComplete;

		private AFeatures _features;

		/// <summary>
		/// Created in OnInitialize; TempAnnotation and TempAnnotations read and write it, so
		/// neither may be used before that.
		/// </summary>
		private List<Annotation> _tempAnnotations;

		/// <summary>
		/// Debounce timer for the draw-idle event; it is stopped and restarted on each
		/// DrawIdleStart and stops itself on its first tick.
		/// </summary>
		private readonly System.Windows.Forms.Timer _drawIdleTimer;

		/// <summary>
		/// Set by DrawIdleStop(true) and cleared by DrawIdleStart(true); while set, DrawIdleStart
		/// does not start the timer.
		/// </summary>
		private bool _lockDrawBillyIdle;

		/// <summary>
		/// Calls to message, warning, error and action methods made while the parent window had no
		/// valid handle; DoLoad queues their replay.
		/// </summary>
		private readonly List<MessageDelayItem> _messageDelayList = new List<MessageDelayItem>();

		/// <summary>
		/// Nothing is built until InAppUpdateInstance or CheckForUpdatesAsync first reads Value, at
		/// which point CreateInAppUpdate reads the serial number and builds the update client.
		/// </summary>
		private readonly Lazy<InAppUpdateProcess> _inAppUpdate;

		/// <summary>
		/// Returns the instance stored by the most recent constructor call, or null before any
		/// instance exists; DoErrorMessageStatic relies on that null case.
		/// </summary>
		public static IRedline Core
		{
			get
			{
				return Redline._core;
			}
		}

		/// <summary>
		/// Runs once, before the first instance or static member is used. It opens the FeatureSafe
		/// with a fixed key and routes the core logging's debug messages to DoMessageDebug for the
		/// rest of the process.
		/// </summary>
		static Redline()
		{
			Redline.FeatureSafe = FeatureSafe.Open("FEATURE_SAFE_KEY_PLACEHOLDER");
			Mirilix.Core.NORTEVEX.Logging.OnDoMessageDebug += new Mirilix.Core.NORTEVEX.Logging.MsgHandler(Redline.DoMessageDebug);
		}

		/// <summary>
		/// Publishes the instance through Core before anything else, so code reached during
		/// construction that reads Redline.Core already sees it. The rest wires the document
		/// collection, the temporary document model, the annotation and context models, the file
		/// dialogs and the idle timer; managers that need the input manager are left to
		/// OnInitialize.
		/// </summary>
		public Redline()
		{
			Redline._core = this;
			// Factories are installed before any document object below is created.
			this.CreateFactories();
			HighResResourceManager.Initialize(typeof(Properties.Resources), "Mirilix.Windows.Properties.Resources");
			this._inAppUpdate = new Lazy<InAppUpdateProcess>(this.CreateInAppUpdate);
			this.NamedUserTokenCache = new Support.NamedUserTokenCache(UtilitiesFactory.Worker.GetLogger(), this.EntitlementService);
			// A failed check only writes the message to the log, and any exception from the check
			// is swallowed, so temp-folder problems never stop construction.
			try
			{
				string error;
				if (!Redline.CheckApplicationHasTempFolderAccess(out error) && !string.IsNullOrEmpty(error))
				{
					UtilitiesFactory.Worker.GetLogger()?.Log(error);
				}
			}
			catch (Exception)
			{
			}
			// Camera log lines go to the report log; DoClose removes this handler again.
			MFCamera.LogMessage += new Action<string>(this.MFCamera_LogMessage);
			DradeZa.Documents.GetThirdPartyExtendedSecurityHandlers += new HandlerGetThridPartySecurityHandler(this.Documents_GetThirdPartyExtendedSecurityHandlers);
			// The single document collection for the whole application; GlobalSceneContextFactory
			// gets the same instance on the next line.
			this._documents = new Documents((GlobalPDFRes)null);
			GlobalSceneContextFactory.Documents = this._documents;
			this._messageManager = this;
			PDFDocumentsCollection documentsCollection = new PDFDocumentsCollection(this._documents);
			// Builds a placeholder document model under the fixed name shown; TempDocument is the
			// internal document behind it, and TempPage reads its first page.
			documentsCollection.BuildTempDocumentModel("Filename.pdf");
			this.TempDocument = (documentsCollection.TempDocument as PDFDocumentModel).GetInternalDocument();
			this.BatchAnnotationManager = new BatchAnnotationManager(this._documents, documentsCollection);
			// Refresh requests from the annotation services arrive through
			// RefreshDispatcherOnRefreshRequired, which turns them into DoViewRefresh calls on the
			// affected document.
			RefreshViewDispatcher refreshViewDispatcher = new RefreshViewDispatcher(this.BatchAnnotationManager);
			refreshViewDispatcher.RefreshRequired += this.RefreshDispatcherOnRefreshRequired;
			documentsCollection.InitializeServices(this.BatchAnnotationManager, refreshViewDispatcher);
			// The measurement model starts with the length measurement key and reads its settings
			// from the global preferences.
			MeasurementCreationContextModel measurementCreationContextModel = new MeasurementCreationContextModel(APreferences.Keg, "Measure.Length");
			this._revuContextModel = new RevuContextModel(this.BatchAnnotationManager, documentsCollection, measurementCreationContextModel);
			// The measurement model and the context model refer to each other, so the
			// back-reference can only be set after both exist.
			measurementCreationContextModel.RevuContextModel = this.RevuContextModel;
			// The helper is not kept in a field; it is constructed with the document collection,
			// the active scale model and the temporary document.
			new TempScaleHelper(documentsCollection, this._revuContextModel.ActiveScaleModel, this.TempDocument);
			// The save dialog starts with a PDF default extension and filter; SaveAs and the
			// prompt helpers change these and put them back when done.
			this._saveFileDialog = new SaveFileDialog();
			this._saveFileDialog.Title = CoreLoc.Translated.StrFeatureSaveAs;
			this._saveFileDialog.DefaultExt = "pdf";
			this._saveFileDialog.Filter = CoreLoc.Translated.StrFilterPDFAllFiles;
			// The open dialog allows several files at once, with a filter built by the file filter
			// helper.
			this._openFileDialog = new OpenFileDialog();
			this._openFileDialog.Filter = FileFilterHelper.GetOpenFileFilter();
			this._openFileDialog.Multiselect = true;
			this._isRedlineLoadComplete = false;
			this.Closing = false;
			this._suspendRefreshCounter = 0;
			this._suspendedDocumentViewsToRefresh = new Dictionary<DocumentView, RefreshFlags>();
			// A Windows Forms timer ticks on the UI thread; 250 ms is the quiet period
			// DrawIdleStart waits before raising OnDrawIdleStart.
			this._drawIdleTimer = new System.Windows.Forms.Timer();
			this._drawIdleTimer.Enabled = false;
			this._drawIdleTimer.Interval = 250;
			this._drawIdleTimer.Tick += this.DrawIdleTimer_Tick;
			this._lockDrawBillyIdle = false;
			// Preference, entitlement and sign-in subscriptions; their handlers update the base
			// scale, refresh features and reload the active user data.
			APreferences.Keg.OnPreferencesUpdated += new Handler(this.PreferenceKeg_OnPreferencesUpdated);
			this.EntitlementService.EntitlementChanged += this.OnEntitlementChanged;
			this.NamedUserTokenCache.OnBeforeLoginLoadCachedUser += new Handler(this.NamedUserTokenCacheBeforeLoginLoadCachedUser);
			this.NamedUserTokenCache.OnLogin += new HandlerOnLogin(this.NamedUserTokenCacheUserSignedIn);
			this.NamedUserTokenCache.OnLogOut += new Handler(this.NamedUserTokenCacheUserSignedOut);
		}

		/// <summary>
		/// Checks the system temp folder first, then two application subfolders of it, stopping at
		/// the first failure. The subfolders are checked only if they already exist, and the helper
		/// also reports success for a folder that doesn't exist, so a missing folder counts as
		/// writable.
		/// </summary>
		private static bool CheckApplicationHasTempFolderAccess(out string error)
		{
			string folderPath = Path.GetTempPath();
			if (!Redline.VerifyFolderHasWriteAccess(folderPath, out error))
			{
				return false;
			}
			// The per-version subfolder takes the brand's product year as its last path segment.
			folderPath = Path.Combine(Path.GetTempPath(), "Mirilix Software\\Revu", UtilitiesFactory.Worker.GetBrand().ProductYear);
			if (Directory.Exists(folderPath) && !Redline.VerifyFolderHasWriteAccess(folderPath, out error))
			{
				return false;
			}
			folderPath = Path.Combine(Path.GetTempPath(), "Mirilix Temp");
			if (Directory.Exists(folderPath) && !Redline.VerifyFolderHasWriteAccess(folderPath, out error))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Proves write access by creating a probe file with a one-byte buffer and
		/// FileOptions.DeleteOnClose, so the system removes it when the handle closes. error is an
		/// empty string whenever true is returned and holds the folder and exception message when
		/// false is returned.
		/// </summary>
		private static bool VerifyFolderHasWriteAccess(string folderPath, out string error)
		{
			if (Directory.Exists(folderPath))
			{
				try
				{
					// The empty using block only opens and closes the handle; the write test is
					// whether the create succeeds.
					using (File.Create(Path.Combine(folderPath, "RevuCheck.tmp"), 1, FileOptions.DeleteOnClose))
					{
					}
				}
				catch (Exception ex)
				{
					error = "Temp Folder Check: Could not write file to " + folderPath + ".  " + ex.Message;
					return false;
				}
			}
			// A folder that does not exist also lands here and returns true.
			error = "";
			return true;
		}

		/// <summary>
		/// A Full refresh asks every view of the document to reload its pages and annotations; any
		/// other refresh type passes None, a plain repaint of the views.
		/// </summary>
		private void RefreshDispatcherOnRefreshRequired(object sender, RefreshRequiredEventArgs refreshRequiredEventArgs)
		{
			RefreshFlags flags = RefreshFlags.None;
			if (refreshRequiredEventArgs.RefreshType == RefreshTypeEnum.Full)
			{
				flags = RefreshFlags.ReloadPages | RefreshFlags.ReloadAnnotations;
			}
			this.DoViewRefresh(refreshRequiredEventArgs.Document, flags);
		}

		/// <summary>
		/// Installs the PDF factory only when none exists yet, so a factory set up earlier is kept;
		/// the XFA factory and the script command registration are redone on each construction.
		/// </summary>
		private void CreateFactories()
		{
			if (PDFFactory.Worker == null)
			{
				PDFFactory.Create(WinPDFFactory.Create(true));
			}
			XFAFactory.Factory = new XFAFactoryImp();
			ScriptCommandRegistration.RegisterScriptCommands();
		}

		/// <summary>
		/// Stores the invoker for derived classes; GetInvoker itself is supplied by the derived
		/// class.
		/// </summary>
		private static void RegisterMockInvoker(IMainThreadInvoker invoker)
		{
			Redline._registeredMockInvoker = invoker;
		}

		/// <summary>
		/// Looked up from the utilities factory on every access rather than cached.
		/// </summary>
		private IAnalytics Analytics
		{
			get
			{
				return UtilitiesFactory.Worker.GetAnalytics();
			}
		}

		/// <summary>
		/// Looked up from the utilities factory on every access; the constructor and OnInitialize
		/// both read it.
		/// </summary>
		private Mirilix.Core.Entitlement.IEntitlementService EntitlementService
		{
			get
			{
				return UtilitiesFactory.Worker.GetEntitlementService();
			}
		}

		/// <summary>
		/// Created in the constructor from the logger and the entitlement service, whose sign-in
		/// events it raises to this class.
		/// </summary>
		public INamedUserTokenCache NamedUserTokenCache { get; }

		/// <summary>
		/// Set when a user signs in, to null when no host name provider comes with the sign-in;
		/// signing out does not change it.
		/// </summary>
		public string MirilixCloudUrl
		{
			get;
			private set;
		}

		/// <summary>
		/// Created on first read and reused afterwards.
		/// </summary>
		public AlternateAnalyticsUploader AltAnalyticsUploader
		{
			get
			{
				return this._altAnalyticsUploader ?? (this._altAnalyticsUploader = new AlternateAnalyticsUploader());
			}
		}

		/// <summary>
		/// Reading this forces the lazy update process to be created.
		/// </summary>
		public InAppUpdateProcess InAppUpdateInstance
		{
			get
			{
				return this._inAppUpdate.Value;
			}
		}

		/// <summary>
		/// Reads and writes the framework's static scale, so every user of that scale sees changes
		/// made here, in LoadDPI or in the preference handler.
		/// </summary>
		public static float BaseScaleX
		{
			get
			{
				return Mirilix.Core.Framework.AFramework.BaseScaleX;
			}
			set
			{
				Mirilix.Core.Framework.AFramework.BaseScaleX = value;
			}
		}

		public static float BaseScaleY
		{
			get
			{
				return Mirilix.Core.Framework.AFramework.BaseScaleY;
			}
			set
			{
				Mirilix.Core.Framework.AFramework.BaseScaleY = value;
			}
		}

		/// <summary>
		/// Set to true by DoClose before anything else; most event raisers and all view refresh
		/// methods return at once while it is true.
		/// </summary>
		public bool Closing
		{
			get;
			private set;
		}

		public ADockTabs DockTabLookup
		{
			get;
			private set;
		}

		public Mirilix.Windows.View.Input.InputManager InputManager
		{
			get;
			private set;
		}

		public FeatureManager FeatureManager
		{
			get;
			private set;
		}

		public AutoCompleteManager AutoCompleteManager
		{
			get;
			private set;
		}

		public DigitalIDManager DigitalIDManager
		{
			get;
			private set;
		}

		public Mirilix.Windows.DMS.IWinDMSManager DMSManager
		{
			get;
			private set;
		}

		public PageManager PageManager
		{
			get;
			private set;
		}

		public TextManager TextManager
		{
			get;
			private set;
		}

		public IPreferenceManagerBase PreferenceManager
		{
			get;
			private set;
		}

		public PreferenceKegManager PreferenceKegManager
		{
			get;
			private set;
		}

		public IEditTextManager EditTextManager
		{
			get;
			private set;
		}

		public UndoManager UndoManager
		{
			get;
			private set;
		}

		public AnnotationManager AnnotationManager
		{
			get;
			private set;
		}

		public SpellManager SpellManager
		{
			get;
			private set;
		}

		/// <summary>
		/// Created in the constructor and handed to the refresh dispatcher, the context model and
		/// every interaction registered in RegisterInteractions.
		/// </summary>
		public BatchAnnotationManager BatchAnnotationManager { get; }

		public UnitsManager UnitsManager
		{
			get;
			private set;
		}

		public EulaManager EulaManager
		{
			get;
			private set;
		}

		public DialogShowAgainManager DialogShowAgainManager
		{
			get;
			private set;
		}

		/// <summary>
		/// Internal document behind the placeholder model built in the constructor; annotations on
		/// it are mapped to the temporary model's first page.
		/// </summary>
		public DradeZa.Document TempDocument { get; }

		/// <summary>
		/// Indexes page 0 of the temporary document without a check.
		/// </summary>
		public DradeZa.Page TempPage
		{
			get
			{
				return this.TempDocument.DocCatalog.Pages[0];
			}
		}

		/// <summary>
		/// Finds the collection holding an annotation's model: the temporary model's first page for
		/// annotations on the temporary document, then the tool set manager's source, then the page
		/// with the annotation's page index in the PDF document collection. A missing link in that
		/// last chain yields null instead of an exception.
		/// </summary>
		private IAnnotationModelSource GetAnnotationModelSource(Annotation annotation)
		{
			if (annotation.Document == this.TempDocument)
			{
				return ((PDFDocumentModel)this._revuContextModel.TempDocumentModel)?.Pages[0]?.Annotations;
			}
			IAnnotationModelSource annotationModelSource = Revu.Application.ToolSetManager.GetAnnotationModelSource(annotation);
			if (annotationModelSource != null)
			{
				return annotationModelSource;
			}
			return ((PDFDocumentsCollection)this._revuContextModel.Documents)?.Find(annotation.Document)?.Pages[annotation.Page.Index]?.Annotations;
		}

		/// <summary>
		/// Builds a new keyed collection with one lookup per annotation, matched by Key, and
		/// replaces the context model's temporary collection instead of editing the old one in
		/// place.
		/// </summary>
		internal void SyncTempAnnotationsModel(List<Annotation> pActiveAnnotations)
		{
			RangeObservableCollectionKeyed<IAnnotationModel> rangeObservableCollectionKeyed = new RangeObservableCollectionKeyed<IAnnotationModel>();
			foreach (Annotation current in pActiveAnnotations)
			{
				// When no model source exists the lookup result is null, and that null result is
				// still added.
				IAnnotationModel item = this.GetAnnotationModelSource(current)?.Find(current.Key);
				rangeObservableCollectionKeyed.Add(item);
			}
			this.RevuContextModel.TempAnnotationsCollection = rangeObservableCollectionKeyed;
		}

		/// <summary>
		/// Holds the list passed in, not a copy, so later changes by the caller show through the
		/// getter.
		/// </summary>
		public List<Annotation> TempAnnotations
		{
			get
			{
				return this._tempAnnotations;
			}
			set
			{
				// Two or more annotations have their group and reply structure resolved before the
				// model is synced, and OnTempAnnotationSwitch is raised last so handlers see the
				// synced model.
				this._tempAnnotations = value;
				if (this._tempAnnotations.Count > 1)
				{
					AnnotationMarkup.ResolveTempGroupAndReplyStructure(this._tempAnnotations);
				}
				this.SyncTempAnnotationsModel(this._tempAnnotations);
				if (this.OnTempAnnotationSwitch != null)
				{
					this.OnTempAnnotationSwitch();
				}
			}
		}

		/// <summary>
		/// Returns the first temporary annotation, or null when the list is empty.
		/// </summary>
		public Annotation TempAnnotation
		{
			get
			{
				if (this._tempAnnotations.Count > 0)
				{
					return this._tempAnnotations[0];
				}
				return null;
			}
			set
			{
				// Replaces the whole list with at most one entry, and setting null leaves it
				// empty; unlike TempAnnotations, no group or reply structure is resolved.
				this._tempAnnotations.Clear();
				if (value != null)
				{
					this._tempAnnotations.Add(value);
				}
				this.SyncTempAnnotationsModel(this._tempAnnotations);
				if (this.OnTempAnnotationSwitch != null)
				{
					this.OnTempAnnotationSwitch();
				}
			}
		}

		public abstract void ActivateDocument(DradeZa.Document pDocument);

		public abstract void ActivateDocument(DradeZa.Document pDocument, bool pFocus);

		public abstract void ActivateDocumentContext(DocumentContext pDocumentContext, bool pFocus);

		public abstract IEnumerable<DocumentView> DocumentViews { get; }

		public abstract DocumentContext ActiveDocumentContext { get; }

		public abstract List<DocumentContext> GetDocumentContexts(DradeZa.Document pDocument);

		public abstract List<DocumentContext> GetInactiveDocumentContexts(DradeZa.Document pDocument);

		public abstract DocumentContext FindDocumentContext(DradeZa.Document pDoc);

		public abstract IMainThreadInvoker GetInvoker();

		public abstract void AddDockTab(DockTab pDockTab, DockSideEnu pDockSide, bool pFirst, bool pUncollapse);

		public abstract AFeatures RegisterFeatures();

		public abstract ADockTabs RegisterDockTabs();

		public abstract string StatusMessage { get; set; }

		public abstract DradeZa.Document ActivePackage { get; }

		public abstract bool IsInViewMode { get; }

		public abstract Task Login(bool pCanShowDisconnectedWarning);

		public abstract Task LoginRefresh(bool pCanShowDisconnectedWarning);

		public abstract Task<bool> Logout();

		public abstract void UpdateActiveUserData();

		public abstract event Handler OnColorUpdate;

		public abstract bool ParentWindowHasValidHandle { get; }

		public abstract void ResetActiveAnnotation();

		public abstract void DocumentsOnPromptPassword(DradeZa.Document pDocument, Documents.PromptPasswordEventArgs e);

		public abstract void ProcessComboBoxNumberEntryKeyPress(string pCurrentText, KeyPressEventArgs e);

		public abstract bool ExtractPagesLayers(DradeZa.Document pDoc, List<int> pages, HashSet<DradeZa.OptionalContent.OCGroup> pOCGroups, string pFilename, int pProgressID);

		/// <summary>
		/// Asks whether logs should be attached: Yes zips the log files and sends the support mail
		/// with them, No sends it without an attachment, and Cancel stops before anything is built.
		/// Any exception is logged as a warning naming only the exception type.
		/// </summary>
		public void HelpReportIssue()
		{
			try
			{
				bool pBeginInvoke = false;

				var dialog = new DialogQuestion();

				var title = CoreLoc.Translated.StrTitleAskAttachLogsSupport;
				var message = CoreLoc.Translated.StrAskAttachLogsSupport;
				dialog.SetupQuestion(title, message, DialogQuestion.DialogQuestionEnum.Yes_No_Cancel);
				var results = dialog.ShowDialog();

				// Any answer other than Yes or Cancel, such as closing the dialog in another way,
				// proceeds like No.
				if (results == System.Windows.Forms.DialogResult.Yes)
				{
					pBeginInvoke = true;
				}
				else if (results == System.Windows.Forms.DialogResult.Cancel)
				{
					return;
				}

				// flag tells the mail step that an attachment path is supplied; it stays false
				// when no logs were zipped.
				AdminManager adminManager = new AdminManager((Form)null);
				bool flag = false;
				string attachmentPath = null;
				if (pBeginInvoke)
				{
					attachmentPath = adminManager.ZipLogFiles(this.EntitlementService.IsFeatureEnabled("Q"));
					flag = true;
				}
				IBrandManager brand = UtilitiesFactory.Worker.GetBrand();
				// The product name fills the brand's long-name format with the package name from
				// the entitlement service; the serial number is always sent empty.
				AdminManager.SupportEmailInfo emailInfo = new AdminManager.SupportEmailInfo()
				{
					pHandle = this.ParentWindow.Handle,
					ProductName = string.Format(brand.ProductNameLongFormat, this.EntitlementService.ProductPackageName),
					VersionNumber = brand.BuildVersion,
					SerialNumber = string.Empty,
					RevuYear = brand.ProductYear
				};
				adminManager.PopulateAndSendSupportEmail(emailInfo, attachmentPath, flag);
			}
			catch (Exception ex)
			{
				var logger = UtilitiesFactory.Worker.GetLogger();
				if (logger != null)
				{
					logger.Warn("Redline", "Error " + ex.GetType().Name + " while reporting an issue");
				}
			}
		}

		/// <summary>
		/// The dialog opens only if the current interaction can be reset to the default one; the
		/// same guard stops most commands below when it returns false.
		/// </summary>
		public void About()
		{
			if (!this.InputManager.SetDefaultInteractionAndClearInputFlags())
			{
				return;
			}
			DialogAbout dialogAbout = new DialogAbout(new RedlineAboutInfo(string.Empty), true, false);
			dialogAbout.ShowDialog(this.ParentWindow);
		}

		/// <summary>
		/// Opens the regional technical support address in a web tab of the active workspace.
		/// </summary>
		public void ContactTechnicalSupport()
		{
			Revu.Application.ActiveWorkspaceControl.OpenWebTab(CoreLoc.Regional.StrGlobalTechnicalSupportURL, true, WebTabControlFlagsEnum.All, false);
		}

		/// <summary>
		/// Restarts the idle timer, so OnDrawIdleStart fires 250 ms after the last of a burst of
		/// calls: calls at 0, 100 and 200 ms give one event near 450 ms. While the lock from
		/// DrawIdleStop(true) is in place, calls return without starting the timer unless pUnlock
		/// is true.
		/// </summary>
		public void DrawIdleStart(bool pUnlock)
		{
			try
			{
				if (pUnlock)
				{
					this._lockDrawBillyIdle = false;
				}
				if (this._lockDrawBillyIdle)
				{
					return;
				}
				// Stop followed by Start resets the countdown to a full interval.
				this._drawIdleTimer.Stop();
				this._drawIdleTimer.Start();
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
			}
		}

		/// <summary>
		/// Cancels a pending idle event and raises OnDrawIdleStop on every call, even when the
		/// timer wasn't running. With pLock true it also blocks later DrawIdleStart calls until one
		/// passes pUnlock.
		/// </summary>
		public void DrawIdleStop(bool pLock)
		{
			try
			{
				if (pLock)
				{
					this._lockDrawBillyIdle = true;
				}
				this._drawIdleTimer.Stop();
				if (this.OnDrawIdleStop != null)
				{
					this.OnDrawIdleStop();
				}
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
			}
		}

		/// <summary>
		/// Fires once per quiet period: the timer is stopped before the event is raised, so it does
		/// not repeat every 250 ms.
		/// </summary>
		private void DrawIdleTimer_Tick(object sender, EventArgs e)
		{
			try
			{
				this._drawIdleTimer.Stop();
				if (this.OnDrawIdleStart != null)
				{
					this.OnDrawIdleStart();
				}
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
			}
		}

		public abstract List<DradeZa.Document> GetDocuments();

		public abstract void DoActivate(DocumentView pDocumentView);

		public abstract DocumentView ActiveDocumentView { get; }

		/// <summary>
		/// The collection created in the constructor; it is never replaced.
		/// </summary>
		public Documents Documents
		{
			get
			{
				return this._documents;
			}
		}

		/// <summary>
		/// Returns null until DoLoad marks loading complete; afterwards it gives the active
		/// context's document, or the active package when no context is active.
		/// </summary>
		public DradeZa.Document ActiveDocument
		{
			get
			{
				if (!this._isRedlineLoadComplete)
				{
					return null;
				}
				DocumentContext activeDocumentContext = this.ActiveDocumentContext;
				if (activeDocumentContext != null)
				{
					return activeDocumentContext.Document;
				}
				DradeZa.Document activePackage = this.ActivePackage;
				if (activePackage != null)
				{
					return activePackage;
				}
				return null;
			}
		}

		/// <summary>
		/// Returns null when there is no active document context.
		/// </summary>
		public DradeZa.Page ActivePage
		{
			get
			{
				DocumentContext activeDocumentContext = this.ActiveDocumentContext;
				if (activeDocumentContext == null)
				{
					return null;
				}
				return activeDocumentContext.ActivePage;
			}
		}

		public Mirilix.Windows.View.DocumentCanvas ActiveDocumentCanvas
		{
			get
			{
				DocumentView activeDocumentView = this.ActiveDocumentView;
				if (activeDocumentView == null)
				{
					return null;
				}
				return activeDocumentView.DocumentCanvas;
			}
		}

		void IFocus.FocusActiveDocumentCanvas()
		{
			this.ActiveDocumentCanvas.Focus();
		}

		/// <summary>
		/// Asks the user for a rectangle on a page, then runs the save flow for that single page
		/// with the rectangle, which limits the dialog to the DOCX, XLSX and PPTX entries. Nothing
		/// is saved if the interaction can't be reset or no rectangle is picked.
		/// </summary>
		public void ExportRegionToOffice(SaveAsType pSaveAsType)
		{
			if (!InputManager.SetDefaultInteractionAndClearInputFlags())
			{
				return;
			}
			DradeZa.Page page;
			BBRectangleF rectangle;
			if (!Revu.Application.GetRectangle(out page, out rectangle, false, -1, false))
			{
				return;
			}
			List<int> pSelectedPages = new List<int>
			{
				page.Index
			};
			// Goes through the private overload that carries the rectangle into the save settings.
			this.SaveAs(pSaveAsType, pSelectedPages, false, rectangle);
		}

		/// <summary>
		/// Refresh is suspended for the whole save and resumed in the finally block, including on
		/// the early returns, so views refresh once at the end. Returns true only when a dirty
		/// document was saved; a clean document or no document gives false, and the Save As path
		/// returns its own result.
		/// </summary>
		public bool Save()
		{
			bool result = false;
			// Must stay paired with DoResumeRefresh in the finally block; an unmatched suspend
			// keeps every later refresh queued.
			this.DoSuspendRefresh();
			try
			{
				this.InputManager.SetDefaultInteractionAndClearInputFlags();
				Revu.Application.DoFocus();
				DradeZa.Document activeDocument = this.ActiveDocument;
				// Unapplied redaction markups in the Markups tab trigger a warning, and answering
				// No cancels the save. The tab is cast directly, so the lookup must hold a
				// DockTabMarkup under that key.
				if (((DockTabMarkup)this.DockTabLookup["Markups"]).ContainsRedactMarkup)
				{
					DialogQuestion dialogQuestion = new DialogQuestion();
					dialogQuestion.SetupQuestion(CoreLoc.Translated.StrUnappliedRedactions, CoreLoc.Translated.WarnStrRedactAnnotSave, DialogQuestion.DialogQuestionEnum.Yes_No);
					dialogQuestion.DiaglogMsgType = DialogMessage.DialogMessageEnum.Warn;
					System.Windows.Forms.DialogResult answer = dialogQuestion.ShowDialog();
					dialogQuestion.Dispose();
					if (answer == System.Windows.Forms.DialogResult.No)
					{
						return false;
					}
				}

				if (activeDocument != null)
				{
					// Remote documents are written back only when dirty and never go through Save
					// As.
					if (activeDocument.IsRemote)
					{
						if (activeDocument.IsDirty)
						{
							result = activeDocument.Save(APreferences.Keg.DocumentSaveMode, this.ActiveDocumentCanvas.ProgressID);
						}
					}
					else
					{
						// A local document that is not a package attachment and whose file name
						// has no directory part, where GetDirectoryName returns an empty string,
						// is sent to Save As with the PDF type instead of being saved in place.
						if (!activeDocument.IsPackageAttachment && Path.GetDirectoryName(activeDocument.FileName) == "")
						{
							return this.SaveAs(SaveAsType.PDF, null);
						}
						if (activeDocument.IsDirty)
						{
							result = activeDocument.Save(APreferences.Keg.DocumentSaveMode, this.ActiveDocumentCanvas.ProgressID);
						}
					}
					// Requests a plain refresh of the document's views; because refresh is
					// suspended here, it is queued and replayed by DoResumeRefresh in the finally
					// block.
					this.DoViewRefresh(activeDocument, RefreshFlags.None);
				}
			}
			finally
			{
				this.DoResumeRefresh();
			}
			return result;
		}

		/// <summary>
		/// For a capture host document every dirty capture document is saved in place before the
		/// host goes through Save As; when more than one is dirty, each is flagged as part of a
		/// save-all. The active document is then passed to the main overload.
		/// </summary>
		public bool SaveAs(SaveAsType pSaveAsType = SaveAsType.PDF, SaveAsSettings pSettings = null)
		{
			if (pSettings == null)
			{
				pSettings = new SaveAsSettings();
			}

			if (this.ActiveDocument.IsCaptureDocHost)
			{
				var activeCaptureDocument = PhotoPreviewControl.GetActiveCaptureDocuments(ActiveDocument)
					.Where(cDoc => cDoc.Document.IsDirty)
					.Select(cDoc => cDoc.Document).ToList();
				foreach (var doc in activeCaptureDocument)
				{
					// The count is the same on each pass, so either every dirty capture document
					// gets the flag or none does.
					if (activeCaptureDocument.Count() > 1)
					{
						doc.CaptureSaveAllEventActivated = true;
					}
					
					doc.Save(APreferences.Keg.DocumentSaveMode, this.ActiveDocumentCanvas.ProgressID);
				}
			}
			// Settings default to a new SaveAsSettings when none are given.
			return this.SaveAs(this.ActiveDocument, pSaveAsType, pSettings);
		}

		/// <summary>
		/// Builds settings from the page list and the markups-only flag and saves the active
		/// document.
		/// </summary>
		public bool SaveAs(SaveAsType pSaveAsType, List<int> pSelectedPages, bool pMarkupsOnly)
		{
			SaveAsSettings settings = new SaveAsSettings(true, null, false, null, pSelectedPages, pMarkupsOnly, false, false, false);
			return this.SaveAs(this.ActiveDocument, pSaveAsType, settings);
		}

		/// <summary>
		/// Same as the public overload plus a page rectangle; ExportRegionToOffice is its caller.
		/// </summary>
		private bool SaveAs(SaveAsType pSaveAsType, List<int> pSelectedPages, bool pMarkupsOnly, BBRectangleF pRect)
		{
			SaveAsSettings settings = new SaveAsSettings(true, null, false, null, pSelectedPages, pMarkupsOnly, false, false, false, pRect);
			return this.SaveAs(this.ActiveDocument, pSaveAsType, settings);
		}

		/// <summary>
		/// Builds the dialog filter and preselected entry from the save type and permissions, lets
		/// the DMS dialog or the standard dialog pick a target, and then dispatches on the chosen
		/// file's extension, not on pSaveAsType, to the image, text, FDF, form data, office or PDF
		/// writers. Dirty, remote, markups-only and non-PDF saves write the document's content; a
		/// clean plain-PDF save copies or archives the existing file. The result is true only when
		/// the chosen writer reports success.
		/// </summary>
		public bool SaveAs(DradeZa.Document pDocument, SaveAsType pSaveAsType = SaveAsType.PDF, SaveAsSettings pSettings = null)
		{
			if (pDocument == null)
			{
				pDocument = this.ActiveDocument;
			}
			if (pSettings == null)
			{
				pSettings = new SaveAsSettings();
			}
			// Returns false without touching the dialog when the interaction can't be reset.
			if (!InputManager.SetDefaultInteractionAndClearInputFlags())
			{
				return false;
			}
			bool flag = false;
			// The dialog is shared, so its filter, default extension and folder are captured here
			// and restored in the finally block.
			string filter = this._saveFileDialog.Filter;
			string defaultExt = this._saveFileDialog.DefaultExt;
			string initialDirectory = this._saveFileDialog.InitialDirectory;
			try
			{
				if (pDocument != null)
				{
					if (((DockTabMarkup)Redline.Core.DockTabLookup["Markups"]).ContainsRedactMarkup)
					{
						DialogQuestion dialogQuestion = new DialogQuestion();
						dialogQuestion.SetupQuestion(CoreLoc.Translated.StrUnappliedRedactions, CoreLoc.Translated.WarnStrRedactAnnotSave, DialogQuestion.DialogQuestionEnum.Yes_No);
						dialogQuestion.DiaglogMsgType = DialogMessage.DialogMessageEnum.Warn;
						System.Windows.Forms.DialogResult answer = dialogQuestion.ShowDialog();
						dialogQuestion.Dispose();
						if (answer == System.Windows.Forms.DialogResult.No)
						{
							return false;
						}
					}
					// File name source, in order: the last known path, the name in the settings,
					// then the document's own file name.
					string legacyFileName = pDocument.LastKnownFilePath ?? pSettings.FileName ?? pDocument.FileName;
					string filename = legacyFileName;
					// Despite its name this variable later holds full paths: the no-prompt target,
					// and after the dialog the file it returned.
					string withoutExtension = Path.GetFileNameWithoutExtension(legacyFileName);
					// Office formats are offered only outside view mode, for saves that aren't
					// markups-only, and when the feature safe enables the office export feature.
					bool flag2 = !this.IsInViewMode && !pSettings.MarkupsOnly && Redline.FeatureSafe.GetFeature(FeatureSafe.FeatureSafeEnu.SaveAsOffice);
					StringBuilder stringBuilder = new StringBuilder();
					string defaultExt2 = defaultExt;
					// FDF exports and the FORMS type share one branch with an FDF-first filter;
					// FORMS also gets CSV and XML entries.
					bool isFDFExport = pSaveAsType == SaveAsType.FDF_ANNOTS || pSaveAsType == SaveAsType.FDF_FORMS || pSaveAsType == SaveAsType.FDF_FORMS_AND_ANNOTS;
					if (pSaveAsType == SaveAsType.FORMS || isFDFExport)
					{
						stringBuilder.Append(CoreLoc.Translated.StrFilterFDF);
						if (pSaveAsType == SaveAsType.FORMS)
						{
							stringBuilder.Append("|" + CoreLoc.Translated.StrFilterCSV1);
							stringBuilder.Append("|" + CoreLoc.Translated.StrFilterXML);
						}
						defaultExt2 = ".fdf";
						// The suffix is added only when the caller gave no file name: site.pdf is
						// suggested as site_data.fdf in the same folder.
						if (string.IsNullOrEmpty(pSettings.FileName))
						{
							withoutExtension += "_data";
						}
						filename = Path.Combine(Path.GetDirectoryName(legacyFileName), withoutExtension + ".fdf");
						// Without a prompt the dialog never opens, so the full target path is
						// placed where the dialog's file name is taken from later.
						if (!pSettings.Prompt)
						{
							withoutExtension = filename;
						}
					}
					else
					{
						stringBuilder.Append(CoreLoc.Translated.StrFilterPDF);
						// Without a prompt the target is the source folder and base name with a
						// .pdf extension, and no other formats are listed.
						if (!pSettings.Prompt)
						{
							withoutExtension = Path.Combine(Path.GetDirectoryName(legacyFileName), withoutExtension + ".pdf");
						}
						else if (!this.IsInViewMode && pDocument.DocSecurityFlags.CanCopy)
						{
							// FilterIndex is 1-based and follows the order entries are appended
							// below when the text entry is present: PDF 1, PDF/A 2, text 3, TIFF
							// 4, JPEG 5, PNG 6, GIF 7, bitmap 8, DOCX 9, RTF 10, HTML 11, XLSX 12,
							// PPTX 13. Clearing filename for most image types makes the DMS dialog
							// step below skip.
							switch (pSaveAsType)
							{
							case SaveAsType.PDFA:
								this._saveFileDialog.FilterIndex = 2;
								break;
							case SaveAsType.BMP:
								this._saveFileDialog.FilterIndex = 8;
								filename = null;
								break;
							case SaveAsType.GIF:
								this._saveFileDialog.FilterIndex = 7;
								filename = null;
								break;
							case SaveAsType.JPEG:
								this._saveFileDialog.FilterIndex = 5;
								filename = null;
								break;
							case SaveAsType.PNG:
								this._saveFileDialog.FilterIndex = 6;
								filename = null;
								break;
							case SaveAsType.TIFF:
								this._saveFileDialog.FilterIndex = 4;
								// Multi-page TIFF output keeps a suggested .tif name and can go
								// through the DMS dialog; otherwise, as with the other image
								// types, filename is cleared.
								filename = (APreferences.Keg.ExportCreateMultiPageTIFFs ? Path.ChangeExtension(filename, ".tif") : null);
								break;
							case SaveAsType.TXT:
								// Text is preselected only for whole-content saves, matching the
								// text entry being listed only then.
								if (!pSettings.MarkupsOnly)
								{
									this._saveFileDialog.FilterIndex = 3;
									filename = Path.ChangeExtension(filename, ".txt");
								}
								break;
							case SaveAsType.DOCX:
							case SaveAsType.DOC:
								if (flag2)
								{
									this._saveFileDialog.FilterIndex = 9;
									// A region export lists only DOCX, XLSX and PPTX, so these
									// become entries 1, 2 and 3.
									if (pSettings.Rect != BBRectangle.Empty)
									{
										this._saveFileDialog.FilterIndex = 1;
									}
									filename = Path.ChangeExtension(filename, ".docx");
								}
								break;
							case SaveAsType.RTF:
								if (flag2)
								{
									this._saveFileDialog.FilterIndex = 10;
									filename = Path.ChangeExtension(filename, ".rtf");
								}
								break;
							case SaveAsType.HTML:
								if (flag2)
								{
									this._saveFileDialog.FilterIndex = 11;
									filename = null;
								}
								break;
							case SaveAsType.XLSX:
							case SaveAsType.XLS:
								if (flag2)
								{
									this._saveFileDialog.FilterIndex = 12;
									if (pSettings.Rect != BBRectangle.Empty)
									{
										this._saveFileDialog.FilterIndex = 2;
									}
									filename = Path.ChangeExtension(filename, ".xlsx");
								}
								break;
							case SaveAsType.PPTX:
								if (flag2)
								{
									this._saveFileDialog.FilterIndex = 13;
									if (pSettings.Rect != BBRectangle.Empty)
									{
										this._saveFileDialog.FilterIndex = 3;
									}
									filename = Path.ChangeExtension(filename, ".pptx");
								}
								break;
							default:
								this._saveFileDialog.FilterIndex = 1;
								break;
							}
							// Without the text entry every later entry moves up one place, so an
							// index above 2 is lowered: TIFF chosen for a markups-only save goes
							// from 4 to 3. CanCopy is already true in this branch, so MarkupsOnly
							// is what decides here.
							if (this._saveFileDialog.FilterIndex > 2 && (pSettings.MarkupsOnly || !pDocument.DocSecurityFlags.CanCopy))
							{
								this._saveFileDialog.FilterIndex--;
							}
							// The extra formats follow the PDF entry in the fixed order the
							// indexes above assume.
							if (!this.IsInViewMode)
							{
								stringBuilder.Append("|PDF/A|*.pdf");
								if (!pSettings.MarkupsOnly && pDocument.DocSecurityFlags.CanCopy)
								{
									stringBuilder.Append("|" + CoreLoc.Translated.StrFilterText);
								}
								stringBuilder.Append("|TIFF|*.tif;*.tiff");
								stringBuilder.Append("|JPEG|*.jpg;*.jpeg;*.jpe;*.jfif");
								stringBuilder.Append("|PNG|*.png");
								stringBuilder.Append("|GIF|*.gif");
								stringBuilder.Append("|Bitmap|*.bmp");
								// A region export discards the whole list and keeps only the three
								// office entries; otherwise the office entries are appended after
								// the image ones.
								if (flag2)
								{
									if (pSettings.Rect != BBRectangleF.Empty)
									{
										stringBuilder.Clear();
										stringBuilder.Append(CoreLoc.Translated.StrFilterWordDocument);
										stringBuilder.Append("|" + CoreLoc.Translated.StrFilterExcelWorkbook);
										stringBuilder.Append("|" + CoreLoc.Translated.StrFilterPowerPointPresentation);
									}
									else
									{
										stringBuilder.Append("|" + CoreLoc.Translated.StrFilterWordDocument);
										stringBuilder.Append("|" + CoreLoc.Translated.StrFilterRichText);
										stringBuilder.Append("|HTML (*.htm)|*.htm");
										stringBuilder.Append("|" + CoreLoc.Translated.StrFilterExcelWorkbook);
										stringBuilder.Append("|" + CoreLoc.Translated.StrFilterPowerPointPresentation);
									}
								}
							}
						}
					}
					// The filter built above is installed even when it holds only the PDF or FDF
					// entry.
					this._saveFileDialog.Filter = stringBuilder.ToString();
					this._saveFileDialog.DefaultExt = defaultExt2;
					// Any of these conditions means the document's content has to be written out;
					// when all are false the document is a clean PDF and the else branch copies
					// its file instead.
					if (pDocument.IsDirtyNoOverride || pDocument.IsRemote || pSettings.MarkupsOnly || pSaveAsType != SaveAsType.PDF)
					{
						this._saveFileDialog.FileName = withoutExtension;
						// A source folder inside the system temp path is not offered as the
						// starting folder; the user's Documents folder is used instead.
						if (Path.IsPathRooted(legacyFileName))
						{
							string directoryName = Path.GetDirectoryName(legacyFileName);
							if (directoryName.StartsWith(Path.GetDirectoryName(Path.GetTempPath())))
							{
								this._saveFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
							}
							else
							{
								this._saveFileDialog.InitialDirectory = directoryName;
							}
						}
						// Retry is the default and leads to the standard save dialog; OK from the
						// DMS dialog uses the DMS document it returns, and any other DMS result
						// skips saving.
						DialogResult dialogResult = DialogResult.Retry;
						ADMSDocument obj = null;
						// Only a PDF/A save of a document whose DMS document can be edited passes
						// true for both DMS dialog flags.
						bool flag3 = pSaveAsType == SaveAsType.PDFA && pDocument.DMSDocument != null && pDocument.DMSDocument.CanEdit(false);
						// With DMS disabled the DMS dialog never runs and the standard dialog is
						// used.
						if (pSettings.DisableDMS)
						{
							dialogResult = DialogResult.Retry;
						}
						else if (pSettings.Prompt && filename != null)
						{
							DMSFileFilterType saveFileFilter = DMSFileFilterType.Custom;
							dialogResult = Core.DMSManager.SaveAsDialog(pDocument, filename, flag3, flag3, pSettings.UseActiveDMS, saveFileFilter, out obj, "");
						}
						// Without a prompt the save proceeds at once with the dialog's preset file
						// name; with a prompt it needs OK from the DMS dialog, or OK from the
						// standard dialog after Retry.
						if (!pSettings.Prompt || dialogResult == DialogResult.OK || (dialogResult == DialogResult.Retry && this._saveFileDialog.ShowDialog(this.ParentWindow) == DialogResult.OK))
						{
							// When the standard dialog picked a .pdf and the DMS path test
							// preference is on, the DMS manager may take over the path and return
							// a DMS document in obj.
							if (dialogResult == DialogResult.Retry && APreferences.Keg.DMSTestIfSharePointPath && Path.GetExtension(this._saveFileDialog.FileName).ToLower() == ".pdf")
							{
								Core.DMSManager.SaveIfSharePoint(this._saveFileDialog.FileName, pDocument, false, false, out obj);
							}
							// A DMS document supplies its local file, which is where the writers
							// below put the data.
							withoutExtension = ((obj == null) ? this._saveFileDialog.FileName : obj.LocalFileName);
							bool flag4 = false;
							// The chosen extension, not the save type, selects the writer, so a
							// user who changes the extension in the dialog gets that format.
							switch (Path.GetExtension(withoutExtension).ToLower())
							{
							case ".bmp":
							case ".png":
							case ".gif":
							case ".tif":
							case ".jpg":
							case ".jpe":
							case ".tiff":
							case ".jpeg":
							case ".jfif":
								// Images need copy or print permission and are refused in view
								// mode; a refusal shows an error and leaves flag false.
								if (!this.IsInViewMode && (pDocument.DocSecurityFlags.CanCopy || pDocument.DocSecurityFlags.CanPrint))
								{
									flag = this.QuickImage(pDocument, pSettings.SelectedPages, !pSettings.MarkupsOnly, withoutExtension, true, true, -1);
									break;
								}
								this.DoErrorMessage(CoreLoc.Translated.ErrPermissionRequiredToSaveAsImage);
								break;
							case ".txt":
								if (!this.IsInViewMode && pDocument.DocSecurityFlags.CanCopy)
								{
									flag = this.SaveAsText(pDocument, pSettings.SelectedPages, withoutExtension);
									break;
								}
								this.DoErrorMessage(CoreLoc.Translated.ErrPermissionRequiredToSaveAsText);
								break;
							case ".fdf":
								// The second and third Export arguments are false,true for
								// FDF_ANNOTS, true,false for FORMS and FDF_FORMS, and true,true
								// for FDF_FORMS_AND_ANNOTS; any other save type with an .fdf name
								// writes nothing and leaves flag false.
								if (pDocument.DocSecurityFlags.CanFillFormFields)
								{
									FDFDocument fDFDocument = new FDFDocument(pDocument);
									switch (pSaveAsType)
									{
									case SaveAsType.FDF_ANNOTS:
										flag = fDFDocument.Export(withoutExtension, false, true, pSettings.FDFNoPassword, false, pSettings.FDFFieldList, false);
										break;
									case SaveAsType.FORMS:
									case SaveAsType.FDF_FORMS:
										flag = fDFDocument.Export(withoutExtension, true, false, pSettings.FDFNoPassword, false, pSettings.FDFFieldList, false);
										break;
									case SaveAsType.FDF_FORMS_AND_ANNOTS:
										flag = fDFDocument.Export(withoutExtension, true, true, pSettings.FDFNoPassword, false, pSettings.FDFFieldList, false);
										break;
									}
									break;
								}
								this.DoErrorMessage(CoreLoc.Translated.ErrPermissionRequiredToExportFormFields);
								break;
							// Form data is written as CSV or XML according to the extension, with
							// only this document added.
							case ".csv":
							case ".xml":
								if (pDocument.DocSecurityFlags.CanFillFormFields)
								{
									FormData formData = new FormData();
									formData.AddDocument(pDocument);
									flag = formData.Export(this._documents, withoutExtension);
									break;
								}
								this.DoErrorMessage(CoreLoc.Translated.ErrPermissionRequiredToExportFormFields);
								break;
							case ".rtf":
							case ".htm":
							case ".docx":
							case ".xlsx":
							case ".pptx":
								// Office formats need copy permission outside view mode; when
								// office export is off the result is false with no message. A
								// non-empty rectangle exports only that region.
								if (!this.IsInViewMode && pDocument.DocSecurityFlags.CanCopy)
								{
									if (flag2)
									{
										flag = ((pSettings.Rect != BBRectangleF.Empty) ? this.SolidFrameworkExport(pDocument, pSettings.SelectedPages, withoutExtension, pSettings.Rect) : this.SolidFrameworkExport(pDocument, pSettings.SelectedPages, withoutExtension));
										break;
									}
									flag = false;
									break;
								}
								this.DoErrorMessage(CoreLoc.Translated.ErrPermissionRequiredToExportDocument);
								break;
							// Every other extension, including .pdf, is treated as a PDF save, and
							// flag4 marks that for the DMS steps below.
							default:
								flag4 = true;
								// FilterIndex 2 is the PDF/A entry the user picked in the
								// dialog; without a prompt the PDFA save type asks for it.
								// The saved or extracted file is then archived instead of
								// being kept as plain PDF.
								bool archive = pSettings.Prompt ? this._saveFileDialog.FilterIndex == 2 : pSaveAsType == SaveAsType.PDFA;
								// With a page selection the pages are extracted to the target
								// file, which is then opened and becomes pDocument; flag is true
								// only when that open succeeds, and archiving then runs on the
								// extracted document.
								if (pSettings.SelectedPages != null)
								{
									List<string> list = new List<string>
									{
										withoutExtension
									};
									if (Revu.Application.ExtractPages(pDocument, pSettings.SelectedPages, null, list, false, -1, null, false, true, true, true))
									{
										DradeZa.Documents.DocumentOpenResultEnu documentOpenResultEnu;
										// Reassigning pDocument means the DMS steps and the
										// refresh below act on the newly opened document, not on
										// the source.
										pDocument = this.Documents.Open(withoutExtension, out documentOpenResultEnu, default(CancellationToken));
										flag = (documentOpenResultEnu == DradeZa.Documents.DocumentOpenResultEnu.Success);
										if (flag && archive)
										{
											flag = Core.DocumentPDFArchive(pDocument, withoutExtension);
										}
									}
								}
								else if (pSettings.MarkupsOnly)
								{
									// A blank-page copy carrying only the comments becomes
									// pDocument; in view mode nothing is written and flag stays
									// false.
									if (!this.IsInViewMode)
									{
										pDocument = this.SaveAsPDFMarkupsOnly(pDocument, withoutExtension);
										flag = true;
										if (archive)
										{
											flag = Core.DocumentPDFArchive(pDocument, withoutExtension);
										}
									}
								}
								else
								{
									// A whole-document save either archives straight to the target
									// or saves the document under the new name with the preferred
									// save mode.
									flag = (archive ? Core.DocumentPDFArchive(pDocument, withoutExtension) : pDocument.SaveAs(withoutExtension, APreferences.Keg.DocumentSaveMode, this.ActiveDocumentView.DocumentCanvas.ProgressID));
								}
								break;
							}
							// DMS links are updated only after a successful write.
							if (flag)
							{
								if (obj != null || pDocument.DMSDocument != null)
								{
									// For PDF saves a different DMS document is finalized, the old
									// link is closed and the new one is attached, which is null
									// when the save went to a plain path; the context model is
									// then refreshed. When obj is already the document's DMS
									// document nothing changes.
									if (flag4)
									{
										bool flag5 = false;
										bool flag6 = true;
										if (obj != null)
										{
											flag5 = (pDocument.DMSDocument == obj);
											if (!flag5)
											{
												flag6 = obj.FinalizeSaveAs(obj == pDocument.DMSDocument, -1);
											}
										}
										if (flag6 && !flag5)
										{
											if (pDocument.DMSDocument != null && obj != pDocument.DMSDocument)
											{
												pDocument.DMSDocument.Closed();
											}
											if (pDocument.DMSDocument is ADMSDocument)
											{
												(pDocument.DMSDocument as ADMSDocument).CloseDMSDocument();
											}
											pDocument.SetDMSDocument(obj);
											this.RevuContextModel.UpdateDocumentContextModel();
										}
									}
									else if (obj != null)
									{
										obj.CheckInCommentDlg(-1);
									}
								}
								else
								{
									// With no DMS link at all, office outputs may be opened in
									// their viewer.
									this.TrySolidFrameworkExportFinalize(withoutExtension);
								}
							}
						}
						// Runs after every attempt that reached this branch, whether or not the
						// save succeeded or the user cancelled.
						this.DoViewRefresh(pDocument, RefreshFlags.None);
					}
					else
					{
						// Clean plain-PDF branch: the same dialog set-up, but the default case
						// copies or archives the file instead of saving content.
						this._saveFileDialog.FileName = withoutExtension;
						if (Path.IsPathRooted(legacyFileName))
						{
							string directoryName2 = Path.GetDirectoryName(legacyFileName);
							if (directoryName2.StartsWith(Path.GetDirectoryName(Path.GetTempPath())))
							{
								this._saveFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
							}
							else
							{
								this._saveFileDialog.InitialDirectory = directoryName2;
							}
						}
						DialogResult dialogResult = DialogResult.Retry;
						ADMSDocument obj = null;
						// Same DMS choice as above, except that both DMS dialog flags are always
						// false here.
						if (!pSettings.DisableDMS && pSettings.Prompt && filename != null)
						{
							DMSFileFilterType saveFileFilter2 = DMSFileFilterType.Custom;
							dialogResult = Core.DMSManager.SaveAsDialog(pDocument, filename, false, false, pSettings.UseActiveDMS, saveFileFilter2, out obj, "");
						}
						// Same proceed rule as in the first branch.
						if (!pSettings.Prompt || dialogResult == DialogResult.OK || (dialogResult == DialogResult.Retry && this._saveFileDialog.ShowDialog(this.ParentWindow) == DialogResult.OK))
						{
							if (dialogResult == DialogResult.Retry && APreferences.Keg.DMSTestIfSharePointPath && Path.GetExtension(this._saveFileDialog.FileName).ToLower() == ".pdf")
							{
								Core.DMSManager.SaveIfSharePoint(this._saveFileDialog.FileName, pDocument, false, false, out obj);
							}
							withoutExtension = ((obj == null) ? this._saveFileDialog.FileName : obj.LocalFileName);
							bool flag7 = false;
							switch (Path.GetExtension(withoutExtension).ToLower())
							{
							case ".bmp":
							case ".png":
							case ".gif":
							case ".tif":
							case ".jpg":
							case ".jpe":
							case ".tiff":
							case ".jpeg":
							case ".jfif":
								if (!this.IsInViewMode && (pDocument.DocSecurityFlags.CanCopy || pDocument.DocSecurityFlags.CanPrint))
								{
									flag = this.QuickImage(pDocument, pSettings.SelectedPages, !pSettings.MarkupsOnly, withoutExtension, true, true, -1);
									break;
								}
								this.DoErrorMessage(CoreLoc.Translated.ErrPermissionRequiredToSaveAsImage);
								break;
							case ".txt":
								if (!this.IsInViewMode && pDocument.DocSecurityFlags.CanCopy)
								{
									flag = this.SaveAsText(pDocument, pSettings.SelectedPages, withoutExtension);
									break;
								}
								this.DoErrorMessage(CoreLoc.Translated.ErrPermissionRequiredToSaveAsText);
								break;
							case ".fdf":
								if (pDocument.DocSecurityFlags.CanFillFormFields)
								{
									FDFDocument fDFDocument2 = new FDFDocument(pDocument);
									switch (pSaveAsType)
									{
									case SaveAsType.FDF_ANNOTS:
										flag = fDFDocument2.Export(withoutExtension, false, true, pSettings.FDFNoPassword, false, pSettings.FDFFieldList, false);
										break;
									case SaveAsType.FORMS:
									case SaveAsType.FDF_FORMS:
										flag = fDFDocument2.Export(withoutExtension, true, false, pSettings.FDFNoPassword, false, pSettings.FDFFieldList, false);
										break;
									case SaveAsType.FDF_FORMS_AND_ANNOTS:
										flag = fDFDocument2.Export(withoutExtension, true, true, pSettings.FDFNoPassword, false, pSettings.FDFFieldList, false);
										break;
									}
									break;
								}
								this.DoErrorMessage(CoreLoc.Translated.ErrPermissionRequiredToExportFormFields);
								break;
							case ".csv":
							case ".xml":
								if (pDocument.DocSecurityFlags.CanFillFormFields)
								{
									FormData formData2 = new FormData();
									formData2.AddDocument(pDocument);
									flag = formData2.Export(this._documents, withoutExtension);
									break;
								}
								this.DoErrorMessage(CoreLoc.Translated.ErrPermissionRequiredToExportFormFields);
								break;
							case ".rtf":
							case ".htm":
							case ".docx":
							case ".xlsx":
							case ".pptx":
								// Unlike the first branch, office formats here also need edit
								// permission.
								if (!this.IsInViewMode && pDocument.DocSecurityFlags.CanCopy && pDocument.DocSecurityFlags.CanEdit)
								{
									if (flag2)
									{
										flag = ((pSettings.Rect != BBRectangleF.Empty) ? this.SolidFrameworkExport(pDocument, pSettings.SelectedPages, withoutExtension, pSettings.Rect) : this.SolidFrameworkExport(pDocument, pSettings.SelectedPages, withoutExtension));
										break;
									}
									flag = false;
									break;
								}
								this.DoErrorMessage(CoreLoc.Translated.ErrPermissionRequiredToExportDocument);
								break;
							default:
								flag7 = true;
								// The document has no pending changes, so its file is copied
								// instead of rewritten. It is archived instead when the PDF/A
								// entry (index 2) was chosen, or without a prompt when the PDFA
								// save type was asked for.
								flag = ((pSettings.Prompt ? this._saveFileDialog.FilterIndex == 2 : pSaveAsType == SaveAsType.PDFA) ? Core.DocumentPDFArchive(pDocument, withoutExtension) : pDocument.CopyTo(withoutExtension));
								// These resets run whether or not the copy or archive succeeded.
								pDocument.IsDirty = false;
								pDocument.IsTempLocation = false;
								pDocument.LastKnownFilePath = null;
								this.RefreshDisplay();
								break;
							}
							if (flag)
							{
								if (obj != null || pDocument.DMSDocument != null)
								{
									// The new DMS document is finalized, the old link is closed
									// through CloseDMSDocument for an ADMSDocument or Closed
									// otherwise, and obj, null for a plain path, is attached.
									if (flag7)
									{
										bool flag8 = true;
										if (obj != null)
										{
											flag8 = obj.FinalizeSaveAs(false, -1);
										}
										if (flag8)
										{
											if (pDocument.DMSDocument != null && obj != pDocument.DMSDocument)
											{
												if (pDocument.DMSDocument is ADMSDocument)
												{
													(pDocument.DMSDocument as ADMSDocument).CloseDMSDocument();
												}
												else
												{
													pDocument.DMSDocument.Closed();
												}
											}
											pDocument.SetDMSDocument(obj);
										}
									}
									else if (obj != null)
									{
										obj.CheckInCommentDlg(-1);
									}
								}
							}
							// Successful saves in this branch also try to open office output and
							// close the document's active capture documents.
							if (flag)
							{
								TrySolidFrameworkExportFinalize(withoutExtension);
								if (PhotoPreviewControl.GetActiveCaptureDocuments().Count > 0)
								{
									PhotoPreviewControl.CloseActiveCaptureDocuments(pDocument);
								}
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				// Any exception is reported and turns the result into false; the finally block
				// still restores the dialog.
				flag = false;
				PDFUtil.Report.Err(ex);
			}
			finally
			{
				this._saveFileDialog.Filter = filter;
				this._saveFileDialog.DefaultExt = defaultExt;
				// InitialDirectory is restored only on request, so by default the next save dialog
				// starts in the folder used this time.
				if (pSettings.RestoreDirectory)
				{
					this._saveFileDialog.InitialDirectory = initialDirectory;
				}
			}
			return flag;
		}

		/// <summary>
		/// Creates a new document with blank copies of the source pages inside one transaction,
		/// activates it, imports comments from the source's local file and saves it under
		/// pFilename. Returns the new document, or null if creation fails or any step throws.
		/// </summary>
		private DradeZa.Document SaveAsPDFMarkupsOnly(DradeZa.Document pDocument, string pFilename)
		{
			try
			{
				DradeZa.Document document = this._documents.CreateNewDocument();
				if (document != null)
				{
					document.TransactionStart("*");
					document.DocCatalog.Pages.CopyBlank(pDocument);
					document.TransactionEnd();
					this._documents.ActivateNewDocument(document);
					// Comments are read from the file at the source's LocalFileName, with the
					// application's password prompt used if that file is protected.
					document.Annotations.ImportComments(pDocument.LocalFileName, false, false, new HandlerDocumentPassword(Revu.Application.DocumentsOnPromptPassword));
					document.SaveAs(pFilename, APreferences.Keg.DocumentSaveMode, this.ActiveDocumentView.DocumentCanvas.ProgressID);
					return document;
				}
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
			}
			return null;
		}

		/// <summary>
		/// Shows the shared save dialog with a single filter made from the extension: ".csv" gives
		/// "CSV Files(*.csv)|*.csv". pFilePath changes only on OK, and the title and filter are
		/// restored afterwards, while the dialog keeps its file name and folder.
		/// </summary>
		public bool SaveAsFileNamePrompt(string pCaption, ref string pFilePath, string pFileExtension)
		{
			bool flag = false;
			string filter = this._saveFileDialog.Filter;
			string title = this._saveFileDialog.Title;
			try
			{
				if (pCaption != null)
				{
					this._saveFileDialog.Title = pCaption;
				}
				// pFileExtension must start with a dot; a null or empty value throws inside the
				// try and the method returns false.
				pFileExtension = pFileExtension.ToLower();
				string path = pFilePath;
				string withoutExtension = Path.GetFileNameWithoutExtension(path);
				StringBuilder stringBuilder = new StringBuilder();
				stringBuilder.Append(pFileExtension.Substring(1).ToUpper());
				stringBuilder.Append(" Files(*");
				stringBuilder.Append(pFileExtension);
				stringBuilder.Append(")|*");
				stringBuilder.Append(pFileExtension);
				this._saveFileDialog.Filter = stringBuilder.ToString();
				this._saveFileDialog.FileName = withoutExtension;
				if (Path.IsPathRooted(path))
				{
					string directoryName = Path.GetDirectoryName(path);
					if (directoryName.StartsWith(Path.GetDirectoryName(Path.GetTempPath())))
					{
						this._saveFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
					}
					else
					{
						this._saveFileDialog.InitialDirectory = directoryName;
					}
				}
				// flag is assigned and tested in one expression: true only when the user confirmed
				// the dialog.
				if (flag = (this._saveFileDialog.ShowDialog(this.ParentWindow) == DialogResult.OK))
				{
					pFilePath = this._saveFileDialog.FileName;
				}
			}
			catch (Exception ex)
			{
				flag = false;
				PDFUtil.Report.Err(ex);
			}
			finally
			{
				this._saveFileDialog.Title = title;
				this._saveFileDialog.Filter = filter;
			}
			return flag;
		}

		/// <summary>
		/// Writes the selected pages' text with the active canvas's progress ID, showing a saving
		/// message in the status bar meanwhile. A null document falls back to the active one, and
		/// with none at all nothing is written and false is returned.
		/// </summary>
		public bool SaveAsText(DradeZa.Document pDocument, List<int> pSelectedPages, string pFileName)
		{
			bool result = false;
			string statusMessage = null;
			try
			{
				this.InputManager.SetDefaultInteraction(false);
				statusMessage = this.StatusMessage;
				if (pDocument == null)
				{
					pDocument = this.ActiveDocument;
				}
				if (pDocument != null)
				{
					this.StatusMessage = string.Format(CoreLoc.Translated.StrSaveMsg, Path.GetFileName(pFileName));
					result = pDocument.SaveAsText(pSelectedPages, pFileName, this.ActiveDocumentView.DocumentCanvas.ProgressID);
					// Opens the written file with its associated program right after the save
					// call.
					Process.Start(pFileName);
				}
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
			}
			finally
			{
				// The previous status text is put back only if it was read, so an exception before
				// reading it leaves the status bar alone.
				if (statusMessage != null)
				{
					this.StatusMessage = statusMessage;
				}
			}
			return result;
		}

		/// <summary>
		/// Opens the file with its associated program only for the DOCX, RTF, HTM, XLSX and PPTX
		/// extensions and only when the ExportImageOpenInViewer preference is on; other extensions
		/// and empty names do nothing.
		/// </summary>
		public void TrySolidFrameworkExportFinalize(string pFileName)
		{
			if (string.IsNullOrEmpty(pFileName))
			{
				return;
			}
			string extension = Path.GetExtension(pFileName).ToLower();
			if ((extension == ".docx" || extension == ".rtf" || extension == ".htm" || extension == ".xlsx" || extension == ".pptx") && APreferences.Keg.ExportImageOpenInViewer)
			{
				Process.Start(pFileName);
			}
		}

		public bool SolidFrameworkExport(DradeZa.Document pDocument, List<int> pSelectedPages, string pFileName)
		{
			BBRectangleF rect = BBRectangleF.Empty;
			return this.SolidFrameworkExport(pDocument, pSelectedPages, pFileName, rect);
		}

		/// <summary>
		/// Runs the office export in a separate exporter process: a temporary PDF source is
		/// prepared, the target is probed for write access, a command line of quoted paths and
		/// name:value options is built, and the process is waited on while the UI keeps processing
		/// messages. Returns true only when the process exits with code 1; any other failure before
		/// that returns false.
		/// </summary>
		public bool SolidFrameworkExport(DradeZa.Document pDocument, List<int> pSelectedPages, string pFileName, BBRectangleF pRect)
		{
			if (!this.InputManager.SetDefaultInteractionAndClearInputFlags())
			{
				return false;
			}
			if (!pDocument.DocSecurityFlags.CanCopy)
			{
				return false;
			}
			string fullFileName = pDocument.FullFileName;
			string tmpFile = AFileSource.GetTempFile(fullFileName, ".pdf");
			bool sourceReady = false;
			// A page selection, or a secured document unlocked by its owner password, goes through
			// page extraction, which writes a new PDF; other documents are saved uncompressed to
			// the temp file. A null selection here means every page, so a three-page document
			// gives 0, 1 and 2.
			if (pSelectedPages != null || (pDocument.HasSecurity && pDocument.SecurityOwnerUnlocked))
			{
				if (pSelectedPages == null)
				{
					pSelectedPages = new List<int>();
					for (int i = 0; i < pDocument.DocCatalog.Pages.Count; i++)
					{
						pSelectedPages.Add(i);
					}
				}
				List<string> outputFiles = new List<string>
				{
					tmpFile
				};
				if (Revu.Application.ExtractPages(pDocument, pSelectedPages, null, outputFiles, false, -1, null, false, true, true, true))
				{
					sourceReady = true;
				}
			}
			else
			{
				sourceReady = pDocument.SaveAsTempFile(tmpFile, DradeZa.Document.SaveTypeEnum.Uncompressed);
			}
			if (!sourceReady)
			{
				return false;
			}
			try
			{
				// Opening the target with no sharing and closing it at once fails when it is
				// locked or can't be created; on failure the temp source is deleted and an error
				// shown. On success an empty target file may be left behind for the exporter to
				// write.
				new FileStream(pFileName, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None).Close();
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
				this.DoErrorMessage(CoreLoc.Translated.StrTheFileCouldNotBeSaved + " " + ex.Message);
				try
				{
					File.Delete(tmpFile);
				}
				catch
				{
				}
				return false;
			}
			// The command line holds the fixed key, the parent window handle as a decimal number,
			// the quoted temp source and the quoted target, followed by space-separated name:value
			// options chosen by the target extension.
			StringBuilder arguments = new StringBuilder();
			arguments.Append("EXPORTER_KEY_PLACEHOLDER");
			arguments.Append(' ');
			arguments.Append(this.ParentWindow.Handle.ToInt64().ToString());
			arguments.Append(' ');
			arguments.Append('"');
			arguments.Append(tmpFile);
			arguments.Append('"');
			arguments.Append(' ');
			arguments.Append('"');
			arguments.Append(pFileName);
			arguments.Append('"');
			switch (Path.GetExtension(pFileName).ToLower())
			{
			case ".docx":
			case ".rtf":
			case ".htm":
				// Enum preferences are written as their integer values, booleans as True or False.
				arguments.Append(string.Format(" {0}:{1}", "W_RM", (int)APreferences.Keg.ExportWordReconstructionMode));
				arguments.Append(string.Format(" {0}:{1}", "W_HF", (int)APreferences.Keg.ExportWordHeadersFooters));
				arguments.Append(string.Format(" {0}:{1}", "W_IA", APreferences.Keg.ExportWordImageAnchoring));
				arguments.Append(string.Format(" {0}:{1}", "W_DL", APreferences.Keg.ExportWordDetectLists));
				arguments.Append(string.Format(" {0}:{1}", "W_IM", APreferences.Keg.ExportWordIncludeMarkups));
				break;
			case ".xlsx":
				arguments.Append(string.Format(" {0}:{1}", "E_WM", (int)APreferences.Keg.ExportExcelWorksheetMode));
				arguments.Append(string.Format(" {0}:{1}", "E_INTC", APreferences.Keg.ExportExcelIncludeNonTableContent));
				arguments.Append(string.Format(" {0}:{1}", "E_CT", APreferences.Keg.ExportExcelCombineTables));
				arguments.Append(string.Format(" {0}:{1}", "E_TS", (int)APreferences.Keg.ExportExcelThousandsSeparator));
				arguments.Append(string.Format(" {0}:{1}", "E_DS", (int)APreferences.Keg.ExportExcelDecimalSymbol));
				arguments.Append(string.Format(" {0}:{1}", "E_ADS", APreferences.Keg.ExportAutoDetectSeparator));
				break;
			case ".pptx":
				arguments.Append(string.Format(" {0}:{1}", "P_DT", APreferences.Keg.ExportPptDetectLists));
				arguments.Append(string.Format(" {0}:{1}", "P_IM", APreferences.Keg.ExportPptIncludeMarkups));
				break;
			}
			// These options are appended for every target format.
			arguments.Append(string.Format(" {0}:{1}", "O_NSE", APreferences.Keg.ExportOfficeOcrNseMode));
			arguments.Append(string.Format(" {0}:{1}", "O_U", (int)APreferences.Keg.ExportOfficeOcrUsage));
			arguments.Append(string.Format(" {0}:{1}", "O_KIT", APreferences.Keg.ExportOfficeKeepInvisibleText));
			// The rectangle's values are truncated to integers: X 10.7, Y 20.2, width 300.9 and
			// height 150.5 give " R_INFO:1,10,20,300,150".
			if (pRect != BBRectangleF.Empty)
			{
				arguments.Append(string.Format(" {0}:{1},{2},{3},{4},{5}", "R_INFO", 1, (int)pRect.X, (int)pRect.Y, (int)pRect.Width, (int)pRect.Height));
			}
			ProcessStartInfo startInfo = new ProcessStartInfo("Mirilix.Exporter.exe", arguments.ToString());
			// The exporter is started directly rather than through the shell.
			startInfo.UseShellExecute = false;
			Process process = new Process();
			process.StartInfo = startInfo;
			process.EnableRaisingEvents = true;
			// The Exited handler deletes the temp source; EnableRaisingEvents has to be set before
			// Start for it to fire.
			process.Exited += (object sender, EventArgs e) =>
			{
				try
				{
					File.Delete(tmpFile);
				}
				catch
				{
				}
			};
			process.Start();
			// Waiting in 100 ms steps with DoEvents keeps the window painting during a long
			// export, and also lets other UI events run while the export is pending.
			while (!process.HasExited)
			{
				process.WaitForExit(100);
				System.Windows.Forms.Application.DoEvents();
			}
			// Exit code 1 counts as success; every other code gives false.
			int exitCode = process.ExitCode;
			// Waiting once more lets the Exited handler run before the handles are released.
			process.WaitForExit();
			process.Dispose();
			return exitCode == 1;
		}

		/// <summary>
		/// Converts the given pages to image files through the printing QuickImage class, then
		/// refreshes the document and the active view. Returns true whenever Convert returns
		/// without throwing; exceptions are reported silently and give false. A null document falls
		/// back to the active one.
		/// </summary>
		public bool QuickImage(DradeZa.Document pDocument, List<int> pSelectedPages, bool pRenderPages, string pFileName, bool pOpenInViewer = true, bool modalProgress = true, int DPI = -1)
		{
			if (!this.InputManager.SetDefaultInteractionAndClearInputFlags())
			{
				return false;
			}
			try
			{
				if (pDocument == null)
				{
					pDocument = this.ActiveDocument;
				}
				Printing.QuickImage quickImage = new Printing.QuickImage(pDocument, pSelectedPages, pRenderPages, this._messageManager);
				if (!pOpenInViewer)
				{
					quickImage.OpenInViewer = false;
				}
				quickImage.Convert(pFileName, true, modalProgress, DPI);
				this.RefreshDocument(pDocument, false);
				this.DoViewRefresh(this.ActiveDocumentView);
				return true;
			}
			catch (Exception ex)
			{
				PDFUtil.Report.ErrSilent(ex);
				return false;
			}
		}

		/// <summary>
		/// Publishes the active document to a new file suggested as its name with "_Published"
		/// before the extension, so site.pdf becomes site_Published.pdf in the same folder. The DMS
		/// dialog decides first: OK publishes to the DMS document's local file and attaches it once
		/// finalized, Retry opens the standard dialog, and other results publish nothing. The
		/// canvas and display refresh in every case once a document exists.
		/// </summary>
		public void PublishCompressed(DradeZa.Document.SaveTypeEnum pSaveType)
		{
			try
			{
				if (!this.InputManager.SetDefaultInteractionAndClearInputFlags())
				{
					return;
				}
				DradeZa.Document activeDocument = this.ActiveDocument;
				if (activeDocument != null)
				{
					string fileName = activeDocument.FileName;
					this._saveFileDialog.InitialDirectory = Path.GetDirectoryName(fileName);
					// Path.Combine with a single argument returns it unchanged, so the dialog gets
					// just the file name.
					this._saveFileDialog.FileName = Path.Combine(Path.GetFileNameWithoutExtension(fileName) + "_Published" + Path.GetExtension(fileName));
					ADMSDocument dmsDocument;
					// The two true flags and the PDF filter type are passed to the DMS dialog; the
					// active DMS flag is false.
					switch (this.DMSManager.SaveAsDialog(activeDocument, this._saveFileDialog.FileName, true, true, false, DMSFileFilterType.PDF, out dmsDocument, ""))
					{
					case DialogResult.OK:
						if (activeDocument.PublishAs(dmsDocument.LocalFileName, pSaveType, 1))
						{
							if (dmsDocument != null && dmsDocument.FinalizeSaveAs(false, -1))
							{
								if (activeDocument.DMSDocument != null && dmsDocument != activeDocument.DMSDocument)
								{
									activeDocument.DMSDocument.Closed();
								}
								activeDocument.SetDMSDocument(dmsDocument);
							}
							Revu.Application.ResetActiveAnnotation();
						}
						break;
					case DialogResult.Retry:
						if (this._saveFileDialog.ShowDialog(this.ParentWindow) == DialogResult.OK)
						{
							// After the standard dialog, a path the DMS manager accepts is
							// published through its DMS document; otherwise the document is
							// published straight to the chosen file.
							if (APreferences.Keg.DMSTestIfSharePointPath && this.DMSManager.SaveIfSharePoint(this._saveFileDialog.FileName, activeDocument, true, true, out dmsDocument))
							{
								if (activeDocument.PublishAs(dmsDocument.LocalFileName, pSaveType, 1))
								{
									if (dmsDocument != null && dmsDocument.FinalizeSaveAs(false, -1))
									{
										if (activeDocument.DMSDocument != null && dmsDocument != activeDocument.DMSDocument)
										{
											activeDocument.DMSDocument.Closed();
										}
										activeDocument.SetDMSDocument(dmsDocument);
									}
									Revu.Application.ResetActiveAnnotation();
								}
							}
							else if (activeDocument.PublishAs(this._saveFileDialog.FileName, pSaveType, 1))
							{
								Revu.Application.ResetActiveAnnotation();
							}
						}
						break;
					}
					// The refresh runs even when nothing was published.
					this.ActiveDocumentCanvas.Refresh(true);
					this.RefreshDisplay();
				}
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
			}
		}

		/// <summary>
		/// Same flow as PublishCompressed with the uncompressed save type, but without the
		/// interaction guard, and with the canvas refresh placed outside the document check.
		/// </summary>
		public void PublishUncompressed()
		{
			try
			{
				DradeZa.Document activeDocument = this.ActiveDocument;
				if (activeDocument != null)
				{
					string fileName = activeDocument.FileName;
					this._saveFileDialog.InitialDirectory = Path.GetDirectoryName(fileName);
					this._saveFileDialog.FileName = Path.Combine(Path.GetFileNameWithoutExtension(fileName) + "_Published" + Path.GetExtension(fileName));
					ADMSDocument dmsDocument;
					switch (this.DMSManager.SaveAsDialog(activeDocument, this._saveFileDialog.FileName, true, true, false, DMSFileFilterType.PDF, out dmsDocument, ""))
					{
					case DialogResult.OK:
						if (activeDocument.PublishAs(dmsDocument.LocalFileName, DradeZa.Document.SaveTypeEnum.Uncompressed, 1))
						{
							if (dmsDocument != null && dmsDocument.FinalizeSaveAs(false, -1))
							{
								if (activeDocument.DMSDocument != null && dmsDocument != activeDocument.DMSDocument)
								{
									activeDocument.DMSDocument.Closed();
								}
								activeDocument.SetDMSDocument(dmsDocument);
							}
							Revu.Application.ResetActiveAnnotation();
						}
						break;
					case DialogResult.Retry:
						if (this._saveFileDialog.ShowDialog(this.ParentWindow) == DialogResult.OK)
						{
							if (APreferences.Keg.DMSTestIfSharePointPath && this.DMSManager.SaveIfSharePoint(this._saveFileDialog.FileName, activeDocument, true, true, out dmsDocument))
							{
								if (activeDocument.PublishAs(dmsDocument.LocalFileName, DradeZa.Document.SaveTypeEnum.Uncompressed, 1))
								{
									if (dmsDocument != null && dmsDocument.FinalizeSaveAs(false, -1))
									{
										if (activeDocument.DMSDocument != null && dmsDocument != activeDocument.DMSDocument)
										{
											activeDocument.DMSDocument.Closed();
										}
										activeDocument.SetDMSDocument(dmsDocument);
									}
									Revu.Application.ResetActiveAnnotation();
								}
							}
							else if (activeDocument.PublishAs(this._saveFileDialog.FileName, DradeZa.Document.SaveTypeEnum.Uncompressed, 1))
							{
								Revu.Application.ResetActiveAnnotation();
							}
						}
						break;
					}
				}
				this.ActiveDocumentCanvas.Refresh(true);
				this.RefreshDisplay();
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
			}
		}

		/// <summary>
		/// Asks for confirmation when the active document has unsaved changes, then writes the
		/// given revision to a file chosen in the save dialog. The suggestion adds "_Rev" and the
		/// number before the extension, so revision 3 of site.pdf is suggested as site_Rev3.pdf.
		/// The active annotation is reset only when RevertAs succeeds.
		/// </summary>
		public void Revert(int pRevision)
		{
			try
			{
				DradeZa.Document activeDocument = this.ActiveDocument;
				if (activeDocument != null)
				{
					// Cancel stops here; Continue keeps the unsaved changes in the open document
					// and reverts to the new file.
					if (activeDocument.IsDirty)
					{
						DialogQuestion dialogQuestion = new DialogQuestion();
						dialogQuestion.SetupQuestion(CoreLoc.Translated.StrWarningRevertTitle, CoreLoc.Translated.StrWarningRevertMsg, DialogQuestion.DialogQuestionEnum.Continue_Cancel);
						if (dialogQuestion.ShowDialog() == DialogResult.Cancel)
						{
							return;
						}
					}
					string fileName = activeDocument.FileName;
					this._saveFileDialog.InitialDirectory = Path.GetDirectoryName(fileName);
					// Path.Combine with one argument returns it unchanged, so only the file name
					// is set.
					this._saveFileDialog.FileName = Path.Combine(Path.GetFileNameWithoutExtension(fileName) + "_Rev" + pRevision.ToString() + Path.GetExtension(fileName));
					if (this._saveFileDialog.ShowDialog(this.ParentWindow) == DialogResult.OK && activeDocument.RevertAs(this._saveFileDialog.FileName, pRevision))
					{
						Revu.Application.ResetActiveAnnotation();
					}
					this.ActiveDocumentCanvas.Refresh(true);
					this.RefreshDisplay();
				}
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
			}
		}

		/// <summary>
		/// Shows the PDF/A dialog only if it initializes for the document and target, refreshes the
		/// tabs and PDF/A state either way, and returns the dialog's Success value whether or not
		/// it was shown.
		/// </summary>
		public bool DocumentPDFArchive(DradeZa.Document pDocument, string pFilename)
		{
			if (!this.InputManager.SetDefaultInteractionAndClearInputFlags())
			{
				return false;
			}
			using (DialogPDFA dialogPDFA = new DialogPDFA())
			{
				if (dialogPDFA.Init(pDocument, pFilename))
				{
					dialogPDFA.ShowDialog(this.ParentWindow);
				}
				this.RefreshDocumentAndTabs(pDocument);
				this.DoPDFARefresh(pDocument);
				return dialogPDFA.Success;
			}
		}

		/// <summary>
		/// With pShowMessage true a show-again confirmation runs first, and Cancel returns false
		/// without unlocking.
		/// </summary>
		public bool PDFAUnlock(DradeZa.Document pDocument, bool pShowMessage)
		{
			if (pShowMessage && this.DialogShowAgainManager.ShowDialog(DialogQuestion.DialogQuestionEnum.OK_Cancel, DialogMessage.DialogMessageEnum.Msg, CoreLoc.Translated.MsgStrPDFAUnlockMessage, "PDFAUnlockIndicator") == DialogResult.Cancel)
			{
				return false;
			}
			return pDocument.PDFAUnlock();
		}

		public SaveFileDialog SaveFileDialog
		{
			get
			{
				return this._saveFileDialog;
			}
		}

		/// <summary>
		/// Same single-extension filter as SaveAsFileNamePrompt, for the shared open dialog;
		/// pFilePath changes only on OK.
		/// </summary>
		public bool OpenFileNamePrompt(string pCaption, ref string pFilePath, string pFileExtension)
		{
			bool flag = false;
			string filter = this._openFileDialog.Filter;
			string title = this._openFileDialog.Title;
			try
			{
				if (pCaption != null)
				{
					this._openFileDialog.Title = pCaption;
				}
				pFileExtension = pFileExtension.ToLower();
				string path = pFilePath;
				string withoutExtension = Path.GetFileNameWithoutExtension(path);
				StringBuilder stringBuilder = new StringBuilder();
				stringBuilder.Append(pFileExtension.Substring(1).ToUpper());
				stringBuilder.Append(" Files(*");
				stringBuilder.Append(pFileExtension);
				stringBuilder.Append(")|*");
				stringBuilder.Append(pFileExtension);
				this._openFileDialog.Filter = stringBuilder.ToString();
				this._openFileDialog.FileName = withoutExtension;
				// Unlike the save prompt, a folder under the temp path is used as the starting
				// folder without replacement.
				if (Path.IsPathRooted(path))
				{
					this._openFileDialog.InitialDirectory = Path.GetDirectoryName(path);
				}
				if (flag = (this._openFileDialog.ShowDialog(this.ParentWindow) == DialogResult.OK))
				{
					pFilePath = this._openFileDialog.FileName;
				}
			}
			catch (Exception ex)
			{
				flag = false;
				PDFUtil.Report.Err(ex);
			}
			finally
			{
				this._openFileDialog.Title = title;
				this._openFileDialog.Filter = filter;
			}
			return flag;
		}

		public OpenFileDialog OpenFileDialog
		{
			get
			{
				return this._openFileDialog;
			}
		}

		/// <summary>
		/// Prints the active context's document starting at its active page with the selected
		/// pages; documents without print permission return silently. The document and active view
		/// refresh in the finally block even if the print dialog throws, and errors are reported
		/// silently.
		/// </summary>
		public virtual void Print()
		{
			if (!this.InputManager.SetDefaultInteractionAndClearInputFlags())
			{
				return;
			}
			try
			{
				DocumentContext activeDocumentContext = this.ActiveDocumentContext;
				if (activeDocumentContext != null && activeDocumentContext.Document != null)
				{
					if (!activeDocumentContext.Document.DocSecurityFlags.CanPrint)
					{
						return;
					}
					try
					{
						PrintViewModel printViewModel = new PrintViewModel(activeDocumentContext.Document, activeDocumentContext.ActivePage.Index, activeDocumentContext.GetSelectedPages(true), false, this.DMSManager, false);
						printViewModel.ShowDialogWithRetryLoop();
					}
					finally
					{
						this.RefreshDocument(activeDocumentContext.Document, false);
						this.DoViewRefresh(this.ActiveDocumentView);
					}
				}
			}
			catch (Exception ex)
			{
				PDFUtil.Report.ErrSilent(ex);
			}
		}

		/// <summary>
		/// Swaps the open page set's CanCloseDocuments value for pCanCloseDocuments and returns the
		/// old value; with no Sets tab or no open set file nothing changes and false is returned.
		/// </summary>
		public void UpdateSetsCanCloseDocuments(bool pCanCloseDocuments, out bool pCanCloseDocumentsPrev)
		{
			bool canCloseDocuments = false;
			DockTabPageSet dockTabPageSet = this.DockTabLookup["Sets"] as DockTabPageSet;
			if (dockTabPageSet != null && dockTabPageSet.PageSetBEXFile != null)
			{
				canCloseDocuments = dockTabPageSet.PageSetBEXFile.CanCloseDocuments;
				dockTabPageSet.PageSetBEXFile.CanCloseDocuments = pCanCloseDocuments;
			}
			pCanCloseDocumentsPrev = canCloseDocuments;
		}

		/// <summary>
		/// Blocks the page set from closing documents while the print dialog runs, then puts the
		/// previous value back in the finally block, also after an error.
		/// </summary>
		public void DocumentPrintPages(DradeZa.Document pDoc, int pActivePageIndex, List<int> pSelectedPages, bool pIsBatchPrinting = false)
		{
			bool canCloseDocumentsPrev = false;
			try
			{
				this.UpdateSetsCanCloseDocuments(false, out canCloseDocumentsPrev);
				PrintViewModel printViewModel = new PrintViewModel(pDoc, pActivePageIndex, pSelectedPages, false, this.DMSManager, pIsBatchPrinting);
				printViewModel.ShowDialogWithRetryLoop();
			}
			finally
			{
				this.UpdateSetsCanCloseDocuments(canCloseDocumentsPrev, out canCloseDocumentsPrev);
			}
		}

		/// <summary>
		/// Prints several page ranges through one dialog; the batch flag is true only for more than
		/// one item, so null or a single item gives false.
		/// </summary>
		public void DocumentPrintPages(List<PageRangeDocItem> pPageRangeDocItems)
		{
			PrintViewModel printViewModel = new PrintViewModel(null, 0, null, true, this.DMSManager, pPageRangeDocItems?.Count > 1);
			printViewModel.ShowDialogWithRetryLoop();
		}

		/// <summary>
		/// Prints at a script's request and returns whether the dialog ended with OK. A null
		/// document returns true without printing, while an exception returns false.
		/// </summary>
		public bool JSPrintDocParams(DradeZa.Document pDocument, JSPrintParams pJSPrintParams)
		{
			if (!this.InputManager.SetDefaultInteractionAndClearInputFlags())
			{
				return false;
			}
			try
			{
				if (pDocument != null)
				{
					try
					{
						// The active page index is passed only when the document is the active
						// one; otherwise -1 is passed.
						int activePageIndex = -1;
						if (pDocument == this.ActiveDocument)
						{
							activePageIndex = this.ActivePage.Index;
						}
						PrintViewModel printViewModel = new PrintViewModel(pDocument, activePageIndex, null, false, this.DMSManager, false);
						return printViewModel.JSShowDialog(pJSPrintParams) == BBDialogResult.OK;
					}
					finally
					{
						this.RefreshDocument(pDocument, false);
						this.DoViewRefresh(this.ActiveDocumentView);
					}
				}
			}
			catch (Exception ex)
			{
				PDFUtil.Report.ErrSilent(ex);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Same flow as JSPrintDocParams with individual values; the UI flag, page range,
		/// shrink-to-fit, print-as-image and reverse options are handed to the dialog.
		/// </summary>
		public bool JSPrintDoc(DradeZa.Document pDocument, bool pbUI, int pnStart, int pnEnd, bool pbSilent, bool pbShrinkToFit, bool pbPrintAsImage, bool pbReverse, bool pbAnnotations)
		{
			if (!this.InputManager.SetDefaultInteractionAndClearInputFlags())
			{
				return false;
			}
			try
			{
				if (pDocument != null)
				{
					try
					{
						int activePageIndex = -1;
						if (pDocument == this.ActiveDocument)
						{
							activePageIndex = this.ActivePage.Index;
						}
						PrintViewModel printViewModel = new PrintViewModel(pDocument, activePageIndex, null, false, this.DMSManager, false);
						return printViewModel.JSShowDialog(pbUI, pnStart, pnEnd, pbShrinkToFit, pbPrintAsImage, pbReverse) == BBDialogResult.OK;
					}
					finally
					{
						this.RefreshDocument(pDocument, false);
						this.DoViewRefresh(this.ActiveDocumentView);
					}
				}
			}
			catch (Exception ex)
			{
				PDFUtil.Report.ErrSilent(ex);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Runs one rebuild step per flag set in pDocTransRebuildEnum and always ends with a
		/// dirty-state update.
		/// </summary>
		public void RebuildDocument(DradeZa.Document pDoc, DocTransRebuildEnum pDocTransRebuildEnum, UndoStatusEnum pUndoStatus, string pText)
		{
			// Document and Annotations exclude each other: with both bits set, only the full
			// document rebuild runs.
			if ((pDocTransRebuildEnum & DocTransRebuildEnum.Document) == DocTransRebuildEnum.Document)
			{
				this.RebuildDocEvent(pDoc, pText);
			}
			else if ((pDocTransRebuildEnum & DocTransRebuildEnum.Annotations) == DocTransRebuildEnum.Annotations)
			{
				this.RebuildDocAnnotationsEvent(pDoc, pUndoStatus.IsUndoRedo(), pText);
			}
			if ((pDocTransRebuildEnum & DocTransRebuildEnum.DocumentInfo) == DocTransRebuildEnum.DocumentInfo)
			{
				this.RebuildDocInfoEvent(pDoc);
			}
			if ((pDocTransRebuildEnum & DocTransRebuildEnum.Bookmarks) == DocTransRebuildEnum.Bookmarks)
			{
				DockTabBookmarks dockTabBookmarks = this.DockTabLookup["Bookmarks"] as DockTabBookmarks;
				if (dockTabBookmarks != null)
				{
					dockTabBookmarks.RebuildOutline(pDoc);
				}
			}
			if ((pDocTransRebuildEnum & DocTransRebuildEnum.Spaces) == DocTransRebuildEnum.Spaces)
			{
				this.RebuildSpacesEvent(pDoc);
				// Spaces are rebuilt page by page here and then also announced through the
				// document collection.
				pDoc.Documents.DoSpacesRebuild(pDoc);
			}
			// Security state is rebuilt only during undo or redo, with the direction passed on.
			if ((pDocTransRebuildEnum & DocTransRebuildEnum.Security) == DocTransRebuildEnum.Security && pUndoStatus.IsUndoRedo())
			{
				pDoc.SecurityTransactionEventRebuild(pUndoStatus.IsUndo());
			}
			if ((pDocTransRebuildEnum & DocTransRebuildEnum.JavaScript) == DocTransRebuildEnum.JavaScript)
			{
				pDoc.ResetStateModels();
				pDoc.RefreshJavaScript(true);
			}
			// Runs even when no flag was set.
			pDoc.DoDirtyUpdate(false);
		}

		/// <summary>
		/// Does nothing for a document that is not in the collection.
		/// </summary>
		public void RefreshDocument(DradeZa.Document pDoc)
		{
			if (this.Documents.Contains(pDoc))
			{
				this.RefreshDocumentAndTabs(pDoc);
				this.DoDocumentContextPageSwitch();
			}
		}

		public void RefreshDocument()
		{
			this.RefreshDocumentAndTabs(this.ActiveDocument);
			this.DoDocumentContextPageSwitch();
		}

		/// <summary>
		/// Collects the document of each workspace's active PDF tab once, so a document shown in
		/// two workspaces is refreshed a single time; workspaces whose active tab isn't a PDF tab
		/// are skipped.
		/// </summary>
		public void RefreshVisibleDocuments()
		{
			HashSet<DradeZa.Document> visibleDocuments = new HashSet<DradeZa.Document>();
			foreach (WorkspaceControl workspaceControl in Revu.Application.MainWorkspaceContainerControl)
			{
				PDFTabHeaderControl tabHeader = workspaceControl.ActiveTabHeader as PDFTabHeaderControl;
				if (tabHeader != null && !visibleDocuments.Contains(tabHeader.Document))
				{
					visibleDocuments.Add(tabHeader.Document);
				}
			}
			foreach (DradeZa.Document document in visibleDocuments)
			{
				this.RefreshDocument(document, false);
			}
		}

		/// <summary>
		/// Falls back to the active context; nothing happens when no Markups tab of that type is
		/// registered.
		/// </summary>
		public void RebuildMarkupList(DocumentContext documentContext = null)
		{
			if (documentContext == null)
			{
				documentContext = this.ActiveDocumentContext;
			}
			DockTabMarkup dockTabMarkup = this.DockTabLookup["Markups"] as DockTabMarkup;
			if (dockTabMarkup != null)
			{
				dockTabMarkup.RebuildMarkupList(documentContext, null, false);
			}
		}

		/// <summary>
		/// Ignores null and always clears search results.
		/// </summary>
		public void RefreshDocumentAndTabs(DradeZa.Document pDoc)
		{
			if (pDoc != null)
			{
				this.RefreshDocumentAndTabs(pDoc, true);
			}
		}

		/// <summary>
		/// Acts only when pDoc is the active context's document; then the tabs are refreshed and
		/// OnPDFARefresh is raised.
		/// </summary>
		public void DoPDFARefresh(DradeZa.Document pDoc)
		{
			if (pDoc == null)
			{
				return;
			}
			DocumentContext activeDocumentContext = this.ActiveDocumentContext;
			if (activeDocumentContext == null)
			{
				return;
			}
			if (activeDocumentContext.Document != pDoc)
			{
				return;
			}
			this.RefreshDocumentAndTabs(pDoc, true);
			if (this.OnPDFARefresh != null)
			{
				this.OnPDFARefresh(pDoc);
			}
		}

		/// <summary>
		/// Every context of the document gets its thumbnail pages reset and its cached bookmark
		/// data cleared. For the active document the selection is also pruned and the panels and
		/// the canvas are rebuilt.
		/// </summary>
		public void RefreshDocumentAndTabs(DradeZa.Document pDoc, bool pClearSearchResults)
		{
			foreach (DocumentContext documentContext in this.GetDocumentContexts(pDoc))
			{
				ThumbnailTableViewContext thumbnailContext = documentContext.GetData("Thumbnails") as ThumbnailTableViewContext;
				if (thumbnailContext != null)
				{
					thumbnailContext.ResetPages(documentContext.Document.Pages, documentContext.ActivePageIndex);
				}
				documentContext.SetData("Bookmarks", null);
			}
			Revu.Application.RefreshDocumentAndMetaTabs(pDoc, pClearSearchResults);
			if (pDoc == this.ActiveDocument)
			{
				DocumentContext activeDocumentContext = this.ActiveDocumentContext;
				// Keeps only selected annotations whose page is still alive and still lists them;
				// with three selected and one deleted, the selection is redone with the remaining
				// two. The selection is changed only when the count differs.
				List<Annotation> validAnnotations = activeDocumentContext.ActiveAnnotations
					.Where(annot => !annot.Page.Disposed && annot.Page.Annotations.AnnotationsWithRemote.Contains(annot))
					.ToList();
				if (validAnnotations.Count != activeDocumentContext.ActiveAnnotations.Count)
				{
					activeDocumentContext.SelectAnnotations(validAnnotations);
				}
				((DockTabThumbnails)this.DockTabLookup["Thumbnails"]).RefreshDisplay(activeDocumentContext);
				((DockTabMarkup)this.DockTabLookup["Markups"]).RebuildMarkupList(activeDocumentContext, null, false);
				((DockTabBookmarks)this.DockTabLookup["Bookmarks"]).RebuildOutline(activeDocumentContext, true);
				((DockTabLayers)this.DockTabLookup["Layers"]).Rebuild(activeDocumentContext);
				DockTabSpacesOld dockTabSpaces = this.DockTabLookup["Spaces"] as DockTabSpacesOld;
				this.RebuildSpaces(dockTabSpaces, activeDocumentContext);
				DockTabFlags dockTabFlags = this.DockTabLookup["Flags"] as DockTabFlags;
				if (dockTabFlags != null)
				{
					dockTabFlags.FlagsView.UpdateContext(activeDocumentContext);
				}
				this.RefreshDocument(pDoc, false);
				// A pending zoom-type change resizes the canvas once and is then marked handled.
				if (this.ActiveDocumentContext.ZoomTypeDirty)
				{
					this.ActiveDocumentView.DocumentCanvas.RefreshSize();
					this.ActiveDocumentContext.ZoomTypeDirty = false;
				}
				this.ActiveDocumentCanvas.LightRefresh(true);
			}
		}

		public void RebuildSpaces(DockTabSpacesOld dts, DocumentContext dc)
		{
			dts?.RebuildSpaces(dc);
		}

		/// <summary>
		/// Resets the rendering context of every view showing pDoc; views without a context don't
		/// match.
		/// </summary>
		public void ResetCanvasOpenGL(DradeZa.Document pDoc)
		{
			foreach (DocumentView documentView in this.DocumentViews.Where(dv => dv.DocumentContext?.Document == pDoc))
			{
				documentView.DocumentCanvas.ResetOpenGL();
			}
		}

		/// <summary>
		/// Runs on the main thread, waiting for it when called from elsewhere.
		/// </summary>
		public void RefreshDocument(DradeZa.Document pDoc, bool pForceRefresh)
		{
			if (pDoc == null)
			{
				return;
			}
			IMainThreadInvoker invoker = this.GetInvoker();
			if (invoker.InvokeRequired)
			{
				invoker.Invoke(new Action(() => this.RefreshDocument(pDoc, pForceRefresh)));
				return;
			}
			// Forcing unloads and marks every page for reload even while refresh is suspended.
			if (pForceRefresh)
			{
				pDoc.DocCatalog.Pages.Unload();
				foreach (DradeZa.Page page in pDoc.DocCatalog.Pages)
				{
					page.OnReloadRequired();
				}
			}
			// While suspended, the canvas and display redraw is skipped and is not queued for
			// DoResumeRefresh.
			if (this.Suspended)
			{
				return;
			}
			foreach (DocumentView documentView in this.DocumentViews.Where(dv => dv.DocumentContext?.Document == pDoc))
			{
				documentView.DocumentCanvas.Refresh(true);
			}
			this.RefreshDisplay();
		}

		/// <summary>
		/// Coalesces requests: the first call queues RefreshDisplayPrivate and sets the waiting
		/// flag, and later calls return until that queued call starts. Nothing is queued while the
		/// parent window has no valid handle.
		/// </summary>
		public void RefreshDisplay()
		{
			if (Revu.Application.ParentWindowHasValidHandle && !this.m_bRefreshWaiting)
			{
				this.m_bRefreshWaiting = true;
				this.GetInvoker().BeginInvoke(new Handler(this.RefreshDisplayPrivate), Array.Empty<object>());
			}
		}

		/// <summary>
		/// Refreshes the application display, the features and each dock tab that is reported as
		/// loaded.
		/// </summary>
		private void RefreshDisplayPrivate()
		{
			// Cleared first, so a request made during this refresh queues another pass.
			this.m_bRefreshWaiting = false;
			if (!Revu.Application.ParentWindowHasValidHandle)
			{
				return;
			}
			IMainThreadInvoker invoker = this.GetInvoker();
			// If still off the main thread, the call queues itself again without setting the
			// waiting flag.
			if (invoker.InvokeRequired)
			{
				invoker.BeginInvoke(new Handler(this.RefreshDisplayPrivate), Array.Empty<object>());
				return;
			}
			Revu.Application.DoRefreshDisplay();
			this._features.RefreshDisplay();
			// Each tab is refreshed only if already loaded, so tabs that were never opened are not
			// touched.
			if (this.DockTabLookup.IsLoaded("Thumbnails"))
			{
				((DockTabThumbnails)this.DockTabLookup["Thumbnails"]).RefreshDisplay();
			}
			if (this.DockTabLookup.IsLoaded("Markups"))
			{
				((DockTabMarkup)this.DockTabLookup["Markups"]).RefreshDisplay();
			}
			if (this.DockTabLookup.IsLoaded("3D Model tree"))
			{
				((DockTabModelTable)this.DockTabLookup["3D Model tree"]).RefreshDisplay();
			}
			if (this.DockTabLookup.IsLoaded("Bookmarks"))
			{
				((DockTabBookmarks)this.DockTabLookup["Bookmarks"]).RefreshDisplay();
			}
			if (this.DockTabLookup.IsLoaded("Layers"))
			{
				((DockTabLayers)this.DockTabLookup["Layers"]).RefreshDisplay();
			}
			if (this.DockTabLookup.IsLoaded("Flags"))
			{
				((DockTabFlags)this.DockTabLookup["Flags"]).RefreshDisplay();
			}
			this.ModelSyncCheck();
		}

		/// <summary>
		/// Skips the refresh while the parent window has no valid handle.
		/// </summary>
		public void RefreshFeatures()
		{
			if (Revu.Application.ParentWindowHasValidHandle)
			{
				this._features.RefreshDisplay();
			}
		}

		private bool ModelCheckErr(string pProperty)
		{
			return PDFDocumentModel.ModelCheckErr(this.Documents, pProperty);
		}

		private bool ModelSyncCheck()
		{
			return true;
		}

		/// <summary>
		/// Resets the thumbnail pages of the active context and refreshes the Thumbnails tab;
		/// nothing happens without an active context.
		/// </summary>
		public void RefreshDockTabThumbnails()
		{
			DocumentContext activeDocumentContext = this.ActiveDocumentContext;
			if (activeDocumentContext != null)
			{
				ThumbnailTableViewContext thumbnailContext = activeDocumentContext.GetData("Thumbnails") as ThumbnailTableViewContext;
				if (thumbnailContext != null)
				{
					thumbnailContext.ResetPages(activeDocumentContext.Document.Pages, activeDocumentContext.ActivePageIndex);
				}
				((DockTabThumbnails)this.DockTabLookup["Thumbnails"]).RefreshDisplay(activeDocumentContext);
			}
		}

		/// <summary>
		/// Marshals to the main thread synchronously, cancels the open transaction, rebuilds the
		/// whole document and updates the dirty state.
		/// </summary>
		public void TransactionCancelAndRebuildDocEvent(DradeZa.Document pDocument)
		{
			IMainThreadInvoker invoker = this.GetInvoker();
			if (invoker.InvokeRequired)
			{
				invoker.Invoke(new HandlerDocument(this.TransactionCancelAndRebuildDocEvent), new object[]
				{
					pDocument
				});
				return;
			}
			pDocument.TransactionCancel(true);
			this.RebuildDocEvent(pDocument, "");
			pDocument.DoDirtyUpdate(false);
		}

		/// <summary>
		/// Reloads the document info list and raises OnDocumentPropertiesUpdate unless closing.
		/// </summary>
		internal void RebuildDocInfoEvent(DradeZa.Document pDoc)
		{
			pDoc.DocumentInfo.ReloadList();
			this.DoDocumentPropertiesUpdate();
		}

		/// <summary>
		/// Rebuilds spaces on every page, then raises OnSpacesUpdate for the document.
		/// </summary>
		internal void RebuildSpacesEvent(DradeZa.Document pDoc)
		{
			foreach (DradeZa.Page current in pDoc.DocCatalog.Pages)
			{
				current.RebuildSpaces();
			}
			this.DoSpacesUpdate(pDoc);
		}

		/// <summary>
		/// The active annotation is remembered by NameID and reselected by that name after the
		/// rebuild. The rebuild itself always runs, while the events and selection steps run only
		/// when the document has a context, in this order: OnBeforeDocumentRebuild, rebuild,
		/// OnBeforeAnnotationsRebuild, refresh, OnAnnotationsRebuild, OnDocumentRebuild.
		/// </summary>
		public void RebuildDocEvent(DradeZa.Document pDoc, string pText)
		{
			string text = null;
			DocumentContext documentContext = this.FindDocumentContext(pDoc);
			if (documentContext != null)
			{
				Annotation activeAnnotation = documentContext.ActiveAnnotation;
				if (activeAnnotation != null)
				{
					text = activeAnnotation.NameID;
				}
				if (this.OnBeforeDocumentRebuild != null)
				{
					this.OnBeforeDocumentRebuild();
				}
			}
			pDoc.Rebuild();
			if (documentContext != null)
			{
				if (this.OnBeforeAnnotationsRebuild != null)
				{
					this.OnBeforeAnnotationsRebuild();
				}
				documentContext.ActiveAnnotation = null;
				documentContext.ClearFocusedAnnotation();
				this.RefreshDocument(pDoc);
				documentContext.SelectAnnotationByName(text);
				if (this.OnAnnotationsRebuild != null)
				{
					this.OnAnnotationsRebuild(pDoc, pText);
				}
				if (this.OnDocumentRebuild != null)
				{
					this.OnDocumentRebuild(pDoc, pText);
				}
			}
		}

		/// <summary>
		/// Works only when the document has a context: flags, sequences, actions and status are
		/// reloaded before the annotations are rebuilt, the active annotation is restored by
		/// NameID, and the Markups list is rebuilt last.
		/// </summary>
		internal void RebuildDocAnnotationsEvent(DradeZa.Document pDoc, bool pIsUndoRedo, string pText)
		{
			DocumentContext documentContext = this.FindDocumentContext(pDoc);
			if (documentContext != null)
			{
				Annotation activeAnnotation = documentContext.ActiveAnnotation;
				string nameID = null;
				if (activeAnnotation != null)
				{
					nameID = activeAnnotation.NameID;
				}
				this.RebuildDocFlagsEvent(pDoc);
				pDoc.DocCatalog.ReloadSequences();
				pDoc.DocCatalog.ReloadActions();
				pDoc.DocCatalog.ReloadStatus();
				pDoc.Annotations.Rebuild(pIsUndoRedo, pText);
				if (this.OnBeforeAnnotationsRebuild != null)
				{
					this.OnBeforeAnnotationsRebuild();
				}
				documentContext.ActiveAnnotation = null;
				documentContext.ClearFocusedAnnotation();
				documentContext.SelectAnnotationByName(nameID);
				if (this.OnAnnotationsRebuild != null)
				{
					this.OnAnnotationsRebuild(pDoc, pText);
				}
				// The resync targets the active context's document model, not a model looked up
				// from pDoc.
				if (this._revuContextModel != null)
				{
					((PDFDocumentModel)this._revuContextModel.ActiveDocumentContextModel.DocumentModel).ReSyncModel(new ReSyncModelOptions
					{
						RebuildAnnotationGroups = true
					});
				}
				((DockTabMarkup)this.DockTabLookup["Markups"]).RebuildMarkupList(documentContext, null, false);
			}
		}

		/// <summary>
		/// Reloads the flags and updates the Flags tab with the active context when that tab is
		/// registered.
		/// </summary>
		internal void RebuildDocFlagsEvent(DradeZa.Document pDoc)
		{
			pDoc.DocCatalog.ReloadFlags();
			DockTabFlags dockTabFlags = this.DockTabLookup["Flags"] as DockTabFlags;
			if (dockTabFlags != null)
			{
				dockTabFlags.FlagsView.UpdateContext(this.ActiveDocumentContext);
			}
		}

		public IRevuContextModel RevuContextModel
		{
			get
			{
				return this._revuContextModel;
			}
		}

		/// <summary>
		/// Read from the brand on every access.
		/// </summary>
		public string Title
		{
			get
			{
				return UtilitiesFactory.Worker.GetBrand().ProductNameShort;
			}
		}

		public string LogFileName
		{
			get
			{
				return "Revu.log";
			}
		}

		public abstract IWin32Window ParentWindow { get; }

		/// <summary>
		/// During a measure interaction the measurement model's setting decides. Otherwise only
		/// calibration and the polygon and ellipse cutouts can snap, still subject to that setting,
		/// and every other interaction gives false.
		/// </summary>
		public bool SnapToContentMeasure
		{
			get
			{
				if (Revu.Application.IsMeasureInteraction)
				{
					return this.RevuContextModel.MeasurementCreationContextModel.SnapToContent;
				}
				string key = this.InputManager.CurrentInteraction.Key;
				return (string.Equals(key, "Calibrate") || string.Equals(key, InteractionKeys.MeasurePolygonCutout) || string.Equals(key, InteractionKeys.MeasureEllipseCutout)) && this.RevuContextModel.MeasurementCreationContextModel.SnapToContent;
			}
		}

		/// <summary>
		/// Creates the managers in dependency order: the input manager first, because the units,
		/// feature and interaction managers take it; interactions and features are registered
		/// before the feature service is built from them; dock tabs come last. It also creates the
		/// temporary annotation list that TempAnnotation reads.
		/// </summary>
		protected virtual void OnInitialize()
		{
			this._tempAnnotations = new List<Annotation>();
			this.PreferenceManager = new PreferenceManager(new PreferenceDeploymentProvider(null, null));
			this.InputManager = new Mirilix.Windows.View.Input.InputManager(this.EntitlementService);
			this.UnitsManager = new UnitsManager(this.InputManager);
			this.DMSManager = Mirilix.Windows.DMS.DMSManager.Get();
			this.FeatureManager = new FeatureManager(this.InputManager, this.EntitlementService);
			this.RevuContextModel.InitializeInteractionManager(this.InputManager);
			this.RevuContextModel.MeasurementCreationContextModel.RegisterPreferences(this.PreferenceManager);
			this.AutoCompleteManager = new AutoCompleteManager(true);
			this.EditTextManager = new EditTextManager();
			PresetScales.Scales = new PresetScales(new PresetScalesIO());
			this.RegisterInteractions();
			this._features = this.RegisterFeatures();
			this.RevuContextModel.InitializeFeatureService(new FeatureService(this.FeatureManager, this._features));
			this.DockTabLookup = this.RegisterDockTabs();
		}

		/// <summary>
		/// Needs OnInitialize first, since it finishes the dock tabs registered there and passes on
		/// the input and DMS managers. Keyboard shortcuts and preferences are loaded only once all
		/// managers exist.
		/// </summary>
		protected virtual void OnInitialize_part2()
		{
			this.DockTabLookup.ProcessPostContainerLoaded();
			this.DigitalIDManager = new DigitalIDManager(this._messageManager);
			this.PageManager = new PageManager();
			this.TextManager = new TextManager();
			this.PreferenceKegManager = new PreferenceKegManager(null);
			this.AnnotationManager = new AnnotationManager();
			this.SpellManager = new SpellManager(this._messageManager);
			this.UndoManager = new UndoManager(this.Documents, new PagePositionResolver(this as Revu), this.InputManager, this._messageManager, this.DMSManager);
			this.EulaManager = new EulaManager();
			this.DialogShowAgainManager = new DialogShowAgainManager(this.InputManager);
			this.FeatureManager.LoadKeyboardShortCuts();
			this.PreferenceManager.Load();
			this.RevuContextModel.StudioVM = StudioManager.Instance.StudioViewModel;
			this.InputManager.OnAfterInteractionModeSwitch += new HandlerString(this.InputManager_OnAfterInteractionModeSwitch);
		}

		/// <summary>
		/// Clears the temporary annotation models after a mode switch unless an add-annotation
		/// interaction is on the stack and the collection still holds items.
		/// </summary>
		private void InputManager_OnAfterInteractionModeSwitch(string pStr)
		{
			if (!this.InputManager.InteractionStackContains<IAddAnnotation>() || !(this.RevuContextModel.TempAnnotationsCollection?.Count > 0))
			{
				this.RevuContextModel.TempAnnotationsCollection.Clear();
			}
		}

		/// <summary>
		/// Registers a factory per key; each request builds a new interaction that receives the key
		/// it was requested under. Select and MultiSelect share the SelectMulti type and differ
		/// only in the last constructor flag.
		/// </summary>
		private void RegisterInteractions()
		{
			this.InputManager.RegisterInteraction("ZoomRectangle", (string pKey) => new ZoomRectangle(this.InputManager, this.UnitsManager, this.BatchAnnotationManager, pKey));
			this.InputManager.RegisterInteraction("EditTextFieldContent", (string pKey) => new EditFormTextFieldRichTextContent(this.InputManager, this.UnitsManager, this.BatchAnnotationManager, pKey));
			this.InputManager.RegisterInteraction("EditXFATextFieldContent", (string pKey) => new EditXFAFormTextFieldRichTextContent(this.InputManager, this.UnitsManager, this.BatchAnnotationManager, pKey));
			this.InputManager.RegisterInteraction("EditComboBoxContent", (string pKey) => new EditFormComboBoxFieldContent(this.InputManager, this.UnitsManager, this.BatchAnnotationManager, pKey));
			this.InputManager.RegisterInteraction("EditListBoxContent", (string pKey) => new EditFormListBoxFieldContent(this.InputManager, this.UnitsManager, this.BatchAnnotationManager, pKey));
			this.InputManager.RegisterInteraction("GetColor", (string pKey) => new GetPDFColor(this.InputManager, this.UnitsManager, this.BatchAnnotationManager, pKey));
			this.InputManager.RegisterInteraction("GetPoints", (string pKey) => new GetPDFPoints(this.InputManager, this.UnitsManager, this.BatchAnnotationManager, pKey));
			this.InputManager.RegisterInteraction("GetRectangle", (string pKey) => new GetPDFRectangle(this.InputManager, this.UnitsManager, this.BatchAnnotationManager, pKey));
			this.InputManager.RegisterInteraction("MultiSelect", (string pKey) => new SelectMulti(this.InputManager, this.UnitsManager, this.BatchAnnotationManager, pKey, false));
			this.InputManager.RegisterInteraction("Select", (string pKey) => new SelectMulti(this.InputManager, this.UnitsManager, this.BatchAnnotationManager, pKey, true));
			this.InputManager.RegisterInteraction("SelectRectangle", (string pKey) => new SelectRectangle(this.InputManager, this.UnitsManager, this.BatchAnnotationManager, pKey, false, false));
			this.InputManager.RegisterInteraction("SelectRegion", (string pKey) => new SelectRegion(this.InputManager, this.UnitsManager, this.BatchAnnotationManager, pKey));
			this.InputManager.RegisterInteraction("SelectSnapshot", (string pKey) => new SelectSnapshot(this.InputManager, this.UnitsManager, this.BatchAnnotationManager, pKey));
			this.InputManager.RegisterInteraction("SelectText", (string pKey) => new SelectText(this.InputManager, this.UnitsManager, this.BatchAnnotationManager, pKey));
			this.InputManager.RegisterInteraction("SelectView3DControl", (string pKey) => new SelectView3DControl(this.InputManager, this.UnitsManager, this.BatchAnnotationManager, pKey));
			this.InputManager.RegisterInteraction("ZoomTablet", (string pKey) => new ZoomTablet(this.InputManager, this.UnitsManager, this.BatchAnnotationManager, pKey));
		}

		/// <summary>
		/// Turns the window's DPI into scales based on 72 units per inch: 96 DPI gives 96 / 72,
		/// about 1.333. The base scale takes that value only if no resolution preference was
		/// applied; without a control for the handle, or on any error, the base scale falls back to
		/// 1.
		/// </summary>
		private void LoadDPI()
		{
			try
			{
				System.Windows.Forms.Control control = System.Windows.Forms.Control.FromHandle(this.ParentWindow.Handle);
				if (control != null)
				{
					System.Drawing.Graphics graphics = control.CreateGraphics();
					Redline.SystemBaseScaleX = graphics.DpiX / 72f;
					Redline.SystemBaseScaleY = graphics.DpiY / 72f;
					if (!Redline.LoadedResolution)
					{
						Redline.BaseScaleX = Redline.SystemBaseScaleX;
						Redline.BaseScaleY = Redline.SystemBaseScaleY;
					}
					graphics.Dispose();
				}
				else
				{
					Redline.BaseScaleX = 1f;
					Redline.BaseScaleY = 1f;
				}
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
				Redline.BaseScaleX = 1f;
				Redline.BaseScaleY = 1f;
			}
		}

		/// <summary>
		/// A resolution below 50 means the measured system scale is used; otherwise the resolution
		/// divided by 72 is used on both axes, so 144 gives 2, and LoadedResolution then keeps
		/// LoadDPI from replacing it.
		/// </summary>
		private void PreferenceKeg_OnPreferencesUpdated()
		{
			float resolution = APreferences.Keg.Resolution;
			if (resolution < 50f)
			{
				Redline.BaseScaleX = Redline.SystemBaseScaleX;
				Redline.BaseScaleY = Redline.SystemBaseScaleY;
			}
			else
			{
				float num = resolution / 72f;
				Redline.BaseScaleX = num;
				Redline.BaseScaleY = num;
				Redline.LoadedResolution = true;
			}
			// When the ignore flag is set while font repair on open is on, both are turned off.
			if (APreferences.Keg.RepairFontsOnOpenIgnore && APreferences.Keg.RepairFontsOnOpen.IsNotNullAndTrue())
			{
				APreferences.Keg.RepairFontsOnOpenIgnore = false;
				APreferences.Keg.RepairFontsOnOpen = new bool?(false);
			}
		}

		public string VersionNumber
		{
			get
			{
				return UtilitiesFactory.Worker.GetBrand().BuildVersion;
			}
		}

		/// <summary>
		/// Copies view mode into the context model and, when the markup mode feature is enabled,
		/// shows the view-mode notice through the show-again manager.
		/// </summary>
		protected void OnViewModeChanged(object sender, EventArgs e)
		{
			this._revuContextModel.IsViewMode = Revu.Application.IsInViewMode;
			if (Revu.Application.IsInViewMode && this.EntitlementService.IsFeatureEnabled("Application.MarkupMode"))
			{
				this.DialogShowAgainManager.ShowDialog(DialogQuestion.DialogQuestionEnum.OK, DialogMessage.DialogMessageEnum.Msg, null, Revu.Application.Title, CoreLoc.Translated.StrViewModeMessage, KEY_ViewModeMsg, false);
			}
		}

		/// <summary>
		/// _features is null until OnInitialize registers them, so entitlement changes before that
		/// are ignored.
		/// </summary>
		private void OnEntitlementChanged(object sender, EventArgs e)
		{
			if (this._features != null)
			{
				this._features.RefreshDisplay();
			}
		}

		private void NamedUserTokenCacheBeforeLoginLoadCachedUser()
		{
			this.UpdateActiveUserData();
		}

		/// <summary>
		/// The cloud address comes from the host name provider and becomes null without one.
		/// </summary>
		private void NamedUserTokenCacheUserSignedIn(Func<Task<string>> userToken, Func<Task<Tuple<string, string>>> getUserIdTokenAndAccessToken, IHostnameProvider hostNameProvider)
		{
			this.UpdateActiveUserData();
			this.MirilixCloudUrl = ((hostNameProvider != null) ? hostNameProvider.MirilixCloud : null);
		}

		private void NamedUserTokenCacheUserSignedOut()
		{
			this.UpdateActiveUserData();
		}

		/// <summary>
		/// A missing or non-numeric serial number leaves value at 0 for the update process.
		/// </summary>
		private InAppUpdateProcess CreateInAppUpdate()
		{
			int.TryParse(GenericRegistryValues.SerialNumberFromRegistry, out var value);
			IUtilitiesFactory worker = UtilitiesFactory.Worker;
			IBrandManager brand = worker.GetBrand();
			IAnalytics analytics = worker.GetAnalytics();
			UpdateClientFactory factory = new UpdateClientFactory(worker.GetHttpClientFactory(), worker.GetStudioDiscoveryService(), brand.GetUserAgent());
			return new InAppUpdateProcess(factory, brand, value, PDFUtil.Report, analytics);
		}

		/// <summary>
		/// Awaiting this creates the update process on first use.
		/// </summary>
		public async Task CheckForUpdatesAsync(InAppUpdateProcess.UPDATE_INVOKER updateInvoker = InAppUpdateProcess.UPDATE_INVOKER.Startup)
		{
			await this._inAppUpdate.Value.CheckForUpdatesAsync(updateInvoker);
		}

		public bool OnRedlineShutdownIsEmpty()
		{
			return this.OnRedlineShutdown == null;
		}

		/// <summary>
		/// The show-again key includes the version number, so a choice not to show it again applies
		/// to that version number only.
		/// </summary>
		private void ExtremeMissingFeaturesWarning()
		{
			string pMsg = CoreLoc.Translated.WarnStrExtremeFeaturesMissing;
			this.DialogShowAgainManager.ShowDialog(DialogQuestion.DialogQuestionEnum.OK, DialogMessage.DialogMessageEnum.Warn, null, Revu.Application.Title, pMsg, "RegEXtreme" + this.VersionNumber, true);
		}

		/// <summary>
		/// Loads the DPI, marks loading complete so ActiveDocument starts returning documents,
		/// raises OnRedlineLoadComplete, and then queues the replay of messages held back while the
		/// window had no handle.
		/// </summary>
		public void DoLoad()
		{
			this.LoadDPI();
			this._isRedlineLoadComplete = true;
			if (this.OnRedlineLoadComplete != null)
			{
				this.OnRedlineLoadComplete();
			}
			this.GetInvoker().BeginInvoke(new Handler(this.ProcessMessageDelayList), Array.Empty<object>());
		}

		/// <summary>
		/// Runs each held call in the order it was queued; a call that throws stops the rest.
		/// </summary>
		private void ProcessMessageDelayList()
		{
			foreach (MessageDelayItem current in this._messageDelayList)
			{
				current.Execute();
			}
		}

		/// <summary>
		/// Sets Closing first, so event raisers and refreshes triggered while the documents close
		/// do nothing. Errors are reported, and the camera log handler is removed and the log ended
		/// even after an error.
		/// </summary>
		public void DoClose(bool pSavePreferences)
		{
			try
			{
				this.Closing = true;
				_ = this.ActiveDocumentContext;
				if (this.OnRedlineClosing != null)
				{
					this.OnRedlineClosing();
				}
				bool flag = false;
				// Documents are analyzed and closed only when the collection does not hold preview
				// documents.
				if (!this._documents.IsPreviewDocs)
				{
					foreach (DradeZa.Document document in this._documents)
					{
						if (document.DMSDocument != null)
						{
							flag = true;
						}
						PageAnalyticsHelper.Instance.AnalyzeContentOnRelease(document);
					}
					// The second argument is false as soon as any document has a DMS link, true
					// otherwise.
					this._documents.CloseAll(false, !flag);
				}
				PageAnalyticsHelper.EventTrackExperience();
				SecurityHandlerFileOpen.Destruct();
				JavaScriptGlobalManager.Shutdown();
				if (pSavePreferences)
				{
					this.PreferenceManager.Save();
				}
				// Tool set cloud sync is disconnected synchronously, blocking until
				// DisconnectAsync finishes, and only in 64-bit processes with the tool sets
				// feature flag on.
				if (Mirilix.FeatureFlags.Core.FeatureFlagsCollection.Current[Mirilix.FeatureFlags.Core.FeatureFlagDefinition.StudioToolSets] && RuntimeInformation.ProcessArchitecture == Architecture.X64)
				{
					Task.Run(() => Revu.Application.ToolSetManager?.CloudToolSetSyncUtil?.DisconnectAsync()).Wait();
					Revu.Application.ToolSetManager?.ToolSetExchange?.Stop();
				}
				if (this.OnRedlineShutdown != null)
				{
					this.OnRedlineShutdown();
				}
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
			}
			// These two steps sit outside the try, so they run after every outcome of the shutdown
			// steps.
			MFCamera.LogMessage -= new Action<string>(this.MFCamera_LogMessage);
			PDFUtil.Report.EndLog();
		}

		private void MFCamera_LogMessage(string pMessage)
		{
			PDFUtil.Report.Msg("MFCamera", pMessage);
		}

		/// <summary>
		/// Every lookup is tracked in analytics with the filter name; only one specific filter name
		/// yields a file-open security handler, and any other returns null.
		/// </summary>
		private ISecurityHandler Documents_GetThirdPartyExtendedSecurityHandlers(DocSecurityManager pDocSecurityManager, string pFilter)
		{
			this.Analytics.EventTrack((Enum)AnalyticsCategory.POI, "ThirdPartyPDFSecurity", pFilter);
			if (pFilter == "FOPN_foweb")
			{
				return new SecurityHandlerFileOpen(pDocSecurityManager);
			}
			return null;
		}

		/// <summary>
		/// Handlers share one argument object, so the result reflects Cancel after all of them ran;
		/// a handler that sets it and no later handler that clears it makes this return false. With
		/// no handlers the result is true.
		/// </summary>
		public bool DoOnBeforeCheckClosingDocuments()
		{
			if (this.OnBeforeCheckClosingDocuments != null)
			{
				EventArgsCheckClosing eventArgsCheckClosing = new EventArgsCheckClosing();
				this.OnBeforeCheckClosingDocuments(eventArgsCheckClosing);
				if (eventArgsCheckClosing.Cancel)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Like most raisers below, this one does nothing while Closing is true.
		/// </summary>
		public void DoDocumentPropertiesUpdate()
		{
			if (this.Closing)
			{
				return;
			}
			if (this.OnDocumentPropertiesUpdate != null)
			{
				this.OnDocumentPropertiesUpdate();
			}
		}

		public void DoSpacesUpdate(DradeZa.Document pDocument)
		{
			if (this.Closing)
			{
				return;
			}
			if (this.OnSpacesUpdate != null)
			{
				this.OnSpacesUpdate(pDocument);
			}
		}

		public void DoBeforeDocumentContextSwitch(DocumentContext pOldDocumentContext, DocumentContext pNewDocumentContext)
		{
			if (this.Closing)
			{
				return;
			}
			if (this.OnBeforeDocumentContextSwitch != null)
			{
				this.OnBeforeDocumentContextSwitch(pOldDocumentContext, pNewDocumentContext);
			}
		}

		public void DoBeforeDocumentContextPageSwitch(DocumentContext pDocumentContext)
		{
			if (this.Closing)
			{
				return;
			}
			if (this.OnBeforeDocumentContextPageSwitch != null)
			{
				this.OnBeforeDocumentContextPageSwitch(pDocumentContext);
			}
		}

		/// <summary>
		/// Notifies the core dispatcher before this class's handlers, then activates the new
		/// document and schedules a display refresh; a null context still reaches the handlers.
		/// </summary>
		public void DoDocumentContextSwitch(DocumentContext pDocumentContext)
		{
			if (this.Closing)
			{
				return;
			}

			// Runs before OnDocumentContextSwitch, so dispatcher listeners see the switch first.
			EventsCore.Dispatcher.RaiseDocumentContextSwitch(pDocumentContext);

			if (this.OnDocumentContextSwitch != null)
			{
				this.OnDocumentContextSwitch(pDocumentContext);
			}
			if (pDocumentContext != null && pDocumentContext.Document != null)
			{
				pDocumentContext.Document.Activate();
			}
			this.RefreshDisplay();
		}

		/// <summary>
		/// Unlike most raisers here, this one also fires while Closing is true.
		/// </summary>
		public void DoDocumentContextOpened(DocumentContext pDocumentContext, bool pActive)
		{
			if (this.OnDocumentContextOpened != null)
			{
				this.OnDocumentContextOpened(pDocumentContext, pActive);
			}
		}

		/// <summary>
		/// Marshals asynchronously: a call from another thread is queued and returns at once.
		/// </summary>
		public void DoDocumentContextSettled(IDocumentContextCore pDocumentContext)
		{
			if (this.Closing)
			{
				return;
			}
			if (this.GetInvoker().InvokeRequired)
			{
				this.GetInvoker().BeginInvoke(new HandlerDocumentContext(this.DoDocumentContextSettled), new object[]
				{
					pDocumentContext
				});
				return;
			}
			if (this.OnDocumentContextSettled != null)
			{
				this.OnDocumentContextSettled(pDocumentContext);
			}
		}

		public void DoDocumentContextUpdate(DocumentContext pDocumentContext, bool pFollowing)
		{
			if (this.Closing)
			{
				return;
			}
			if (this.OnDocumentContextUpdate != null)
			{
				this.OnDocumentContextUpdate(pDocumentContext, pFollowing);
			}
		}

		public void DoPackageDocumentSwitch(PackageDocument pPackage)
		{
			if (this.Closing)
			{
				return;
			}
			if (this.OnPackageDocumentSwitch != null)
			{
				this.OnPackageDocumentSwitch(pPackage);
			}
		}

		public void DoBeforePackageDocumentClose(PackageDocument pPackage)
		{
			if (this.Closing)
			{
				return;
			}
			if (this.OnBeforePackageDocumentClose != null)
			{
				this.OnBeforePackageDocumentClose(pPackage);
			}
		}

		/// <summary>
		/// Raises the page switch for the active context on the current thread.
		/// </summary>
		public void DoDocumentContextPageSwitch()
		{
			if (this.Closing)
			{
				return;
			}
			if (this.OnDocumentContextPageSwitch != null)
			{
				this.OnDocumentContextPageSwitch(this.ActiveDocumentContext);
			}
		}

		/// <summary>
		/// Marshals synchronously, so a caller on another thread waits until the handlers have run.
		/// </summary>
		public void DoDocumentContextPageSwitch(DocumentContext pDocumentContext)
		{
			if (this.Closing)
			{
				return;
			}
			if (this.OnDocumentContextPageSwitch != null)
			{
				IMainThreadInvoker invoker = this.GetInvoker();
				if (invoker.InvokeRequired)
				{
					invoker.Invoke(this.OnDocumentContextPageSwitch, new object[]
					{
						pDocumentContext
					});
					return;
				}
				this.OnDocumentContextPageSwitch(pDocumentContext);
			}
		}

		/// <summary>
		/// Refreshes the display after the handlers only when pRefreshDisplay is true.
		/// </summary>
		public void DoBeforeDocumentContextClose(DocumentContext pDocumentContext, bool pRefreshDisplay)
		{
			if (this.Closing)
			{
				return;
			}
			if (this.OnBeforeDocumentContextClose != null)
			{
				this.OnBeforeDocumentContextClose(pDocumentContext);
			}
			if (pRefreshDisplay)
			{
				this.RefreshDisplay();
			}
		}

		public void DoDocumentContextClosed(DocumentContext pDocumentContext)
		{
			if (this.Closing)
			{
				return;
			}
			if (this.OnDocumentContextClosed != null)
			{
				this.OnDocumentContextClosed(pDocumentContext);
			}
		}

		/// <summary>
		/// Resets the active annotation after the handlers have seen the outgoing view.
		/// </summary>
		public void DoBeforeViewSwitch(DocumentView pOldDocumentView)
		{
			if (this.Closing)
			{
				return;
			}
			if (this.OnBeforeViewSwitch != null)
			{
				this.OnBeforeViewSwitch(pOldDocumentView);
			}
			Revu.Application.ResetActiveAnnotation();
		}

		public void DoViewSwitch(DocumentView pDocumentView)
		{
			if (this.Closing)
			{
				return;
			}
			if (this.OnViewSwitch != null)
			{
				this.OnViewSwitch(pDocumentView);
			}
			this.RefreshDisplay();
		}

		/// <summary>
		/// The page set, selected pages and studio panel raisers below do not check Closing.
		/// </summary>
		public void DoPageSetOpened(PageSetBEXFile pPageSetBEXFile)
		{
			if (this.OnPageSetOpened != null)
			{
				this.OnPageSetOpened(pPageSetBEXFile);
			}
		}

		public void DoSelectedPagesUpdate()
		{
			if (this.OnSelectedPagesUpdate != null)
			{
				this.OnSelectedPagesUpdate();
			}
		}

		public void DoPageSetUpdate(PageSetBEXFile pPageSetBEXFile)
		{
			if (this.OnPageSetUpdate != null)
			{
				this.OnPageSetUpdate(pPageSetBEXFile);
			}
		}

		public void DoPageSetSaved(PageSetBEXFile pPageSetBEXFile)
		{
			if (this.OnPageSetSaved != null)
			{
				this.OnPageSetSaved(pPageSetBEXFile);
			}
		}

		public void DoPageSetClosed(PageSetBEXFile pPageSetBEXFile)
		{
			if (this.OnPageSetClosed != null)
			{
				this.OnPageSetClosed(pPageSetBEXFile);
			}
		}

		public void DoPageSetBatchMatch(PageSetBEXFile pPageSetBEXFile)
		{
			if (this.OnPageSetBatchMatch != null)
			{
				this.OnPageSetBatchMatch(pPageSetBEXFile);
			}
		}

		public void DoPageSetOverlayPages(PageSetBEXFile pPageSetBEXFile)
		{
			if (this.OnPageSetOverlayPages != null)
			{
				this.OnPageSetOverlayPages(pPageSetBEXFile);
			}
		}

		public void DoRefreshStudioPanel()
		{
			if (this.OnRefreshStudioPanel != null)
			{
				this.OnRefreshStudioPanel();
			}
		}

		/// <summary>
		/// Always queued asynchronously, even on the main thread, so handlers run after the caller
		/// returns; it also ignores Closing.
		/// </summary>
		public void DoAnnotationsLoaded(DradeZa.Document pDocument)
		{
			if (this.OnAnnotationsLoaded != null)
			{
				this.GetInvoker().BeginInvoke(this.OnAnnotationsLoaded, new object[]
				{
					pDocument
				});
			}
		}

		/// <summary>
		/// Schedules a display refresh after the handlers.
		/// </summary>
		public void DoAnnotationsSwitch(List<Annotation> pAnnotations)
		{
			if (this.Closing)
			{
				return;
			}
			if (this.OnAnnotationsSwitch != null)
			{
				this.OnAnnotationsSwitch(pAnnotations);
			}
			this.RefreshDisplay();
		}

		public void DoFocusedAnnotationSwitch(Annotation pAnnotation)
		{
			if (this.Closing)
			{
				return;
			}
			if (this.OnFocusedAnnotationSwitch != null)
			{
				this.OnFocusedAnnotationSwitch(pAnnotation);
			}
		}

		public void DoAnnotationPrimarySwitch(Annotation pAnnotation)
		{
			if (this.Closing)
			{
				return;
			}
			if (this.OnAnnotationPrimarySwitch != null)
			{
				this.OnAnnotationPrimarySwitch(pAnnotation);
			}
			this.RefreshDisplay();
		}

		public void DoAnnotation3DSwitch()
		{
			if (this.Closing)
			{
				return;
			}
			if (this.OnAnnotation3DSwitch != null)
			{
				this.OnAnnotation3DSwitch();
			}
		}

		public void DoAnnotation3DPartSelected(SceneNode part3D, List<SceneNode> selectedParts)
		{
			if (this.Closing)
			{
				return;
			}
			if (this.OnAnnotation3DPartSelected != null)
			{
				this.OnAnnotation3DPartSelected(part3D, selectedParts);
			}
		}

		/// <summary>
		/// Refreshes the first view showing the context; a context with no view gives null and
		/// nothing happens.
		/// </summary>
		public void DoViewRefresh(DocumentContext pDocumentContext)
		{
			DocumentView pDocumentView = this.DocumentViews.FirstOrDefault((DocumentView dv) => dv.DocumentContext == pDocumentContext);
			this.DoViewRefresh(pDocumentView);
		}

		/// <summary>
		/// While suspended the view is queued once with no flags, and an existing entry keeps its
		/// flags. Otherwise handlers run before the view refreshes itself and a display refresh is
		/// scheduled.
		/// </summary>
		public void DoViewRefresh(DocumentView pDocumentView)
		{
			if (this.Closing || pDocumentView == null)
			{
				return;
			}
			if (this.Suspended)
			{
				if (!this._suspendedDocumentViewsToRefresh.ContainsKey(pDocumentView))
				{
					this._suspendedDocumentViewsToRefresh.Add(pDocumentView, RefreshFlags.None);
				}
				return;
			}
			if (this.OnViewRefresh != null)
			{
				this.OnViewRefresh(pDocumentView);
			}
			pDocumentView.DoViewRefresh(RefreshFlags.None);
			this.RefreshDisplay();
		}

		/// <summary>
		/// While suspended each view's queued flags are ORed with the new ones, so a ReloadPages
		/// request followed by a ReloadAnnotations request replays both.
		/// </summary>
		public void DoViewRefreshAllViews(RefreshFlags flags)
		{
			if (this.Closing)
			{
				return;
			}
			if (this.Suspended)
			{
				foreach (DocumentView current in this.DocumentViews)
				{
					if (this._suspendedDocumentViewsToRefresh.ContainsKey(current))
					{
						this._suspendedDocumentViewsToRefresh[current] |= flags;
					}
					else
					{
						this._suspendedDocumentViewsToRefresh.Add(current, flags);
					}
				}
				return;
			}
			foreach (DocumentView current2 in this.DocumentViews)
			{
				if (this.OnViewRefresh != null)
				{
					this.OnViewRefresh(current2);
				}
				current2.DoViewRefresh(flags);
			}
			this.RefreshDisplay();
		}

		/// <summary>
		/// Refreshes the views whose context document is in the set; a view without a context tests
		/// null and matches only if the set contains null.
		/// </summary>
		public void DoViewRefresh(IEnumerable<DradeZa.Document> pDocuments, RefreshFlags flags)
		{
			if (this.Closing || pDocuments == null)
			{
				return;
			}
			HashSet<DradeZa.Document> docSet = new HashSet<DradeZa.Document>(pDocuments);
			if (this.Suspended)
			{
				foreach (DocumentView current in this.DocumentViews)
				{
					DocumentContext documentContext = current.DocumentContext;
					if (docSet.Contains((documentContext != null) ? documentContext.Document : null))
					{
						if (this._suspendedDocumentViewsToRefresh.ContainsKey(current))
						{
							this._suspendedDocumentViewsToRefresh[current] |= flags;
						}
						else
						{
							this._suspendedDocumentViewsToRefresh.Add(current, flags);
						}
					}
				}
				return;
			}
			foreach (DocumentView current2 in this.DocumentViews)
			{
				DocumentContext documentContext2 = current2.DocumentContext;
				if (docSet.Contains((documentContext2 != null) ? documentContext2.Document : null))
				{
					if (this.OnViewRefresh != null)
					{
						this.OnViewRefresh(current2);
					}
					current2.DoViewRefresh(flags);
				}
			}
			this.RefreshDisplay();
		}

		/// <summary>
		/// Models that aren't PDF document models are ignored.
		/// </summary>
		public void DoViewRefresh(IDocumentModel pDocument, RefreshFlags flags)
		{
			PDFDocumentModel pDocumentModel = pDocument as PDFDocumentModel;
			if (pDocumentModel != null)
			{
				this.DoViewRefresh(pDocumentModel.GetInternalDocument(), flags);
			}
		}

		/// <summary>
		/// While suspended matching views are queued with merged flags; otherwise handlers run and
		/// each matching view refreshes.
		/// </summary>
		public void DoViewRefresh(DradeZa.Document pDocument, RefreshFlags flags)
		{
			if (this.Closing || pDocument == null)
			{
				return;
			}
			// During an add-annotation interaction a refresh aimed at the temporary document is
			// redirected to the active document.
			if (pDocument == this.TempDocument && this.InputManager.CurrentInteraction is IAddAnnotation)
			{
				pDocument = this.ActiveDocument;
			}
			if (this.Suspended)
			{
				foreach (DocumentView current in this.DocumentViews)
				{
					DocumentContext documentContext = current.DocumentContext;
					if (((documentContext != null) ? documentContext.Document : null) == pDocument)
					{
						if (this._suspendedDocumentViewsToRefresh.ContainsKey(current))
						{
							this._suspendedDocumentViewsToRefresh[current] |= flags;
						}
						else
						{
							this._suspendedDocumentViewsToRefresh.Add(current, flags);
						}
					}
				}
				return;
			}
			foreach (DocumentView current2 in this.DocumentViews)
			{
				DocumentContext documentContext2 = current2.DocumentContext;
				if (((documentContext2 != null) ? documentContext2.Document : null) == pDocument)
				{
					if (this.OnViewRefresh != null)
					{
						this.OnViewRefresh(current2);
					}
					current2.DoViewRefresh(flags);
				}
			}
			this.RefreshDisplay();
		}

		/// <summary>
		/// True while at least one DoSuspendRefresh call has not been matched.
		/// </summary>
		public bool Suspended
		{
			get
			{
				return this._suspendRefreshCounter > 0;
			}
		}

		/// <summary>
		/// Calls nest, and OnSuspendRefresh fires only on the change from 0 to 1. Suspend twice and
		/// resume once and refreshes are still queued; the second resume replays them.
		/// </summary>
		public void DoSuspendRefresh()
		{
			if (this.Closing)
			{
				return;
			}
			this._suspendRefreshCounter++;
			if (this._suspendRefreshCounter == 1 && this.OnSuspendRefresh != null)
			{
				this.OnSuspendRefresh();
			}
		}

		public void DoPageInActiveView(DradeZa.Page pPage)
		{
			if (this.OnPageInActiveView != null)
			{
				this.OnPageInActiveView(pPage);
			}
		}

		public void DoPageNotInActiveView(DradeZa.Page pPage)
		{
			if (this.OnPageNotInActiveView != null)
			{
				this.OnPageNotInActiveView(pPage);
			}
		}

		/// <summary>
		/// At zero or below, each queued view gets OnViewRefresh and its merged flags, the queue is
		/// cleared, one display refresh is scheduled and OnResumeRefresh fires. While Closing
		/// nothing changes, not even the counter.
		/// </summary>
		public void DoResumeRefresh()
		{
			if (this.Closing)
			{
				return;
			}
			this._suspendRefreshCounter--;
			if (this._suspendRefreshCounter <= 0)
			{
				foreach (KeyValuePair<DocumentView, RefreshFlags> current in this._suspendedDocumentViewsToRefresh)
				{
					DocumentView key = current.Key;
					RefreshFlags value = current.Value;
					if (this.OnViewRefresh != null)
					{
						this.OnViewRefresh(key);
					}
					key.DoViewRefresh(value);
				}
				this._suspendedDocumentViewsToRefresh.Clear();
				this.RefreshDisplay();
				if (this.OnResumeRefresh != null)
				{
					this.OnResumeRefresh();
				}
			}
		}

		/// <summary>
		/// Raised asynchronously when called off the main thread; with no invoker, handlers run
		/// directly.
		/// </summary>
		public void DoScaleUpdated(DocumentContext pDocumentContext)
		{
			if (this.OnScaleUpdated != null)
			{
				IMainThreadInvoker mainThreadInvoker = this.GetInvoker();
				if (mainThreadInvoker != null && mainThreadInvoker.InvokeRequired)
				{
					mainThreadInvoker.BeginInvoke(this.OnScaleUpdated, new object[]
					{
						pDocumentContext
					});
					return;
				}
				this.OnScaleUpdated(pDocumentContext);
			}
		}

		public void DoDocumentCustomColumnsUpdated(DradeZa.Document pDoc)
		{
			if (this.OnDocumentCustomColumnsUpdated != null)
			{
				this.OnDocumentCustomColumnsUpdated(pDoc);
			}
		}

		/// <summary>
		/// Stores the state in the static flag before the handlers run.
		/// </summary>
		public void DoFullScreenToggle(bool pFullScreen)
		{
			Redline.FullScreen = pFullScreen;
			if (this.OnFullScreenToggle != null)
			{
				this.OnFullScreenToggle(pFullScreen);
			}
		}

		public void DoFullScreenInitialLoad(bool pFullScreen)
		{
			Redline.FullScreen = pFullScreen;
			if (this.OnFullScreenInitialLoad != null)
			{
				this.OnFullScreenInitialLoad(pFullScreen);
			}
		}

		/// <summary>
		/// Shows the error over the main parent window.
		/// </summary>
		public void DoErrorMessage(string pMsg)
		{
			this.DoErrorMessage(pMsg, this.ParentWindow);
		}

		/// <summary>
		/// Queued for DoLoad while the window has no valid handle, marshalled synchronously to the
		/// main thread, and replaced by InterceptDialogMessages when a handler is attached. The
		/// queued and marshalled calls use the one-argument overload, so they show the dialog over
		/// ParentWindow instead of pParentWindow.
		/// </summary>
		public void DoErrorMessage(string pMsg, IWin32Window pParentWindow)
		{
			IMainThreadInvoker invoker = this.GetInvoker();
			if (!Revu.Application.ParentWindowHasValidHandle)
			{
				this._messageDelayList.Add(new MessageDelayItem(new HandlerString(this.DoErrorMessage), new object[]
				{
					pMsg
				}));
				return;
			}
			if (invoker.InvokeRequired)
			{
				invoker.Invoke(new HandlerString(this.DoErrorMessage), new object[]
				{
					pMsg
				});
				return;
			}
			if (this.InterceptDialogMessages != null)
			{
				this.InterceptDialogMessages(DialogMessage.DialogMessageEnum.Err, pMsg);
				return;
			}
			DialogMessage dialogMessage = new DialogMessage(DialogMessage.DialogMessageEnum.Err, pMsg);
			dialogMessage.ShowDialog(pParentWindow);
		}

		/// <summary>
		/// Same steps with a help link; an intercept handler receives only the message, not the
		/// link.
		/// </summary>
		public void DoErrorMessage(string pMsg, string pHelpURL)
		{
			IMainThreadInvoker invoker = this.GetInvoker();
			if (!Revu.Application.ParentWindowHasValidHandle)
			{
				this._messageDelayList.Add(new MessageDelayItem(new HandlerStringString(this.DoErrorMessage), new object[]
				{
					pMsg,
					pHelpURL
				}));
				return;
			}
			if (invoker.InvokeRequired)
			{
				invoker.Invoke(new HandlerStringString(this.DoErrorMessage), new object[]
				{
					pMsg,
					pHelpURL
				});
				return;
			}
			if (this.InterceptDialogMessages != null)
			{
				this.InterceptDialogMessages(DialogMessage.DialogMessageEnum.Err, pMsg);
				return;
			}
			DialogMessage dialogMessage = new DialogMessage(DialogMessage.DialogMessageEnum.Err, pMsg, pHelpURL);
			dialogMessage.ShowDialog(this.ParentWindow);
		}

		/// <summary>
		/// Always logs the message first. With a core instance it queues the message when the
		/// window handle is zero, marshals itself with BeginInvoke or Invoke as pBeginInvoke asks,
		/// or shows the dialog; before any instance exists it shows the dialog over the static
		/// parent window at once.
		/// </summary>
		public static void DoErrorMessageStatic(string pMsg, string pHelpURL, bool pBeginInvoke = false)
		{
			PDFUtil.Report.Err(pMsg);
			if (Redline.Core != null)
			{
				IWin32Window parentWindow = Redline.Core.ParentWindow;
				IMainThreadInvoker invoker = Redline.Core.GetInvoker();
				// The queued entry holds the instance's two-argument DoErrorMessage, so the later
				// replay does not log the message again.
				if (parentWindow.Handle == IntPtr.Zero)
				{
					((Redline)Redline.Core)._messageDelayList.Add(new MessageDelayItem(new HandlerStringString(((Redline)Redline.Core).DoErrorMessage), new object[]
					{
						pMsg,
						pHelpURL
					}));
					return;
				}
				// pBeginInvoke is passed along, so the marshalled call shows the dialog on the
				// main thread without queuing again.
				if (invoker.InvokeRequired)
				{
					if (pBeginInvoke)
					{
						invoker.BeginInvoke(new Action<string, string, bool>(Redline.DoErrorMessageStatic), new object[]
						{
							pMsg,
							pHelpURL,
							pBeginInvoke
						});
						return;
					}
					invoker.Invoke(new Action<string, string, bool>(Redline.DoErrorMessageStatic), new object[]
					{
						pMsg,
						pHelpURL,
						pBeginInvoke
					});
					return;
				}
				else
				{
					if (((Redline)Redline.Core).InterceptDialogMessages != null)
					{
						((Redline)Redline.Core).InterceptDialogMessages(DialogMessage.DialogMessageEnum.Err, pMsg);
						return;
					}
					DialogMessage dialogMessage = new DialogMessage(DialogMessage.DialogMessageEnum.Err, pMsg, pHelpURL);
					dialogMessage.ShowDialog(parentWindow);
					return;
				}
			}
			else
			{
				DialogMessage dialogMessage2 = new DialogMessage(DialogMessage.DialogMessageEnum.Err, pMsg, pHelpURL);
				dialogMessage2.ShowDialog(Revu.ParentWindowStatic);
			}
		}

		/// <summary>
		/// Same queue, marshal and intercept steps as DoErrorMessage, with the warning type; the
		/// dialog is disposed after it closes.
		/// </summary>
		public void DoWarningMessage(string pMsg)
		{
			IMainThreadInvoker invoker = this.GetInvoker();
			if (!Revu.Application.ParentWindowHasValidHandle)
			{
				this._messageDelayList.Add(new MessageDelayItem(new HandlerString(this.DoWarningMessage), new object[]
				{
					pMsg
				}));
				return;
			}
			if (invoker.InvokeRequired)
			{
				invoker.Invoke(new HandlerString(this.DoWarningMessage), new object[]
				{
					pMsg
				});
				return;
			}
			if (this.InterceptDialogMessages != null)
			{
				this.InterceptDialogMessages(DialogMessage.DialogMessageEnum.Warn, pMsg);
				return;
			}
			DialogMessage dialogMessage = new DialogMessage(DialogMessage.DialogMessageEnum.Warn, pMsg);
			dialogMessage.ShowDialog(this.ParentWindow);
			dialogMessage.Dispose();
		}

		public void DoWarningMessage(string pMsg, string pHelpURL)
		{
			IMainThreadInvoker invoker = this.GetInvoker();
			if (!Revu.Application.ParentWindowHasValidHandle)
			{
				this._messageDelayList.Add(new MessageDelayItem(new HandlerStringString(this.DoWarningMessage), new object[]
				{
					pMsg,
					pHelpURL
				}));
				return;
			}
			if (invoker.InvokeRequired)
			{
				invoker.Invoke(new HandlerStringString(this.DoWarningMessage), new object[]
				{
					pMsg,
					pHelpURL
				});
				return;
			}
			if (this.InterceptDialogMessages != null)
			{
				this.InterceptDialogMessages(DialogMessage.DialogMessageEnum.Warn, pMsg);
				return;
			}
			DialogMessage dialogMessage = new DialogMessage(DialogMessage.DialogMessageEnum.Warn, pMsg, pHelpURL);
			dialogMessage.ShowDialog(this.ParentWindow);
			dialogMessage.Dispose();
		}

		/// <summary>
		/// Same queue, marshal and intercept steps for an informational message; the dialog is
		/// disposed after it closes.
		/// </summary>
		public void DoMessage(string pMsg)
		{
			IMainThreadInvoker invoker = this.GetInvoker();
			if (!Revu.Application.ParentWindowHasValidHandle)
			{
				this._messageDelayList.Add(new MessageDelayItem(new HandlerString(this.DoMessage), new object[]
				{
					pMsg
				}));
				return;
			}
			if (invoker.InvokeRequired)
			{
				invoker.Invoke(new HandlerString(this.DoMessage), new object[]
				{
					pMsg
				});
				return;
			}
			if (this.InterceptDialogMessages != null)
			{
				this.InterceptDialogMessages(DialogMessage.DialogMessageEnum.Msg, pMsg);
				return;
			}
			DialogMessage dialogMessage = new DialogMessage(DialogMessage.DialogMessageEnum.Msg, pMsg);
			dialogMessage.ShowDialog(this.ParentWindow);
			dialogMessage.Dispose();
		}

		/// <summary>
		/// Target of the core logging hook set in the static constructor; it only writes to the
		/// report log.
		/// </summary>
		public static void DoMessageDebug(string pMsg)
		{
			PDFUtil.Report.Msg(pMsg);
		}

		/// <summary>
		/// Queued until DoLoad while the window has no valid handle, run synchronously on the main
		/// thread otherwise.
		/// </summary>
		public void DoAction(Action pAction)
		{
			IMainThreadInvoker invoker = this.GetInvoker();
			if (!Revu.Application.ParentWindowHasValidHandle)
			{
				this._messageDelayList.Add(new MessageDelayItem(pAction, new object[0]));
				return;
			}
			if (invoker.InvokeRequired)
			{
				invoker.Invoke(pAction);
				return;
			}
			pAction();
		}

		public static void DoDebug(string pKey, string pVal)
		{
			PDFUtil.Report.Msg(pKey, pVal);
		}

		/// <summary>
		/// Holds a delegate and its arguments for a later call; DynamicInvoke checks them only at
		/// call time, so a count or type mismatch throws when the queue is replayed, not when the
		/// item is added.
		/// </summary>
		private class MessageDelayItem
		{
			private readonly Delegate _method;

			private readonly object[] _args;

			/// <summary>
			/// An empty argument array, as DoAction passes, matches a parameterless delegate.
			/// </summary>
			public MessageDelayItem(Delegate pMethod, params object[] pArgs)
			{
				this._method = pMethod;
				this._args = pArgs;
			}

			/// <summary>
			/// Returns the delegate's result, which the replay loop ignores.
			/// </summary>
			public object Execute()
			{
				return this._method.DynamicInvoke(this._args);
			}
		}
	}
}
