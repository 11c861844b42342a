/*
 * Provides the shared base for Office add-ins that offer conversion, settings, batch, log, help
 * and about commands, both on legacy command-bar toolbars and menus and through Ribbon callbacks.
 * The host is reached late-bound through reflection on m_oApplicationObject, so CommandBars and
 * Version are read without a typed host interface. Toolbar click handlers and the Ribbon
 * dispatcher AccessPbPub lead to the same actions. Each of them first makes sure m_oPushbuttonPub
 * and its Plugin exist by calling the abstract CreatePlugin. Cleanup methods remove branded menus
 * and toolbars and can set the add-in's LoadBehavior registry value. Nearly every step swallows
 * exceptions, so a failure leaves the host running with the UI unchanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Resources;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Win32;

using stdole;
using Microsoft.Office.Core;

using SelviDex;
using Mirilix.Core.Entitlement;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Redline;
using Mirilix.Core.Analytics;
using AnalyticsCat = Mirilix.Core.Analytics.AnalyticsCat; // 207's Mirilix.Core.Utilities.Dependencies has one too
using AnalyticsCategory = Mirilix.Core.Analytics.AnalyticsCategory;
using Mirilix.Plugin.Localization;
namespace Mirilix.Office.Library
{
	[Guid("403D7122-6583-4A76-8768-26E92FC02017")]
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.None)]
	public abstract partial class AddinShared
	{
		#region Inner Classes
		/// <summary>
		/// Selects which host's add-in registry key RemoveAll writes to; PowerPoint is 0 and the
		/// rest follow in order.
		/// </summary>
		protected enum HostAppEnum
		{
			PowerPoint = 0,
			Excel,
			Word,
			Outlook
		}

		protected class MenuBarButtons
		{
			public CommandBarButton ConvertMenu;
			public CommandBarButton OptionsMenu;
			public CommandBarButton BatchMenu;
			public CommandBarButton LogMenu;
			public CommandBarButton HelpMenu;
			public CommandBarButton AboutMenu;
		}

		/// <summary>
		/// Derives from AxHost only to reach its protected static GetIPictureDispFromPicture, which
		/// turns a System.Drawing image into the COM picture type that command bars and the Ribbon
		/// accept.
		/// </summary>
		internal class AxHostImpl : AxHost
		{

			/// <summary>
			/// A null class id is passed because this instance never hosts a control; only the
			/// static conversion is used.
			/// </summary>
			public AxHostImpl() : base(null) { }
			public static IPictureDisp GetIPictureDispFromPicture(Image image)
			{
				return (IPictureDisp)(AxHost.GetIPictureDispFromPicture(image));
			}
		}
		#endregion

		#region Variables
		//consts
		protected const string REG_KEY_INSTALL = "INSTALL";
		/// <summary>
		/// Built once, at type initialization, from the brand's product year, so the path follows
		/// whichever brand the utilities worker reports.
		/// </summary>
		protected static readonly string REG_MIRILIX_PATH = @"Software\Mirilix Software\" + UtilitiesFactory.Worker.GetBrand().ProductYear + @"\Plugins\Office";
		private static readonly string PLUGINS_REG_PATH = @"SOFTWARE\Mirilix Software\" + UtilitiesFactory.Worker.GetBrand().ProductYear + @"\Plugins";
		protected const string REG_MICROSOFT_POWERPOINT = @"SOFTWARE\Microsoft\Office\PowerPoint\Addins\BelnoTia.Addin";
		protected const string REG_MICROSOFT_EXCEL = @"SOFTWARE\Microsoft\Office\Excel\Addins\SyneZa.Addin";
		protected const string REG_MICROSOFT_WORD = @"SOFTWARE\Microsoft\Office\Word\Addins\MireVia.Addin";
		protected const string REG_MICROSOFT_OUTLOOK = @"SOFTWARE\Microsoft\Office\Outlook\Addins\CalsaNia.Addin2";
		const string PRIMARY_CODE = "PrimaryCode";
		protected const string REG_KEY_LOADBEHAVIOR = "LoadBehavior";
		protected const string OFFICE2K = "9.0";
		const string MENU_TAG_OLD = "Mirilix";
		const string TOOLBAR_TAG_OLD = "Mirilix Lite";

		protected IEntitlementService _entitlementService;
		protected object m_oApplicationObject;
		protected object m_oAddInInstance;
		protected IntPtr m_iHwnd;

		/// <summary>
		/// Set once by the constructor from the process command line and never recomputed.
		/// </summary>
		bool m_bOLEEmbedded;// for word and ppt

		protected CommandBarButton m_oConvertButton;
		protected CommandBarButton m_oOptionsButton;
		protected CommandBarButton m_oBatchButton;

		// Addiny button variables ..tales custom names and the menu bar pointer
		protected ArrayList m_oMenuBarButtonsCollection;
		/// <summary>
		/// Controls collection of the toolbar last bound by CreateToolbar or SetControls.
		/// </summary>
		CommandBarControls m_oControls;

		protected PushbuttonPub m_oPushbuttonPub;
		protected abstract string IconResource
		{
			get;
		}
		protected abstract string[] MainMenuBars
		{
			get;
		}
		#endregion

		#region Constructor
		/// <summary>
		/// CheckOLEEmbedded runs last, once per instance, and the result is cached for the
		/// OLEEmbedded property.
		/// </summary>
		public AddinShared()
		{
			Initialize();
			PreferenceCan.Initialize();
			_entitlementService = UtilitiesFactory.Worker.GetEntitlementService();
			m_oMenuBarButtonsCollection = new ArrayList();
			m_bOLEEmbedded = CheckOLEEmbedded();
		}

		#endregion

		#region Functions

		#region Protected
		protected void Initialize()
		{
		}

		/// <summary>
		/// Returns true only when the INSTALL value reads "0"; a missing value defaults to "1", so
		/// an absent value means no uninstall.
		/// </summary>
		protected bool Uninstall()
		{
			try
			{
				// OpenSubKey on HKLM opens the key read-only; a missing key or any failure
				// yields false.
				RegistryKey oKey = Registry.LocalMachine.OpenSubKey(REG_MIRILIX_PATH);
				string sInstall = (string)oKey.GetValue(REG_KEY_INSTALL, "1");
				oKey.Close();

				// See is 0, if so then uninstall command line is set
				return sInstall == "0";

			}
			catch (Exception)
			{
			}

			return false;
		}

		protected virtual IntPtr Hwnd
		{
			get
			{
				return m_iHwnd;
			}
		}

		protected virtual bool OLEEmbedded
		{
			get
			{
				return m_bOLEEmbedded;
			}
		}

		/// <summary>
		/// Index 0 is skipped because it holds the program path; the match is trimmed and
		/// case-insensitive, so " -Embedding" also counts. COM passes this switch when it starts an
		/// application as an embedding server.
		/// </summary>
		private bool CheckOLEEmbedded()
		{
			string[] actualCommandLineArgs = Environment.GetCommandLineArgs();	// first index is process name
			for (int i = 1; i < actualCommandLineArgs.Length; i++)
			{
				if (actualCommandLineArgs[i].ToLower().Trim() == "-embedding")
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Deletes the popup tagged with the old menu tag from every main menu bar, then deletes
		/// the old toolbar by name; the first failure stops the rest, and it is swallowed.
		/// </summary>
		protected void RemoveOld()
		{
			CommandBars CBars = null;

			try
			{
				CommandBar oMenuBar;
				foreach (string sMainBarName in MainMenuBars)
				{
					// CommandBars is fetched again for each bar name, and the last value fetched
					// is reused for the toolbar lookup below.
					CBars = (CommandBars)m_oApplicationObject.GetType().InvokeMember("CommandBars", BindingFlags.GetProperty, null, m_oApplicationObject, null);
					oMenuBar = (CommandBar)CBars.GetType().InvokeMember("Item", BindingFlags.GetProperty, null, CBars, new object[] { sMainBarName });

					var tmpBarPop = (CommandBarPopup)oMenuBar.FindControl(MsoControlType.msoControlPopup, Type.Missing, MENU_TAG_OLD, Type.Missing, Type.Missing);
					if (tmpBarPop != null)
					{
						tmpBarPop.Delete(false);
					}
				}

				oMenuBar = (CommandBar)CBars.GetType().InvokeMember("Item", BindingFlags.GetProperty, null, CBars, new object[] { TOOLBAR_TAG_OLD });
				oMenuBar.Delete();
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Removes the current brand's menus and toolbars and can optionally stop the host from
		/// loading the add-in again.
		/// </summary>
		protected void RemoveAll(HostAppEnum pHostApp, bool pDisableAddIn, Microsoft.Office.Core.CommandBars pCommandBars = null)
		{
			CommandBarPopup tmpBarPop = null;
			CommandBars CBars = pCommandBars;
			try
			{
				List<string> TagAll = UtilitiesFactory.Worker.GetBrand().OfficeMenuTagAll;
				foreach (var tagName in TagAll)
				{
					// Reuses the caller's CommandBars when given; otherwise it is fetched from the
					// host once and kept for the later loops.
					if (CBars == null)
					{
						CBars = (CommandBars)m_oApplicationObject.GetType().InvokeMember("CommandBars", BindingFlags.GetProperty, null, m_oApplicationObject, null);
					}
					int i = 0;
					foreach (string name in MainMenuBars)
					{
						// Tags carry the index of the main bar, e.g. with tag "T" and MainMenuBars
						// {"A","B"}, bar A is searched for "T0" and bar B for "T1".
						string name1 = tagName + i.ToString();
						CommandBar oMenuBar = (CommandBar)CBars.GetType().InvokeMember("Item", BindingFlags.GetProperty, null, CBars, new object[] { name });
						tmpBarPop = (CommandBarPopup)oMenuBar.FindControl(MsoControlType.msoControlPopup, Type.Missing, name1, Type.Missing, Type.Missing);
						if (tmpBarPop != null)
						{
							tmpBarPop.Delete(false);
						}
						i++;
					}
				}

				var TagAllToolBars = UtilitiesFactory.Worker.GetBrand().OfficeToolbarTagAll;
				foreach (var toolTag in TagAllToolBars)
				{
					// A toolbar name the host does not know makes Item throw; this inner catch
					// skips only that one, so the remaining tags are still tried.
					try
					{
						var deleteToolBar = (CommandBar)CBars.GetType().InvokeMember("Item", BindingFlags.GetProperty, null, CBars, new object[] { toolTag });
						if (deleteToolBar != null)
						{
							deleteToolBar.Delete();
						}
					}
					catch { }
				}
			}
			catch (Exception)
			{
			}

			// Runs even when the removal above failed part way.
			if (pDisableAddIn)
			{
				// Disable the add-in so that it does not re-add the menu items.
				try
				{
					RegistryKey oKey = null;
					switch (pHostApp)
					{
						case HostAppEnum.PowerPoint:
							oKey = Registry.LocalMachine.CreateSubKey(REG_MICROSOFT_POWERPOINT);
							break;
						case HostAppEnum.Excel:
							oKey = Registry.LocalMachine.CreateSubKey(REG_MICROSOFT_EXCEL);
							break;
						case HostAppEnum.Word:
							oKey = Registry.LocalMachine.CreateSubKey(REG_MICROSOFT_WORD);
							break;
						case HostAppEnum.Outlook:
							oKey = Registry.LocalMachine.CreateSubKey(REG_MICROSOFT_OUTLOOK);
							break;
					}
					// A LoadBehavior of 2 marks the add-in as not loaded at startup in the host's
					// add-in key under HKLM.
					oKey.SetValue(REG_KEY_LOADBEHAVIOR, 2);
					oKey.Close();
				}
				catch (Exception)
				{
				}
			}
		}

		protected string CustomUI
		{
			get
			{
				// bool.ToString yields "True"; lowercasing gives "true", which is the literal form
				// inserted into the localized Ribbon XML template.
				return string.Format(Mirilix.Core.Localization.CoreLoc.Regional.CustomUI, true.ToString().ToLower());
			}
		}
		protected string DisabledCustomUI
		{
			get
			{
				return string.Format(Mirilix.Core.Localization.CoreLoc.Regional.CustomUI, false.ToString().ToLower());
			}
		}
		protected string CustomUIOutlook
		{
			get
			{
				return string.Format(Mirilix.Core.Localization.CoreLoc.Regional.CustomUIOutlook, true.ToString().ToLower());
			}
		}
		protected string DisabledCustomUIOutlook
		{
			get
			{
				return string.Format(Mirilix.Core.Localization.CoreLoc.Regional.CustomUIOutlook, false.ToString().ToLower());
			}
		}
		#endregion

		#region Private
		/// <summary>
		/// Lets a derived class bind m_oControls to a toolbar that it built itself.
		/// </summary>
		protected void SetControls(CommandBar toolBar)
		{
			m_oControls = toolBar.Controls;
		}

		// Add to the menu bar
		protected void CreateCommandBarButtons(CommandBar toolBar, string pButtonName = "Batch")
		{
			// All three buttons use the icon-above-caption style; the third gets the "Select
			// Folders" caption but keeps the tag passed in, which is "Batch" by default.
			ResourceManager oResMgr = new ResourceManager(IconResource, GetType().Assembly);

			m_oConvertButton = CreateCommandBarButton(oResMgr,
				toolBar,
				CoreLoc.Translated.ToolbarCreatePDF,
				"Convert",
				"pdf", true);

			m_oOptionsButton = CreateCommandBarButton(oResMgr,
				toolBar,
				CoreLoc.Translated.ToolbarChangeSettings,
				"Settings",
				"settings", true);

			m_oBatchButton = CreateCommandBarButton(oResMgr,
				toolBar,
				CoreLoc.Translated.ToolbarSelectFolders,
				pButtonName,
				"batch", true);
		}

		/// <summary>
		/// Reuses the branded toolbar if the host already has it, rebinding the button fields by
		/// tag; otherwise it builds the toolbar and its three buttons. Click handlers are attached
		/// only after the fields are set.
		/// </summary>
		protected void CreateToolbar()
		{
			try
			{
				CommandBar toolBar = null;
				object oMissing = Type.Missing;

				//first check to see if one exists
				var cBars = (CommandBars)m_oApplicationObject.GetType().InvokeMember("CommandBars", BindingFlags.GetProperty, null, m_oApplicationObject, null);

				try
				{
					// Item throws for a name that does not exist, so the catch maps a missing
					// toolbar to null.
					toolBar = (CommandBar)cBars.GetType().InvokeMember("Item", BindingFlags.GetProperty, null, cBars, new object[] { UtilitiesFactory.Worker.GetBrand().OfficeToolbarTag });
				}
				catch (Exception)
				{
					toolBar = null;
				}

				if (toolBar == null)
				{
					// The last argument is Temporary=false, so the bar persists in the host's
					// customization rather than being rebuilt each session.
					toolBar = (CommandBar)cBars.GetType().InvokeMember("Add", BindingFlags.InvokeMethod, null, cBars,
															new object[] { UtilitiesFactory.Worker.GetBrand().OfficeToolbarTag, MsoBarPosition.msoBarTop, oMissing, false });
					toolBar.Visible = true;

					ResourceManager oResMgr = new ResourceManager(IconResource, GetType().Assembly);
					m_oConvertButton = CreateCommandBarButton(oResMgr, toolBar, CoreLoc.Translated.ToolbarCreatePDF, "Convert", "pdf");
					m_oOptionsButton = CreateCommandBarButton(oResMgr, toolBar, CoreLoc.Translated.ToolbarChangeSettings, "Settings", "settings");
					m_oBatchButton = CreateCommandBarButton(oResMgr, toolBar, CoreLoc.Translated.ToolbarBatch, "Batch", "batch");
				}
				else
				{
					// Stays true until a control tagged "Batch" is found; if none is found, a new
					// Batch button is added below.
					bool isBatchCreated = true;
					List<CommandBarButton> expressButtons = new List<CommandBarButton>();
					// Cycle though the menu bar
					foreach (CommandBarButton tmpBarBtn in (CommandBarControls)toolBar.Controls)
					{
						switch (tmpBarBtn.Tag)
						{
							case "Convert":
								m_oConvertButton = tmpBarBtn;
								break;

							case "Settings":
								m_oOptionsButton = tmpBarBtn;
								break;
							case "Batch":
								m_oBatchButton = tmpBarBtn;
								isBatchCreated = false;
								break;
							case "Express":
								expressButtons.Add(tmpBarBtn);
								break;
						}
					}

					// Express buttons are collected during the enumeration and deleted only after
					// it has finished.
					foreach (CommandBarButton expressBtn in expressButtons)
					{
						expressBtn.Delete(false);
					}

					if (isBatchCreated)
					{
						ResourceManager oResMgr = new ResourceManager(IconResource, GetType().Assembly);
						m_oBatchButton = CreateCommandBarButton(oResMgr, toolBar, CoreLoc.Translated.ToolbarBatch, "Batch", "batch");
					}
				}
				AddClickEventHandlers();
				m_oControls = toolBar.Controls;
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Returns null on any failure, so callers' button fields may be null.
		/// </summary>
		protected CommandBarButton CreateCommandBarButton(ResourceManager pResourceManager,
			CommandBar pCommandBar,
			string pCaption,
			string pButtonName,
			string pIconName,
			bool pSetStyle = false)
		{
			object oMissing = Type.Missing;

			// Add button to the controls toolbar/menubar
			try
			{
				// Temporary=false keeps the button across sessions, matching the toolbar it is
				// added to.
				var addButton = (CommandBarButton)(pCommandBar.Controls.Add(MsoControlType.msoControlButton, oMissing, oMissing, oMissing, false));

				if (pSetStyle)
				{
					addButton.Style = MsoButtonStyle.msoButtonIconAndCaptionBelow;
				}

				Icon oIcon = (Icon)pResourceManager.GetObject(pIconName);
				Bitmap oBitmap = oIcon.ToBitmap();
				Bitmap oBitmapMask = GetBitmapMask(oBitmap);

				// FaceId 0 clears any built-in face before the custom picture is applied.
				addButton.FaceId = 0;
				addButton.Caption = pCaption;
				addButton.Tag = pButtonName;

				// Only the four names listed get a tooltip; any other name leaves the host's
				// default.
				switch (pButtonName)
				{
					case "Convert":
						addButton.TooltipText = CoreLoc.Translated.ToolbarCreatePDF;
						break;
					case "Settings":
						addButton.TooltipText = CoreLoc.Translated.ToolbarChangeSettings;
						break;
					case "Batch":
						addButton.TooltipText = CoreLoc.Translated.ToolbarBatch;
						break;
					case "Select Folders":
						addButton.TooltipText = CoreLoc.Translated.ToolbarSelectFolders;
						break;
				}

				// When Version is exactly "9.0" the face is pasted through the clipboard, which
				// overwrites what the user had copied; other versions set Picture and Mask
				// directly.
				if (Is2k())
				{
					Clipboard.SetDataObject(oBitmap, true);
					addButton.PasteFace();
				}
				else
				{
					addButton.Picture = AxHostImpl.GetIPictureDispFromPicture(oBitmap);
					addButton.Mask = AxHostImpl.GetIPictureDispFromPicture(oBitmapMask);
				}
				oBitmapMask.Dispose();
				oBitmap.Dispose();
				oIcon.Dispose();

				return addButton;
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Unlike CreateCommandBarButton this has no try/catch, so a failure, such as a missing
		/// icon resource, propagates to the caller.
		/// </summary>
		protected CommandBarButton CreateMenuItem(ResourceManager pResourceManager,
			CommandBarPopup pMenuBarItem,
			string pCaption,
			string pButtonName,
			string pIconName,
			bool pBeginGroup)
		{
			CommandBarButton addButton = (CommandBarButton)(pMenuBarItem.Controls.Add(MsoControlType.msoControlButton, Type.Missing, Type.Missing, Type.Missing, false));
			addButton.Visible = true;
			// Menu items are tagged with a "MIRILIX:" prefix, unlike toolbar buttons, whose tag
			// is the bare name.
			addButton.Tag = "MIRILIX:" + pButtonName;
			addButton.Caption = pCaption;

			// Some of the menus don't have icons
			if (pIconName != "")
			{

				Icon oIcon = (Icon)pResourceManager.GetObject(pIconName);
				Bitmap oBitmap = oIcon.ToBitmap();
				Bitmap oBitmapMask = GetBitmapMask(oBitmap);

				addButton.FaceId = 0;
				if (Is2k())
				{
					Clipboard.SetDataObject(oBitmap, true);
					addButton.PasteFace();
				}
				else
				{
					addButton.Picture = AxHostImpl.GetIPictureDispFromPicture(oBitmap);
					addButton.Mask = AxHostImpl.GetIPictureDispFromPicture(oBitmapMask);
				}
				oBitmapMask.Dispose();
				oBitmap.Dispose();
				oIcon.Dispose();
			}
			// BeginGroup is only ever set to true here, never cleared, so an existing separator
			// remains.
			if (pBeginGroup)
			{
				addButton.BeginGroup = pBeginGroup;
			}

			return addButton;
		}

		#region Event handling

		#region Protected
		/// <summary>
		/// Handlers of this shape match the command-bar button Click event: the clicked control
		/// plus the cancel-default flag passed by reference.
		/// </summary>
		protected virtual void ConversionSettings(CommandBarButton barButton, ref bool someBool)
		{
			try
			{
				// The plugin is created lazily on first use and again if its Plugin was dropped.
				if (m_oPushbuttonPub == null || m_oPushbuttonPub.Plugin == null)
				{
					CreatePlugin();
				}
				// Checked again because CreatePlugin may leave the wrapper null; then nothing is
				// shown.
				if (m_oPushbuttonPub != null)
				{
					m_oPushbuttonPub.GUI.ShowAllTabs(Hwnd);
					ClearWordPageHandler();
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Any failure, including a plugin that CreatePlugin could not create, is swallowed and the
		/// click does nothing.
		/// </summary>
		protected virtual void Convert(CommandBarButton barButton, ref bool someBool)
		{
			try
			{
				if (m_oPushbuttonPub == null || m_oPushbuttonPub.Plugin == null)
				{
					CreatePlugin();
				}
				m_oPushbuttonPub.Plugin.ConvertToPDF(Hwnd);
			}
			catch (Exception)
			{
			}
		}

		protected virtual void Batch(CommandBarButton barButton, ref bool someBool)
		{
			try
			{
				if (m_oPushbuttonPub == null || m_oPushbuttonPub.Plugin == null)
				{
					CreatePlugin();
				}
				CallShowBatch();
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Sends an analytics event named "Batch" plus the product name, e.g. product "X" gives
		/// "BatchX"; products with no mapped category send nothing, and a null worker or analytics
		/// service skips the call.
		/// </summary>
		private void BatchTracking(APlugin plugin)
		{
			AnalyticsCategory ecat = AnalyticsCat.GetAnalyticsCategory(plugin.GetProductName());
			if (ecat != AnalyticsCategory.Unknown) // GetAnalyticsCategory gives Unknown for a name it does not map
			{
				UtilitiesFactory.Worker?.GetAnalytics()?.EventTrack(ecat, $"Batch{plugin.GetProductName()}");
			}
		}

		protected virtual void ShowLog(CommandBarButton barButton, ref bool someBool)
		{
			try
			{
				if (m_oPushbuttonPub == null || m_oPushbuttonPub.Plugin == null)
				{
					CreatePlugin();
				}
				// ShowLog is static, so it needs no instance even though the plugin is created
				// first.
				PushbuttonPub.ShowLog();
			}
			catch (Exception)
			{
			}
		}

		protected virtual void Help(CommandBarButton barButton, ref bool someBool)
		{
			try
			{
				if (m_oPushbuttonPub == null || m_oPushbuttonPub.Plugin == null)
				{
					CreatePlugin();
				}
				m_oPushbuttonPub.GUI.ShowHelp();
			}
			catch (Exception)
			{
			}
		}

		protected virtual void About(CommandBarButton barButton, ref bool someBool)
		{
			try
			{
				if (m_oPushbuttonPub == null || m_oPushbuttonPub.Plugin == null)
				{
					CreatePlugin();
				}
				m_oPushbuttonPub.GUI.ShowAbout(Hwnd);
			}
			catch (Exception)
			{
			}
		}
		#endregion

		#region Private

		// This function build a monochrome bitmap out of the original
		// bitmap. pixels with the following colors are turned white, all the rest are turned black
		// 1) 192,192,192 => white
		private unsafe Bitmap GetBitmapMask(Bitmap pBitmap)
		{
			//Clone the bitmap
			Bitmap b = (Bitmap)pBitmap.Clone();
			// Lock the bitmap
			int iWidth = b.Width;
			// LockBits below converts to 24 bits per pixel, so each pixel is 3 bytes in blue,
			// green, red order whatever the source format was.
			int iHeight = b.Height;

			BitmapData bmData = b.LockBits(new Rectangle(0, 0, iWidth, iHeight),
				ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);

			try
			{
				// For each line
				for (int y = iHeight - 1; y >= 0; y--)
				{
					// For each pixel
					byte* scanline = (byte*)((IntPtr)bmData.Scan0 + y * bmData.Stride);
					// Row start comes from Stride, which includes padding, e.g. width 16 gives 48
					// bytes of pixels per row within a stride that may be larger.
					for (int x = 0; x < iWidth; x++)
					{
						// Check the color
						if ((scanline[x * 3 + 2] == 192 && scanline[x * 3 + 1] == 192 && scanline[x * 3] == 192))
						{
							// Turn white
							scanline[x * 3 + 2] = 255;
							scanline[x * 3 + 1] = 255;
							scanline[x * 3] = 255;
						}
						else
						{
							// Turn Black
							scanline[x * 3 + 2] = 0;
							scanline[x * 3 + 1] = 0;
							scanline[x * 3] = 0;
						}
					}
				}
			}
			catch (System.Exception)
			{
			}
			finally
			{
				// The clone is always unlocked, even when the pixel loop throws, so the returned
				// bitmap is usable.
				if (b != null)
				{
					b.UnlockBits(bmData);
				}
			}
			return b;
		}

		/// <summary>
		/// Fills the company's short name into the localized message and uses the medium name as
		/// the box title.
		/// </summary>
		private void ShowOLEEmbeddedError()
		{
			string sError = CoreLoc.Translated.ErrOle;
			sError = string.Format(sError, UtilitiesFactory.Worker.GetBrand().CompanyNameShort);
			MessageBox.Show(sError, UtilitiesFactory.Worker.GetBrand().CompanyNameMedium);
		}

		#endregion
		#endregion

		#region Helpers

		string OfficeVersion
		{
			get
			{
				// Read late-bound from the host on every call, not cached.
				return (string)m_oApplicationObject.GetType().InvokeMember("Version", BindingFlags.GetProperty, null, m_oApplicationObject, null);
			}
		}

		protected bool Is2k()
		{
			string sostr = OfficeVersion;
			return sostr == OFFICE2K;
		}

		/// <summary>
		/// Takes the text before the first dot as the major version, e.g. "16.0" gives 16; a string
		/// with no dot is parsed whole, and text that does not parse, or any host error, gives 0.
		/// </summary>
		protected int GetVersion()
		{
			int iVersion = 0;
			try
			{
				string sostr = OfficeVersion;
				int iIndex = sostr.IndexOf('.');
				if (iIndex > 0)
				{
					sostr = sostr.Substring(0, iIndex);
				}
				iVersion = Int32.Parse(sostr);
			}
			catch
			{
			}

			return iVersion;
		}

		protected bool Is2007
		{
			get
			{
				// Because GetVersion returns 0 on failure, an unknown version counts as older than
				// 12.
				return GetVersion() >= 12;
			}
		}

		private void ClearWordPageHandler()
		{
			m_oPushbuttonPub.Plugin.ClearPageHandler();
		}

		#endregion
		#endregion

		#region Virtual
		/// <summary>
		/// Records the analytics event before opening the batch window; derived classes can
		/// override this to change what opens.
		/// </summary>
		protected virtual void CallShowBatch()
		{
			BatchTracking(m_oPushbuttonPub.Plugin);

			m_oPushbuttonPub.Batch.Show(Hwnd, false);
		}
		#endregion

		#region Ribbon Images

		/// <summary>
		/// Used for Ribbon images; the resource is read from the same IconResource set as the
		/// toolbar icons and must be an Image, unlike the Icon resources used for buttons.
		/// </summary>
		public stdole.IPictureDisp GetImage(string pIconName)
		{
			ResourceManager oResMgr = new ResourceManager(IconResource, GetType().Assembly);
			Image oImage = (Image)oResMgr.GetObject(pIconName);
			return AxHostImpl.GetIPictureDispFromPicture(oImage);
		}
		#endregion
		#endregion

		#region Menu Click
		/// <summary>
		/// Public Ribbon entry point that forwards to a virtual hook; the base hook does nothing.
		/// </summary>
		public void OnContextMenuCreatePDFClick(IRibbonControl pControl)
		{
			ContextMenuCreatePDFClick(pControl);
		}

		protected virtual void ContextMenuCreatePDFClick(IRibbonControl pControl)
		{

		}

		public void OnContextMenuConvertFolderClick(IRibbonControl pControl)
		{
			DoFolderContextMenuClick(pControl);
		}

		protected virtual void DoFolderContextMenuClick(IRibbonControl pControl)
		{

		}

		/// <summary>
		/// Empty by default, so a Folder control gets a blank label unless a derived class
		/// overrides this.
		/// </summary>
		protected virtual string GetConvertFolderCaption()
		{
			return String.Empty;
		}
		#endregion

		#region Ribbon Events
		/// <summary>
		/// Controls are matched by substring of their Id in a fixed order and the first match wins,
		/// e.g. an Id containing both "Batch" and "Folder" gets the batch label.
		/// </summary>
		public string GetLabel(IRibbonControl control)
		{
			if (control.Id.Contains("BbTab"))
			{
				// With major version above 14 the tab label is the toolbar tag in upper case; for
				// 14 or below, or an unreadable version (0), it is left unchanged.
				var ribbonTabLabelName = GetVersion() > 14 ? UtilitiesFactory.Worker.GetBrand().OfficeToolbarTag.ToUpper() : UtilitiesFactory.Worker.GetBrand().OfficeToolbarTag;
				return ribbonTabLabelName;
			}
			else if (control.Id.Contains("BbMenu"))
			{
				return CoreLoc.Translated.MenuMoreOptions;
			}
			else if (control.Id.Contains("BbGroup"))
			{
				return UtilitiesFactory.Worker.GetBrand().OfficeToolbarTag;
			}
			else if (control.Id.Contains("Convert"))
			{
				return CoreLoc.Translated.MenuCreatePDF_Library;
			}
			else if (control.Id.Contains("Settings"))
			{
				return CoreLoc.Translated.MenuChangeSettings_Library;
			}
			else if (control.Id.Contains("Batch"))
			{
				return GetBatchLabel();
			}
			else if (control.Id.Contains("Express"))
			{
				return CoreLoc.Translated.MenuSharePDF_Library;
			}
			else if (control.Id.Contains("Log"))
			{
				return CoreLoc.Translated.MenuShowLog_Library;
			}
			else if (control.Id.Contains("Help"))
			{
				return CoreLoc.Translated.ShowHelpToolStripMenuItem;
			}
			else if (control.Id.Contains("About"))
			{
				return CoreLoc.Translated.MenuAbout_Library;
			}
			else if (control.Id.Contains("Folder"))
			{
				return GetConvertFolderCaption();
			}
			// Ids matching none of the parts get an empty label.
			return "";
		}


		/// <summary>
		/// The order of checks matches GetLabel, so a control's tip lines up with its label.
		/// </summary>
		public string GetScreenTip(IRibbonControl control)
		{
			if (control.Id.Contains("BbMenu"))
			{
				return CoreLoc.Translated.ScreenTipAdditionalMenuItems;
			}
			else if (control.Id.Contains("Convert"))
			{
				return CoreLoc.Translated.ToolbarCreatePDF;
			}
			else if (control.Id.Contains("Settings"))
			{
				return CoreLoc.Translated.ToolbarChangeSettings;
			}
			else if (control.Id.Contains("Batch"))
			{
				return GetScreenTipBatch();
			}
			else if (control.Id.Contains("Express"))
			{
				return CoreLoc.Translated.ToolbarSharePDF;
			}
			else if (control.Id.Contains("Log"))
			{
				return CoreLoc.Translated.ScreenTipOpenLog;
			}
			else if (control.Id.Contains("Help"))
			{
				return CoreLoc.Translated.ScreenTipOpenHelp;
			}
			else if (control.Id.Contains("About"))
			{
				return CoreLoc.Translated.ScreenTipOpenAbout;
			}
			return "";
		}

		public string GetSuperTip(IRibbonControl control)
		{
			if (control.Id.Contains("Convert"))
			{
				return CoreLoc.Translated.SuperTipCreatePDF;
			}
			else if (control.Id.Contains("Settings"))
			{
				return CoreLoc.Translated.SuperTipChangeSettings;
			}
			else if (control.Id.Contains("Batch"))
			{
				return GetSuperTipBatch();
			}
			else if (control.Id.Contains("Express"))
			{
				return CoreLoc.Translated.SuperTipExpress;
			}
			else if (control.Id.Contains("Log"))
			{
				// The short company name fills the placeholder in the localized tip.
				return string.Format(CoreLoc.Translated.SuperTipShowLog, UtilitiesFactory.Worker.GetBrand().CompanyNameShort);
			}
			else if (control.Id.Contains("Help"))
			{
				return string.Format(CoreLoc.Translated.SuperTipHelp, UtilitiesFactory.Worker.GetBrand().CompanyNameShort);
			}
			else if (control.Id.Contains("About"))
			{
				return CoreLoc.Translated.SuperTipAbout;
			}
			return "";
		}

		/// <summary>
		/// Single Ribbon onAction callback: it ensures the plugin exists, then picks the action
		/// from the control Id using the same substring order as the label callbacks; failures are
		/// swallowed.
		/// </summary>
		public void AccessPbPub(IRibbonControl control)
		{
			try
			{
				if (m_oPushbuttonPub == null || m_oPushbuttonPub.Plugin == null)
				{
					CreatePlugin();
				}
				if (m_oPushbuttonPub != null)
				{
					if (control.Id.Contains("Convert"))
					{
						m_oPushbuttonPub.Plugin.ConvertToPDF(Hwnd);
					}
					else if (control.Id.Contains("Settings"))
					{
						m_oPushbuttonPub.GUI.ShowAllTabs(Hwnd);
						ClearWordPageHandler();
					}
					else if (control.Id.Contains("Batch"))
					{
						CallShowBatch();
					}
					else if (control.Id.Contains("Express"))
					{
						// Express has no toolbar counterpart here; it is reached only through the
						// Ribbon.
						m_oPushbuttonPub.Plugin.BluePrintPDF(Hwnd);
					}
					else if (control.Id.Contains("Log"))
					{
						PushbuttonPub.ShowLog();
					}
					else if (control.Id.Contains("Help"))
					{
						m_oPushbuttonPub.GUI.ShowHelp();
					}
					else if (control.Id.Contains("About"))
					{
						m_oPushbuttonPub.GUI.ShowAbout(Hwnd);
					}
				}
			}
			catch (Exception)
			{

			}
		}

		/// <summary>
		/// Derived classes must set m_oPushbuttonPub here; every handler above depends on it.
		/// </summary>
		protected abstract void CreatePlugin();

		/// <summary>
		/// The three batch texts are virtual so a derived host can replace the batch wording
		/// without touching the dispatch.
		/// </summary>
		protected virtual string GetBatchLabel()
		{
			return CoreLoc.Translated.MenuBatch;
		}

		protected virtual string GetSuperTipBatch()
		{
			return CoreLoc.Translated.SuperTipBatch;
		}
		protected virtual string GetScreenTipBatch()
		{
			return CoreLoc.Translated.ToolbarBatch;
		}
		#endregion
	}
}
