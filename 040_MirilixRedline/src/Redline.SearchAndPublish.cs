/*
 * Implements the close, search, tool-selection, publish and view-rotation commands of the Redline
 * control. Each command acts on the active document, on the document collection bmw, or on dock
 * tabs looked up through bfz.FindDockTab. Closing goes through CheckClosingFiles: it gathers
 * dirty, non-busy documents, asks whether to save them, saves remote ones, saves local ones in
 * place or through the bfy save dialog, and then refuses while any document is busy.
 * SetInteractionMode gates each tool on the active document's security flags before applying that
 * tool's stored defaults. Publishing and local saving both need bnb.ShowInProcess to return true
 * first, and each successful save-as or publish target is added to bnk.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Resources;
using System.Windows.Forms;

using DradeZa;
using DradeZa.Annotations;
using DradeZa.Util;
using Mirilix.Registration;
using Mirilix.Redline.Dialogs;
using Mirilix.Redline.View;
using Mirilix.Redline.DockTabs;
using Mirilix.Redline.Handlers;
using Mirilix.Redline.Support.Recents;
using Mirilix.Redline.Support;
using Mirilix.Redline.Toolsets;
using Mirilix.Stamp.WebServices;
using Mirilix.Redline.Network;
using Mirilix.Redline.Dialogs.Preferences;
using Mirilix.Redline.Support.Defaults;
using Mirilix.Stamp.Dialogs;
using Mirilix.Redline.Tools;
using Mirilix.Utilities;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Redline.View.DocumentTab;
using Mirilix.Redline.View.DocumentTab.PDFTab;
using Mirilix.Redline.View.DocumentTab.WebTab;
using Mirilix.Redline.Dock;

namespace Mirilix.Redline {
    /// <summary>
    /// Represents the user control containing the Redline application.
    /// </summary>
    public partial class Redline : UserControl, IRedlineControl {

        /// <summary>
        /// Checks if non-busy files have been dirtied and handles save prompts as needed.
        /// </summary>
        /// <param name="pAllFiles">If true, checks all open files, otherwise only checks active document.</param>
        /// <param name="pDocuments">The list of documents to check, if null, it will check all documents and ignore <paramref name="pAllFiles"/>.</param>
        /// <returns>True if all files are handled and it's okay to close an item, false if user cancels save.</returns>
        public bool CheckClosingFiles(bool pAllFiles, List<Document> pDocuments) {
            // The interaction mode is reset and input flags are cleared before anything is
            // checked, so a tool in progress holds no state while documents are prompted or saved;
            // the return value is not used here.
            SetDefaultInteractionModeAndClearInputFlags();
            // With no open documents the save prompt is skipped and only the busy check below
            // runs, which finds nothing and returns true.
            if (bmw.Count > 0) {

                // bmh is optional and is only invoked when set, before any dirty documents are
                // gathered.
                if (bmh != null) {
                    bmh.Invoke();
                }

                // From here on documents are tracked by FileName, so the save pass below matches
                // every document in bmw whose name is listed, including two documents that share a
                // name.
                List<string> toSave = new List<string>();
                // pAllFiles takes precedence: when it is true, every document in bmw is checked
                // and pDocuments is never read.
                if (pAllFiles) {
                    foreach (var d in bmw) {
                        if (d != null && d.IsDirty && !d.IsBusy) {
                            toSave.Add(d.FileName);
                        }
                    }
                } else if (pDocuments == null) {
                    // When pAllFiles is false and no list is given, only the active document is
                    // considered, and nothing is gathered when there is no active document.
                    Document d = ActiveDocument;
                    if (d != null && d.IsDirty && !d.IsBusy) {
                        toSave.Add(d.FileName);
                    }
                } else {
                    // Otherwise only the given documents are checked, and null entries are
                    // skipped.
                    foreach (var d in pDocuments) {
                        if (d != null && d.IsDirty && !d.IsBusy) {
                            toSave.Add(d.FileName);
                        }
                    }
                }

                // The save prompt appears only if at least one document qualified; otherwise
                // control falls through to the busy check.
                if (toSave.Count > 0) {
                    DialogPromptSave dialog = new DialogPromptSave(this, toSave.ToArray());
                    DialogResult r = dialog.ShowDialog(this);
                    switch (r) {
                        // No leaves every document unsaved and still goes on to the busy check, so
                        // the method can return true with the changes unsaved.
                        case DialogResult.No:
                            break;
                        case DialogResult.Cancel:
                            // Cancel aborts the whole operation before anything is saved.
                            return false;
                        case DialogResult.Yes:
                            {
                                bool showRegistration = false;
                                List<DocumentRemote> remoteDocs = new List<DocumentRemote>();
                                // save files first
                                foreach (var d in bmw) {
                                    // Remote documents are saved at once and collected for the
                                    // wait dialog. Local ones are only flagged here, so the
                                    // bnb.ShowInProcess check runs once for all of them.
                                    if (d.IsDirty && toSave.Contains(d.FileName)) {
                                        if (d.IsRemote) {
                                            remoteDocs.Add(d.DocumentRemote);

                                            d.Save(PreferenceKeg.DocumentSaveMode, ActiveViewManager.ID);    // overridden by rights
                                        } else {
                                            showRegistration = true;
                                        }
                                    }
                                }

                                // Local documents are saved only when bnb.ShowInProcess returns
                                // true; when it returns false they stay dirty and the method
                                // carries on to the remote wait and the busy check.
                                if (showRegistration && bnb.ShowInProcess(this.Handle, false, PRODUCT_CODES, false)) {
                                    foreach (var d in bmw) {
                                        if (!d.IsRemote && d.IsDirty && toSave.Contains(d.FileName)) {
                                            // A document is saved in place when its FileName has a
                                            // directory part or it is a package attachment, and
                                            // Save succeeds. For example, a bare name such as
                                            // plan.pdf has an empty directory and goes to the
                                            // save-as dialog, as does any document whose in-place
                                            // Save returns false.
                                            if ((Path.GetDirectoryName(d.FileName) != "" || d.IsPackageAttachment) && d.Save(PreferenceKeg.DocumentSaveMode, ActiveViewManager.ID))  // saved in place
                                                continue;
                                            // Documents whose security flags forbid saving are
                                            // skipped without a prompt and stay dirty.
                                            if (d.DocSecurityFlags.CanSave) {
                                                bfy.FileName = d.FileName;
                                                // rr starts at OK only so the loop runs once. The
                                                // save dialog is shown again each time SaveAs fails,
                                                // until a save succeeds or the user dismisses the
                                                // dialog.
                                                DialogResult rr = DialogResult.OK;
                                                while (rr == DialogResult.OK) {
                                                    if ((rr = bfy.ShowDialog(this)) == DialogResult.OK) {
                                                        // overridden by rights
                                                        if (d.SaveAs(bfy.FileName, PreferenceKeg.DocumentSaveMode, ActiveViewManager.ID)) {
                                                            bnk.Add(bfy.FileName);  // Add recent                            
                                                            break;
                                                        }
                                                    } else {
                                                        // Dismissing the save dialog for any one document
                                                        // aborts the whole close, although documents handled
                                                        // earlier in this pass are already saved.
                                                        return false;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                // The wait dialog is shown only when remote saves were started,
                                // and cancelling it returns false and stops the close.
                                if (remoteDocs.Count > 0) {
                                    DialogRemoteSaveWait dialogRemoteSaveWait = new DialogRemoteSaveWait(this, remoteDocs);

                                    if (dialogRemoteSaveWait.ShowDialog(this) == DialogResult.Cancel) {
                                        return false;
                                    }
                                }
                                break;
                            }
                    }
                }
            }
            // Check if files are in the middle of publishing or doing something
            bool isFileBusy = false;
            // This check runs on every call whatever was answered above, and it looks at all of
            // bmw rather than only the documents passed in, so one busy document blocks closing
            // any of them.
            foreach (Document d in bmw) {
                if (d != null && d.IsBusy) {
                    isFileBusy = true;
                    break;
                }
            }
            // Inform user files are busy and prevent exit 
            if (isFileBusy) {
                DialogMessage m = new DialogMessage(this, DialogMessage.DialogMessageEnum.Warn, Properties.Resources.ᐁᒧ());
                m.ShowDialog();
                // Returning false here keeps every document open, and nothing saved above is
                // undone.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Highlight's the <see cref="DockTabSearch2"/> text box.
        /// </summary>
        public void Search() {
            // A web tab other than the start panel uses the browser's own find dialog and returns
            // early, so in that case input flags are not cleared and the search dock is not shown.
            WebDocumentTab wdt = ActiveViewManager.DocumentView.DocumentTab as WebDocumentTab;
            if (wdt != null && !(wdt is Mirilix.Redline.View.DocumentTab.WebTab.StartPanelDocumentTab)) {
                wdt.GetChromiumWebBrowser().WebBrowser.ShowFindDialog();
                return;
            }
            
            ClearInputFlags();
            // Otherwise the search dock tab is looked up, and if it is not found the call does
            // nothing beyond clearing input flags.
            DockTabSearch2 dock2 = bfz.FindDockTab(typeof(DockTabSearch2)) as DockTabSearch2;
            if (dock2 != null) {
                // Both pages and form fields are switched on at each call, replacing any narrower
                // scope set earlier, before the tab is shown on its default side and its text box
                // gets focus.
                dock2.SearchPages = true;
                dock2.SearchFormFields = true;
                dock2.ShowTab(dock2.DefaultDockSide);
                dock2.FocusTextBox();
            }
        }

        /// <summary>
        /// Searches for the next result.
        /// </summary>
        public void SearchNext() {
            // Does nothing when the search dock tab is not found, and moving to the next result is
            // left to that tab.
            DockTabSearch2 dock2 = bfz.FindDockTab(typeof(DockTabSearch2)) as DockTabSearch2;
            if (dock2 != null) {
                dock2.NextResult();
            }
        }

        /// <summary>
        /// Searches for the previous result.
        /// </summary>
        public void SearchPrevious() {
            // As in SearchNext, a missing search tab makes this call a no-op.
            DockTabSearch2 dock2 = bfz.FindDockTab(typeof(DockTabSearch2)) as DockTabSearch2;
            if (dock2 != null) {
                dock2.PreviousResult();
            }
        }

        /// <summary>
        /// Sets the interaction mode.
        /// </summary>
        /// <param name="pInteractiveMode">The mode to set.</param>
        public void SetInteractionMode(InteractionModeEnu pInteractiveMode) {
            try {
                // sameTool is taken before any change, comparing the requested mode with bng on
                // entry, and it only decides whether focus moves to the document view.
                bool sameTool = bng == pInteractiveMode;
                // The tool chest is given Point.Empty through SelectItem on every call, even when
                // the requested mode is refused below.
                DockTabToolChest tc = bfz.FindDockTab(typeof(DockTabToolChest)) as DockTabToolChest;
                if (tc != null) {
                    tc.SelectItem(Point.Empty, true);
                }

                bool doSetMode = false;
                Document d = ActiveDocument;
                
                // With no active document the flags stay at SECURITY_FLAGS_NONE, and the gated
                // modes below are decided by that value's flags.
                DocSecurityFlags flags = DocSecurityFlags.SECURITY_FLAGS_NONE;
                if (d != null) {
                    flags = d.DocSecurityFlags;
                }

                // Any mode not listed leaves doSetMode false, so the request is silently ignored
                // and the current mode is kept.
                switch (pInteractiveMode) {
                    // If tool requires 'CanComment'
                    case InteractionModeEnu.AddInk:
                    case InteractionModeEnu.AddInkHighlight:
                    case InteractionModeEnu.ReviewText:
                    case InteractionModeEnu.AddUnderline:
                    case InteractionModeEnu.AddSquiggly:
                    case InteractionModeEnu.AddStrikeOut:
                    case InteractionModeEnu.AddCaret:
                    case InteractionModeEnu.AddFreeText:
                    case InteractionModeEnu.AddTypewriter:
                    case InteractionModeEnu.AddText:
                    case InteractionModeEnu.AddFlag:
                    case InteractionModeEnu.AddLine:
                    case InteractionModeEnu.AddArrow:
                    case InteractionModeEnu.AddCallout:
                    case InteractionModeEnu.AddLeaderLine:
                    case InteractionModeEnu.AddRectangle:
                    case InteractionModeEnu.AddCircle:
                    case InteractionModeEnu.AddArc:
                    case InteractionModeEnu.AddPolyLine:
                    case InteractionModeEnu.AddPolygon:
                    case InteractionModeEnu.AddCloud:
                    case InteractionModeEnu.AddLink:
                    case InteractionModeEnu.AddImage:
                    case InteractionModeEnu.AddImageFromScanner:
                    case InteractionModeEnu.AddStamp:
                    case InteractionModeEnu.AddFileAttachment:
                    case InteractionModeEnu.AddWatermark:
                    case InteractionModeEnu.AddRedact:
                    case InteractionModeEnu.EditMarkup:
                    case InteractionModeEnu.EditLine:
                    case InteractionModeEnu.EditLeaderLineText:
                    case InteractionModeEnu.EditRectangle:
                    case InteractionModeEnu.EditEllipse:
                    case InteractionModeEnu.EditArc:
                    case InteractionModeEnu.EditPoly:
                    case InteractionModeEnu.EditInk:
                    case InteractionModeEnu.EditImage:
                    case InteractionModeEnu.EditRedact:
                    case InteractionModeEnu.EditFreeTextBox:
                    case InteractionModeEnu.EditFreeTextContent:
                    case InteractionModeEnu.MyToolChest:
                        doSetMode = flags.CanComment;
                        break;

                    // Text and snapshot selection copy content, so these two follow CanCopy.
                    case InteractionModeEnu.SelectText:
                    case InteractionModeEnu.SelectSnapshot:
                        doSetMode = flags.CanCopy;
                        break;

                    // Direct text editing follows CanEdit.
                    case InteractionModeEnu.EditText:
                        doSetMode = flags.CanEdit;
                        break;

                    // Navigation, selection and measurement modes are allowed whatever the
                    // document rights, even when there is no active document.
                    case InteractionModeEnu.PanZoom:
                    case InteractionModeEnu.Select:
                    case InteractionModeEnu.SelectRectangle:
                    case InteractionModeEnu.ZoomRectangle:
                    case InteractionModeEnu.LassoSelect:
                    case InteractionModeEnu.SelectCropBox:
                    case InteractionModeEnu.MeasureAngle:
                    case InteractionModeEnu.MeasureArea:
                    case InteractionModeEnu.MeasureDiameter:
                    case InteractionModeEnu.MeasureLength:
                    case InteractionModeEnu.MeasurePerimeter:
                    case InteractionModeEnu.MeasureVolume:
                    case InteractionModeEnu.MeasureCount:
                        doSetMode = true;
                        break;

                    // The signature modes follow CanAddFormFields.
                    case InteractionModeEnu.AddDigitalSignature:
                    case InteractionModeEnu.SignDocument:
                    case InteractionModeEnu.EditDigitalSignature:
                        doSetMode = flags.CanAddFormFields;
                        break;

                    // Control-point editing follows CanComment, like the markup tools.
                    case InteractionModeEnu.AddControlPoint:
                    case InteractionModeEnu.SubtractControlPoint:
                    case InteractionModeEnu.ConvertControlPoint:
                        doSetMode = flags.CanComment;
                        break;
                }

                if (doSetMode) {
                    // The mode's stored defaults from bnw are applied before
                    // CurrentInteractionMode is assigned, so they are in place when the new mode
                    // takes effect.
                    ApplyDefaults(bnw.GetAppliedDefaults(pInteractiveMode));
                    CurrentInteractionMode = pInteractiveMode;
                    // Focus moves to the document view only when switching to a different tool, so
                    // choosing the current tool again leaves focus where it is.
                    if (!sameTool) {
                        ActiveViewManager.DocumentView.Focus();
                    }
                }
            } catch (System.Exception e) {
                // Any exception is reported and the control falls back to the default interaction
                // mode instead of keeping a partly applied one.
                PDFUtil.Report.Err(e);
                SetDefaultInteractionMode();
            }
        }

        /// <summary>
        /// Returns the list icon for an annotation, or null for a null annotation, an unmatched
        /// type or an exception. Where a pair of resources is given, ColorUtil.USE_ALTERNATE_ICONS
        /// picks one of them on each call.
        /// </summary>
        public Image GetAnnotationImage(Annotation pAnnotation) {            
            try {
                if (pAnnotation == null)
                    return null;

                // Grouped parents are handled first: carets and count measures keep their own
                // icons, and every other grouped parent gets one shared group icon whatever its
                // type.
                if (pAnnotation.IsGroupedParent) {
                    if (pAnnotation is AnnotationCaret)
                        return ((ColorUtil.USE_ALTERNATE_ICONS) ? Properties.Resources.ᔩ() : Properties.Resources.ᔨ());
                    if (pAnnotation is AnnotationMeasureCount)
                        return ((ColorUtil.USE_ALTERNATE_ICONS) ? Properties.Resources.ᒭ() : Properties.Resources.ᒬ());
                    return Properties.Resources.ᑯ();
                }


                // Matching is on the exact runtime type name, so a subclass of a listed type
                // matches no case and gets null, and a base-type case such as AnnotationMarkup
                // only catches objects of exactly that type.
                switch (pAnnotation.GetType().ToString()) {
                    case "DradeZa.Annotations.AnnotationCircle":
                        return Properties.Resources.ᑒ();
                    case "DradeZa.Annotations.AnnotationMeasureDiameter":
                        return ((ColorUtil.USE_ALTERNATE_ICONS) ? Properties.Resources.ᒮ() : Properties.Resources.ᒯ());
                    case "DradeZa.Annotations.AnnotationArc":
                        return ((ColorUtil.USE_ALTERNATE_ICONS) ? Properties.Resources.ᐒ() : Properties.Resources.ᐑ());
                    case "DradeZa.Annotations.AnnotationFreeText":
                        // A FreeTextType other than the three listed leaves the inner switch and
                        // gets the general free-text icon pair.
                        switch ((pAnnotation as AnnotationFreeText).FreeTextType) {
                            case AnnotationFreeText.FreeTextTypeEnu.Label:
                                return ((ColorUtil.USE_ALTERNATE_ICONS) ? Properties.Resources.ᐷ() : Properties.Resources.ᐶ());
                            case AnnotationFreeText.FreeTextTypeEnu.Measure:
                                return Properties.Resources.ᕉ();
                            case AnnotationFreeText.FreeTextTypeEnu.OpenCloseHandle:
                                return Properties.Resources.ᑡ();
                        }
                        return ((ColorUtil.USE_ALTERNATE_ICONS) ? Properties.Resources.ᔤ() : Properties.Resources.ᔣ());
                    case "DradeZa.Annotations.AnnotationHyperlink":
                        return Properties.Resources.ᑳ();
                    case "DradeZa.Annotations.AnnotationInk":
                        // Ink gets a separate icon when Highlight is set.
                        if ((pAnnotation as AnnotationInk).Highlight)
                            return Properties.Resources.ᑲ();
                        return Properties.Resources.ᓓ();
                    case "DradeZa.Annotations.AnnotationLine":
                        // Leader lines split again on IsMeasure, callouts have their own pair, and
                        // every other line type uses the general line pair.
                        switch ((pAnnotation as AnnotationLine).LineType) {
                            case AnnotationLine.LineTypeEnum.LeaderLine:
                                if (((pAnnotation as AnnotationLine) as AnnotationMarkup).IsMeasure)
                                    return ((ColorUtil.USE_ALTERNATE_ICONS) ? Properties.Resources.ᒱ() : Properties.Resources.ᒰ());
                                return ((ColorUtil.USE_ALTERNATE_ICONS) ? Properties.Resources.ᒆ() : Properties.Resources.ᒃ());
                            case AnnotationLine.LineTypeEnum.Callout:
                                return ((ColorUtil.USE_ALTERNATE_ICONS) ? Properties.Resources.ᒁ() : Properties.Resources.ᒂ());
                        }
                        return ((ColorUtil.USE_ALTERNATE_ICONS) ? Properties.Resources.ᒅ() : Properties.Resources.ᒄ());
                    case "DradeZa.Annotations.AnnotationMarkup":
                        return Properties.Resources.ᒓ();
                    case "DradeZa.Annotations.AnnotationPolygon":
                        // Only cloud polygons have their own icon pair, and any other PolygonType
                        // gets the single polygon icon.
                        if ((pAnnotation as AnnotationPolygon).PolygonType == AnnotationPolygon.PolygonTypeEnum.Cloud)
                            return ((ColorUtil.USE_ALTERNATE_ICONS) ? Properties.Resources.ᐹ() : Properties.Resources.ᐸ());
                        return Properties.Resources.ᓚ();
                    case "DradeZa.Annotations.AnnotationPolyline":
                        return ((ColorUtil.USE_ALTERNATE_ICONS) ? Properties.Resources.ᓜ() : Properties.Resources.ᓛ());
                    case "DradeZa.Annotations.AnnotationMeasurePerimeter":
                        return ((ColorUtil.USE_ALTERNATE_ICONS) ? Properties.Resources.ᒵ() : Properties.Resources.ᒲ());
                    case "DradeZa.Annotations.AnnotationMeasureAngle":
                        return ((ColorUtil.USE_ALTERNATE_ICONS) ? Properties.Resources.ᒫ() : Properties.Resources.ᒪ());
                    // Popup and text annotations return the same resource.
                    case "DradeZa.Annotations.AnnotationPopup":
                        return Properties.Resources.ᓝ();
                    case "DradeZa.Annotations.AnnotationSquare":
                        return Properties.Resources.ᓦ();
                    case "DradeZa.Annotations.AnnotationText":
                        return Properties.Resources.ᓝ();
                    case "DradeZa.Annotations.AnnotationBBImage":
                        return Properties.Resources.ᑵ();
                    case "DradeZa.Annotations.AnnotationMeasureArea":
                        // Only the VolumePlan intent has its own area icon pair, and every other
                        // intent gets the single area icon.
                        switch ((pAnnotation as AnnotationMeasureArea).MeasureIntent) {
                            case PolygonMeasureIntentEnum.VolumePlan:
                                return ((ColorUtil.USE_ALTERNATE_ICONS) ? Properties.Resources.ᒴ() : Properties.Resources.ᒳ());
                        }
                        return Properties.Resources.ᐓ();
                    // Ungrouped count measures use the same pair as grouped ones above.
                    case "DradeZa.Annotations.AnnotationMeasureCount":
                        return ((ColorUtil.USE_ALTERNATE_ICONS) ? Properties.Resources.ᒭ() : Properties.Resources.ᒬ());
                    case "DradeZa.Annotations.AnnotationFileAttachment":
                        return ((ColorUtil.USE_ALTERNATE_ICONS) ? Properties.Resources.ᐢ() : Properties.Resources.ᐡ());
                    case "DradeZa.Annotations.AnnotationRedact":
                        return Properties.Resources.ᓧ();
                    case "DradeZa.Annotations.AnnotationBRXStamp":
                        // Snapshot stamps get a single icon, and other stamps use a pair.
                        if ((pAnnotation as AnnotationBRXStamp).Snapshot)
                            return Properties.Resources.ᔃ();
                        return ((ColorUtil.USE_ALTERNATE_ICONS) ? Properties.Resources.ᔌ() : Properties.Resources.ᔉ());
                    case "DradeZa.Annotations.AnnotationHighlight":
                        return Properties.Resources.ᔥ();
                    case "DradeZa.Annotations.AnnotationUnderline":
                        // The Underline mode has its own pair, and every other mode uses the
                        // second pair.
                        switch ((pAnnotation as AnnotationUnderline).Mode) {
                            case AnnotationUnderline.UnderlineModeEnum.Underline:
                                return ((ColorUtil.USE_ALTERNATE_ICONS) ? Properties.Resources.ᔯ() : Properties.Resources.ᔮ());
                        }
                        return ((ColorUtil.USE_ALTERNATE_ICONS) ? Properties.Resources.ᔫ() : Properties.Resources.ᔪ());
                    case "DradeZa.Annotations.AnnotationStrikeOut":
                        return ((ColorUtil.USE_ALTERNATE_ICONS) ? Properties.Resources.ᔭ() : Properties.Resources.ᔬ());
                    case "DradeZa.Annotations.AnnotationCaret":
                        return ((ColorUtil.USE_ALTERNATE_ICONS) ? Properties.Resources.ᔧ() : Properties.Resources.ᔦ());
                }
            } catch (Exception ex) {
                // Errors are reported and swallowed, so the caller gets null, the same result as
                // for an unmatched type.
                PDFUtil.Report.Err(ex);
            }
            return null;
        }

        /// <summary>
        /// Publishes the active document with compressed content.
        /// </summary>
        public void PublishCompressed() {
            try {
                // Publishing stops when the interaction mode cannot be reset.
                if (!SetDefaultInteractionModeAndClearInputFlags()) {
                    return;
                }
                Document d = ActiveDocument;
                if (d != null) {
                    // Nothing is published unless bnb.ShowInProcess returns true, but the view is
                    // refreshed and the controls updated either way.
                    if (bnb.ShowInProcess(this.Handle, false, PRODUCT_CODES, false)) {
                        string s = d.FileName;
                        // The save dialog gets a proposed name beside the source file: for
                        // Docs\plan.pdf it is Docs\plan_Published.pdf, and for a bare plan.pdf the
                        // empty directory gives plan_Published.pdf.
                        bfy.FileName = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(s),
                                                            System.IO.Path.GetFileNameWithoutExtension(s) + "_Published" + System.IO.Path.GetExtension(s));
                        // The && keeps PublishAs from running when the dialog is dismissed, so
                        // OnDocumentPublished and the bnk entry follow only a successful publish.
                        // Passing true here, where PublishUncompressed passes false, is the only
                        // difference in the call.
                        if (bfy.ShowDialog(this) == DialogResult.OK &&
                            d.PublishAs(bfy.FileName, true, 1)) {        // load new version in place
                            OnDocumentPublished();
                            bnk.Add(bfy.FileName);  // Add recent    
                        }
                    }
                    // Make sure it shows the latest thing
                    ActiveViewManager.DocumentView.Refresh(true);
                    UpdateControls();
                }
            } catch (Exception ex) {
                PDFUtil.Report.Err(ex);
            }
        }

        /// <summary>
        /// Publishes the active document with uncompressed content.
        /// </summary>
        public void PublishUncompressed() {
            try {
                // This follows the same flow as PublishCompressed but does not reset the
                // interaction mode first.
                Document d = ActiveDocument;
                if (d != null) {
                    if (bnb.ShowInProcess(this.Handle, false, PRODUCT_CODES, false)) {
                        string s = d.FileName;
                        bfy.FileName = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(s),
                                                            System.IO.Path.GetFileNameWithoutExtension(s) + "_Published" + System.IO.Path.GetExtension(s));
                        // Only a confirmed dialog followed by a successful PublishAs raises
                        // OnDocumentPublished and adds the file to bnk.
                        if (bfy.ShowDialog(this) == DialogResult.OK &&
                            d.PublishAs(bfy.FileName, false, 1) ) {      // load new version in place
                            OnDocumentPublished();
                            bnk.Add(bfy.FileName);  // Add recent    
                        }
                    }
                    // Make sure it shows the latest thing
                    ActiveViewManager.DocumentView.Refresh(true);
                    UpdateControls();
                }
            } catch (Exception ex) {
                PDFUtil.Report.Err(ex);
            }
        }

        /// <summary>
        /// See <see cref="DockTabMarkup"/>.
        /// </summary>
        public void ImportComments() {
            // Import is handed to the markup dock tab, and without that tab the call does nothing.
            DockTabMarkup dock2 = bfz.FindDockTab(typeof(DockTabMarkup)) as DockTabMarkup;
            if (dock2 != null) {
                dock2.Import();
            }
        }

        /// <summary>
        /// See <see cref="DockTabMarkup"/>.
        /// </summary>
        public void ExportComments() {
            // Export is handed to the same markup dock tab and is likewise a no-op when that tab
            // is absent.
            DockTabMarkup dock2 = bfz.FindDockTab(typeof(DockTabMarkup)) as DockTabMarkup;
            if (dock2 != null) {
                dock2.Export();
            }
        }

        /// <summary>
        /// Shows the preferences window.
        /// </summary>
        public void ShowPreferences() {
            if (!SetDefaultInteractionModeAndClearInputFlags()) {
                return;
            }
            // The dialog is modal and is disposed as soon as it closes, so a new one is built on
            // each call.
            DialogPreferences2 p = new DialogPreferences2(this);
            p.ShowDialog(this);
            p.Dispose();
        }

        /// <summary>
        /// Rotates the view clockwise.
        /// </summary>
        public void RotateViewClockwise() {
            // Only PDF tabs rotate, and any other active tab makes this a no-op.
            PDFDocumentTab t = bfz.DocumentManager.ActiveViewManager.ActiveTab as PDFDocumentTab;
            if (t == null) {
                return;
            }
            PDFTabInfo pdfInfo = t.GetTabInfo();
            // This code steps the rotation by 90 without wrapping it, so from 270 it passes 360 to
            // SetRotation.
            pdfInfo.SetRotation(pdfInfo.Rotation + 90, true);
        }

        /// <summary>
        /// Rotates the view counter-clockwise.
        /// </summary>
        public void RotateViewCounterClockwise() {
            PDFDocumentTab t = bfz.DocumentManager.ActiveViewManager.ActiveTab as PDFDocumentTab;
            if (t == null) {
                return;
            }
            PDFTabInfo pdfInfo = t.GetTabInfo();
            // Likewise, from 0 this passes -90 to SetRotation.
            pdfInfo.SetRotation(pdfInfo.Rotation - 90, true);
        }

        /// <summary>
        /// Closes all.
        /// </summary>
        public void CloseAll() {
            // Documents are closed and tabs removed only after the save and busy checks pass, and
            // a cancel keeps everything open.
            if (CheckClosingFiles(true)) {
                bmw.CloseAll(false, false);
                bfz.DocumentManager.RemoveAllTabs();
                UpdateControls();
            }
        }

        /// <summary>
        /// Shows the Welcome Dialog.
        /// </summary>
        public void ShowWelcomeDialog(bool pIsTablet, out string pProfile, out DialogWelcome.UILookEnum pUILook) {
            // The out values start as a null profile and the Dark look, and the caller gets these
            // when bmt is not set.
            pProfile = null;
            pUILook = DialogWelcome.UILookEnum.Dark;

            if (bmt != null) {
                // The dialog is set up for tablet use before bmt is invoked with it, and Profile
                // and UILook are read only after that call returns.
                DialogWelcome dialog = new DialogWelcome();
                dialog.SetTablet(pIsTablet);
                bmt.Invoke(dialog);
                pProfile = dialog.Profile;
                pUILook = dialog.UILook;
            }
        }
    }
}
