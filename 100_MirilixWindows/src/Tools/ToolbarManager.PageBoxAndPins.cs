/*
 * Restores saved toolbars from XML, keeps the page box, dimmer, headers and footers and security
 * buttons in step with the active document, and builds the menus that pin a command onto a
 * toolbar. ProcessLoadToolbar reads one saved toolbar element, reuses or creates a Toolbar in
 * m_oToolbarMap, and places its ToolStrip in one of four panel wrappers. The Refresh methods read
 * Redline.Core's active document context each time they run and set enabled state, text, images
 * and tooltips from it. The pin menus come in two forms, a WinForms drop-down handled by Pin_Click
 * and a ToolBarMenuItem array handled by PinEvent, and both build the same sorted toolbar list and
 * toggle a looked-up item on a toolbar or create a new one. m_iPageBoxState is shared by the page
 * box's Enter, MouseUp and Leave handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Linq;

using Mirilix.Revu.ViewModel.Core;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.Tabs.ToolChest2;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Windows.UI.WinForms.Controls.Utilities;
using Mirilix.Windows.View;

using Mirilix.Windows.UI.Themes;
using Mirilix.Core.Utilities.UI.Support;
using Mirilix.Core.Utilities.Extensions;
using Mirilix.Core.Logger;
using Mirilix.Core.Application;
using DradeZa;
using static DradeZa.Page;
using Mirilix.Core.Localization;
using Mirilix.Core.Entitlement;
using System.Diagnostics.CodeAnalysis;
using Mirilix.Core.Graphics;
using Mirilix.Core.Application.Rendering.BB3D;
using Mirilix.Framework.Dialogs;


namespace Mirilix.Windows.Tools
{
    using Constants = Mirilix.Framework.Constants;
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// This class is a singleton used to manage toolbar items in a RevuDocument window.
    /// </summary>
    public partial class ToolbarManager
    {
        #region Initialization

        /// <summary>
        /// Returns the Toolbar that one saved element maps to, or null when none applies. In
        /// migration mode it only looks up an existing toolbar by name or alternate name and
        /// creates nothing; otherwise it builds one from the Items child when the module is empty
        /// or loaded and the name is not registered yet. Any toolbar it ends up with is then
        /// positioned from the X, Y, Visible, Location and New children.
        /// </summary>
        private Toolbar ProcessLoadToolbar(ToolStripPanelWrapper pTopWrapper, ToolStripPanelWrapper pLeftWrapper, ToolStripPanelWrapper pRightWrapper, ToolStripPanelWrapper pBottomWrapper, XElement pXel, float pScale, HashSet<string> pModules, bool pMigrateToCustomizable, bool migrateTo11)
        {
            // Name and Module are optional children; a missing element leaves the value null.
            XElement elem = pXel.Element("Name");
            string name = (null != elem) ? elem.Value : null;
            elem = pXel.Element("Module");
            string module = (null != elem) ? elem.Value : null;

            // Move old redaction toolbar to custom redaction display context
            if (string.IsNullOrEmpty(module) && name == KEY_TOOLBAR_REDACTION)
            {
                // Only a saved redaction toolbar with no module is moved; one that already names a
                // module keeps it.
                module = EXTREME_FEATURE_REDACTION;
            }

            Toolbar newToolbar = null;

            // Nothing is registered on this path, so if neither the name nor the alternate name is
            // in the map, newToolbar stays null and the placement block below is skipped.
            if (pMigrateToCustomizable)
            {
                // If we are migrating the toolbars to have their items that are customizable saved in a different format, then find the toolbar with the given name and move its items to the new toolbar...

                //If a matching name is not found, then look for an alternate name and try again before 
                //assuming the toolbar name provided is not one that has customizable items, in which case the toolbar does not need to be rebuilt.  

                if (!m_oToolbarMap.TryGetValue(name, out newToolbar))
                {
                    // LookupAlternateName can return null, and the second lookup is then skipped.
                    name = LookupAlternateName(name);
                    if (null != name)
                        m_oToolbarMap.TryGetValue(name, out newToolbar);
                }
            }
            else
            {
                // A toolbar whose module is not in pModules is skipped entirely and the method
                // returns null.
                if (string.IsNullOrEmpty(module) || pModules.Contains(module))
                {

                    // A name already in the map is reused as it is, so its saved Items element is
                    // ignored and the migrateTo11 inserts are not applied to it again.
                    if (!m_oToolbarMap.TryGetValue(name, out newToolbar))
                    {
                        // Load toolbars and create their elements
                        elem = pXel.Element("Items");
                        // Without an Items element no toolbar is created and null is returned.
                        if (null != elem)
                        {
                            newToolbar = new Toolbar(elem, name, LookupLocalizedName(name), module, false);

                            // Add new commands to the toolbars
                            if (migrateTo11)
                            {
                                // Only the Edit and Font toolbars get the added commands; every
                                // other name passes through unchanged.
                                switch (name)
                                {
                                    case KEY_TOOLBAR_EDIT:
                                        // Format Painter goes right after Paste; with Paste at
                                        // index 3 it is inserted at 4. If Paste is absent, nothing
                                        // is inserted.
                                        int iPaste = Array.IndexOf(newToolbar.Items, Items["Edit.Paste"]);
                                        if (iPaste >= 0)
                                        {
                                            newToolbar.Insert(Items["Markup.FormatPainter"], iPaste + 1);
                                        }
                                        break;
                                    case KEY_TOOLBAR_FONT:
                                        // The pre-increments make each insert land after the
                                        // previous one: with Align Right at index 5, the separator
                                        // goes to 6, then top, middle and bottom alignment to 7, 8
                                        // and 9.
                                        int iAlignRight = Array.IndexOf(newToolbar.Items, Items[KEY_BUTTON_TEXT_ALIGN_RIGHT]);
                                        if (iAlignRight >= 0)
                                        {
                                            newToolbar.Insert(new ToolbarItemSeparator(), ++iAlignRight, false);
                                            newToolbar.Insert(Items[KEY_BUTTON_TEXT_VALIGN_TOP], ++iAlignRight, false);
                                            newToolbar.Insert(Items[KEY_BUTTON_TEXT_VALIGN_MIDDLE], ++iAlignRight, false);
                                            newToolbar.Insert(Items[KEY_BUTTON_TEXT_VALIGN_BOTTOM], ++iAlignRight, false);
                                        }
                                        break;
                                }
                            }

                            // Registered only after the migration inserts, so the map holds the
                            // finished toolbar.
                            m_oToolbarMap[name] = newToolbar;
                        }
                    }
                }
            }

            // Placement runs for both loaded and migrated toolbars.
            if (newToolbar != null)
            {
                int iX = 0;
                int iY = 0;
                bool iVisible = false;
                string sLocation = ToolbarManager.TOP_TAG;

                elem = pXel.Element("X");
                // Missing children fall back to X and Y of 0, Visible true and the top location.
                // Present values go through int.Parse and bool.Parse, which throw FormatException
                // on text they cannot read.
                iX = (null != elem) ? int.Parse(elem.Value) : 0;
                elem = pXel.Element("Y");
                iY = (null != elem) ? int.Parse(elem.Value) : 0;
                elem = pXel.Element("Visible");
                iVisible = (null != elem) ? bool.Parse(elem.Value) : true;
                elem = pXel.Element("Location");
                sLocation = (null != elem) ? elem.Value : ToolbarManager.TOP_TAG;

                elem = pXel.Element(ToolbarManager.NEW_TAG);
                // A missing New child means the toolbar is placed normally.
                bool bNew = (null != elem) ? bool.Parse(elem.Value) : false;

                ToolStrip oToolBar = newToolbar.ToolStrip;

                // Fix DPI issues between when this was saved and the current screen DPI
                float fScale = FormsUtil.ScaleFactorHiRes / pScale;
                // Positions were saved at scale pScale and are converted to the current one; saved
                // at 1.0 and loaded at 1.5, X 100 becomes 150, and the int cast truncates any
                // fraction.
                iX = (int)(iX * fScale);
                iY = (int)(iY * fScale);

                // New-tagged toolbars are not added to any wrapper; they stay hidden and carry the
                // tag for later.
                if (bNew)
                {
                    // Toolbar is auto-loaded when the "New" tag is clicked. Otherwise they are all thrown on the UI.
                    oToolBar.Tag = ToolbarManager.NEW_TAG;
                    oToolBar.Visible = false;
                }
                else
                {
                    // Clearing the tag means a reused toolbar that once carried the New tag is no
                    // longer treated as new.
                    oToolBar.Tag = null;

                    ToolStripPanelWrapper oWrap = null;
                    // Location must match one of the four tag constants to pick a wrapper.
                    switch (sLocation)
                    {
                        case TOP_TAG: oWrap = pTopWrapper; break;
                        case LEFT_TAG: oWrap = pLeftWrapper; break;
                        case RIGHT_TAG: oWrap = pRightWrapper; break;
                        case BOTTOM_TAG: oWrap = pBottomWrapper; break;
                    }

                    // The scaled point and the saved visibility are handed to the chosen wrapper.
                    oWrap.Add(oToolBar, new Point(iX, iY), iVisible);
                }
            }

            // Callers get null for skipped, unmatched or item-less entries.
            return newToolbar;
        }

        #endregion

        #region Page Box

        // Refreshes the PageBox text and enables or disables based on if a document is selected.
        private void RefreshPageBox()
        {
            // The page text comes from the page set when the active document belongs to the open
            // set and its active page has an item there; otherwise it comes from the document
            // itself.
            DocumentContext oActiveDocumentContext = Redline.Core.ActiveDocumentContext;

            if (oActiveDocumentContext != null)
            {
                m_oTextBoxPage.Enabled = true;

                var oDocument = oActiveDocumentContext.Document;

                int iPageIndex = 0;
                int iTotalPages = 0;
                string sForcedPageLabel = "";
                bool bFileNameForced = false;

                // The as-cast gives null when the sets tab is not a DockTabPageSet, and the
                // document path below is then used.
                Mirilix.Framework.Tabs.DockTabPageSet oPageSetPage = Redline.Core.DockTabs[CATEGORY_SETS] as Mirilix.Framework.Tabs.DockTabPageSet;
                if (oPageSetPage != null && oPageSetPage.IsInPageSet(oDocument))
                {
                    Mirilix.Framework.Tabs.PageSet.PageSetBEXFile pageSet = oPageSetPage.PageSetBEXFile;
                    // When the active page has an item, index and total count positions across the
                    // whole set rather than within this document.
                    Mirilix.Framework.Tabs.PageSet.PageSetItem pageSetItem = pageSet.GetPageSetItem(oActiveDocumentContext.ActivePage, true);
                    if (pageSetItem != null)
                    {
                        bFileNameForced = true;
                        sForcedPageLabel = pageSetItem.PageLabel;
                        iTotalPages = pageSet.GetPageSetItemCount();
                        // Past revisions are left out of the index, so it counts only current
                        // items.
                        iPageIndex = pageSet.GetItemIndexIgnorePastRevisions(pageSetItem);
                    }
                }

                if (!bFileNameForced)
                {
                    // Fallback path: a document with no Pages collection reports one page, and an
                    // absent active page gives an empty label.
                    iPageIndex = oActiveDocumentContext.ActivePageIndex;
                    var oPage = oActiveDocumentContext.ActivePage;
                    iTotalPages = (oDocument.Pages != null) ? oDocument.Pages.Count : 1;
                    sForcedPageLabel = oPage?.PageLabel(false) ?? string.Empty;
                }

                // This way we only recalculate the width of the text box width once when the document is first loaded.
                // This stops the text box width from flickering while moving between pages.
                if (!this._pageBoxMeasured)
                {
                    // This is done so that when the user has a one digit total page count, PageBox doesn't grow
                    // as it increases from 9 to 10 and resizes when going 99 to 100
                    this._pageBoxMeasured = true;
                    // The width is measured once, from 30 'O' characters, so it does not follow
                    // the page count; _pageBoxMeasured is not reset in this method, so later
                    // documents keep the first width.
                    Size oBaseSize = TextRenderer.MeasureText(new String('O', 30), m_oTextBoxPage.Font);
                    m_oTextBoxPage.Width = oBaseSize.Width;

                    // We want to keep panel right aligned, so we need to adjust it's width by the growth delta
                    this.UpdatePageBoxPanel();
                }

                // With a label, the count is wrapped in parentheses after it: label A-101 on index
                // 2 of 12 pages gives A-101 followed by " (3 ", the localized StrOf text, " 12)".
                // Without a label only the bare count is shown.
                StringBuilder oPageText = new StringBuilder();
                if (!string.IsNullOrEmpty(sForcedPageLabel))
                {
                    oPageText.Append(" (");
                }

                oPageText.Append(iPageIndex + 1);
                oPageText.Append(" ");
                oPageText.Append(CoreLoc.Translated.StrOf);
                oPageText.Append(" ");
                oPageText.Append(iTotalPages);

                if (!string.IsNullOrEmpty(sForcedPageLabel))
                {
                    oPageText.Append(")");
                }

                if (!string.IsNullOrEmpty(sForcedPageLabel))
                {
                    // Only the label is shortened; the count part is always kept whole.
                    Size textSize = TextRenderer.MeasureText(sForcedPageLabel + oPageText.ToString(), m_oTextBoxPage.Font);
                    if (textSize.Width > m_oTextBoxPage.Width)
                    {
                        string truncationIndicator = "...";

                        int pageLabelLength = sForcedPageLabel.Length;

                        // Slowly remove characters until it's short enough
                        textSize = TextRenderer.MeasureText(sForcedPageLabel.Substring(0, pageLabelLength) + truncationIndicator + oPageText.ToString(), m_oTextBoxPage.Font);
                        // One character is removed and the text re-measured per pass. At length
                        // zero the loop stops, leaving just "..." and the count even if that is
                        // still too wide.
                        while (pageLabelLength > 0 && textSize.Width > m_oTextBoxPage.Width)
                        {
                            pageLabelLength--;
                            textSize = TextRenderer.MeasureText(sForcedPageLabel.Substring(0, pageLabelLength) + truncationIndicator + oPageText.ToString(), m_oTextBoxPage.Font);
                        }

                        // The "..." marker is appended whenever the full text was too wide, even
                        // when the whole label had to be removed.
                        m_oTextBoxPage.Text = sForcedPageLabel.Substring(0, pageLabelLength) + truncationIndicator + oPageText.ToString();
                    }
                    else
                    {
                        m_oTextBoxPage.Text = sForcedPageLabel + oPageText.ToString();
                    }
                }
                else
                {
                    m_oTextBoxPage.Text = oPageText.ToString();
                }

                // Invalidate runs only while the box is hosted in a ToolStrip.
                if (m_oTextBoxPage.Owner != null)
                {
                    m_oTextBoxPage.Invalidate();
                }
            }
            else
            {
                // With no active document the box is disabled and emptied.
                m_oTextBoxPage.Enabled = false;
                m_oTextBoxPage.Text = "";
            }
        }

        /// <summary>
        /// This keeps the panel right aligned by changing its width by the growth delta of the pagebox
        /// </summary>
        private void UpdatePageBoxPanel()
        {
            // Sets the hosting Panel's width to the owning ToolStrip's preferred width. Nothing
            // happens unless the box sits on a ToolStrip whose parent is a Panel.
            var owner = this.m_oTextBoxPage.Owner as ToolStrip;
            if (owner != null)
            {
                var panel = owner.Parent as Panel;
                if (panel != null)
                {
                    // Update the panel width to fit
                    panel.Width = owner.PreferredSize.Width;
                }
            }
        }

        /// <summary>
        /// State 0 means focus has left; the next Enter starts a new select-once cycle.
        /// </summary>
        private void m_oTextBoxPage_Leave(object sender, EventArgs e)
        {
            m_iPageBoxState = 0;
        }

        /// <summary>
        /// State 1 means focus has just arrived and the next mouse-up should select.
        /// </summary>
        private void m_oTextBoxPage_Enter(object sender, EventArgs e)
        {
            m_iPageBoxState = 1;
        }

        /// <summary>
        /// Acts only on Return. Inside the open page set the typed text is matched first as a file
        /// name and then as a full label; otherwise it is looked up as a page of the document.
        /// Exceptions from any step are caught and discarded by the empty catch.
        /// </summary>
        private void m_oTextBoxPage_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.KeyCode == Keys.Return)
                {
                    bool bSkipRefreshDisplay = false;

                    DocumentContext oDocContext = Redline.Core.ActiveDocumentContext;
                    if (oDocContext != null)
                    {
                        Mirilix.Framework.Tabs.DockTabPageSet oPageSetPage = Redline.Core.DockTabs[CATEGORY_SETS] as Mirilix.Framework.Tabs.DockTabPageSet;
                        {
                            if (oPageSetPage != null && oPageSetPage.IsInPageSet(oDocContext.Document))
                            {
                                Mirilix.Framework.Tabs.PageSet.PageSetBEXFile pageSet = oPageSetPage.PageSetBEXFile;

                                // A file-name match wins over a label match; activating the item
                                // counts as refreshing, so RefreshDisplay is not called.
                                Mirilix.Framework.Tabs.PageSet.PageSetItem pageSetItem = pageSet.GetPageSetItemForFileName(m_oTextBoxPage.Text, true);

                                if (pageSetItem != null)
                                {
                                    pageSet.ActivatePageSetItem(pageSetItem);
                                    bSkipRefreshDisplay = true;
                                }
                                else
                                {
                                    // Try matching the full label displayed.
                                    pageSetItem = pageSet.GetPageSetItem(m_oTextBoxPage.Text, true);
                                    if (pageSetItem != null)
                                    {
                                        pageSet.ActivatePageSetItem(pageSetItem);
                                        bSkipRefreshDisplay = true;
                                    }
                                }
                            }
                            else
                            {
                                // FindPageIndex returns -1 for text that matches no page; only a
                                // found index moves the page.
                                int iPageIndex = oDocContext.Document.Pages.FindPageIndex(m_oTextBoxPage.Text);
                                if (iPageIndex != -1)
                                {
                                    // SetPage's return value decides whether RefreshDisplay is
                                    // still needed.
                                    bSkipRefreshDisplay = oDocContext.SetPage(iPageIndex, true);
                                }
                            }
                        }

                    }

                    // If we've set the new page using SetPage(), we don't need to call RefreshDisplay
                    if (bSkipRefreshDisplay == false)
                        Redline.Core.RefreshDisplay();

                    // Focus returns to the document view after every Return, whether or not a page
                    // matched.
                    Redline.Core.ActiveDocumentView.Focus();
                }
            }
            catch
            {
                // This should never happen, but this is here as an extra check.
            }
        }

        /// <summary>
        /// Handles only the first mouse-up after Enter: Select is called once and the state moves
        /// to 2, so later clicks leave the caret where the user puts it until Leave resets the
        /// state.
        /// </summary>
        private void m_oTextBoxPage_MouseUp(object sender, MouseEventArgs e)
        {
            // This code ensures that when the PageBox is moused over and then moused selected, the contents are automatically selected
            if (m_iPageBoxState == 1) // Entering
            {
                m_oTextBoxPage.Select();
                m_iPageBoxState = 2; // Done
            }
        }

        #endregion

        #region Dimmer

        /// <summary>
        /// The clicked item's text is what the command receives, so the dimmer choice is identified
        /// by menu text, not by position.
        /// </summary>
        private void dimmerItem_Click(object sender, EventArgs e)
        {
            string sMenuText = ((ToolStripMenuItem)sender).Text;

            DimmerViewModel.MenuItemPressedCommand.Execute(sMenuText);
        }

        private void m_oSplitButtonDimmer_ButtonClick(object sender, EventArgs e)
        {
            // XOR with true flips the flag.
            DimmerViewModel.Enabled ^= true; //Toggles dimmer on/off
        }

        /// <summary>
        /// Requires an active document. The image follows the Enabled flag, and only the item whose
        /// index equals SelectedMenuItemIndex is checked. Every drop-down item is cast to
        /// ToolStripMenuItem.
        /// </summary>
        private void RefreshDimmer()
        {
            if (Redline.Core.ActiveDocumentContext != null)
            {
                m_oSplitButtonDimmer.Enabled = true;

                if (DimmerViewModel.Enabled)
                    m_oSplitButtonDimmer.ImageName = "DimmerOn";
                else
                    m_oSplitButtonDimmer.ImageName = "DimmerOff";

                for (int i = 0; i < m_oSplitButtonDimmer.DropDownItems.Count; i++)
                {
                    ((ToolStripMenuItem)m_oSplitButtonDimmer.DropDownItems[i]).Checked = (DimmerViewModel.SelectedMenuItemIndex == i);
                }
            }
            else
            {
                m_oSplitButtonDimmer.Enabled = false;
            }
        }

        /// <summary>
        /// Read from the active document canvas on every access; no instance is kept here.
        /// </summary>
        public DimmerViewModel DimmerViewModel
        {
            get
            {
                var docCanvas = Redline.Core.ActiveDocumentCanvas;
                return docCanvas.DimmerViewModel;
            }
        }

        #endregion

        #region Headers And Footers

        /// <summary>
        /// Enabled only with an active document and the Document.HeadersAndFooters feature enabled;
        /// a null button is skipped.
        /// </summary>
        private void RefreshHeaderFooter()
        {
            if (m_oSplitButtonHeadersAndFooters != null)
            {
                m_oSplitButtonHeadersAndFooters.Enabled = ((Redline.Core.ActiveDocumentContext != null) && (Redline.Core.FeatureManager["Document.HeadersAndFooters"].Enabled));
            }
        }

        #endregion

        #region Security

        /// <summary>
        /// Uses the active document, or the active package when no document context exists, to set
        /// whether the security menu items can be used and which lock image is shown.
        /// </summary>
        private void RefreshSecurity()
        {
            Document oCurrentDocument = null;

            DocumentContext oActiveDocumentContext = Redline.Core.ActiveDocumentContext;

            if (oActiveDocumentContext != null)
            {
                oCurrentDocument = oActiveDocumentContext.Document;
            }
            else
            {
                oCurrentDocument = Revu.Application.ActivePackage;
            }

            if (oCurrentDocument != null)
            {
                m_oSplitButtonSecurity.Enabled = true;
                bool bCanChangeSecurity = true;

                // For a package attachment the rights come from the parent package: changes are
                // allowed when its security is off or its owner is unlocked.
                if (oCurrentDocument.IsPackageAttachment)
                {
                    Document oPackageDoc = oCurrentDocument.ParentPackageDocument.PackageDoc;
                    // You must have authentication to make changes to packages that are supported by a UPControl or StudioProject
                    bCanChangeSecurity = !oPackageDoc.SecurityEnabled || oPackageDoc.SecurityOwnerUnlocked;
                }
                else if (oCurrentDocument.DocCatalog != null && oCurrentDocument.DocCatalog.PDFArchiveFormatIsLocked)
                {
                    // A locked PDF archive format blocks security changes regardless of other
                    // flags.
                    bCanChangeSecurity = false;
                }
                else
                {
                    // For ordinary documents the CanSaveRemote flag decides.
                    bCanChangeSecurity = oCurrentDocument.DocSecurityFlags.CanSaveRemote;
                }

                // - 2 for Separator and Document Properties menu item
                for (int i = 2; i < m_oSplitButtonSecurity.DropDownItems.Count; i++)
                {
                    // With five items, items 2, 3 and 4 all follow bCanChangeSecurity together.
                    m_oSplitButtonSecurity.DropDownItems[i].Enabled = bCanChangeSecurity;
                }

                // Lock image: a user password with an owner password or a remote document shows
                // Both, and a user password alone shows Open. Without a user password, a document
                // that forbids modification or has an owner password or is remote shows Owner, and
                // anything else shows Unlock.
                if (oCurrentDocument.SecurityUserPasswordSet)
                {
                    // If studio project or package attachment then treat as an owner password is set because these restrictions are
                    // enabled by a the control file only (symantically an owner password).
                    if (oCurrentDocument.SecurityOwnerPasswordSet || oCurrentDocument.IsRemote)
                        SetLockState(LockImageEnu.Both);
                    else
                        SetLockState(LockImageEnu.Open);
                }
                else
                {
                    if (!oCurrentDocument.DocSecurityFlags.FlagModifyDoc)
                        SetLockState(LockImageEnu.Owner);
                    else
                    {
                        if (oCurrentDocument.SecurityOwnerPasswordSet || oCurrentDocument.IsRemote)
                            SetLockState(LockImageEnu.Owner);
                        else
                            SetLockState(LockImageEnu.Unlock);
                    }
                }
            }
            else
            {
                m_oSplitButtonSecurity.Enabled = false;
            }
        }

        /// <summary>
        /// Rebuilds the policy entries after the first fixed items. A leading empty name is
        /// dropped, then every item past index 1 (when policies exist) or index 0 (when none do) is
        /// removed. A separator is added when only one item remains, and each name becomes a menu
        /// item wired to OnSetSecurity.
        /// </summary>
        private void DocSecurityPolicyManager_OnUpdated()
        {
            var strList = Revu.Application.DocSecurityPolicyManager.DocSecurityPolicyNames;
            if (strList.Count > 0 && string.IsNullOrEmpty(strList[0]))
            {
                strList.RemoveAt(0);
            }

            // Keeping two items preserves the separator already after the first item; with no
            // policies the separator is removed as well.
            var dropdownIndex = strList.Count > 0 ? 2 : 1;
            while (m_oSplitButtonSecurity.DropDown.Items.Count > dropdownIndex)
            {
                m_oSplitButtonSecurity.DropDown.Items.RemoveAt(dropdownIndex);
            }

            if (strList.Count > 0 && m_oSplitButtonSecurity.DropDown.Items.Count == 1)
                m_oSplitButtonSecurity.DropDown.Items.Add(new ToolStripSeparator());

            foreach (var item in strList)
            {
                ToolStripMenuItem menuItem = new ToolStripMenuItem(item);
                menuItem.Click += new EventHandler(Revu.Application.DocSecurityPolicyManager.OnSetSecurity);
                m_oSplitButtonSecurity.DropDownItems.Add(menuItem);
            }
        }

        /// <summary>
        /// Each state sets an image and a tooltip, and every tooltip ends with " (" plus
        /// Constants.KeyCtrl plus "+L)".
        /// </summary>
        internal void SetLockState(LockImageEnu pImageEnu)
        {
            var oKeyLetter = string.Format(" ({0}+L)", Constants.KeyCtrl);
            switch (pImageEnu)
            {
                case LockImageEnu.Unlock:
                    // An unlocked document with a PDF archive format shows the PDF/A lock with
                    // that format name as its tooltip instead of the unlocked image.
                    if (Redline.Core.ActiveDocument != null)
                    {
                        var locName = Redline.Core.ActiveDocument.DocCatalog?.PDFArchiveFormat;
                        if (!string.IsNullOrEmpty(locName))
                        {
                            m_oSplitButtonSecurity.ImageName = LOCK_PDFA;
                            m_oSplitButtonSecurity.ToolTipText = locName + oKeyLetter;
                            // The break leaves the switch, so the unlock image below is not
                            // applied.
                            break;
                        }
                    }
                    m_oSplitButtonSecurity.ImageName = UNLOCK;
                    m_oSplitButtonSecurity.ToolTipText = CoreLoc.Translated.StrNoSecurity + oKeyLetter;
                    break;
                case LockImageEnu.Open:
                    m_oSplitButtonSecurity.ImageName = LOCK_BLUE;
                    m_oSplitButtonSecurity.ToolTipText = CoreLoc.Translated.StrPasswordRequiredToOpenPDF + oKeyLetter;
                    break;
                case LockImageEnu.Owner:
                    m_oSplitButtonSecurity.ImageName = LOCK;
                    m_oSplitButtonSecurity.ToolTipText = CoreLoc.Translated.StrPermissionSetOnPDF + oKeyLetter;
                    break;
                case LockImageEnu.Both:
                    m_oSplitButtonSecurity.ImageName = LOCK_RED;
                    m_oSplitButtonSecurity.ToolTipText = CoreLoc.Translated.StrBothPasswordRequiredToOpenAndPermissionsSetOnPDF + oKeyLetter;
                    break;
            }
        }

        private void m_oSplitButtonSecurity_ButtonClick(object sender, EventArgs e)
        {
            // The button opens document properties directly on the Security tab.
            Revu.Application.ShowDocumentProperties(DialogDocumentPropertiesViewModel.DialogDocumentPropertiesTab.Security);
        }

        #endregion

        #region Document Items

        private void m_oSplitButtonHeadersAndFooters_ButtonClick(object sender, EventArgs e)
        {
            // Passes the active page, the selected pages (null when there is no document context)
            // and whether editing existing headers and footers is allowed.
            Revu.Application.DocumentHeaderFooter(Redline.Core.ActivePage,
                Redline.Core.ActiveDocumentContext?.GetSelectedPages(true),
                DradeZa.HeaderFooter.PageHeaderFooter.CanEnableEditHeadersAndFooters(Redline.Core.ActiveDocument), true);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Each image property returns its bitmap from Properties.Resources on every get.
        /// </summary>
        public Bitmap ImageScriptEmail
        {
            get { return Properties.Resources.script_email; }
        }

        public Bitmap ImageScriptFlatten
        {
            get { return Properties.Resources.script_flatten; }
        }

        public Bitmap ImageScrirptHeaderAndFooter
        {
            get { return Properties.Resources.script_headers_footers; }
        }

        public Bitmap ImageScriptLock
        {
            get { return Properties.Resources.script_security; }
        }

        public Bitmap ImageScriptPage
        {
            get { return Properties.Resources.script_page; }
        }

        public Bitmap ImageScriptPrinter
        {
            get { return Properties.Resources.script_print; }
        }

        public Bitmap ImageScriptStamp
        {
            get { return Properties.Resources.script_stamp; }
        }

        #endregion

        #region Menus

        /// <summary>
        /// Builds and returns a ToolStripDropDownMenu suitable for pinning new commands to a toolbar. 
        /// </summary>
        /// <param name="pFeature"></param>
        /// <returns></returns>
        internal ToolStripDropDownMenu GetPinDropDown(string pFeature)
        {
            // The candidate list is every registered toolbar plus the three navigation bars, and
            // the hover bar only in full screen. It is sorted by ToolStrip text with
            // String.Compare, which uses the current culture.
            List<Toolbar> oToolbars = new List<Toolbar>();
            foreach (Toolbar item in m_oToolbarMap.Values)
            {
                oToolbars.Add(item);
            }
            oToolbars.Add(NavBarLeft);
            oToolbars.Add(NavBarMiddle);
            oToolbars.Add(NavBarRight);
            if (Revu.Application.ProfileManager.FullScreen)
            {
                oToolbars.Add(this.HoverBar);
            }
            oToolbars.Sort(delegate (Toolbar x, Toolbar y)
            {
                return String.Compare(x.ToolStrip.Text, y.ToolStrip.Text);
            });

            ToolStripDropDownMenu oDD = new ToolStripDropDownMenu();
            // The feature key rides on the drop-down's Tag; Pin_Click reads it back through each
            // item's Owner.
            oDD.Tag = pFeature;
            oDD.Renderer = new NorraReltripRenderer(BBTheme.Theme);
            foreach (var item in oToolbars)
            {
                // Each item's Tag is its Toolbar and its Name is the toolbar text, which Pin_Click
                // uses for sorted inserts.
                ToolStripMenuItem oItem = new ToolStripMenuItem(item.ToolStrip.Text, null, new EventHandler(Pin_Click), item.ToolStrip.Text);
                oItem.Tag = item;
                oDD.Items.Add(oItem);

                // After Add the item's Owner is oDD, so s is pFeature; the item is checked when
                // that toolbar already holds the feature's item.
                String s = oItem.Owner.Tag as String;
                var oToolbarItem = LookupItem(s);
                if (item.Items.Contains(oToolbarItem)) { oItem.Checked = true; }
            }
            oDD.Items.Add(new ToolStripSeparator());
            // The New Toolbar entry has no Toolbar tag, which is how Pin_Click knows to prompt for
            // a name.
            ToolStripMenuItem oItemNew = new ToolStripMenuItem(CoreLoc.Translated.StrNewToolbar, null, new EventHandler(Pin_Click), CoreLoc.Translated.StrNewToolbar);
            oDD.Items.Add(oItemNew);

            return oDD;
        }

        internal ToolBarMenuItem[] GetToolBarsItems(string pFeature)
        {
            // Builds the same sorted toolbar list as GetPinDropDown but returns plain
            // ToolBarMenuItem objects for a menu that binds to them, each wired to PinEvent and
            // checked when the toolbar already contains pFeature's item.
            List<Toolbar> oToolbars = new List<Toolbar>();
            foreach (Toolbar item in m_oToolbarMap.Values)
            {
                oToolbars.Add(item);
            }
            oToolbars.Add(NavBarLeft);
            oToolbars.Add(NavBarMiddle);
            oToolbars.Add(NavBarRight);
            if (Revu.Application.ProfileManager.FullScreen)
            {
                oToolbars.Add(this.HoverBar);
            }
            oToolbars.Sort(delegate (Toolbar x, Toolbar y)
           {
               return String.Compare(x.ToolStrip.Text, y.ToolStrip.Text);
           });

            List<ToolBarMenuItem> items = new List<ToolBarMenuItem>();
            foreach (var item in oToolbars)
            {
                ToolBarMenuItem toolbarItem = new ToolBarMenuItem();
                toolbarItem.Toolbar = item;
                toolbarItem.EventHandler = new EventHandler(PinEvent);

                String s = pFeature;
                var oToolbarItem = LookupItem(s);
                if (item.Items.Contains(oToolbarItem))
                    toolbarItem.IsChecked = true;
                items.Add(toolbarItem);
            }

            return items.ToArray();
        }

        /// <summary>
        /// The sender is a WPF MenuItem bound to a ToolBarMenuItem; the feature key comes from the
        /// parent menu item's AToolSetModel KeyID. A null ToolBarMenuItem takes the new-toolbar
        /// path, and otherwise the item is toggled on that toolbar. Nothing happens when the key
        /// finds no item.
        /// </summary>
        public void PinEvent(object sender, EventArgs e)
        {
            System.Windows.Controls.MenuItem oItem = sender as System.Windows.Controls.MenuItem;
            ToolBarMenuItem item = oItem.DataContext as ToolBarMenuItem;
            String s = ((oItem.Parent as System.Windows.Controls.MenuItem)?.DataContext as AToolSetModel)?.KeyID;
            var oToolbarItem = LookupItem(s);
            if (oToolbarItem != null)
            {
                if (item == null)
                {
                    // The new name must be non-empty and must differ from the Text and Name of
                    // every toolbar in m_oToolbarMap; the navigation and hover bars are not
                    // compared.
                    DialogInputBox oDialog = new DialogInputBox(CoreLoc.Translated.StrNewToolbar, CoreLoc.Translated.StrSelectNameForNewToolbar, CoreLoc.Translated.StrFieldName + CoreLoc.Regional.StrColon);
                    if (oDialog.ShowDialog(Revu.Application.ParentWindow) == System.Windows.Forms.DialogResult.OK)
                    {
                        var sName = oDialog.Value;
                        if (string.IsNullOrEmpty(sName))
                        {
                            _messageManager.DoErrorMessage(CoreLoc.Translated.ErrStrTheNameCannotBeBlank);
                            return;
                        }
                        foreach (Toolbar oTmpToolbar in m_oToolbarMap.Values)
                        {
                            if (oTmpToolbar.ToolStrip.Text == sName || oTmpToolbar.ToolStrip.Name == sName)
                            {
                                _messageManager.DoErrorMessage(CoreLoc.Translated.ErrStrTheNameMustBeUnique);
                                return;
                            }
                        }

                        // The new toolbar starts with only the pinned item, and the menu lists are
                        // rebuilt to include it.
                        Toolbar oUpdatedToolBar = new Toolbar(oDialog.Value, oDialog.Value, new AToolbarItem[] { oToolbarItem });
                        AddToolbar(oUpdatedToolBar, true);
                        Revu.Application.ToolbarManager.RebuildMenuLists();
                    }
                }
                else
                {
                    // If this object is already in the toolbar, this toggles it off...
                    if (Array.IndexOf(item.Toolbar.Items, oToolbarItem) >= 0)
                    {
                        // Pinning an item that is already there removes it, so the same menu entry
                        // works as a toggle.
                        item.Toolbar.Remove(oToolbarItem);
                    }
                    else
                    {
                        // Otherwise let's add it
                        item.Toolbar.Add(oToolbarItem);
                        // A hidden toolbar is shown once it gains an item, so the pin is visible.
                        if (!item.Toolbar.ToolStrip.Visible)
                            SetToolStripVisible(item.Toolbar.ToolStrip, true);
                    }
                }
            }
        }

        /// <summary>
        /// WinForms counterpart of PinEvent. It also inserts a menu entry for a newly created
        /// toolbar and keeps the checkmarks in the open drop-down in step with the result.
        /// </summary>
        private void Pin_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem oItem = sender as ToolStripMenuItem;
            Toolbar oToolbar = oItem.Tag as Toolbar;
            // Owner.Tag is the feature key that GetPinDropDown stored on the drop-down.
            String s = oItem.Owner.Tag as String;
            var oToolbarItem = LookupItem(s);
            if (oToolbarItem != null)
            {
                if (oToolbar == null)
                {
                    DialogInputBox oDialog = new DialogInputBox(CoreLoc.Translated.StrNewToolbar, CoreLoc.Translated.StrSelectNameForNewToolbar, CoreLoc.Translated.StrFieldName + CoreLoc.Regional.StrColon);
                    if (oDialog.ShowDialog(Revu.Application.ParentWindow) == System.Windows.Forms.DialogResult.OK)
                    {
                        var sName = oDialog.Value;
                        if (string.IsNullOrEmpty(sName))
                        {
                            _messageManager.DoErrorMessage(CoreLoc.Translated.ErrStrTheNameCannotBeBlank);
                            return;
                        }
                        foreach (Toolbar oTmpToolbar in m_oToolbarMap.Values)
                        {
                            if (oTmpToolbar.ToolStrip.Text == sName || oTmpToolbar.ToolStrip.Name == sName)
                            {
                                _messageManager.DoErrorMessage(CoreLoc.Translated.ErrStrTheNameMustBeUnique);
                                return;
                            }
                        }

                        oToolbar = new Toolbar(oDialog.Value, oDialog.Value, new AToolbarItem[] { oToolbarItem });
                        AddToolbar(oToolbar, true);

                        ToolStripItemCollection oItems = oItem.Owner.Items;
                        int j = 0;
                        // Finds the sorted spot by item Name and never goes past the last item,
                        // the New Toolbar entry. With Alpha, Markup, a separator and New, the name
                        // Beta stops at index 1 and is inserted between Alpha and Markup.
                        while (j < oItems.Count - 1 && string.Compare(oItems[j].Name, sName) < 0)
                        {
                            j++;
                        }
                        ToolStripMenuItem oItemNew = new ToolStripMenuItem(sName, null, new EventHandler(Pin_Click), sName);
                        oItemNew.Tag = oToolbar;
                        oItems.Insert(j, oItemNew);

                        //unchecked all "uncheckable" items
                        foreach (Object o in oItem.Owner.Items)
                        {
                            ToolStripMenuItem oMenuItem = o as ToolStripMenuItem;
                            if (oMenuItem != null && oMenuItem.Checked)
                            {
                                oMenuItem.Checked = false;
                            }
                        }
                        // and now check our new menuitem
                        oItemNew.Checked = true;
                        Revu.Application.ToolbarManager.RebuildMenuLists();
                    }
                }
                else
                {
                    // If this object is already in the toolbar, this toggles it off...
                    if (Array.IndexOf(oToolbar.Items, oToolbarItem) >= 0)
                    {
                        // The sender is the clicked entry, so unchecking it shows the removal.
                        oToolbar.Remove(oToolbarItem);
                        ((ToolStripMenuItem)sender).Checked = false;
                    }
                    else
                    {
                        //unchecked all "uncheckable" items
                        foreach (Object o in oItem.Owner.Items)
                        {
                            ToolStripMenuItem oMenuItem = o as ToolStripMenuItem;
                            if (oMenuItem != null && oMenuItem.Checked)
                            {
                                oMenuItem.Checked = false;
                            }
                        }
                        // and now check our new menuitem
                        oItem.Checked = true;
                        // Otherwise let's add it
                        oToolbar.Add(oToolbarItem);
                        if (!oToolbar.ToolStrip.Visible)
                            SetToolStripVisible(oToolbar.ToolStrip, true);
                    }
                }
            }
        }

        /// <summary>
        /// The second drop-down entry is enabled or disabled afresh each time the menu opens, from
        /// the active document.
        /// </summary>
        private void HeadersAndFootersMenuItem_DropDownOpening(object sender, EventArgs e)
        {
            (sender as ToolStripSplitButton).DropDownItems[1].Enabled = DradeZa.HeaderFooter.PageHeaderFooter.CanEnableEditHeadersAndFooters(Redline.Core.ActiveDocument);
        }

        internal bool ItemExists(string pKey)
        {
            // Checks only the Items key set; it does not say whether any toolbar holds the item.
            return Items.ContainsKey(pKey);
        }

        #endregion
    }
}
