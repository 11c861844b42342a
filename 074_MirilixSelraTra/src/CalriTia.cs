/*
 * A COM add-in that Excel loads through IDTExtensibility2; it also supplies ribbon markup and
 * callbacks through IRibbonExtensibility. OnConnection stores the host, subscribes to right-click
 * on sheets and creates the NorveRelAPIManager, reconnecting live links when the workbook already
 * has them. The right-click handler records three flags about the clicked range. GetVisible reads
 * those flags to show or hide menu items, and DoExcelLiveLinkAction passes the clicked control to
 * the manager. OnDisconnection unsubscribes, releases the manager and clears every reference.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Windows.Forms;

using Microsoft.Win32;

using Mirilix.SelraTra.Properties;
using Mirilix.Core.Brand;
using Mirilix.Core.Entitlement;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Redline;

using stdole;

using IApp = Microsoft.Office.Interop;
using Office = Microsoft.Office.Core;
using Extensibility;

namespace Mirilix.SelraTra
{
	[Guid("D29714E2-2832-4479-B6FF-C8D88B822021")]
	[ProgId("SelraTra21.Addin")]
	[ComVisible(true)]
	public partial class CalriTia : IDTExtensibility2, Office.IRibbonExtensibility
	{
		/// <summary>
		/// Evaluated once, when the type is first used. LoadAssembly looks under a registry key
		/// built from the brand's product year, so each year reads its own key.
		/// </summary>
		private static readonly string ADDIN_YEAR = UtilitiesFactory.Worker.GetBrand().ProductYear;
		private static readonly string REVU_INSTALL_KEY = @"Software\Mirilix Software\" + ADDIN_YEAR;
		private static readonly string REVU_SUB_FOLDER = @"Revu";
		private static readonly string INSTALL_FOLDER = @"InstallFolder";

		private IApp.Excel.Application m_oExcelApp;
		private object m_oApplicationObject;		// Excel Application Object
		private object m_oAddInInstance;			// AddInDesigner
		/// <summary>
		/// The right-click handler writes these three flags and GetVisible reads them, so menu
		/// visibility reflects the most recent right-click.
		/// </summary>
		private bool m_bSingleCellSelected;
		private bool m_bWorkbookHasLinks;
		private bool m_bCellHasExistingLink;
		private NorveRelAPIManager m_oExcelApiManager;
		private IEntitlementService _entitlementService; 
		
		/// <summary>
		/// AssemblyResolver.Connect here is paired with AssemblyResolver.Disconnect at the end of
		/// OnDisconnection.
		/// </summary>
		public CalriTia()
		{
			AssemblyResolver.Connect();
			PreferenceCan.Initialize();
			_entitlementService = UtilitiesFactory.Worker.GetEntitlementService();
		}

		string Office.IRibbonExtensibility.GetCustomUI(string RibbonID)
		{
			// When the feature is off, the same markup template is still returned, formatted with
			// "false" instead of "true".
			if (!_entitlementService.IsFeatureEnabled("Plugins.ExcelLinkAddIn"))
			{
				return DisabledCustomUI;
			}

			return CustomUI;
		}

		#region Ribbon Support

		private string CustomUI
		{
			// bool.ToString gives "True", and lowering it gives the "true" form that the ribbon
			// XML expects in the template's {0} slot.
			get { return string.Format(Resources.CustomUIExcelLL, true.ToString().ToLower()); }
		}

		private string DisabledCustomUI
		{
			get { return string.Format(Resources.CustomUIExcelLL, false.ToString().ToLower()); }
		}

		#endregion

		#region Helper Functions

		/// <summary>
		/// Return the Office version as an integer.
		/// </summary>
		private int GetVersion()
		{
			// Stays 0 if the version cannot be read or parsed. For example, "16.0" has its dot at
			// index 2, so "16" is parsed to 16. A string with no dot is parsed whole. A leading
			// dot is not cut off, so the parse fails and 0 is returned.
			int version = 0;

			try
			{
				string strVersion = OfficeVersion;

				int nLen = strVersion.IndexOf('.');
				if (nLen > 0)
				{
					strVersion = strVersion.Substring(0, nLen);
				}
				version = int.Parse(strVersion);
			}
			catch
			{ /* no op */ }

			return version;
		}

		/// <summary>
		/// We do not support 2007 or earlier; use this for simple version checking.
		/// </summary>
		private bool Is2010OrLater
		{
			// Because GetVersion returns 0 on failure, an unreadable version counts as not later.
			get { return GetVersion() > 12; }
		}

		private string OfficeVersion
		{
			get
			{
				// Late-bound read of the COM object's Version property. This needs OnConnection to
				// have run first, and GetVersion swallows any exception thrown here.
				return (string) m_oApplicationObject.GetType()
								  .InvokeMember("Version",
												BindingFlags.GetProperty,
												null,
												m_oApplicationObject,
												null);
			}
		}

		#endregion

		#region IDTExtensibility2 Members

		/// <summary>
		///     Called by Excel when loaded
		/// </summary>
		/// <param name="application"></param>
		/// <param name="connectMode"></param>
		/// <param name="addInInst"></param>
		/// <param name="custom"></param>
		public void OnConnection(object application, ext_ConnectMode connectMode, object addInInst, ref Array custom)
		{
			m_oApplicationObject = application;
			m_oAddInInstance = addInInst;

			// Other hosts are only stored, with no handlers and no manager attached.
			if (m_oApplicationObject is IApp.Excel.Application)
			{
				m_oExcelApp = application as IApp.Excel.Application;

				m_bSingleCellSelected = false;
				m_bWorkbookHasLinks = false;
				m_bCellHasExistingLink = false;

				m_oExcelApp.SheetBeforeRightClick += ExcelApp_SheetBeforeRightClick;

				// If the constructor throws, the manager stays null, so GetVisible hides every
				// item and DoExcelLiveLinkAction does nothing until the add-in is reconnected.
				try {
					m_oExcelApiManager = new NorveRelAPIManager();
					
					bool bExists = m_oExcelApiManager.bbWorkbookPropertiesExists();
					bool bWorkbookHasLiveLinks = (NorveRelAPIManager.LiveLinks.Count > 0);
					// Short-circuits: ReconnectOpenDocuments runs here only when the workbook
					// properties exist and at least one live link is registered. The timer starts
					// only if that reconnect returns true.
					bool bReconnected = (bExists && bWorkbookHasLiveLinks) && m_oExcelApiManager.ReconnectOpenDocuments();

					if (bReconnected)
					{
						m_oExcelApiManager.StartLiveLinkTimer(false, true);
					}
					// This check is independent of the condition above, so when live refresh is
					// off, reconnection is requested again here.
					if (!m_oExcelApiManager.LiveRefreshEnabled)
					{
						m_oExcelApiManager.ReconnectOpenDocuments();
					}
				} catch (Exception e) {
					NorveRelAPIManager.log.Err("OnConnection", "Could not create Excel API", e);
				}
			}
		}

		private void ExcelApp_SheetBeforeRightClick(Object pSheet, IApp.Excel.Range pTarget, ref Boolean pCancel)
		{
			try
			{
				// A single cell means a 1×1 range. For a larger selection, the two link flags keep
				// the values from the previous single-cell click.
				m_bSingleCellSelected = (pTarget.Columns.Count == 1) && (pTarget.Rows.Count == 1);

				if (m_bSingleCellSelected)
				{
					m_bWorkbookHasLinks = (NorveRelAPIManager.LiveLinks.Count > 0);
					if (m_bWorkbookHasLinks)
					{
						m_bCellHasExistingLink = m_oExcelApiManager.IsLinkHere(pTarget);
					}
					else
					{
						m_bCellHasExistingLink = false;
					}
				}
			} catch (Exception e) {
				NorveRelAPIManager.log.Err("SheetBeforeRightClick", "", e);
			}
		}

		/// <summary>
		///     Called by Excel when unloaded
		/// </summary>
		/// <param name="disconnectMode"></param>
		/// <param name="custom"></param>
		public void OnDisconnection(ext_DisconnectMode disconnectMode, ref Array custom)
		{
			// The handler is removed before the manager is released. The release sits in its own
			// try block so that a failure there does not stop the fields from being cleared.
			if (m_oExcelApp != null)
			{
				m_oExcelApp.SheetBeforeRightClick -= ExcelApp_SheetBeforeRightClick;
			}
			if (m_oExcelApiManager != null)
			{
				try {
					m_oExcelApiManager.Release();
				} catch (Exception e) {
					NorveRelAPIManager.log.Err("OnDisconnection", "", e);
				}
			}
			// With the manager cleared, any ribbon callback that arrives later sees null and
			// returns false or does nothing.
			m_oExcelApiManager = null;
			m_oExcelApp = null;
			m_oApplicationObject = null;
			m_oAddInInstance = null;
			AssemblyResolver.Disconnect();
		}

		/// <summary>
		///   Called when a new collection of Add-ins are added to the host
		/// </summary>
		/// <param name="custom"></param>
		public void OnAddInsUpdate(ref Array custom)
		{
			// no op
		}

		/// <summary>
		///   Called when the host finishes loading
		/// </summary>
		/// <param name="custom"></param>
		public void OnStartupComplete(ref Array custom)
		{
			// no op
		}


		#endregion

		#region Excel Live Link Call Backs

		public stdole.IPictureDisp GetImage(string pIconName)
		{
			// The icon name is looked up in the resources and cast to Image before being converted
			// to the COM picture type that the ribbon uses.
			System.Drawing.Image image = (System.Drawing.Image) Resources.ResourceManager.GetObject(pIconName);
			return AxHostImpl.GetIPictureDispFromPicture(image);
		}

		public string GetLabel(Microsoft.Office.Core.IRibbonControl control)
		{
			// Ids are matched by substring, not equality, and the first match in this order wins.
			// An Id that matches nothing gets an empty label.
			if (control.Id.Contains("BbLinkSubMenu"))
				return CoreLoc.Translated.StrLiveLinkMenuTitle;
			else if (control.Id.Contains("BbCreateLink"))
				return CoreLoc.Translated.StrCreateEllipsis;
			else if (control.Id.Contains("BbEditLink"))
				return CoreLoc.Translated.StrEditEllipses;
			else if (control.Id.Contains("BbRemoveLink"))
				return CoreLoc.Translated.StrDelete;
			else if (control.Id.Contains("BbConnected"))
				return CoreLoc.Translated.StrLinksConnected;
			else if (control.Id.Contains("BbDisconnected"))
				return CoreLoc.Translated.StrLinksSuspended;
			else if (control.Id.Contains("BbSelectFiles"))
				return CoreLoc.Translated.StrSourceFilesMenuOption;
			else if (control.Id.Contains("BbManageLinks"))
				return CoreLoc.Translated.StrManageDotDotDot;
			else if (control.Id.Contains("BbLinksPreferences"))
				return CoreLoc.Translated.StrPreferencesMenuOption;

			return "";
		}

		public bool GetVisible(Microsoft.Office.Core.IRibbonControl control)
		{
			// Without a manager every control is hidden. Edit and Remove are shown exactly when
			// Create is hidden, based on whether the clicked cell already holds a link.
			if (m_oExcelApiManager != null)
			{
				if (control.Id.Contains("BbLinkSubMenu"))
					return m_bSingleCellSelected;
				else if (control.Id.Contains("BbCreateLink"))
					return !m_bCellHasExistingLink;
				else if (control.Id.Contains("BbEditLink") || control.Id.Contains("BbRemoveLink"))
					return m_bCellHasExistingLink;
				else if (control.Id.Contains("BbConnected"))
					return m_bWorkbookHasLinks && m_oExcelApiManager.LiveRefreshEnabled;
				else if (control.Id.Contains("BbDisconnected"))
					return m_bWorkbookHasLinks && !m_oExcelApiManager.LiveRefreshEnabled;
				else if (control.Id.Contains("BbLinksPreferences") || control.Id.Contains("BbManageLinks") || control.Id.Contains("BbSelectFiles"))
					return m_bWorkbookHasLinks;
			}

			return false;
		}

		public void DoExcelLiveLinkAction(Office.IRibbonControl control)
		{
			if (m_oExcelApiManager != null)
			{
				// These are separate if statements, not else-if, so an Id containing several
				// markers would trigger each matching action in turn.
				if (control.Id.Contains("BbCreateLink"))
					m_oExcelApiManager.CreateWorksheetPropertyLink();
				if (control.Id.Contains("BbEditLink"))
					m_oExcelApiManager.EditWorksheetPropertyLink();
				if (control.Id.Contains("BbRemoveLink"))
					m_oExcelApiManager.RemoveWorksheetPropertyLink();
				// The Connected item stops the timer and the Disconnected item starts it, so the
				// two items toggle live refresh, and GetVisible shows only one of them at a time.
				if (control.Id.Contains("BbConnected"))
					m_oExcelApiManager.StopLiveLinkTimer();
				if (control.Id.Contains("BbDisconnected"))
					m_oExcelApiManager.StartLiveLinkTimer(true, false);
				if (control.Id.Contains("BbSelectFiles"))
					m_oExcelApiManager.SelectFiles();
				if (control.Id.Contains("BbManageLinks"))
					m_oExcelApiManager.ManageLiveLinks();
				if (control.Id.Contains("BbLinksPreferences"))
					m_oExcelApiManager.ShowPreferences();
			}
		}

		#endregion

		private Assembly LoadAssembly(string assemblyName)
		{
			Assembly assembly = null;
			try
			{
				// If the key is missing, OpenSubKey returns null and GetValue throws. That
				// exception is logged and the method returns null, as it also does when the file
				// is not present.
				RegistryKey revuRegistryKey = Registry.LocalMachine.OpenSubKey(REVU_INSTALL_KEY);
				string revuPath = Path.Combine(string.Format("{0}", revuRegistryKey.GetValue(INSTALL_FOLDER)), REVU_SUB_FOLDER);
				string assemblyPath = Path.Combine(revuPath, assemblyName);
				assembly = File.Exists(assemblyPath) ? Assembly.LoadFrom(assemblyPath) : null;
			} catch (Exception e) {
				NorveRelAPIManager.log.Err(null, null, e);
			}
			return assembly;
		}

		/// <summary>
		/// Subclassing AxHost gives access to its protected static GetIPictureDispFromPicture. The
		/// base(null) constructor exists only to satisfy the base class.
		/// </summary>
		internal class AxHostImpl : AxHost
		{
			public AxHostImpl()
				: base(null)
			{
			} // no op

			public static IPictureDisp GetIPictureDispFromPicture(System.Drawing.Image image)
			{
				return (IPictureDisp) AxHost.GetIPictureDispFromPicture(image);
			}
		}
	}
}
