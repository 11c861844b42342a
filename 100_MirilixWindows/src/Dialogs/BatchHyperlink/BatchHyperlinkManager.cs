/*
 * Runs the batch hyperlink feature: it registers a Hyperlink menu, rebuilds that menu's dropdown
 * every time it opens, and keeps a short list of recent configuration files plus the link and scan
 * options that are saved with the user settings. A click on a menu entry creates a
 * BatchSearchController and passes it through modal steps: file selection, destination checks
 * under a progress dialog, the manage-links dialog, the run under a progress dialog, and a
 * summary. ShowSelectFiles, ShowManageLinks and RunBatchLink call each other to move back and
 * forth between steps. All of these steps share one controller, and the click handler disposes of
 * it when the chain returns. The static Module property holds the instance built most recently.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Xml;
using System.IO;
using System.Globalization;
using DradeZa;
using DradeZa.Util;
using static DradeZa.APreferences;
using Mirilix.Types.Core.Interfaces;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Windows.Menu;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Windows.Support.Search;
using Mirilix.Windows.Tabs.PageSet;
using Mirilix.Windows.Tabs;
using Mirilix.Windows.View.Input;
using Mirilix.Windows.View.Input.Get;
using Mirilix.Windows.DMS;
using Mirilix.Framework.DMS;
using Mirilix.Framework.Tabs;
using Mirilix.Framework.Tabs.PageSet;
using Mirilix.Windows.BatchHyperlink;

namespace Mirilix.Windows.Dialogs.BatchHyperlink
{
	using Redline = Mirilix.Framework.Redline;

	/// <summary>
	/// The constructor registers the instance with the preference manager under
	/// KEY_BATCHHYPERLINKSETTINGS, and the options are read and written through the IUserSettings
	/// members at the end of the class.
	/// </summary>
	public class BatchHyperlinkManager : IUserSettings
	{
		readonly Core.Utilities.Interfaces.IAnalytics _analytics;
		readonly IShowMessage _messageManager;
		readonly InputManager _inputManager;
		readonly IWinDMSManager _dmsManager;

		readonly NorraReltripMenuItem _menuItem;

		/// <summary>
		/// These keys are the XML element names that both LoadUserSettings and SaveUserSettings
		/// use, so a renamed key stops earlier saved settings from being read back.
		/// </summary>
		const string KEY_BATCHHYPERLINKSETTINGS = "BatchHyperlinkSettings";
		const string KEY_BATCHHYPERLINKCONFIGS = "RecentBatchHyperlinkConfigs";
		const string KEY_PATH = "Path";
		const string KEY_SCANSETTINGS = "ScanSettings";
		const string KEY_CASESENSITIVE = "CaseSensitive";
		const string KEY_WHOLEWORDSONLY = "WholeWordsOnly";
		const string KEY_HIGHLIGHTHYPERLINKS = "HighlightHyperlinks";
		const string KEY_HIGHLIGHTCOLOR = "HighlightColor";
		const string KEY_LINEWIDTH = "LineWidth";
		const string KEY_BORDERSTYLE = "BorderStyle";
		const string KEY_FLATTENHYPERLINKS = "FlattenHyperlinks";
		const string KEY_HYPERLINKBEHAVIOR = "HyperlinkBehavior";
		const string KEY_LINKOPTIONS = "LinkOptions";
		const string KEY_FILTERMODE = "FilterMode";
		const string KEY_FILTERCHAR = "FilterChar";
		const string KEY_SCANMODE = "ScanMode";

		public static BatchHyperlinkManager Module { get; private set; }

		/// <summary>
		/// Holds paths with the oldest first; AddRecentBatchConfig keeps the list at five or fewer,
		/// and the dropdown shows the list in reverse so the newest is on top.
		/// </summary>
		public List<string> RecentBatchConfigs { get; private set; }

		public bool CaseSensitive { get; set; }

		public bool WholeWordsOnly { get; set; }

		public bool HighlightHyperlinks { get; set; }

		public Color HighlightColor { get; set; }

		public decimal LineWidth { get; set; }

		public int BorderStyle { get; set; }

		public bool FlattenHyperlinks { get; set; }

		public HyperlinkBehaviorEnum HyperlinkBehavior { get; set; }

		public AutoScanMode AutoScanMode { get; set; }

		public FilterMode FilterMode { get; set; }

		public char FilterCharacter { get; set; }

	    /// <summary>
	    /// tsmib_MouseDown sets this when a press lands on a recent entry's delete button,
	    /// DropDown_Closing reads it to keep the dropdown open, and m_oCloseClicked clears it.
	    /// </summary>
	    bool m_bCloseMouseDown = false;

		public BatchHyperlinkManager(IPreferenceManagerBase pPreferenceManager,
			IMenuManager pMenuManager,
			IShowMessage messageManager,
			InputManager inputManager,
			IWinDMSManager dmsManager)
		{
			_dmsManager = dmsManager;

			BatchHyperlinkManager.Module = this;
			pPreferenceManager.Register(KEY_BATCHHYPERLINKSETTINGS, this, true);
			RecentBatchConfigs = new List<string>();
			// These defaults stay in force for every element missing from the saved settings,
			// since LoadUserSettings assigns only the values it finds.
			AutoScanMode = AutoScanMode.Filename;
			FilterMode = FilterMode.NoFilter;
			FilterCharacter = ' ';

			CaseSensitive = false;
			WholeWordsOnly = true;

			HighlightHyperlinks = false;
			HighlightColor = Color.Yellow;
			LineWidth = 1;
			BorderStyle = 0;
			FlattenHyperlinks = false;
			HyperlinkBehavior = HyperlinkBehaviorEnum.OverwriteExisting;

			// The placeholder entry gives the item a dropdown so that DropDownOpening is raised,
			// and that handler clears it and builds the real entries.
			_menuItem = new NorraReltripMenuItem(CoreLoc.Translated.StrLink, "Hyperlink");
			_menuItem.DropDownOpening += new EventHandler(m_oToolStripMenuItem_DropDownOpening);
			_menuItem.DropDownItems.Add(CoreLoc.Translated.StrNewBatchSearch);
			_menuItem.Enabled = UtilitiesFactory.Worker.GetEntitlementService().IsFeatureEnabled("Automation.BatchLink");

			pMenuManager.EmplaceMenu(MenuManager.BatchHyperlinkMenuKey, _menuItem);

			_analytics = UtilitiesFactory.Worker.GetAnalytics();
			_inputManager = inputManager;
			_messageManager = messageManager;
		}

		/// <summary>
		/// Reads the "Automation.BatchLink" entitlement again, so the caller can update the enabled
		/// state set in the constructor.
		/// </summary>
		public void UpdateMenuItemState()
		{
			_menuItem.Enabled = UtilitiesFactory.Worker.GetEntitlementService().IsFeatureEnabled("Automation.BatchLink");
		}


		#region Recent
		/// <summary>
		/// Moves an existing path to the end, or drops the oldest entry when full; for example,
		/// adding f to [a,b,c,d,e] gives [b,c,d,e,f], while adding c to the same list gives
		/// [a,b,d,e,c] with nothing dropped.
		/// </summary>
		public void AddRecentBatchConfig(string pFilename)
		{
			if (RecentBatchConfigs.Contains(pFilename)) RecentBatchConfigs.Remove(pFilename);
			if (RecentBatchConfigs.Count >= 5) RecentBatchConfigs.RemoveAt(0);
			RecentBatchConfigs.Add(pFilename);
		}

		/// <summary>
		/// When pAddExistingLocations is set, the controller's current search locations go back
		/// through OnSearchLocationsAdded before verification; the result is false only when the
		/// user cancels the verification progress.
		/// </summary>
		public static bool DoUpdateSkeletons(BatchSearchController pController, bool pAddExistingLocations)
		{
			//Add existing search locations
			if (pAddExistingLocations)
			{
				pController.OnSearchLocationsAdded(pController.Data.SearchLocations);
			}

			return UpdateSkeletonsWithProgress(pController);
		}

		private void CheckRecentBatchConfigList()
		{
			// Goes backwards so that RemoveAt does not shift indexes that have not been checked
			// yet.
			for (int nIdx = RecentBatchConfigs.Count - 1; nIdx >= 0; nIdx--)
			{
				if (!UtilitiesFactory.Worker.CreateFileSourceFactory().Create(RecentBatchConfigs[nIdx], false).FileExists())
				{
					RecentBatchConfigs.RemoveAt(nIdx);
				}
			}
		}
		#endregion

		#region Events
		/// <summary>
		/// Builds the entries in this order: New, Open, Current Set only when the Sets tab is
		/// loaded and has a page set file, then the recent configs that still exist. The Closing
		/// handler is added here each time and removed again when the dropdown really closes.
		/// </summary>
		private void m_oToolStripMenuItem_DropDownOpening(object sender, EventArgs e)
		{
			ToolStripMenuItem tsmi = sender as ToolStripMenuItem;

			tsmi.DropDown.Closing += new ToolStripDropDownClosingEventHandler(DropDown_Closing);

			tsmi.DropDownItems.Clear();

			NorraReltripMenuItem tsmi2;

			tsmi2 = new NorraReltripMenuItem(CoreLoc.Translated.strNew);
			tsmi2.Click += new EventHandler(m_oToolStripItemClick);
			tsmi.DropDownItems.Add(tsmi2);

			tsmi2 = new NorraReltripMenuItem(CoreLoc.Translated.StrOpen);
			tsmi2.Click += new EventHandler(m_oToolStripItemClick);
			tsmi.DropDownItems.Add(tsmi2);

			PageSetBEXFile pageSetBEXFile = null;
			// Checks that the tab is loaded before indexing DockTabs, because the indexer is not
			// used for a tab that is absent.
			if (Redline.Core.DockTabs.IsLoaded("Sets"))
			{
				pageSetBEXFile = (Redline.Core.DockTabs["Sets"] as DockTabPageSet).PageSetBEXFile;
			}

			if (pageSetBEXFile != null)
			{
				tsmi.DropDownItems.Add(new NorraReltripSeparator());

				tsmi2 = new NorraReltripMenuItem(CoreLoc.Translated.StrCurrentSet);
				tsmi2.Click += new EventHandler(m_oToolStripItemClick);
				tsmi.DropDownItems.Add(tsmi2);
			}

			CheckRecentBatchConfigList();
			if (RecentBatchConfigs.Count > 0)
			{
				tsmi.DropDownItems.Add(new NorraReltripSeparator());
			}

			for (int nIdx = RecentBatchConfigs.Count - 1; nIdx >= 0; nIdx--)
			{
				string sPath = RecentBatchConfigs[nIdx];
				string sFilename = Path.GetFileNameWithoutExtension(sPath);

				NorraReltripMenuItemWithButton tsmib = new NorraReltripMenuItemWithButton("Delete", false);
				tsmib.Text = sFilename;
				// The tooltip holds the full path, and both m_oCloseClicked and the recent-config
				// branch of m_oToolStripItemClick find the config through ToolTipText.
				tsmib.ToolTipText = sPath;
				tsmib.OnButtonClicked = new EventHandler(m_oCloseClicked);
				tsmib.MouseDown += new MouseEventHandler(tsmib_MouseDown);
				tsmib.Click += new EventHandler(m_oToolStripItemClick);
				tsmi.DropDownItems.Add(tsmib);
			}
		}

		void tsmib_MouseDown(object sender, MouseEventArgs e)
		{
			NorraReltripMenuItemWithButton tsmib = (NorraReltripMenuItemWithButton)sender;
			// Tests whether the press falls inside the delete button's rectangle, so a plain click
			// on the entry leaves the flag false.
			m_bCloseMouseDown = tsmib.ButtonRectangle.Contains(e.Location) ? true : false;
		}

		private void DropDown_Closing(object sender, ToolStripDropDownClosingEventArgs e)
		{
			// Cancelling the close keeps the dropdown open after a delete press, so several recent
			// entries can be removed in one go.
			if (m_bCloseMouseDown)
			{
				e.Cancel = true;
				return;
			}

			ToolStripMenuItem tsmi = ((ToolStripDropDownMenu)sender).OwnerItem as ToolStripMenuItem;
			// Detaching the handler here stops the next opening from adding a second copy. A new
			// delegate for the same instance method compares equal, so it removes the one that was
			// added.
			tsmi.DropDown.Closing -= new ToolStripDropDownClosingEventHandler(DropDown_Closing);
		}

		/// <summary>
		/// Removes the first match for the tooltip path, searching from the end. It disables the
		/// entry rather than removing it from the open dropdown, and clears the flag so that the
		/// next close goes ahead.
		/// </summary>
		private void m_oCloseClicked(object sender, EventArgs e)
		{
			NorraReltripMenuItemWithButton tsmi = (NorraReltripMenuItemWithButton)sender;

			for (int nIdx = RecentBatchConfigs.Count - 1; nIdx >= 0; nIdx--)
			{
				if (RecentBatchConfigs[nIdx].Equals(tsmi.ToolTipText))
				{
					RecentBatchConfigs.RemoveAt(nIdx);

					tsmi.Disable();

					break;
				}
			}

			m_bCloseMouseDown = false;
		}

		private void m_oToolStripItemClick(object sender, EventArgs e)
		{
			// Menu commands are ignored while the current input interaction is an IGetPDF.
			if (_inputManager.CurrentInteraction is IGetPDF)
			{
				return;
			}

			ToolStripMenuItem tsmi = (ToolStripMenuItem)sender;
			// Both the dropdown and its parent are hidden before any modal dialog opens.
			tsmi.HideDropDown();
			tsmi.GetCurrentParent().Hide();

			BatchSearchController batchController = null;

			try
			{
				// The branches are chosen by comparing the entry's Text with localized labels. A
				// recent entry, whose Text is a file name without its extension, falls through to
				// the last branch unless that name equals one of these labels.
				if (tsmi.Text == CoreLoc.Translated.strNew)
				{
					batchController = new BatchSearchController(_messageManager, _dmsManager);
					ShowSelectFiles(batchController);
					return;
				}

				if (tsmi.Text == CoreLoc.Translated.StrOpen)
				{
					// On OK only the first selected document is used, and it must end in .xml and
					// load. Otherwise an error is shown and the file selection step opens with the
					// new controller.
					DialogResult result = _dmsManager.OpenFilesDialog(APreferences.Keg.InitialOpenDirectory, true, false, false, false, DMSFileFilterType.All, out var documents, "", false);
					switch (result)
					{
						case DialogResult.OK:
							string configPath = documents.First().LocalFileName;
							batchController = new BatchSearchController(_messageManager, _dmsManager);
							if (configPath.EndsWith(".xml", StringComparison.OrdinalIgnoreCase) && batchController.LoadData(configPath))
							{
								if (DoUpdateSkeletons(batchController, true))
									ShowManageLinks(batchController, true);
							}
							else
							{
								_messageManager.DoErrorMessage(CoreLoc.Translated.StrErrorLoadingBatchLinkConfig);
								ShowSelectFiles(batchController);
							}
							return;

						case DialogResult.Retry:
							// "retry" is used to indicate browser for the Open DialogResult.
							OpenFileDialog oDialog = new OpenFileDialog();
							oDialog.CheckFileExists = true;
							oDialog.Filter = CoreLoc.Translated.StrFilterXML;
							if (oDialog.ShowDialog(Redline.Core.ParentWindow) == DialogResult.OK && oDialog.FileName != "")
							{
								batchController = new BatchSearchController(_messageManager, _dmsManager);
								if (batchController.LoadData(oDialog.FileName))
								{
									if (DoUpdateSkeletons(batchController, true))
										ShowManageLinks(batchController, true);
								}
								else
								{
									_messageManager.DoErrorMessage(CoreLoc.Translated.StrErrorLoadingBatchLinkConfig);
									ShowSelectFiles(batchController);
								}
							}
							return;
						default:
							return;
					}
				}

				if (tsmi.Text == CoreLoc.Translated.StrCurrentSet)
				{
					// A controller built from the current page set goes straight to the
					// manage-links dialog, with no destination check and no sorting of errors.
					PageSetBEXFile pageSetBEXFile = (Redline.Core.DockTabs["Sets"] as DockTabPageSet).PageSetBEXFile;
					batchController = new BatchSearchController(pageSetBEXFile, _dmsManager);
					ShowManageLinks(batchController, false);
					return;
				}

				// Recent Batch Configs
				batchController = new BatchSearchController(_messageManager, _dmsManager);
				// The path comes from the entry's tooltip; if loading fails, nothing is shown and
				// no error message appears.
				if (batchController.LoadData(tsmi.ToolTipText))
				{
					if (DoUpdateSkeletons(batchController, true))
						ShowManageLinks(batchController, true);
				}

			}
			catch (Exception ex)
			{
				// Any exception from the dialog chain is reported by its message only, and the
				// finally block still runs.
				PDFUtil.Report.Err(ex.Message);
			}
			finally
			{
				// This runs on every path, the early returns included. Because every dialog in the
				// chain is modal, the controller is finished with by the time it is disposed; the
				// document is refreshed first if the run changed it.
				if (batchController != null)
				{
					if (batchController.ActiveDocModified)
					{
						Redline.Core.RefreshDocument();
					}
					batchController.Dispose();
				}
			}
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// OK runs the batch and No goes back to file selection; any other result ends the flow.
		/// pSortToShowErrors is passed to the dialog unchanged.
		/// </summary>
		private void ShowManageLinks(BatchSearchController pController, bool pSortToShowErrors = false)
		{
			DialogBatchSearch dlg = new DialogBatchSearch(pController, 
				pSortToShowErrors, _messageManager);

			DialogResult result = dlg.ShowDialogWithRetry(Redline.Core.ParentWindow);
			if (result == DialogResult.OK)
			{
				RunBatchLink(pController);
			}
			else if (result == DialogResult.No)
			{
				ShowSelectFiles(pController);
			}
		}

		private void ShowSelectFiles(BatchSearchController pController)
		{
			DialogBatchLinkSelectFiles dlg = new DialogBatchLinkSelectFiles(pController, _messageManager);
			if (dlg.ShowDialog(Redline.Core.ParentWindow) == DialogResult.OK)
			{
				bool bContinue = true;
				// Destinations are checked again only when the search list changed.
				// ResetSearchActionsCache gets true when that check was cancelled, and the
				// selection dialog then opens again; Cancel on the dialog itself ends the flow.
				if (pController.SearchListChanged)
				{
					pController.Data.CacheSearchActions();
					bContinue = DoUpdateSkeletons(pController, false);
					pController.Data.ResetSearchActionsCache(!bContinue);
				}
				if (bContinue)
					ShowManageLinks(pController, true);
				else
					ShowSelectFiles(pController);
			}
		}

		private void RunBatchLink(BatchSearchController pController)
		{
			// The progress range is 0 to 100. DoRun does the work and OnProgressCancel handles a
			// cancel request.
			var progDialog = new DialogProgressViewModel(CoreLoc.Translated.StrBatchLink, true, 0, 100)
			{
				Message = CoreLoc.Translated.StrCreatingHyperlinks
			};

			progDialog.OnProgressProcess += new DialogProgressViewModel.ProgressProcess(pController.DoRun);
			progDialog.OnProgressCancel += new DialogProgressViewModel.ProgressProcess(pController.OnProgressCancel);
			progDialog.RunProgressTask(false);

			DialogBatchLinkSummary dlg = new DialogBatchLinkSummary(pController.Summary);
			// No on the summary reopens the manage-links dialog without error sorting. The
			// analytics events are sent only after that reopened chain returns.
			if (dlg.ShowDialog(Redline.Core.ParentWindow) == DialogResult.No)
			{
				ShowManageLinks(pController);
			}
			_analytics.EventTrack(AnalyticsCategory.Application, "BatchLink");
			_analytics.EventTrack(AnalyticsCategory.Application, "BatchLinksCreated", pController.Summary.CreatedCount);
		}

		/// <summary>
		/// With no search actions there is nothing to check, so the changed locations are cleared
		/// and the result is true. Otherwise the result is false only if the user cancelled
		/// verification.
		/// </summary>
		private static bool UpdateSkeletonsWithProgress(BatchSearchController pController)
		{
			if (pController.Data.SearchActions.Any())
			{
				var progDialog = new DialogProgressViewModel(CoreLoc.Translated.StrVerifyingLinkDestinations, true, 0, 100);

				progDialog.OnProgressProcess += pController.VerifySearchActions;
				progDialog.OnProgressCancel += pController.OnProgressCancel;
				progDialog.RunProgressTask(false);

				return !pController.WasCanceled;
			}
			else
			{
				pController.ClearChangedLocations();
				return true;
			}
		}

		#endregion
		#region user settings
		public void LoadUserSettings(XElement pXel)
		{
			// The recent list is replaced rather than merged, keeping only non-empty paths whose
			// files exist. No cap applies here, so a saved list longer than five is kept whole.
			RecentBatchConfigs = new List<string>();
			foreach (XElement xPath in pXel.Elements(KEY_BATCHHYPERLINKCONFIGS).Elements(KEY_PATH))
			{
				if (!xPath.IsEmpty && UtilitiesFactory.Worker.CreateFileSourceFactory().Create(xPath.Value, false).FileExists())
				{
					RecentBatchConfigs.Add(xPath.Value);
				}
			}

			// One try block covers every option, so the first value that fails to parse stops the
			// rest. For example, a CaseSensitive of "yes" makes bool.Parse throw: values read
			// before it keep their new values, and WholeWordsOnly onward keep their earlier ones.
			try
			{
				XElement xScanSettings = pXel.Element(KEY_SCANSETTINGS);
				if (xScanSettings != null)
				{
					XElement xSub = xScanSettings.Element(KEY_FILTERMODE);
					if (xSub != null)
					{
						// Enums are stored as their integer values, which is how SaveUserSettings
						// writes them.
						FilterMode = (FilterMode)int.Parse(xSub.Value);
					}

					xSub = xScanSettings.Element(KEY_FILTERCHAR);
					if (xSub != null && xSub.Value.Length > 0)
					{
						// Only the first character is taken, and an empty element leaves the
						// current value as it is.
						FilterCharacter = xSub.Value[0];
					}

					xSub = xScanSettings.Element(KEY_SCANMODE);
					if (xSub != null)
					{
						AutoScanMode = (AutoScanMode)int.Parse(xSub.Value);
					}
				}

				XElement xLinkOptions = pXel.Element(KEY_LINKOPTIONS);
				if (xLinkOptions != null)
				{
					XElement xSub = xLinkOptions.Element(KEY_CASESENSITIVE);
					if (xSub != null)
					{
						CaseSensitive = bool.Parse(xSub.Value);
					}

					xSub = xLinkOptions.Element(KEY_WHOLEWORDSONLY);
					if (xSub != null)
					{
						WholeWordsOnly = bool.Parse(xSub.Value);
					}

					xSub = xLinkOptions.Element(KEY_HYPERLINKBEHAVIOR);
					if (xSub != null)
					{
						HyperlinkBehavior = (HyperlinkBehaviorEnum)int.Parse(xSub.Value);
					}

					xSub = xLinkOptions.Element(KEY_HIGHLIGHTHYPERLINKS);
					if (xSub != null)
					{
						HighlightHyperlinks = bool.Parse(xSub.Value);
					}

					xSub = xLinkOptions.Element(KEY_HIGHLIGHTCOLOR);
					if (xSub != null)
					{
						// The colour round-trips as a signed ARGB integer; Color.Yellow is written
						// as -256 and read back as an unnamed colour with the same ARGB value.
						HighlightColor = Color.FromArgb(int.Parse(xSub.Value));
					}

					xSub = xLinkOptions.Element(KEY_LINEWIDTH);
					if (xSub != null)
					{
						// The value is saved with the current culture; a value saved under a culture
						// whose decimal separator is the other of comma and dot is read as well.
						decimal dLineWidth;
						// For example, "1,5" written under a comma culture fails TryParse under
						// en-US, because NumberStyles.Float has no thousands separator, and is
						// then read as 1.5 through the invariant culture.
						LineWidth = decimal.TryParse(xSub.Value, NumberStyles.Float, CultureInfo.CurrentCulture, out dLineWidth)
							? dLineWidth
							: decimal.Parse(xSub.Value.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture);
					}

					xSub = xLinkOptions.Element(KEY_BORDERSTYLE);
					if (xSub != null)
					{
						BorderStyle = int.Parse(xSub.Value);
					}

					xSub = xLinkOptions.Element(KEY_FLATTENHYPERLINKS);
					if (xSub != null)
					{
						FlattenHyperlinks = bool.Parse(xSub.Value);
					}
				}
			}
			catch (Exception)
			{
				PDFUtil.Report.Msg("error parsing batch link module settings");
			}
		}

		/// <summary>
		/// Writes three sibling elements: the recent paths, the scan settings and the link options,
		/// which LoadUserSettings finds by name. Booleans come out as "True" or "False", which
		/// bool.Parse accepts.
		/// </summary>
		public void SaveUserSettings(XmlWriter pXmlTextWriter)
		{
			pXmlTextWriter.WriteStartElement(KEY_BATCHHYPERLINKCONFIGS);
			foreach (string sConfigPath in RecentBatchConfigs)
			{
				pXmlTextWriter.WriteStartElement(KEY_PATH);
				// Paths are written as CDATA, so characters such as & or < need no escaping.
				pXmlTextWriter.WriteCData(sConfigPath);
				pXmlTextWriter.WriteEndElement();
			}
			pXmlTextWriter.WriteEndElement(); //BatchHyperlinkConfigs

			pXmlTextWriter.WriteStartElement(KEY_SCANSETTINGS);
			pXmlTextWriter.WriteElementString(KEY_SCANMODE, ((int)AutoScanMode).ToString());
			pXmlTextWriter.WriteElementString(KEY_FILTERMODE, ((int)FilterMode).ToString());

			pXmlTextWriter.WriteStartElement(KEY_FILTERCHAR);
			// Written as CDATA so that a single space, the default filter character, survives as
			// element text.
			pXmlTextWriter.WriteCData(((char)FilterCharacter).ToString());
			pXmlTextWriter.WriteEndElement();

			pXmlTextWriter.WriteEndElement(); // Scan Settings

			pXmlTextWriter.WriteStartElement(KEY_LINKOPTIONS);
			pXmlTextWriter.WriteElementString(KEY_CASESENSITIVE, CaseSensitive.ToString());
			pXmlTextWriter.WriteElementString(KEY_WHOLEWORDSONLY, WholeWordsOnly.ToString());
			pXmlTextWriter.WriteElementString(KEY_HYPERLINKBEHAVIOR, ((int)HyperlinkBehavior).ToString());
			pXmlTextWriter.WriteElementString(KEY_HIGHLIGHTHYPERLINKS, HighlightHyperlinks.ToString());
			pXmlTextWriter.WriteElementString(KEY_HIGHLIGHTCOLOR, HighlightColor.ToArgb().ToString());
			// LineWidth is written with the current culture's decimal separator, which the
			// fallback parse in LoadUserSettings allows for.
			pXmlTextWriter.WriteElementString(KEY_LINEWIDTH, LineWidth.ToString());
			pXmlTextWriter.WriteElementString(KEY_BORDERSTYLE, BorderStyle.ToString());
			pXmlTextWriter.WriteElementString(KEY_FLATTENHYPERLINKS, FlattenHyperlinks.ToString());
			pXmlTextWriter.WriteEndElement(); // Link Options
		}
		#endregion
	}
}
