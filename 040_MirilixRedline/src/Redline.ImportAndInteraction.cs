/*
 * Implements the control's public commands for creating and combining documents, installing
 * stamps, tool sets, hatch sets and profiles, and collecting points, rectangles, lines and colors
 * from the user. Most document commands first call SetDefaultInteractionModeAndClearInputFlags,
 * which refuses while an IGetPDF input state is active, so a command cannot start in the middle of
 * a pick. The Get methods switch CurrentInteractionMode, pump Windows messages until the active
 * input state of bnf leaves Incomplete, read the result and restore the default mode in a finally
 * block. Mode changes made through CurrentInteractionMode are broadcast through blv, blw and blx
 * while properties tab refresh is suspended. The lookup properties resolve the active document,
 * page and view manager through bfz.DocumentManager.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using DradeZa;
using DradeZa.Pss;
using DradeZa.Util;
using Mirilix.Redline.Annotations;
using Mirilix.Redline.CreatePDF;
using Mirilix.Redline.Dialogs;
using Mirilix.Redline.Dialogs.DocumentSecurity;
using Mirilix.Redline.Dialogs.PagesManagement;
using Mirilix.Redline.Dialogs.PagesManagement.CompareDocuments;
using Mirilix.Redline.Dialogs.Spelling;
using Mirilix.Redline.Dock;
using Mirilix.Redline.DockTabs;
using Mirilix.Redline.DockTabs.PropertyPanels.Hatch;
using Mirilix.Redline.Support.Annotations;
using Mirilix.Redline.Support.Preferences;
using Mirilix.Redline.View;
using Mirilix.Redline.View.DocumentTab;
using Mirilix.Redline.View.DocumentTab.PDFTab;
using Mirilix.Redline.View.DocumentTab.PackageTab;
using Mirilix.Redline.View.DocumentTab.WebTab;
using Mirilix.Redline.View.Input;
using Mirilix.Redline.View.Input.Get;
using Mirilix.Registration;
using Mirilix.Utilities;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Utilities.Interop;

namespace Mirilix.Redline
{
    public partial class Redline : UserControl, IRedlineControl
    {
        public string GetSerialNumber()
        {
            string s = this.bnb.GetSerialNumber(Redline.PRODUCT_CODES);
            // An empty serial from bnb is replaced by the localized unregistered text, so callers
            // never receive a blank string.
            if (s.Length == 0)
            {
                s = Properties.Resources.UnregisteredText;
            }

            return s;
        }

        public string GetVersionNumber()
        {
            // Only the first entry of PRODUCT_CODES is used for the version, while GetSerialNumber
            // passes the whole array.
            string version = this.bnb.GetVersionNumber(Redline.PRODUCT_CODES[0]);
            return version;
        }

        /// <summary>
        /// Creates an empty document, lets the blank page dialog work on it, and activates it only
        /// on OK; if Initialize fails or the dialog is cancelled, the new document is closed again.
        /// </summary>
        public void NewFileBlank()
        {
            // Does nothing while a pick (an IGetPDF input state) is in progress.
            if (!this.SetDefaultInteractionModeAndClearInputFlags())
            {
                return;
            }

            using (DialogInsertBlankPage dialogInsertBlankPage = new DialogInsertBlankPage())
            {
                // The document is created before the dialog so Initialize can be given it; a
                // failed Initialize skips ShowDialog through the && short-circuit.
                Document newDocument = this.bmw.CreateNewDocument();
                if (dialogInsertBlankPage.Initialize((IWin32Window)this, newDocument, 0, true) && dialogInsertBlankPage.ShowDialog((IWin32Window)this) == DialogResult.OK)
                    this.bmw.ActivateNewDocument(newDocument);
                else
                    this.bmw.Close(newDocument, false);
            }
        }

        public void NewPDFPackage()
        {
            if (!this.SetDefaultInteractionModeAndClearInputFlags())
            {
                return;
            }

            // A package needs no dialog, so it is activated straight away.
            Document newPackage = this.bmw.CreateNewPackage();
            this.bmw.ActivateNewDocument(newPackage);
        }

        public void NewWebTab()
        {
            // Not guarded by SetDefaultInteractionModeAndClearInputFlags, so this also runs during
            // a pick; the address passed is an empty string.
            this.ActiveViewManager.AddWebTab("", null, null, true, true);
        }

        /// <summary>
        /// Unlike the other New commands, no document is created here; after the guard,
        /// CreatePDFDialogs.ShowOpenDialog receives pBatch unchanged.
        /// </summary>
        public void NewFileCreate(bool pBatch)
        {
            if (!this.SetDefaultInteractionModeAndClearInputFlags())
            {
                return;
            }

            CreatePDFDialogs.ShowOpenDialog((IWin32Window)this, pBatch);
        }

        public void CombinePDFs()
        {
            if (!this.SetDefaultInteractionModeAndClearInputFlags())
            {
                return;
            }

            using (DialogInsertPages dialogInsertPages = new DialogInsertPages())
            {
                // Same create-then-dialog pattern as NewFileBlank: the result is activated on OK,
                // and the document is closed on cancel or on a failed Initialize.
                Document newDocument = this.bmw.CreateNewDocument();
                if (dialogInsertPages.Initialize((IWin32Window)this, newDocument, 0, null, true, false) && dialogInsertPages.ShowDialog((IWin32Window)this) == DialogResult.OK)
                    this.bmw.ActivateNewDocument(newDocument);
                else
                    this.bmw.Close(newDocument, false);
            }
        }

        public void DocumentFlattenMarkupsAs()
        {
            if (!this.SetDefaultInteractionModeAndClearInputFlags())
            {
                return;
            }

            // SaveAs runs only when DocumentFlattenMarkups returns true for the active page and
            // the pages dock tab, so a failed flatten never prompts for a file name.
            if (this.DocumentFlattenMarkups(this.ActivePage, this.FindDockTabPages()))
                this.SaveAs();
        }

        public void AddBookmark()
        {
            // Passes a null text; how DockTabBookmarks treats it is decided there.
            this.AddBookmark(null);
        }

        public void AddBookmark(string pText)
        {
            // Without a PDF document or package tab active there is nothing to bookmark.
            if (this.ActiveDocument == null)
            {
                return;
            }

            this.ClearInputFlags();
            DockTabBookmarks dockTabBookmarks = this.bfz.FindDockTab(typeof(DockTabBookmarks)) as DockTabBookmarks;
            // The bookmarks tab is shown at its default dock side before the bookmark is added.
            dockTabBookmarks.ShowTab(dockTabBookmarks.DefaultDockSide);
            dockTabBookmarks.AddBookmark(pText);
        }

        public void CheckSpelling()
        {
            Document activeDocument = this.ActiveDocument;
            if (activeDocument == null)
            {
                return;
            }

            // Spell checking is offered only when the document's security flags allow commenting
            // or filling form fields; otherwise the call silently does nothing.
            if (activeDocument.DocSecurityFlags.CanComment || activeDocument.DocSecurityFlags.CanFillFormFields)
            {
                using (DialogSpellCheck dialogSpellCheck = new DialogSpellCheck(this))
                {
                    dialogSpellCheck.ShowDialog(this);
                }
            }
        }

        /// <summary>
        /// Both stamp calls delegate straight to bnp with no checks in this class.
        /// </summary>
        public bool IsStampInstalled(string pName)
        {
            return this.bnp.IsStampInstalled(pName);
        }

        public void ImportStamp(string pPath, bool pSilent)
        {
            this.bnp.ImportStamp(pPath, pSilent);
        }

        /// <summary>
        /// Imports only when the file exists. A success message appears only for a true result with
        /// pSilent false, and a false result shows nothing here; a missing file gives an error
        /// unless pSilent is set.
        /// </summary>
        public void ImportToolSet(string pPath, bool pSilent)
        {
            DockTabToolChest dockTabToolChest = this.bfz.FindDockTab(typeof(DockTabToolChest)) as DockTabToolChest;
            if (File.Exists(pPath))
            {
                if (dockTabToolChest.ImportToolSet(pPath, pSilent) && !pSilent)
                {
                    DialogMessage dialogMessage = new DialogMessage(((IRedlineControl)this), DialogMessage.DialogMessageEnum.Msg, Properties.Resources.ImportToolsetCompleted);
                    dialogMessage.ShowDialog(this);
                    return;
                }
            }
            else if (!pSilent)
            {
                this.DoErrorMessage(Properties.Resources.SelectFileToImportToolset);
            }
        }

        public void ImportHatchSet(string pPath, bool pSilent)
        {
            // A missing file gives an error message unless pSilent is set.
            if (File.Exists(pPath))
            {
                if (this.bno.Load(pPath, pSilent) && !pSilent)
                {
                    DialogMessage dialogMessage = new DialogMessage(((IRedlineControl)this), DialogMessage.DialogMessageEnum.Msg, Properties.Resources.ImportHatchSetCompleted);
                    dialogMessage.ShowDialog((IWin32Window)this);
                }

                // bno.Save runs whenever the file exists, whether or not Load succeeded.
                this.bno.Save();
            }
            else
            {
                if (pSilent)
                {
                    return;
                }

                this.DoErrorMessage(Properties.Resources.SelectsFileToImportHatchSet);
            }
        }

        /// <summary>
        /// A tool set counts as installed when FindToolSet returns a non-null result for the name.
        /// </summary>
        public bool IsToolsetInstalled(string pName)
        {
            DockTabToolChest dockTabToolChest = this.bfz.FindDockTab(typeof(DockTabToolChest)) as DockTabToolChest;
            return dockTabToolChest.FindToolSet(pName) != null;
        }

        public void AddToolSet(string pPath, bool pSilent)
        {
            DockTabToolChest dockTabToolChest = this.bfz.FindDockTab(typeof(DockTabToolChest)) as DockTabToolChest;
            if (File.Exists(pPath))
            {
                // AddToolChestViewToolSet gets pPath and pSilent plus two fixed false flags; the
                // message needs both a true result and pSilent false.
                if (dockTabToolChest.AddToolChestViewToolSet(false, pPath, false, pSilent) && !pSilent)
                {
                    DialogMessage dialogMessage = new DialogMessage(((IRedlineControl)this), DialogMessage.DialogMessageEnum.Msg, Properties.Resources.AddToolsetCompleted);
                    dialogMessage.ShowDialog((IWin32Window)this);
                }
                // The profile manager is saved after any attempt on an existing file, whether or
                // not the add succeeded.
                this.bni.ProfileManager.Save(true);
            }
            else
            {
                if (pSilent)
                {
                    return;
                }

                this.DoErrorMessage(Properties.Resources.SelectFileToImportToolset);
            }
        }

        /// <summary>
        /// The result of bno.Add is not checked, so the completion message appears whenever the
        /// file exists and pSilent is false, and bno.Save always follows.
        /// </summary>
        public void AddHatchSet(string pPath, bool pSilent)
        {
            if (File.Exists(pPath))
            {
                this.bno.Add(pPath);
                if (!pSilent)
                {
                    DialogMessage dialogMessage = new DialogMessage(((IRedlineControl)this), DialogMessage.DialogMessageEnum.Msg, Properties.Resources.AddHatchSetCompleted);
                    dialogMessage.ShowDialog((IWin32Window)this);
                }
                this.bno.Save();
            }
            else
            {
                if (pSilent)
                {
                    return;
                }

                this.DoErrorMessage(Properties.Resources.SelectsFileToImportHatchSet);
            }
        }

        /// <summary>
        /// Linear search using string ==, which is ordinal and case sensitive, so "Draft" does not
        /// match "draft"; an empty profile list yields false.
        /// </summary>
        public bool IsProfileInstalled(string pName)
        {
            bool flag = false;
            foreach (ProfileItem pi in this.bni.ProfileManager.Profiles)
            {
                if (pi.ProfileName == pName)
                {
                    flag = true;
                    break;
                }
            }

            return flag;
        }

        /// <summary>
        /// A success message appears only for a true import with pSilent false; a missing file
        /// reports an error unless pSilent is set.
        /// </summary>
        public void ImportProfile(string pPath, bool pSilent)
        {
            if (File.Exists(pPath))
            {
                if (this.bni.ProfileManager.ImportProfile(pPath, pSilent) && !pSilent)
                {
                    DialogMessage dialogMessage = new DialogMessage(((IRedlineControl)this), DialogMessage.DialogMessageEnum.Msg, Properties.Resources.ImportProfileCompleted);
                    dialogMessage.ShowDialog((IWin32Window)this);
                    return;
                }
            }
            else if (!pSilent)
            {
                this.DoErrorMessage(Properties.Resources.SelectFileToImportProfile);
            }
        }

        public void ActivateProfile(string pName, bool pSilent)
        {
            // Only the file name without extension is used, so profiles\Draft.xml activates the
            // profile named Draft, and a bare name such as Draft passes through unchanged.
            this.bni.ProfileManager.ActivateProfile(Path.GetFileNameWithoutExtension(pName));
        }

        /// <summary>
        /// Sets the profile folder only when it already exists; a missing folder gives a
        /// file-not-found error with the path appended, unless pSilent is set.
        /// </summary>
        public void SetProfileDirectory(string pPath, bool pSilent)
        {
            try
            {
                if (Directory.Exists(pPath))
                {
                    this.bni.ProfileManager.ProfilePath = pPath;
                }
                else
                {
                    if (pSilent)
                    {
                        return;
                    }

                    this.DoErrorMessage(Properties.Resources.FileNotFoundError + " " + pPath);
                }
            }
            catch (Exception ex)
            {
                // An exception from assigning ProfilePath is always logged through
                // PDFUtil.Report.Err with the formatted message, and is shown to the user only
                // when pSilent is false.
                string str = string.Format(Properties.Resources.SetProfilePathError, pPath);
                PDFUtil.Report.Err(ex, str);
                if (pSilent)
                {
                    return;
                }

                this.DoErrorMessage(str);
            }
        }

        /// <summary>
        /// Shorter overloads disallow document switching and pass no points from another document
        /// and a rotation of 0.
        /// </summary>
        public bool GetPoints(int pPointCount, out Page pPage, out PointF[] pPoints)
        {
            return this.GetPoints(pPointCount, false, out pPage, null, 0, out pPoints);
        }

        public bool GetPoints(int pPointCount, bool pAllowDocumentSwitching, out Page pPage, out PointF[] pPoints)
        {
            return this.GetPoints(pPointCount, pAllowDocumentSwitching, out pPage, null, 0, out pPoints);
        }

        /// <summary>
        /// Blocks the caller until the user ends a pick of pPointCount points. Returns true with
        /// the page and points only when the input completes on a PDF document tab; every other
        /// outcome returns false with both outputs null.
        /// </summary>
        public bool GetPoints(int pPointCount, bool pAllowDocumentSwitching, out Page pPage, List<PointF> pOtherDocsPoints, int pOtherDocRotation, out PointF[] pPoints)
        {
            bool flag1;
            try
            {
                // Outputs are cleared up front so every return path has them assigned.
                pPage = null;
                pPoints = null;
                // The view manager active before the pick is remembered so it can be reactivated
                // if the user switches documents during the pick.
                ViewManager activeViewManager = this.ActiveViewManager;
                this.ActiveViewManager.DocumentView.Focus();
                // Setting the mode goes through the CurrentInteractionMode setter; the code then
                // expects bnf.ActiveInputState to be a GetPDFPoints and returns false if it is
                // not.
                this.CurrentInteractionMode = InteractionModeEnu.GetPoints;
                GetPDFPoints inputState = this.bnf.ActiveInputState as GetPDFPoints;
                if (inputState == null)
                {
                    pPage = null;
                    pPoints = null;
                    flag1 = false;
                }
                else
                {
                    inputState.PointCount = pPointCount;
                    inputState.AllowDocumentSwitching = pAllowDocumentSwitching;
                    // Points and rotation from another document are handed over as OldPoints and
                    // OldRotation; the shorter overloads pass null and 0.
                    inputState.OldPoints = pOtherDocsPoints;
                    inputState.OldRotation = pOtherDocRotation;
                    // Local message loop: DoEvents lets mouse and keyboard events reach the input
                    // state, and the 50 ms sleep keeps the wait from spinning at full CPU. The
                    // loop ends only when Status is no longer Incomplete.
                    while (inputState.Status == GetStatusEnu.Incomplete)
                    {
                        Application.DoEvents();
                        Thread.Sleep(50);
                    }

                    GetStatusEnu status = inputState.Status;
                    // Any status other than Complete yields false with null outputs.
                    if (status == GetStatusEnu.Complete)
                    {
                        // ActiveViewManager is read again because, with switching allowed, the
                        // user may have moved to another view manager during the pick.
                        ViewManager viewManager = this.ActiveViewManager;
                        DocumentView documentView = viewManager.DocumentView;
                        PDFDocumentTab documentTab = documentView.DocumentTab as PDFDocumentTab;
                        if (documentTab == null)
                        {
                            pPage = null;
                            pPoints = null;
                            flag1 = false;
                        }
                        else
                        {
                            // The page is the current page of the tab active at completion, which
                            // can belong to a different document than the one active at the start.
                            pPage = documentTab.PDFCanvas.CurrentPage;
                            pPoints = inputState.AquirePoints();
                            if (activeViewManager != viewManager)
                            {
                                // Restores the originally active view manager while pPage still
                                // refers to the picked page.
                                this.bfz.DocumentManager.ActivateViewManagerOnly(activeViewManager);
                            }

                            flag1 = true;
                        }
                    }
                    else
                    {
                        pPage = null;
                        pPoints = null;
                        flag1 = false;
                    }
                }
            }
            finally
            {
                // Runs after success, failure or exception, so the control leaves GetPoints mode
                // before the method returns.
                this.SetDefaultInteractionMode();
            }

            return flag1;
        }

        public bool GetRectangle(out Page pPage, out RectangleF pRectangle)
        {
            return this.GetRectangle(false, out pPage, out pRectangle);
        }

        /// <summary>
        /// Same blocking pattern as GetPoints, using a GetPDFRectangle input state; on every false
        /// result pPage is null and pRectangle is RectangleF.Empty.
        /// </summary>
        public bool GetRectangle(bool pAllowDocumentSwitching, out Page pPage, out RectangleF pRectangle)
        {
            bool flag;
            try
            {
                ViewManager activeViewManager = this.ActiveViewManager;
                this.ActiveViewManager.DocumentView.Focus();
                this.CurrentInteractionMode = InteractionModeEnu.GetRectangle;
                GetPDFRectangle inputState = this.bnf.ActiveInputState as GetPDFRectangle;
                if (inputState == null)
                {
                    pPage = null;
                    pRectangle = RectangleF.Empty;
                    flag = false;
                }
                else
                {
                    inputState.AllowDocumentSwitching = pAllowDocumentSwitching;
                    while (inputState.Status == GetStatusEnu.Incomplete)
                    {
                        Application.DoEvents();
                        Thread.Sleep(50);
                    }

                    GetStatusEnu status = inputState.Status;
                    if (status == GetStatusEnu.Complete)
                    {
                        ViewManager viewManager = this.ActiveViewManager;
                        DocumentView documentView = viewManager.DocumentView;
                        PDFDocumentTab documentTab = documentView.DocumentTab as PDFDocumentTab;
                        if (documentTab == null)
                        {
                            pPage = null;
                            pRectangle = RectangleF.Empty;
                            flag = false;
                        }
                        else
                        {
                            pPage = documentTab.PDFCanvas.CurrentPage;
                            pRectangle = inputState.AquireRectangle();
                            if (activeViewManager != viewManager)
                            {
                                this.bfz.DocumentManager.ActivateViewManagerOnly(activeViewManager);
                            }

                            flag = true;
                        }
                    }
                    else
                    {
                        pPage = null;
                        pRectangle = RectangleF.Empty;
                        flag = false;
                    }
                }
            }
            finally
            {
                this.SetDefaultInteractionMode();
            }

            return flag;
        }

        public bool GetLine(out Page pPage, out PointF pStartPoint, out PointF pEndPoint)
        {
            return this.GetLine(false, out pPage, out pStartPoint, out pEndPoint);
        }

        /// <summary>
        /// Same pattern again with GetPDFLine; both end points are PointF.Empty whenever false is
        /// returned.
        /// </summary>
        public bool GetLine(bool pAllowDocumentSwitching, out Page pPage, out PointF pStartPoint, out PointF pEndPoint)
        {
            bool flag;
            try
            {
                ViewManager activeViewManager = this.ActiveViewManager;
                this.ActiveViewManager.DocumentView.Focus();
                this.CurrentInteractionMode = InteractionModeEnu.GetLine;
                GetPDFLine inputState = this.bnf.ActiveInputState as GetPDFLine;
                if (inputState == null)
                {
                    pPage = null;
                    pStartPoint = PointF.Empty;
                    pEndPoint = PointF.Empty;
                    flag = false;
                }
                else
                {
                    inputState.AllowDocumentSwitching = pAllowDocumentSwitching;
                    while (inputState.Status == GetStatusEnu.Incomplete)
                    {
                        Application.DoEvents();
                        Thread.Sleep(50);
                    }

                    GetStatusEnu status = inputState.Status;
                    if (status == GetStatusEnu.Complete)
                    {
                        ViewManager viewManager = this.ActiveViewManager;
                        DocumentView documentView = viewManager.DocumentView;
                        PDFDocumentTab documentTab = documentView.DocumentTab as PDFDocumentTab;
                        if (documentTab == null)
                        {
                            pPage = null;
                            pStartPoint = PointF.Empty;
                            pEndPoint = PointF.Empty;
                            flag = false;
                        }
                        else
                        {
                            pPage = documentTab.PDFCanvas.CurrentPage;
                            // AquireLine writes the start and end points straight into the out
                            // parameters.
                            inputState.AquireLine(out pStartPoint, out pEndPoint);
                            if (activeViewManager != viewManager)
                            {
                                this.bfz.DocumentManager.ActivateViewManagerOnly(activeViewManager);
                            }

                            flag = true;
                        }
                    }
                    else
                    {
                        pPage = null;
                        pStartPoint = PointF.Empty;
                        pEndPoint = PointF.Empty;
                        flag = false;
                    }
                }
            }
            finally
            {
                this.SetDefaultInteractionMode();
            }

            return flag;
        }

        /// <summary>
        /// Picks a color through a GetPDFColor input state. Unlike the other Get methods it neither
        /// captures nor reactivates a view manager, and every false result comes with
        /// Color.Transparent.
        /// </summary>
        public bool GetColor(out Color pColor)
        {
            bool flag;
            try
            {
                this.ActiveViewManager.DocumentView.Focus();
                this.CurrentInteractionMode = InteractionModeEnu.GetColor;
                // Repaints the view after entering GetColor mode, which the point, rectangle and
                // line picks do not do.
                this.ActiveViewManager.DocumentView.Invalidate();
                GetPDFColor inputState = this.bnf.ActiveInputState as GetPDFColor;
                if (inputState == null)
                {
                    pColor = Color.Transparent;
                    flag = false;
                }
                else
                {
                    while (inputState.Status == GetStatusEnu.Incomplete)
                    {
                        Application.DoEvents();
                        Thread.Sleep(50);
                    }

                    GetStatusEnu status = inputState.Status;
                    if (status == GetStatusEnu.Complete)
                    {
                        ViewManager viewManager = this.ActiveViewManager;
                        DocumentView documentView = viewManager.DocumentView;
                        PDFDocumentTab documentTab = documentView.DocumentTab as PDFDocumentTab;
                        // A completed pick still fails if the tab active at completion is not a
                        // PDF document tab.
                        if (documentTab == null)
                        {
                            pColor = Color.Transparent;
                            flag = false;
                        }
                        else
                        {
                            pColor = inputState.AquireColor();
                            flag = true;
                        }
                    }
                    else
                    {
                        pColor = Color.Transparent;
                        flag = false;
                    }
                }
            }
            finally
            {
                this.SetDefaultInteractionMode();
            }

            return flag;
        }

        public InteractionModeEnu CurrentInteractionMode
        {
            get
            {
                // bng holds the current mode.
                return this.bng;
            }
            set
            {
                // Properties tab refresh is suspended for the changes below and resumed at the
                // end; if the tab is not found, both calls are skipped.
                DockTabProperties dockTabProperties = this.bfz.FindDockTab(typeof(DockTabProperties)) as DockTabProperties;
                if (dockTabProperties != null)
                {
                    dockTabProperties.SuspendRefresh();
                }

                if (this.bng != value)
                {
                    // On a real change bnh is cleared.
                    this.bnh = false;
                    // Only switching into Select or GetAnnotation deactivates the current input
                    // state through bnf.
                    if (value == InteractionModeEnu.Select || value == InteractionModeEnu.GetAnnotation)
                    {
                        this.bnf.DeactivateInputState(value);
                    }

                    // blv is raised while bng still holds the old mode, so handlers receive old
                    // and new values; blw is raised after the assignment with the new mode.
                    if (this.blv != null)
                    {
                        this.blv(this.bng, value);
                    }

                    this.bng = value;
                    if (this.blw != null)
                    {
                        this.blw(this.bng);
                    }
                }

                // These steps run on every assignment, including setting the same mode again, so
                // reassigning still updates measure interaction, raises blx and invalidates the
                // active annotation canvas.
                this.UpdateMeasureInteraction();

                if (this.blx != null)
                {
                    this.blx(this.bng);
                }

                if (dockTabProperties != null)
                {
                    dockTabProperties.ResumeRefresh();
                }

                this.InvalidateActiveAnnotationCanvas();
            }
        }

        public void SetDefaultInteractionMode()
        {
            this.SetDefaultInteractionMode(true);
        }

        /// <summary>
        /// Returns false and changes nothing while an IGetPDF input state is active; otherwise
        /// clears bnf's input flags, returns to the default mode with a view refresh, and returns
        /// true.
        /// </summary>
        public bool SetDefaultInteractionModeAndClearInputFlags()
        {
            if (this.bnf.ActiveInputState is IGetPDF)
            {
                return false;
            }

            this.ClearInputFlags();
            this.SetDefaultInteractionMode(true);
            return true;
        }

        public void ClearInputFlags()
        {
            this.bnf.ClearInputFlags();
        }

        public void SetDefaultInteractionMode(bool pDoViewRefresh)
        {
            // The default mode is whatever bnf.DefaultInterractionMode reports.
            this.CurrentInteractionMode = this.bnf.DefaultInterractionMode;
            // Callers passing false get only the mode change, without ChangeViewFeeback on the
            // active view manager.
            if (pDoViewRefresh)
            {
                this.ChangeViewFeeback(this.ActiveViewManager);
            }
        }

        public bool IsMeasureInterraction
        {
            get
            {
                // True for exactly seven measure modes: angle, area, diameter, length, perimeter,
                // volume and count.
                return this.bng == InteractionModeEnu.MeasureAngle || this.bng == InteractionModeEnu.MeasureArea || (this.bng == InteractionModeEnu.MeasureDiameter || this.bng == InteractionModeEnu.MeasureLength) || (this.bng == InteractionModeEnu.MeasurePerimeter || this.bng == InteractionModeEnu.MeasureVolume || this.bng == InteractionModeEnu.MeasureCount);
            }
        }

        internal DocSecurityPolicyManager DocSecurityPolicyManager
        {
            get
            {
                return this.bmz;
            }
        }

        internal ComparisonSettingsManager ComparisonSettingsManager
        {
            get
            {
                return this.bna;
            }
        }

        public DradeZa.Documents Documents
        {
            get
            {
                // Exposes bmw, the collection used above to create, activate and close documents.
                return this.bmw;
            }
        }

        public Document ActiveDocument
        {
            get
            {
                // The active tab of the active view manager decides: PDF document tabs and package
                // tabs yield their document, any other tab type gives null.
                ADocumentTab activeTab = this.bfz.DocumentManager.ActiveViewManager.ActiveTab;
                if (activeTab is PDFDocumentTab)
                {
                    return (activeTab as PDFDocumentTab).Document;
                }

                if (activeTab is PDFPackageTab)
                {
                    return (activeTab as PDFPackageTab).Document;
                }

                return null;
            }
        }

        public Page ActivePage
        {
            get
            {
                // Only PDF document tabs have a current page; a package tab gives null even though
                // ActiveDocument returns its document.
                PDFDocumentTab documentTab = this.bfz.DocumentManager.ActiveViewManager.ActiveTab as PDFDocumentTab;
                if (documentTab == null)
                {
                    return null;
                }

                return documentTab.PDFCanvas.CurrentPage;
            }
        }

        public ViewManager ActiveViewManager
        {
            get
            {
                return this.bfz.DocumentManager.ActiveViewManager;
            }
        }

        public DockContainer DockContainer
        {
            get
            {
                return bfz;
            }
        }

        public string Title
        {
            get
            {
                return Redline.blm;
            }
        }

        /// <summary>
        /// Search order is the active tab, then the other tabs of the active view manager, then
        /// every other view manager; the first tab whose Document == pDocument wins, so the active
        /// tab is preferred when a document is open in several. Returns null when no tab holds it.
        /// </summary>
        public PDFDocumentTab FindPDFDocumentTab(Document pDocument)
        {
            DocumentManager documentManager = this.bfz.DocumentManager;
            ViewManager activeViewManager = documentManager.ActiveViewManager;
            if (activeViewManager != null)
            {
                PDFDocumentTab activeTab = activeViewManager.ActiveTab as PDFDocumentTab;
                if (activeTab != null && activeTab.Document == pDocument)
                    return activeTab;

                foreach (ADocumentTab documentTab in activeViewManager.Tabs)
                {
                    if (documentTab is PDFDocumentTab && (documentTab as PDFDocumentTab).Document == pDocument)
                        return documentTab as PDFDocumentTab;
                }
            }

            foreach (ViewManager viewManager in documentManager)
            {
                // The active view manager was already searched above.
                if (viewManager == activeViewManager)
                    continue;

                foreach (ADocumentTab documentTab in viewManager.Tabs)
                {
                    if (documentTab is PDFDocumentTab && (documentTab as PDFDocumentTab).Document == pDocument)
                        return documentTab as PDFDocumentTab;
                }
            }

            return null;
        }

        public void ShowHelp()
        {
            try
            {
                // Any exception from showing help is swallowed, so this command does not throw to
                // the caller.
                HelpUtil.ShowRevuHelp(this);
            }
            catch
            {
            }
        }

        public void ShowTutorial()
        {
            StartPanel startPanel = this.bfz.DocumentManager.StartPanelDocumentTab.StartPanel;
            // The tutorial is a fixed file name, tutorials.pdf, inside the start panel's tutorials
            // folder; the open result is not examined.
            string path = Path.Combine(startPanel.TutorialsFolder, "tutorials.pdf");
            DradeZa.Documents.DocumentOpenResultEnu pDocumentOpenResultEnu;
            this.Documents.Open(path, out pDocumentOpenResultEnu);
        }

        public void ShowQuickStartGuide()
        {
            StartPanel startPanel = this.bfz.DocumentManager.StartPanelDocumentTab.StartPanel;
            DradeZa.Documents.DocumentOpenResultEnu pDocumentOpenResultEnu;
            // Opens the start panel's guide path; as in ShowTutorial, the open result is
            // discarded.
            this.Documents.Open(startPanel.QuickStartGuidePath, out pDocumentOpenResultEnu);
        }

        public void Activate()
        {
            // Brings the containing form to the front; a missing form is logged silently and any
            // exception is reported silently, so this does not throw.
            try
            {
                Form form = this.FindForm();
                if (form == null)
                {
                    PDFUtil.Report.MsgSilent("Error activating Revu window, could not find form");
                }
                else
                {
                    FormsUtil.ActivateWindow(form);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.ErrSilent(ex);
            }
        }
    }
}
