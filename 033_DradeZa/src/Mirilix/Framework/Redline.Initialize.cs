/*
 * Sets up the single Redline core object that the rest of the program reaches through Core. The
 * static constructor fills in default scale and registration state. Initialize then loads
 * registration data, builds the instance and creates its managers in a fixed order. The edition
 * found during registration decides which file filter the open dialog offers. CalculateBaseScale
 * turns the parent control's screen DPI into the scale factors used for drawing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Mirilix.Core.View2D;
using Mirilix.NORTEVEX.CrossSection;
using Mirilix.NORTEVEX.Rendering;
using Mirilix.Framework;
using Mirilix.Framework.DMS;
using Mirilix.Framework.JavaScript;
using Mirilix.Framework.Support;
using Mirilix.Framework.Support.Annotations;
using Mirilix.Framework.Support.Annotations.RichText;
using Mirilix.Framework.Support.AutoComplete;
using Mirilix.Framework.Support.DialogShowAgain;
using Mirilix.Framework.Support.PageMan;
using Mirilix.Framework.Support.Preferences;
using Mirilix.Framework.Support.Security;
using Mirilix.Framework.Support.SpellCheck;
using Mirilix.Framework.Support.Undo;
using Mirilix.Framework.Support.Units;
using Mirilix.Framework.User;
using Mirilix.Framework.View.Input;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Annotations.RichText;
using DradeZa.Util;
using DradeZa.Util.Logging;
using Mirilix.Registration;
using Mirilix.Utilities;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Properties;
using Report = DradeZa.Util.PDFUtil.Report;

namespace Mirilix.Framework
{
	public partial class Redline
	{
		public event Handler OnSelectedPagesUpdate;
		public event HandlerPageSet OnPageSetOpened;
		public event HandlerPageSet OnPageSetUpdate;
		public event HandlerPageSet OnPageSetSaved;
		public event HandlerPageSet OnPageSetClosed;
		public event HandlerDocument OnAnnotationsLoaded;
		public event HandlerAnnotationList OnAnnotationsSwitch;
		public event HandlerAnnotation OnAnnotationPrimarySwitch;
		public event HandlerAnnotation3D OnAnnotation3DSwitch;
		public event HandlerAnnotation3DPartSelected OnAnnotation3DPartSelected;
		public event Handler OnBeforeAnnotationsRebuild;
		public event HandlerDocumentString OnAnnotationsRebuild;
		public event Handler OnDocumentPropertiesUpdate;
		public event HandlerDocument OnSpacesUpdate;
		public event Handler OnDrawIdleStart;
		public event Handler OnDrawIdleStop;
		public event Handler OnSuspendRefresh;
		public event Handler OnResumeRefresh;
		public event HandlerCheckClosing OnBeforeCheckClosingDocuments;
		public event HandlerPreferencePanelList OnPreferencePanelsLoading;
		public event HandlerDocumentRetBool OnPropmtDocumentChangeSecurity;
		public event HandlerDocument OnDocumentChangeSecurity;
		public event HandlerDocument OnDocumentCustomColumnsUpdated;
		public event EventHandler<EventArgs> OnLeftProject;
		public event HandlerDocument OnPDFARefresh;
		public event HandlerCSIDfloat OnAnnotation3DUpdateCrossSectionValues;

		/// <summary>
		/// Raises the OnLeftProject event.
		/// </summary>
		public void RaiseOnLeftProject()
		{
			// The event is raised only when at least one handler is attached, so a null delegate
			// is never invoked.
			if (OnLeftProject != null)
				OnLeftProject(this, EventArgs.Empty);
		}

		/// <summary>
		/// Core stays null until Initialize has run, and a second Initialize call throws, so once
		/// set it never changes.
		/// </summary>
		public static Redline Core { get { return mRedlineCore; } }

		/// <summary>
		/// The static constructor runs once, before any static member is first used. It sets every
		/// base scale to 1.0, so the scale values can be used before CalculateBaseScale has
		/// measured the screen. It also attaches DoMessageDebug to the logging debug event.
		/// </summary>
		static Redline()
		{
			IS_CES_BUILD = false;
			mDefaultLevel = 3;
			SystemBaseScaleX = 1.0f;
			SystemBaseScaleY = 1.0f;
			BaseScaleX = 1.0f;
			BaseScaleY = 1.0f;
			mShowModifiedBaseScale = false;
			mRegistrationPortion = new RegStein(false, false);
			mRegistrationDataLoaded = false;
			mEdition = EditionEnum.Unknown;
			Mirilix.NORTEVEX.Logging.OnDoMessageDebug += new Mirilix.NORTEVEX.Logging.MsgHandler(DoMessageDebug);
		}

		/// <summary>
		/// The flag makes repeated calls keep the first result. pProductCodes[0] is the starting
		/// candidate, so the array must have at least one element. The best code is found first,
		/// because the version and the edition are both derived from it. The edition also depends
		/// on the license status returned by FindBestCode.
		/// </summary>
		public static void LoadRegistrationData(int[] pProductCodes)
		{
			if (mRegistrationDataLoaded)
				return;

			mSerialNumber = mRegistrationPortion.GetSerialNumber(pProductCodes);
			EnumLicenseStatus wLicenseStatus;
			mProductCode = mRegistrationPortion.FindBestCode(pProductCodes[0], pProductCodes, out wLicenseStatus);
			mVersionNumber = mRegistrationPortion.GetVersionNumber(mProductCode);
			mEdition = mRegistrationPortion.FindEdition((ProductCodeEnum)mProductCode, wLicenseStatus);
			// The flag is set only after all four lookups succeed, so a throwing lookup leaves the
			// next call free to retry.
			mRegistrationDataLoaded = true;
		}

		public static EditionEnum Edition { get { return mEdition; } }

		public static void Initialize(IRedlineContainer pContainer)
		{
			// The check runs before anything is built, so a repeated call changes no state.
			if (mRedlineCore != null)
				throw new Exception("Initialize may only be called once");

			// Registration is loaded before the constructor runs, because the constructor reads
			// the version number and serial number for the log and the edition for the open
			// filter.
			LoadRegistrationData(pContainer.ProductCodes);

			// CreateRedlineCore
			mRedlineCore = new Redline(pContainer);

			// CreateCoreStuff
			mRedlineCore.CreateCoreStuff();
		}

		/// <summary>
		/// Constructor for <see cref="Redline"/>.
		/// </summary>
		/// <param name="pContainer">
		/// Class deriving from <see cref="IRedlineContainer"/>.
		/// </param>
		private Redline(IRedlineContainer pContainer)
		{
			HighResResourceManager.Initialize(typeof(Properties.Resources), "Mirilix.Properties.Resources");

			m_Container = pContainer;

			m_MessageDelayList = new List<MessageDelayItem>();

			// The version and serial number passed here come from LoadRegistrationData.
			Report.StartLog(
				m_Container.LogFileName,
				m_Container.Title,
				mVersionNumber,
				mSerialNumber,
				true);		// Start the Log before creating the PDF

			mDocuments = new Documents();
			// Registration prompts, password prompts, destinations and actions raised by the
			// document collection are all routed to handlers on this instance.
			mDocuments.OnShowRegistration += new HandlerRetBool(this.ShowRegistration);
			mDocuments.OnPromptPassword += new HandlerDocumentPassword(this.DocumentsOnPromptPassword);			
			mDocuments.OnDestination += new HandlerDestination(this.RespondToDocumentDestination);
			mDocuments.OnAction += new HandlerAction(this.RespondToDocumentAction);

			mFileSaveAs = new SaveFileDialog();
			mFileSaveAs.Title = Properties.Resources.StrSaveAs;
			mFileSaveAs.DefaultExt = "pdf";
			mFileSaveAs.Filter = Properties.Resources.StrFilterPDFAllFiles;

			mFileOpenDialog = new OpenFileDialog();
			// The three CAD editions share one filter and Reader has its own. Every other edition,
			// including Unknown when registration found none, gets the general filter.
			switch (mEdition)
			{
			case EditionEnum.CAD:
			case EditionEnum.CADOem:
			case EditionEnum.CADCollaborative:
				mFileOpenDialog.Filter = Properties.Resources.StrFilterOpenFilesCAD;
				break;
			case EditionEnum.Reader:
				mFileOpenDialog.Filter = Properties.Resources.StrFilterOpenFilesReader;
				break;
			default:
				mFileOpenDialog.Filter = Properties.Resources.StrFilterOpenFiles;
				break;
			}
			mFileOpenDialog.Multiselect = true;

			mRedlineLoadComplete = false;
			mInClosing = false;
			mUpdateAviable = 0;

			// The timer is created disabled, so it raises no Tick until it is enabled. While
			// enabled, it ticks every 250 ms.
			mTimerRefreshUnlock = new Timer()
			{
				Enabled = false,
				Interval = 250,
			};
			mTimerRefreshUnlock.Tick += new System.EventHandler(this.RespondToTimerRefreshUnlock);

			mDisableBitmapStrings = false;

			mDMSManager = DMSManager.Get();

			// The subscription is to a static event, so PreferenceKeg holds a reference to this
			// instance.
			PreferenceKeg.OnPreferencesUpdated += new Handler(this.RaisePreferencesChanged);
		}

		/// <summary>
		/// The order matters here. Interactions are registered on the input manager right after it
		/// is created, before the container registers features and tabs. Tab post-load processing
		/// runs only after the container's OnInitialize. The remaining managers are created after
		/// that, and preferences are loaded once all of them exist.
		/// </summary>
		private void CreateCoreStuff()
		{
			mMootDocument = Documents.CreateTempDocument("Filename.pdf");
			mPagesSelected = new List<DradeZa.Annotations.Annotation>();

			mPreferenceManager = new PreferenceManager();
			mFeatureManager = new FeatureManager();
			m_InputManager = new InputManager();
			m_BatchAnnotationManager = new BatchAnnotationManager();
			m_AutoCompleteManager = new AutoCompleteManager(true);
			mRichTextManager = new RichTextManager();

			// This needs m_InputManager, which is created a few lines above.
			RegisterInteractions();

			m_FeatureRegistrar = m_Container.RegisterFeatures();
			m_TabRegistrar = m_Container.RegisterDockTabs();

			m_Container.OnInitialize();

			// This runs after OnInitialize, so the tabs registered by the container are processed
			// after the container itself has initialized.
			m_TabRegistrar.ProcessPostContainerLoaded();

			mDigitalIDManager = new DigitalIDManager();
			mPageManager = new PageManager();
			mTextManager = new TextManager();
			mJavaScriptManager = new JavaScriptManager();

			mPreferenceKegManager = new PreferenceKegManager();

			mAnnotationManager = new AnnotationManager();
			mSpellManager = new SpellManager();
			mUndoManager = new UndoManager();
			mUnitsManager = new UnitsManager();
			mDialogShowAgainManager = new DialogShowAgainManager();

			mPreferenceManager.Load();   // This should be last
		}

		/// <summary>
		/// Each interaction name is mapped to a factory delegate that builds its interaction mode.
		/// The input manager stores the factory rather than a ready-made mode.
		/// </summary>
		private void RegisterInteractions()
		{
			m_InputManager.RegisterInteraction("ZoomRectangle", new HandlerStringRetInteractionMode(CreateZoomRectangleMode));
			m_InputManager.RegisterInteraction("EditTextFieldContent", new HandlerStringRetInteractionMode(CreateEditTextFieldContentMode));
			m_InputManager.RegisterInteraction("EditComboBoxContent", new HandlerStringRetInteractionMode(CreateEditComboBoxContentMode));
			m_InputManager.RegisterInteraction("EditListBoxContent", new HandlerStringRetInteractionMode(CreateEditListBoxContentMode));
			m_InputManager.RegisterInteraction("GetColor", new HandlerStringRetInteractionMode(CreateGetColorMode));
			m_InputManager.RegisterInteraction("GetPoints", new HandlerStringRetInteractionMode(CreateGetPointsMode));
			m_InputManager.RegisterInteraction("GetRectangle", new HandlerStringRetInteractionMode(CreateGetRectangleMode));
			m_InputManager.RegisterInteraction("MultiSelect", new HandlerStringRetInteractionMode(CreateMultiSelectMode));
			m_InputManager.RegisterInteraction("Select", new HandlerStringRetInteractionMode(CreateSelectMode));
			m_InputManager.RegisterInteraction("SelectRectangle", new HandlerStringRetInteractionMode(CreateSelectRectangleMode));
			m_InputManager.RegisterInteraction("SelectRegion", new HandlerStringRetInteractionMode(CreateSelectRegionMode));
			m_InputManager.RegisterInteraction("SelectSnapshot", new HandlerStringRetInteractionMode(CreateSelectSnapshotMode));
			m_InputManager.RegisterInteraction("SelectText", new HandlerStringRetInteractionMode(CreateSelectTextMode));
			m_InputManager.RegisterInteraction("SelectView3DControl", new HandlerStringRetInteractionMode(CreateSelectView3DControlMode));
			m_InputManager.RegisterInteraction("ZoomTablet", new HandlerStringRetInteractionMode(CreateZoomTabletMode));
		}

		/// <summary>
		/// Both flags are set to false in the constructor.
		/// </summary>
		public bool IsRedlineLoadComplete { get { return mRedlineLoadComplete; } }
		public bool Closing { get { return mInClosing; } }

		/// <summary>
		/// Screen DPI is divided by 72 points per inch. For example, 96 DPI gives a scale of 1.333
		/// and 144 DPI gives 2.0. The system scales are always updated, but the working scales
		/// follow them only when mShowModifiedBaseScale is false.
		/// </summary>
		private void CalculateBaseScale()
		{
			try
			{
				Graphics wGraphics = m_Container.ParentControl.CreateGraphics();

				SystemBaseScaleX = (float)wGraphics.DpiX / 72f;
				SystemBaseScaleY = (float)wGraphics.DpiY / 72f;

				if (!mShowModifiedBaseScale)
				{
					BaseScaleX = SystemBaseScaleX;
					BaseScaleY = SystemBaseScaleY;
				}

				wGraphics.Dispose();
			}
			catch (Exception e)
			{
				// On failure, the working scales fall back to 1.0 even when a modified scale was
				// in use. The system scales keep whatever values they held before.
				Report.Err(e);

				BaseScaleX = 1.0f;
				BaseScaleY = 1.0f;
			}
		}
	}
}
