/*
 * Builds and runs the tabbed settings dialogs for a plugin. The constructor reads tabin entries
 * from a registry key, sorts them by each entry's default value and loads the matching controls by
 * reflection into a list for the multi-tab form. Page setup and file properties tabins also get a
 * second instance for the single-tab form. ShowAllTabs and ShowSingleTab show a modal dialog in a
 * loop: a Retry result lets the user pick a point or rectangle in the active document, and the
 * dialog then reopens with those coordinates. The plugin's interface lock blocks re-entry and is
 * released in finally blocks, and page-add events from the plugin are passed on to every multi-tab
 * tabin.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using System.Reflection; // used in LoadTabIn
using Mirilix.Core.Utilities;
using Mirilix.Plugin.Localization;


namespace SelviDex.GUI 
{
	/// <summary>
	/// This class is non-manageble Tap Call interface
	/// </summary>
	public sealed class GUITap: IGUITap 
	{
        /// <summary>
        /// Static readonly, so the path is built once when the type is first used, with the product
        /// year from the brand inserted between the fixed segments.
        /// </summary>
        private static readonly string PLUGINS_TABIN_REG_KEY = @"Software\Mirilix Software\"
    + Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker.GetBrand().ProductYear
    + @"\Plugins\Tabins";
        #region Private variables

        /// <summary>
        /// Filled with every tabin by ActivateTabIn at the start of each ShowAllTabs pass and
        /// emptied by ClearTabIns once the dialog closes.
        /// </summary>
        private GUITapForm m_GUITapForm; // Private reference to SDK GUI form
        /// <summary>
        /// Hosts one tabin at a time for ShowSingleTab; the tabin is deactivated again after each
        /// dialog.
        /// </summary>
        private GUITapSingleForm m_GUITapSingleForm; // Private reminder of SDK GUI form that is built to handle single tabins
		/// <summary>
		/// Must be set before the registry loop runs, because LoadTabIn passes it to each tabin's
		/// Init and the Type test reads its AppName.
		/// </summary>
		private APlugin m_oPlugin;
		/// <summary>
		/// Every tabin that loaded and initialised, in sorted registry order; ShowAllTabs shows
		/// them and OnAddPage notifies them.
		/// </summary>
		private List<ATabin> m_Tabins;
        /// <summary>
        /// Separate instances of the page setup and file properties tabins only, looked up by
        /// caption in ShowSingleTab; they are not wired to the multi-tab form's buttons.
        /// </summary>
        private List<ATabin> m_SingleTabins;
        /// <summary>
        /// Passed unchanged to the About dialog on every ShowAbout call.
        /// </summary>
        private GUITapAboutInfo _info = new GUITapAboutInfo();

		#endregion

		#region Constructor

		/// <summary>
		/// This constructor will create the SDK GUI object and set the default locations 
		/// for the default tabins.
		/// </summary>
		/// <param name="pPlugin">A <see cref="APlugin"/> object that points to the plugin</param>
        public GUITap(APlugin pPlugin)
        {
            // Exceptions are logged rather than thrown, so the constructor always returns, but the
            // object may hold fewer tabins than the registry lists.
            try
            {
                PushbuttonPub.log.Begin("SDK.GUITap.GUITap()");

                // Add the back event handler so we can prefill the sheet names with default info
                pPlugin.OnAddPage += new OnAddPageDelegate(OnAddPage);

                // Initialize the form
                m_GUITapForm = new GUITapForm(pPlugin);
                m_GUITapSingleForm = new GUITapSingleForm(pPlugin);

                // Build the lists to reference tabins in GUITap space
                m_Tabins = new List<ATabin>();
                m_SingleTabins = new List<ATabin>();

                m_oPlugin = pPlugin;

                // Load all the tabins stored at the registry key that can be found
                // above
                List<string> byKeyNames;
                // OpenSubKey yields null when the key is absent, which the else branch below
                // handles.
                IBBRegistryKey tabinKey = BBRegistryFactory.GetRegistry().
                    LocalMachine.OpenSubKey(PLUGINS_TABIN_REG_KEY);
                if (tabinKey != null)
                {
                    byKeyNames = new List<string>(tabinKey.GetSubKeyNames());

                    // Maps a composite sort key to its opened subkey, so the subkeys can be
                    // visited in numeric order instead of enumeration order.
                    Hashtable hashkeys = new Hashtable();
                    List<int> intkeys = new List<int>();
                    // Counts successfully parsed subkeys; added to each key to keep entries with
                    // the same order value distinct.
                    int unSortable = 0;

                    foreach (string keyname in byKeyNames)
                    {
                        try
                        {
                            IBBRegistryKey tabRegKey = tabinKey.OpenSubKey(keyname);
                            // The key is order value times 256 plus the counter. Example: default
                            // values "2", "1", "2" in enumeration order give 512, 257 and 514,
                            // which sort to 257, 512, 514, so lower values load first and ties
                            // keep enumeration order while the counter stays below 256. A missing
                            // or non-numeric default value throws here, and that subkey is logged
                            // and skipped.
                            hashkeys.Add(int.Parse((string)tabRegKey.GetValue("")) * 256 + unSortable++, tabRegKey);
                        }
                        catch (Exception ex)
                        {
                            PushbuttonPub.log.Err(null, null, ex);
                        }
                    }
                    
                    // Hashtable keys have no defined order, so they are copied out and sorted
                    // before loading.
                    int[] keys = new int[hashkeys.Keys.Count];
                    hashkeys.Keys.CopyTo(keys, 0);
                    
                    intkeys.AddRange(keys);
                    intkeys.Sort();

                    foreach (int key in intkeys)
                    {
                        try
                        {
                            IBBRegistryKey tabRegKey = (IBBRegistryKey)hashkeys[key];

                            // A missing Type value makes ToLower throw; the catch below logs it
                            // and moves on to the next subkey.
                            string type = (string)tabRegKey.GetValue("Type");

                            // "all" matches in any case, while the application name must match
                            // exactly.
                            if (type.ToLower() == "all" || type == m_oPlugin.GlobalConversionSettings.AppName)
                            {
                                // Path is the assembly file to load and Name is the type to
                                // instantiate from it.
                                LoadTabIn((string)tabRegKey.GetValue("Path"), (string)tabRegKey.GetValue("Name"));
                            }                            
                        }
                        catch (Exception ex)
                        {
                            PushbuttonPub.log.Err(null, null, ex);
                        }
                    }
                }
                else
                {
                    // Without the key no tabins are loaded, so both dialogs open with nothing to
                    // activate.
                    PushbuttonPub.log
                        .Log(null, "No Tabins Could Be Found.");
                }

            }
            catch (Exception pEx)
            {
                PushbuttonPub.log
                    .Err("SelviDex.GUITap.GUITap",null, pEx);
            }
            finally
            {
                PushbuttonPub.log.End();
            }
        }

		#endregion

		#region Implementation of IGUITap

		/// <summary>
		/// This will initialize the Tap
		/// </summary>
		/// <returns>result of the display (good or not)</returns>
		/// <param name="pHwnd">Handle to the parent application</param>
		public int ShowAllTabs(IntPtr pHwnd)
		{
            // Stays None (0) if the interface is locked or an exception escapes before a dialog is
            // shown.
            DialogResult iresult = DialogResult.None;
			try
			{
                PushbuttonPub.log.Begin("SDK.GUITap.ShowAllTabs()");
				// Returns at once without logging an error when the plugin reports its interface
				// locked for this window.
				if (m_oPlugin.GetInterfaceLocked(pHwnd)) return (int)iresult;


                // Refresh the Plugin's copy of the document to pick up any external
                // modifications between sessions
                m_oPlugin.GetActiveDoc().Refresh();

				// These values carry over between loop passes: after a successful pick they hold
				// the chosen coordinates and tell every tabin to show defaults for them.
				bool bShouldShowDefaults = false;
				double xPos = 0;
				double yPos = 0;
				double xPos2 = 0;
				double yPos2 = 0;

				try
				{
                    // Each pass activates every tabin, shows the dialog modally and clears the
                    // tabins again; only a Retry result starts another pass.
                    do
                    {
                        // With no form the result stays None and the loop ends after one pass.
                        if (m_GUITapForm != null)
                        {
                            foreach (ATabin oTabin in m_Tabins)
                            {
                                // Every tabin gets the same coordinates and flag, not only the
                                // tabin that asked for the pick.
                                m_GUITapForm.ActivateTabIn(oTabin, bShouldShowDefaults,
                                    xPos, yPos, xPos2, yPos2);
                            }

                            // The same wrapper becomes both the plugin's owner window and the
                            // dialog's owner.
                            WinWrapper pUBOwner = new WinWrapper (pHwnd);
                            m_oPlugin.Owner = pUBOwner;
                            iresult = m_GUITapForm.ShowDialog (pUBOwner);

                            // done with this instance of the form, remove the tabins so 
                            // that the window will release its reference to them.
                            m_GUITapForm.ClearTabIns();

                            // Yes unlocks the interface before converting, and leaves the loop
                            // since it is not Retry.
                            if (iresult == DialogResult.Yes)
                            {
                                m_oPlugin.SetInterfaceLocked(false);
                                m_oPlugin.ConvertToPDF(pHwnd);
                            }
                            else if (iresult == DialogResult.Retry)
                            {
                                // Find the first tabin that asks for a point selection
                                ATabin previewTab = null;
                                // Picks the first tabin in load order whose point selection is not
                                // none; only that tabin drives the pick.
                                for (int i = 0; i < m_Tabins.Count; ++i)
                                {
                                    ATabin tab = m_Tabins[i] as ATabin;
                                    if (tab.PointSelection != TabinPointSelectEnum.pbNone)
                                    {
                                        previewTab = tab;
                                        break;
                                    }
                                }

                                // When no tabin asks for a pick the result stays Retry, so the
                                // dialog simply reopens with the previous coordinates.
                                if (previewTab != null)
                                {
                                    // Get the point from the user
                                    m_oPlugin.SetInterfaceLocked(true);

                                    // Any selection other than a rectangle, including a plain
                                    // point, takes the GetPoint branch.
                                    if (previewTab.PointSelection == TabinPointSelectEnum.pbRectangle)
                                    {
                                        // With a preview bitmap the overload also receives its hot
                                        // spot and scaling settings; otherwise only the layout
                                        // name is passed.
                                        if (previewTab.PreviewBitmap != null)
                                        {
                                            iresult = m_oPlugin.GetActiveDoc().GetRectangle(out xPos, out yPos,
                                                out xPos2, out yPos2, previewTab.PreviewBitmap,
                                                previewTab.PreviewHotSpot,
                                                previewTab.ScalePreviewBitmap, previewTab.PreviewBitmapScale, 
                                                previewTab.LayoutName) ?
                                                DialogResult.OK :
                                                DialogResult.Cancel;
                                        }
                                        else
                                        {
                                            iresult = m_oPlugin.GetActiveDoc().GetRectangle(out xPos, out yPos,
                                                out xPos2, out yPos2, previewTab.LayoutName) ?
                                                DialogResult.OK :
                                                DialogResult.Cancel;
                                        }
                                    }
                                    else
                                    {
                                        if (previewTab.PreviewBitmap != null)
                                        {
                                            iresult = m_oPlugin.GetActiveDoc().GetPoint(out xPos, out yPos,
                                                previewTab.PreviewBitmap,
                                                previewTab.PreviewHotSpot,
                                                previewTab.ScalePreviewBitmap,
                                                previewTab.PreviewBitmapScale,
                                                previewTab.LayoutName) ?
                                                DialogResult.OK :
                                                DialogResult.Cancel;
                                        }
                                        else
                                        {
                                            iresult = m_oPlugin.GetActiveDoc().GetPoint(out xPos, out yPos, 
                                                previewTab.LayoutName) ?
                                                DialogResult.OK :
                                                DialogResult.Cancel;
                                        }
                                    }

                                    // Only display the tab in edit mode if the user moused down.
                                    if (iresult == DialogResult.Cancel)
                                    {
                                        // Clearing the tabin's point selection lasts beyond this
                                        // call, and the Cancel result ends the loop.
                                        previewTab.PointSelection = TabinPointSelectEnum.pbNone;

                                        bShouldShowDefaults = false;
                                    }
                                    else
                                    {
                                        // A successful pick turns the result back into Retry so
                                        // the dialog reopens with the picked coordinates.
                                        bShouldShowDefaults = true;
                                        iresult = DialogResult.Retry;
                                    }
                                }
                            }
                        }
                    }
                    while (iresult == DialogResult.Retry);
				}
				catch (Exception ex)
				{
					// The error is logged and shown to the user with its message, and the method
					// then returns whatever result was last set.
					PushbuttonPub.log.Err(null, null, ex);
                    string errMsg = string.Format(Mirilix.Plugin.Localization.CoreLoc.Translated
                    .MSG_ERR_UNKNOWN_ERROR_PbPlusforExcelPlugin, ex.Message);
                    PushbuttonPub.MsgBox(pHwnd, errMsg);
				}
				finally
				{
					// Runs on every path out of the loop, so a lock set for a pick never outlives
					// the call.
					m_oPlugin.SetInterfaceLocked(false);
				}

                return (int)iresult;
			}
			catch (Exception pEx)
			{
                PushbuttonPub.log.Err
                    ("SelviDex.GUITap.ShowAllTabs", null, pEx);
			}
			finally
			{
                PushbuttonPub.log.End();
			}

            // Reached only when the outer catch has handled an exception.
            return (int)iresult;
		}

		/// <summary>
		/// Shows a single tabin in its own dialog
		/// </summary>
		/// <param name="pHwnd">Handle to the parent application</param>
		/// <param name="pName">The caption of the tabin to show</param>
        public int ShowSingleTab(IntPtr pHwnd, string pName)
        {
            // Returns None (0) when locked, when no single tabin has the requested caption, or on
            // failure.
            DialogResult iresult = DialogResult.None;
            try
            {
                PushbuttonPub.log.Begin("SDK.GUITap.ShowSingleTab()");
                // Same re-entry guard as ShowAllTabs: a locked interface returns at once.
                if (m_oPlugin.GetInterfaceLocked(pHwnd)) return (int)iresult;

                // Refresh the Plugin's copy of the document to pick up any external
                // modifications between sessions
                m_oPlugin.GetActiveDoc().Refresh();

                // Carried between loop passes as in ShowAllTabs, but only for the tabin with the
                // matching caption.
                bool bShouldShowDefaults = false;
                double xPos = 0;
                double yPos = 0;
                double xPos2 = 0;
                double yPos2 = 0;

                try
                {
                    do
                    {
                        // Find the appropriate SingligTab with the selected name in the array of tabins we built on launch.
                        // Show the SignigTab
                        if (m_GUITapForm != null)
                        {
                            // Matches captions exactly; with no match nothing is shown, the result
                            // stays None and the loop ends.
                            foreach (ATabin oTabin in m_SingleTabins)
                            {
                                if (oTabin.Caption == pName)
                                {
                                    // Activation is repeated on each pass so the tabin receives
                                    // the latest picked coordinates.
                                    m_GUITapSingleForm.ActivateTabIn(oTabin, bShouldShowDefaults,
                                        xPos, yPos, xPos2, yPos2);

                                    // Make sure the form title reflects the
                                    // selected tabin title
                                    m_GUITapSingleForm.Text = pName;

                                    // Bring up the form
                                    iresult = m_GUITapSingleForm.ShowDialog(new WinWrapper(pHwnd));

                                    // Remove the tab in when the dialog is finished to invoke
                                    // the clean up functions for the tab in.
                                    m_GUITapSingleForm.DeActivateTabIn(oTabin);

                                    // Other results leave the loop; Retry starts a document pick
                                    // for this tabin.
                                    if (iresult == DialogResult.Retry)
                                    {
                                        m_oPlugin.SetInterfaceLocked(true);

                                        // The pick type comes from this tabin itself, not from a
                                        // search over the list.
                                        switch (oTabin.PointSelection)
                                        {
                                            case TabinPointSelectEnum.pbRectangle:

                                                if (oTabin.PreviewBitmap != null)
                                                {
                                                    iresult = m_oPlugin.GetActiveDoc().GetRectangle(out xPos, out yPos,
                                                        out xPos2, out yPos2, oTabin.PreviewBitmap,
                                                        oTabin.PreviewHotSpot,
                                                        oTabin.ScalePreviewBitmap, oTabin.PreviewBitmapScale, 
                                                        oTabin.LayoutName) ? 
                                                        DialogResult.OK : 
                                                        DialogResult.Cancel;
                                                }
                                                else
                                                {
                                                    iresult = m_oPlugin.GetActiveDoc().GetRectangle(out xPos, out yPos,
                                                        out xPos2, out yPos2, oTabin.LayoutName) ? 
                                                        DialogResult.OK : 
                                                        DialogResult.Cancel;
                                                }
                                                break;
                                            // The bitmap overload here also receives the hot spot
                                            // and scaling settings.
                                            case TabinPointSelectEnum.pbPoint:

                                                if (oTabin.PreviewBitmap != null)
                                                {
                                                    iresult = m_oPlugin.GetActiveDoc().GetPoint(out xPos, out yPos, oTabin.PreviewBitmap,
                                                    oTabin.PreviewHotSpot, oTabin.ScalePreviewBitmap, oTabin.PreviewBitmapScale,
                                                    oTabin.LayoutName) ? 
                                                    DialogResult.OK : 
                                                    DialogResult.Cancel;
                                                }
                                                else
                                                {
                                                    iresult = m_oPlugin.GetActiveDoc().GetPoint(out xPos, out yPos, 
                                                        oTabin.LayoutName) ? 
                                                        DialogResult.OK : 
                                                        DialogResult.Cancel;
                                                }
                                                break;

                                            // With no pick requested the result stays Retry, so
                                            // the else branch below sets defaults on and reopens
                                            // the dialog.
                                            case TabinPointSelectEnum.pbNone:
                                                break;
                                        }

                                        // Only display the tab in edit mode if the user moused down.
                                        if (iresult == DialogResult.Cancel)
                                        {
                                            // Cancel clears this tabin's pick request for later
                                            // calls and ends the loop.
                                            oTabin.PointSelection = TabinPointSelectEnum.pbNone;
                                            bShouldShowDefaults = false;
                                        }
                                        else
                                        {
                                            // A successful pick reopens the dialog with the new
                                            // coordinates in the next pass.
                                            bShouldShowDefaults = true;
                                            iresult = DialogResult.Retry;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    while (iresult == DialogResult.Retry);
                }
                catch (Exception ex)
                {
                    // The message box comes before the log entry here, the reverse of ShowAllTabs.
                    string errMsg = string.Format(Mirilix.Plugin.Localization.CoreLoc.Translated
                    .MSG_ERR_UNKNOWN_ERROR_PbPlusforExcelPlugin, ex.Message);
                    PushbuttonPub.MsgBox(pHwnd, errMsg);
                    PushbuttonPub.log.Err(null, null, ex);
                }
                finally
                {
                    // Releases any lock taken for a pick, whichever way the loop ended.
                    m_oPlugin.SetInterfaceLocked(false);
                }
                return (int)iresult;
            }
            catch (Exception pEx)
            {
                PushbuttonPub.log
                    .Err("SelviDex.GUITap.ShowSingleTab", null, pEx);
            }
            finally
            {
                PushbuttonPub.log.End("0");
            }

            // Reached only after the outer catch has logged an exception.
            return (int)iresult;
        }

		/// <summary>
		/// Opens the SDK log file
		/// </summary>
        public static void ShowLog(Mirilix.Core.Logger.ILogger log)
		{
            // Returns silently, before any logging, when there is no logger, no path, or no file
            // at that path.
            if (log == null || string.IsNullOrEmpty(log.OpenLogFilePath) || !System.IO.File.Exists(log.OpenLogFilePath))
                return;
            try
            {
                log.Begin("SDK.GUITap.ShowLog()");

                // Guard against the log deadlocking.
                lock (log)
                {
                    using System.Diagnostics.Process p = new System.Diagnostics.Process();
                    // Starts Notepad with the log path as its argument; disposing the Process
                    // object afterwards does not close the editor.
                    p.StartInfo.FileName = "notepad.exe";
                    p.StartInfo.Arguments = log.OpenLogFilePath;
                    p.Start();
                }
			}
			catch (Exception pEx)
			{
				// Launch failures are logged through the same logger whose file could not be
				// opened.
				log.Err("SDK.GUITap.ShowLog",null,pEx);
			}
			finally
			{
				log.End("0");
			}


		}

        /// <summary>
        /// Displays the help
        /// </summary>
        public void ShowHelp()
        {
            try
            {
                PushbuttonPub.log.Begin("SDK.GUITap.ShowHelp()");
                // Passes a null owner and the fixed value 10 to the shared help routine.
                PushbuttonPub.ShowHelp(null, 10);
            }
            catch (Exception pEx)
            {
                PushbuttonPub.log
                    .Err("SDK.GUITap.ShowHelp",null,pEx);
            }
            finally
            {
                PushbuttonPub.log.End("0");
            }
        }

        /// <summary>
        /// Displays the About dialog
        /// </summary>
        /// <param name="pHwnd">Handle to the parent application</param>
        public void ShowAbout(IntPtr pHwnd)
		{
            // Has no try block or logging, so any exception from the About dialog reaches the
            // caller.
            PushbuttonPub.ShowAbout(pHwnd, _info);
        }


        #endregion

        #region Private methods

        /// <summary>
        /// Loads up a already validated tabin.
        /// </summary>
        /// <param name="Location"></param>
        /// <param name="ControlName"></param>
        private void LoadTabIn(string Location, string ControlName)
        {
            try
            {
                // Each load is logged with its type name and assembly path, so a failed entry can
                // be traced in the log.
                PushbuttonPub.log.Begin("SDK.GUITap.LoadTabIn()");
                PushbuttonPub.log.Log(null, "Loading Tabin " + ControlName + " From " + Location);

                ATabin oTabin = null;

                // Loads the assembly from the registry path; a missing or invalid file throws and
                // is logged by the catch below.
                Assembly a = Assembly.LoadFrom(Location);
                // CreateInstance returns null when the type is not found, which makes Init throw;
                // a type that is not an ATabin fails the cast. Either way the tabin is skipped.
                oTabin = (ATabin)a.CreateInstance(ControlName);

                // Initializes the handle to the plugin
                oTabin.Init(m_oPlugin);

                // Set the dock style
                oTabin.Dock = DockStyle.Fill;
                // And make the tab visible
                oTabin.Visible = true;

                // Get the tab into the lists of tabins
                m_Tabins.Add(oTabin);

                // Button captions are set again on every load, always to the same localized
                // strings.
                m_GUITapForm.buttonOK.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.M_oButtonOK;
                m_GUITapForm.buttonCancel.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.ButtonCancel;
                m_GUITapForm.buttonHelp.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.MenuHelp_Addin;
                m_GUITapForm.buttonCreatePDF.Text = Mirilix.Plugin.Localization.CoreLoc.Translated.ButtonCreatePDF;

                // Every loaded tabin subscribes to the shared buttons, so one click runs each
                // tabin's handler in load order; nothing here removes them.
                m_GUITapForm.buttonOK.Click += new System.EventHandler(oTabin.OnOk);
                m_GUITapForm.buttonCancel.Click += new System.EventHandler(oTabin.OnCancel);
                m_GUITapForm.buttonHelp.Click += new System.EventHandler(oTabin.OnHelp);

                // The page setup and file properties tabins are also loaded for single tabin mode.
                if (oTabin.Caption == Mirilix.Plugin.Localization.CoreLoc.Translated.ToolBarButtonPageSetupToolTipText || 
                    oTabin.Caption == Mirilix.Plugin.Localization.CoreLoc.Translated.StrFilePropertiesCaption)
                {
                    // Single tabin mode gets its own instance of the tabin.
                    oTabin = (ATabin)a.CreateInstance(ControlName);

                    // Initializes the handle to the plugin
                    oTabin.Init(m_oPlugin);

                    // Set the dock style
                    oTabin.Dock = DockStyle.Fill;
                    // And make the tab visible
                    oTabin.Visible = true;

                    // Get the tab into the lists of tabins
                    m_SingleTabins.Add(oTabin);
                }

            }
            catch (Exception pEx)
            {
                // Any failure skips only this tabin; the constructor goes on with the next
                // registry entry.
                PushbuttonPub.log
                    .Err(null, "Error Loading Tabin", pEx);
            }
            finally
            {
                PushbuttonPub.log.End();
            }
        }

        /// <summary>
        /// Event handler that is notified when a new sheet is created.
        /// </summary>
        /// <param name="pPubDoc"></param>
        /// <param name="pSheetName"></param>
        private void OnAddPage(PubDoc pPubDoc, string pSheetName, bool pSilent, System.Nullable<bool> prefixSheets)
        {
            try
            {
                PushbuttonPub.log.Begin("SDK.GUITap.OnAddPage()");

                // Only the multi-tab instances are notified; the single-tab copies receive no page
                // events.
                foreach (ATabin oTabin in m_Tabins)
                {
                    // Each tabin has its own try, so one failing tabin does not stop the rest from
                    // being notified.
                    try
                    {
                        // Settings are reloaded first so each tabin handles the new page with its
                        // current saved values.
                        oTabin.LoadSettings();
                        oTabin.OnAddPage(pPubDoc, pSheetName, pSilent, prefixSheets);
                    }
                    catch (Exception ex)
                    {
                        PushbuttonPub.log.Err(null, null, ex);
                        // The stack trace is logged as a separate entry after the error itself.
                        PushbuttonPub.log.Log(ex.StackTrace);
                    }
                }

            }
            catch (Exception pEx)
            {
                PushbuttonPub.log
                    .Err(null, null, pEx);
            }
            finally
            {
                PushbuttonPub.log.End();
            }
        }

        #endregion
    }
}
