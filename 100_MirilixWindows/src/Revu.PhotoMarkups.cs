/*
 * Turns user actions on markups into document changes and runs the related dialogs. It builds text
 * markups from the page's selected text, attaches dropped photos or sets launch and link actions
 * on markups, and imports or exports markups through DMS-aware file dialogs. Edits that change
 * actions go through BuildMarkupEditAction, which calls an ActionProvider callback and either
 * edits the markups' shared action item in place or creates a new item for them. Each edit is
 * wrapped in a BatchAnnotationManager Begin and End (or Cancel) pair and followed by a content
 * refresh of the view. The room extraction and auto-alignment managers are created on first use
 * and then kept in fields.
 */
using Mirilix.Autoalignment;
using Mirilix.Core.Application.Annotations;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Analytics;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.FeatureFlags.Core;
using DradeZa;
using DradeZa.Actions;
using DradeZa.Annotations;
using DradeZa.Fonts.TextData;
using DradeZa.Util;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Windows.DMS;
using Mirilix.Windows.Support.AutoAlignment;
using Mirilix.Windows.Support.RoomExtraction;
using Mirilix.Windows.Tabs;
using Mirilix.Windows.UI.Utilities;
using Mirilix.Windows.View;
using Mirilix.Windows.View.Input;
using Mirilix.Windows.View.Input.Edit;
using Mirilix.Windows.View.Input.Select;
using Mirilix.Windows.View.Input.Tablet;
using Mirilix.Windows.View.MarkupButtons.PhotoPreview;
using Mirilix.Windows.View.RoomExtraction;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace Mirilix.Windows
{
    public partial class Revu
    {
        #region BuildTextMarkupFromSelectedText

        /// <summary>
        /// Builds a <see cref="AnnotationTextMarkup"/> from the selected text in the active <see cref="DocumentContext"/>
        /// </summary>
        /// <param name="pAnnotationType">The type of <see cref="UIActionManager.Actions"/> being performed</param>
        /// <param name="pTempAnnotation">The <see cref="AnnotationHighlight"/> to use as a template.  (Can be <see langword="null"/>)</param>
        internal AnnotationTextMarkup BuildTextMarkupFromSelectedText(AnnotationTypeEnu pAnnotationType, AnnotationMarkup pTempAnnotation, bool pCopySelectedText, bool pRefresh, bool pAllowAutoSetAsDefault)
        {
            // Without a document there is nothing to mark up, so the method returns null before
            // touching the page, the selection or the interaction.
            DocumentContext docContext = ActiveDocumentCanvas.DocumentContext;
            if (docContext == null) return null;

            PDF.Page page = docContext.ActivePage;
            PDFTextData textData = page.TextData;

            // The text is read before any selection flag is cleared or the selection is dropped.
            // Windows line breaks are folded to a single carriage return, so "a\r\nb" is stored as
            // "a\rb".
            string text = null;
            if (pCopySelectedText)
            {
                text = TextManager.SelectedText;
                if (text != null)
                    text = text.Replace("\r\n", "\r");
            }

            // When pRefresh is set, the selected flags are cleared here, before the metrics are
            // read below.
            if (pRefresh)
                textData.ClearTextSelectedFlag();

            AnnotationTextMarkup textMarkup = null;
            List<PDFTextSelectionMetric> textData2 = textData.GetSelectedTextMetrics();
            // A markup is created only when the selection has at least one metric. Otherwise
            // textMarkup stays null and is returned as null, but the refresh and cursor steps
            // below still run.
            if (textData2.Count > 0)
            {
                // The template is passed to Add only when it is itself a text markup; any other
                // markup type reaches Add as null.
                textMarkup = page.Annotations.Add(pAnnotationType, pTempAnnotation as AnnotationTextMarkup) as AnnotationTextMarkup;

                if (pTempAnnotation != null)
                {
                    // When the template's type matches the new markup, nothing more is copied
                    // here. When the types differ, only color, opacity, subject and the optional
                    // content group name are carried over.
                    if (pTempAnnotation.GetType() != textMarkup.GetType())
                    {
                        textMarkup.Color = pTempAnnotation.Color;
                        textMarkup.Opacity = pTempAnnotation.Opacity;
                        textMarkup.Subject = pTempAnnotation.Subject;

                        var ocGroup = pTempAnnotation.GetOptionalContentGroup() as PDF.OptionalContent.OCGroup;
                        if (ocGroup != null)
                            textMarkup.SetOptionalContentGroupName(ocGroup.Name);
                    }
                }
                else
                {
                    // With no template, the markup takes its own default text color and subject.
                    textMarkup.Color = textMarkup.DefaultTextColor;
                    textMarkup.SetSubject();
                }

                // Each selection metric becomes one quad point, so a selection that spans three
                // lines adds three quads to the single markup.
                foreach (PDFTextSelectionMetric metric in textData2)
                    textMarkup.AddQuadPoint(metric.StartPoint, metric.EndPoint, metric.Ascent, metric.Descent);

                // Contents are set only when text was copied and is non-empty, so an empty
                // selection string leaves the default contents alone.
                if (!String.IsNullOrEmpty(text))
                    textMarkup.Contents = text;

                // Rebuild runs after all quads and contents are set, so the appearance reflects
                // the whole selection.
                textMarkup.Rebuild();

                // The new markup becomes the default only when the caller allows it and the
                // DynamicDefault setting is on.
                if (pAllowAutoSetAsDefault && DynamicDefault)
                    DefaultsManager.SetDefaultAnnotation(textMarkup, true);
            }

            if (pRefresh)
            {
                InputManager.CurrentInteraction.DeselectAllText(false, true);
                DoViewRefresh(page.Document, GraphicsUtil.RefreshFlags.Content);
            }

            // If the current interaction is text selection, its start node is cleared, and its
            // cursor timer is restarted where the cursor is supported.
            SelectText selectText = InputManager.CurrentInteraction as SelectText;
            if (selectText != null)
            {
                selectText.SelectionStartNodeClear();
                if (selectText.IsCursorSupported)
                    selectText.StartCursorTimer();
            }

            return textMarkup;
        }
        #endregion

        #region Process Photo Attachments
        /// <summary>
        /// Sets a URI action on one markup. If the markup's current action is not a URI action, a
        /// new one is created; otherwise the existing one is edited.
        /// </summary>
        internal void BuildMarkupEditActionURI(DocumentContext pDocumentContext, AnnotationMarkup pMarkup, string pURI)
        {
            var annotations = new List<Annotation>();
            annotations.Add(pMarkup);

            BuildMarkupEditAction(pDocumentContext, annotations,
                (pDoc, pOldAction) =>
                {
                    ActionURI action = pOldAction as ActionURI;
                    if (action == null)
                    {
                        action = AAction.CreateAction(pDoc, AAction.ActionTypeEnu.URI) as ActionURI;
                    }

                    action.Edit(pURI);

                    return action;
                });            
        }

        /// <summary>
        /// Sets a link to a DMS file on one markup. It is a relative launch action when the
        /// settings allow it, and a DMS URI action otherwise.
        /// </summary>
        internal void BuildMarkupEditActionDMS(DocumentContext pDocumentContext, AnnotationMarkup pMarkup, string pPath, string pURI)
        {
            var annotations = new List<Annotation>();
            annotations.Add(pMarkup);

            BuildMarkupEditAction(pDocumentContext, annotations,
                (pDoc, pOldAction) =>
                {
                    // The relative form is used only when every check passes: the document is a
                    // DMS document, relative paths are preferred, the path matches a configured
                    // site, that site's DMS allows relative hyperlinks, and the site is the same
                    // DMS as the document's.
                    if (pDoc.DMSDocument != null && APreferences.Keg.UseRelativePaths)
                    {
                        //First get the ADMSConfig associated with the path
                        ADMSConfig hyperlinkConfig;
                        bool invertedSlashes;
                        if (DMSManager.GetSiteMatch(pPath, out hyperlinkConfig, out invertedSlashes, false, false))
                        {
                            ADMSDocument dmsDoc = pDoc.DMSDocument as ADMSDocument;
                            if (hyperlinkConfig.DMS.HyperlinkMode.HasFlag(DMSHyperlinkMode.Relative) && dmsDoc.DMS == hyperlinkConfig.DMS)
                            {
                                // The link is made relative to the document's own remote URI. For
                                // example, a document at .../proj/a.pdf and a target at
                                // .../proj/photos/b.jpg give "photos/b.jpg", which is then
                                // URL-decoded.
                                Uri docUri = new Uri(DMSManager.GetURI(dmsDoc.RemoteFilePath));
                                string url = WebUtil.BBUrlDecode(docUri.MakeRelativeUri(new Uri(pURI)).ToString());

                                ActionLaunch launch = pOldAction as ActionLaunch;
                                if (launch == null)
                                {
                                    launch = AAction.CreateAction(pDoc, AAction.ActionTypeEnu.Launch) as ActionLaunch;
                                }

                                launch.Edit(url);

                                return launch;
                            }
                        }
                    }

                    // This is reached when any of the relative-path checks fails.
                    ActionURI action = pOldAction as ActionURI;
                    if (action == null)
                    {
                        action = AAction.CreateAction(pDoc, AAction.ActionTypeEnu.URI) as ActionURI;
                    }

                    action.EditDMS(pPath, pURI);

                    return action;
                });
        }

        /// <summary>
        /// Entitled users have every processed image attached. Otherwise only images whose Is360 is
        /// exactly false are attached.
        /// </summary>
        private ProcessedImage ProcessAndAttachImage(AnnotationMarkup pMarkup, string pPath)
        {
            // If the 360 feature is unlocked, attach every image.  Otherwise, only attach images
            // the image processor found not to be 360
            var mark360 = EntitlementService.IsFeatureEnabled("SpecialtyMarkup.Capture360");
            // Turn the raw filepath into a new image to attach to the markup
            // The resulting image will always be a local image - even if the source file was a 
            // DMS document
            var proc = ProcessImageForAttachment(pPath);
            // The attachment is added before the temporary file is deleted below, so the markup is
            // handed the path while the file still exists.
            if (mark360 || proc.Is360 == false)
                pMarkup.AddAttachment(proc.ImagePath);

            // Try to delete the temp image we may have created, and its folder
            try { if (proc.IsTemporary) { File.Delete(proc.ImagePath); Directory.Delete(Path.GetDirectoryName(proc.ImagePath)); } } catch { }
            return proc;
        }

        /// <summary>
        /// The warning shows only when the capture feature is not entitled and has360 is true; null
        /// or false shows nothing.
        /// </summary>
        private void WarnNonEntitled360Images(IWin32Window owner, bool? has360)
        {
            if (!EntitlementService.IsFeatureEnabled("SpecialtyMarkup.Capture360") && has360 == true)
            {
                var vm = new MessageBoxViewModel(
                    CoreLoc.Translated.StrEntitlementMissingTitleFeatureUnavailable,
                    CoreLoc.Translated.StrEntitlementMissing360ImageCaptureHeader,
                    CoreLoc.Translated.StrEntitlementMissing360ImageCaptureMessage,
                    AlertIcons.Warning,
                    false,
                    AlertButtons.Ok.ToDialogResults());
                vm.DialogService.ShowModal(vm, owner);
            }
        }

        /// <summary>
        /// Sends one analytics event per attach attempt. A recorded exception gives FAIL. Otherwise
        /// an image is counted as allowed when Is360 is false or the feature is entitled.
        /// </summary>
        private void TrackImageAttachment(ProcessedImage pImg)
        {
            bool hasException = pImg.Exception != null;
            bool allow360 = pImg.Is360 == false || EntitlementService.IsFeatureEnabled("SpecialtyMarkup.Capture360");
            // For example, a 360 image with no exception and no entitlement yields NOT_ENTITLED,
            // while the same image for an entitled user yields SUCCESS.
            string result = hasException ? "FAIL" : allow360 ? "SUCCESS" : "NOT_ENTITLED";
            var evt = new AnalyticsEventAccumulator(AnalyticsCategory.Media, result, "AddFileImageCapture");
            if (hasException)
                evt.Add("Exception", pImg.Exception);
            evt.Add("Width", pImg.Width);
            evt.Add("Height", pImg.Height);
            evt.Add("Is360", pImg.Is360);
            evt.Add("PixelFormat", pImg.PixelFormat.ToString());
            evt.Add("Downsample", pImg.Downsample.ToString());
            evt.Finalize(Analytics);
        }

        /// <summary>
        /// Dropping a file either attaches it as an image or sets it as the markup's launch action,
        /// depending on the drag-drop preference and the file extension.
        /// </summary>
        internal void ProcessDragFileOntoMarkup(DocumentContext pDocumentContext, AnnotationMarkup pMarkup, string pPath)
        {
            // If we're configured to get fancy with images, take another approach
            if (APreferences.Keg.PhotoDragDropBehavior == APreferences.PhotoDragDropBehaviorEnu.Attach)
            {
                // The extension is lowercased, so ".JPG" and ".jpg" both match. Extensions outside
                // this list fall through to the launch action even when the Attach preference is
                // set.
                switch (Path.GetExtension(pPath).ToLower())
                {
                    case ".jpg":
                    case ".bmp":
                    case ".png":
                    case ".gif":
                    case ".tif":
                    case ".jpeg":
                    case ".tiff":
                        // A default instance is made first so that the finally block has a value
                        // to track and warn about even when processing throws.
                        ProcessedImage proc = new ProcessedImage();
                        try
                        {
                            BatchAnnotationManager.Begin(pDocumentContext.Document, CoreLoc.Translated.StrCapture, pDocumentContext.GetPagePosition());
                            // Edit and Rebuild bracket the attachment inside a batch that is
                            // labelled as a capture.
                            pMarkup.Edit();
                            proc = ProcessAndAttachImage(pMarkup, pPath);
                            pMarkup.Rebuild();
                        }
                        finally
                        {
                            // These steps run whether or not attaching succeeded: the batch is
                            // ended, the view refreshed, the attempt tracked, and the entitlement
                            // warning shown with no owner window.
                            BatchAnnotationManager.End(pDocumentContext.Document);
                            DoViewRefresh(pDocumentContext.Document, GraphicsUtil.RefreshFlags.Content);
                            TrackImageAttachment(proc);
                            WarnNonEntitled360Images(null, proc.Is360 == true);
                        }
                        // The return skips the launch-action path, so an attached image never also
                        // becomes a launch target.
                        return;
                    default:
                        break;
                }
            }

            // By default, just use the launch action
            var annotations = new List<Annotation>();
            annotations.Add(pMarkup);
            BuildMarkupEditAction(pDocumentContext, annotations,
                (pDoc, pOldAction) =>
                {
                    ActionLaunch action = pOldAction as ActionLaunch;
                    if (action == null)
                    {
                        action = AAction.CreateAction(pDoc, AAction.ActionTypeEnu.Launch) as ActionLaunch;
                    }

                    // With relative paths enabled, the captured pPath is rewritten through
                    // DockTabSearch2.ProcessRelative before it is stored in the action.
                    if (APreferences.Keg.UseRelativePaths)
                        pPath = DockTabSearch2.ProcessRelative(pDoc, true, pPath, _messageManager);

                    action.Edit(pPath);
                    return action;
                });
        }
        #endregion

        #region BuildMarkupEditAction
        /// <summary>
        /// Builds an <see cref="ActionMarkupEdit"/> for each <see cref="AnnotationMarkup"/> using the returned <see cref="AAction"/>
        /// </summary>
        /// <param name="pDocumentContext">The active <see cref="DocumentContext"/></param>
        /// <param name="pAnnotations">The collection of <see cref="Annotation"/>s to examine for <see cref="AnnotationMarkup"/>s.</param>
        /// <param name="pActionProvider">The provider for setting the resulting <see cref="AAction"/></param>
         internal void BuildMarkupEditAction(DocumentContext pDocumentContext, List<Annotation> pAnnotations, ActionProvider pActionProvider)
        {
            // The provider gets the current action, or a copy of it, and returns the action to
            // store. Returning null cancels the batch and leaves the markups unchanged.
            var curDocument = pDocumentContext.Document;
            if (pAnnotations != null)
            {
                var annots = new List<AnnotationMarkup>();

                BSIActionItem actionItem = null;
                var replaceAction = false;
                foreach (var annot in pAnnotations)
                {
                    // A single non-markup entry makes the method return before any batch is
                    // started, so none of the markups are changed.
                    if (!(annot is AnnotationMarkup markup))
                        return;

                    // Grouped children are skipped and take no part in deciding whether the action
                    // is shared.
                    if (!markup.IsGroupedChild)
                    {
                        // The first markup's action item is the reference. Any markup with a
                        // different item forces a replacement, so all markups end up sharing one
                        // new item.
                        var curAction = markup.Action;
                        if (actionItem == null)
                            actionItem = curAction;
                        else if (actionItem != curAction)
                            replaceAction = true;

                        annots.Add(markup);
                    }
                }

                // Markups that have no action item always get a new one.
                if (actionItem == null)
                    replaceAction = true;
                // The item is edited in place only when its RefrerenceCount equals the number of
                // collected markups. For example, two markups sharing an item whose count is 3
                // force a new item, so the third user of that item is left as it was.
                if (!replaceAction && actionItem.RefrerenceCount != annots.Count)
                    replaceAction = true;

                // Check to see if the action is present in the toolchest as well
                // If so, replace the action
                if (!replaceAction)
                {
                    // The lookup goes to the tabbed tool chest view model or the classic tool
                    // chest, depending on the feature flag.
                    if (FeatureFlagsCollection.Current[FeatureFlagDefinition.TabbedToolcheest])
                    {
                        if (ToolSetManager.DockTabToolChestViewModel.ActionFindToolChestItem(actionItem.ActionID) != null)
                            replaceAction = true;
                    }
                    else
                    {
                        if (ToolSetManager.DockTabToolChest.ActionFindToolChestItem(actionItem.ActionID) != null)
                            replaceAction = true;
                    }
                }

                var committed = false;
                try
                {
                    BatchAnnotationManager.Begin(curDocument, CoreLoc.Translated.StrEditAction, false, BatchAnnotationManagerBase.BatchRebuildType.None, pDocumentContext.GetPagePosition(), false);

                    if (!replaceAction)
                    {
                        // In the in-place path, the provider receives the live action. The lambdas
                        // in this class call Edit on it directly when its type matches, and the
                        // result is assigned back to the same item.
                        var newAction = pActionProvider(curDocument, actionItem.AAction);
                        if (newAction != null)
                        {
                            committed = true;
                            actionItem.AAction = newAction;
                        }
                    }
                    else
                    {
                        AAction oldAction = null;
                        if (actionItem != null)
                            oldAction = actionItem.AAction.Clone();

                        var newAction = pActionProvider(curDocument, oldAction);
                        if (newAction != null)
                        {
                            committed = true;

                            // The new item gets two freshly built unique IDs, and every collected
                            // markup is added to it.
                            actionItem = curDocument.DocCatalog.CreateBSIActions().CreateAction(
                                newAction, PDFUtil.BuildUniqueID(), PDFUtil.BuildUniqueID());
                            foreach (AnnotationMarkup annot in annots)
                                actionItem.Add(annot);
                        }
                    }
                }
                finally
                {
                    // The batch is ended only when the provider returned an action; otherwise it
                    // is cancelled. The view is refreshed in both cases.
                    if (committed)
                        BatchAnnotationManager.End(curDocument);
                    else
                        BatchAnnotationManager.Cancel(curDocument);

                    DoViewRefresh(curDocument, GraphicsUtil.RefreshFlags.Content);
                }
            }
        }

        #endregion

        #region DeleteMarkupEditAction
        /// <summary>
        /// Deletes existing  <see cref="ActionMarkupEdit"/> for each <see cref="AnnotationMarkup"/> set in the ensure <see cref="AAction"/> set is <see langword="null"/>
        /// </summary>
        /// <param name="pDocumentContext">The active <see cref="DocumentContext"/></param>
        /// <param name="pAnnotations">The collection of <see cref="Annotation"/>s to examine for <see cref="AnnotationMarkup"/>s.</param>
        internal void DeleteMarkupEditAction(DocumentContext pDocumentContext, List<Annotation> pAnnotations)
        {
            // Removes the action item from each top-level markup that has one. As in
            // BuildMarkupEditAction, any non-markup entry makes the method return with no change.
            PDF.Document curDocument = pDocumentContext.Document;
            if (pAnnotations != null)
            {
                List<AnnotationMarkup> annots = new List<AnnotationMarkup>();
                foreach (Annotation annot in pAnnotations)
                {
                    if (!(annot is AnnotationMarkup markup))
                        return;

                    if (!markup.IsGroupedChild)
                        annots.Add(markup);
                }

                try
                {
                    BatchAnnotationManager.Begin(curDocument, CoreLoc.Translated.StrDeleteAction, false, BatchAnnotationManagerBase.BatchRebuildType.None, pDocumentContext.GetPagePosition(), false);

                    foreach (AnnotationMarkup annot in annots)
                    {
                        BSIActionItem actionItem = annot.Action;

                        if (actionItem != null)
                        {
                            // Each cleared markup is wrapped in Edit and Rebuild so its appearance
                            // is regenerated without the action.
                            annot.Edit();
                            annot.Action = null;
                            annot.Rebuild();
                        }
                    }
                }
                finally
                {
                    // The batch is always ended here, never cancelled, even when an exception
                    // leaves the loop early.
                    BatchAnnotationManager.End(curDocument);
                }
                // The refresh sits after the finally block, so it runs only when the loop
                // completed without throwing.
                DoViewRefresh(curDocument, GraphicsUtil.RefreshFlags.Content);
            }
        }
        #endregion 

        /// <summary>
        /// Exports the capture media of every markup that has captures in the active document. Any
        /// failure is reported silently instead of being shown to the user.
        /// </summary>
        public void ExportMarkupsCaptureMedia()
        {
            // The input state is reset to the default interaction first; if that fails, the export
            // does not start.
            if (!InputManager.SetDefaultInteractionAndClearInputFlags())
                return;
            var dc = ActiveDocumentContext;
            if (dc == null)
                return;

            try
            {
                // The returned count is sent as the value of the second analytics event.
                var exportedCount = PhotoPreviewModel.ExportAll(ParentWindow, dc.Document.Annotations.GetMarkupsWithCapture(), _messageManager, DMSManager);
                Analytics.EventTrack(AnalyticsCategory.Markups, "ExportMarkupsWithCapture");
                Analytics.EventTrack(AnalyticsCategory.Markups, "CaptureFilesExported", exportedCount);
            }
            catch (Exception ex)
            {
                PDFUtil.Report.ErrSilent(ex);
            }
        }

        /// <summary>
        /// The error is logged first. The dialog then depends on whether a Windows component reboot
        /// is pending.
        /// </summary>
        public void ShowMissingWindowsMediaError()
        {
            PDFUtil.Report.Err(CoreLoc.Const.StrMissingMediaFeaturePackLogError);

            MessageBoxViewModel messageBox;

            // When a reboot is pending, only an OK button is offered, because the feature pack is
            // installed but not yet active.
            if (GenericRegistryValues.IsWindowsComponentRebootPending())
            {
                messageBox = new MessageBoxViewModel(CoreLoc.Translated.StrPendingMediaFeaturePack,
                                CoreLoc.Translated.StrRebootRequiredMediaFeaturePack,
                                AlertButtons.Ok,
                                AlertIcons.Warning,
                                false);
            }
            else
            {
                // The second button list offers a button that opens the optional features page,
                // with OK as the default result.
                messageBox = new MessageBoxViewModel(
                                CoreLoc.Translated.StrMissingMediaFeaturePack,
                                CoreLoc.Translated.StrPleaseEnableMediaFeaturePack,
                                AlertIcons.Warning,
                                false,
                                new[]
                                    {
                                        CoreLoc.Translated.StrWindowsOptionalFeatures,
                                        CoreLoc.Translated.StrOK1
                                    },
                                null,
                                CoreLoc.Translated.StrOK1);
            }

            messageBox.DialogService.ShowModal(messageBox, null);

            // The chosen button is recognised by comparing the dialog's result with the same
            // localized string used for its label.
            if (messageBox.ResultText == CoreLoc.Translated.StrWindowsOptionalFeatures)
            {
                OpenWindowsOptionalFeatures();
            }
        }

        /// <summary>
        /// Runs PowerShell with no window and the "start ms-settings:optionalfeatures" argument,
        /// which opens the Windows optional features settings page. Failures are logged and not
        /// rethrown.
        /// </summary>
        private void OpenWindowsOptionalFeatures()
        {
            try
            {
                const string optionalFeaturesUri = "start ms-settings:optionalfeatures";
                ProcessStartInfo startInfo = new ProcessStartInfo
                                                 {
                                                     UseShellExecute = false,
                                                     ErrorDialog = false,
                                                     FileName = "Powershell.exe",
                                                     Arguments = optionalFeaturesUri,
                                                     CreateNoWindow = true
                                                 };

                using (Process process = new Process { StartInfo = startInfo })
                {
                    process.Start(); 
                    // The wait is limited to one second so the UI thread is not held. The Process
                    // object is disposed when the using block ends.
                    process.WaitForExit(1000);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err("OpenWindowsOptionalFeatures", null, ex);
            }
        }

        #region AutoAlignmentManager

        /// <summary>
        /// Created on first access with a fresh generator, then the same instance is returned on
        /// every later access.
        /// </summary>
        public AutoAlignmentManager AutoAlignmentManager
        {
            get
            {
                if (_autoAlignmentManager == null)
                {
                    var generator = new AutoAlignmentGenerator();

                    _autoAlignmentManager = new AutoAlignmentManager(generator);
                }

                return _autoAlignmentManager;
            }
        }

        #endregion

        #region RoomExtraction

        /// <summary>
        /// Built on first access from RexSettings over APreferences.Keg, with the native room
        /// extractor configured from the same settings, then reused.
        /// </summary>
        public RoomExtractionManager RoomExManager
        {
            get
            {
                if (_roomExtractionManager == null)
                {
                    var settings = new RexSettings(APreferences.Keg);
                    var rexLibrary = new RexLibrary.RoomExtractor(settings.ToRexStruct());
                    _roomExtractionManager = new RoomExtractionManager(settings, rexLibrary, true, _messageManager, Core);
                }
                return _roomExtractionManager;
            }
        }
        
        public void EnterRoomExtractionMode()
        {
            try
            {
                RoomExManager.EnterRoomExtractionMode();
            }
            catch (Exception ex)
            {
                // A failure while the Windows media components are missing is shown as the media
                // feature pack dialog; any other failure shows the exception message.
                if (!GenericRegistryValues.IsWindowsMediaInstalled())
                {
                    ShowMissingWindowsMediaError();
                }
                else
                {
                    DoErrorMessage(ex.Message);
                }
            }
        }

        /// <summary>
        /// Returns true if Auto-measure is engaged.
        /// </summary>
        public bool IsInRoomExtractionMode
        {
            get
            {
                // The field is checked before the property, so asking whether the mode is active
                // never creates the manager. Any exception from the manager is read as not in the
                // mode.
                if (_roomExtractionManager == null)
                    return false;

                try
                {
                    return RoomExManager.IsInRoomExtractionMode;
                }
                catch (Exception)
                {

                    return false;
                }
            }
        }

        /// <summary>
        /// If Auto-measure is engaged, then disengages.
        /// </summary>
        public void ExitRoomExtractionMode()
        {
            try
            {
                // This goes through the property, so calling it with no manager yet creates one
                // before asking it to exit.
                RoomExManager.ExitRoomExtractionMode();
            }
            catch (Exception ex)
            {
                DoErrorMessage(ex.Message);
            }
        }
        #endregion

        #region MarkupExport

        /// <summary>
        /// The shared save dialog's filter is swapped for the export filter and restored in the
        /// finally block, so other users of the dialog keep their own filter.
        /// </summary>
        public void ExportMarkups()
        {
            if (!InputManager.SetDefaultInteractionAndClearInputFlags())
                return;

            DocumentContext dc = ActiveDocumentContext;
            if (dc == null)
                return;

            var dlg = SaveFileDialog;
            string oldDlgFilter = dlg.Filter;

            try
            {
                dlg.Filter = CoreLoc.Translated.StrFilterExportMarkups;

                // For DMS documents, the dialog starts in the folder of the local copy, because
                // the DMS path is not a local folder.
                if (DMSManager.IsADMS(dc.Document.FileName))
                {
                    dlg.InitialDirectory = Path.GetDirectoryName(dc.Document.LocalFileName);
                }
                else
                {
                    dlg.InitialDirectory = Path.GetDirectoryName(dc.Document.FileName);
                }

                dlg.FileName = Path.GetFileNameWithoutExtension(dc.Document.LocalFileName);
                dlg.RestoreDirectory = true;
                dlg.SupportMultiDottedExtensions = true;

                var owner = this.ParentWindow;
                ADMSDocument adms;
                // The DMS save dialog is tried first with the document's name plus ".bax". It
                // returns Retry when the standard file dialog should be used instead; any other
                // result exports nothing.
                DialogResult result = DMSManager.SaveAsDialog(dc.Document, dlg.FileName + ".bax",
                                                                true, false, false, DMSFileFilterType.Custom,
                                                                out adms);

                switch (result)
                {
                    case DialogResult.OK:
                        // A DMS target is exported to its local file and then checked in.
                        if (adms != null)
                        {
                            dc.Document.Annotations.ExportComments(adms.LocalFileName, false, APreferences.Keg.MarkupExportExcludeFilteredMarkups);
                            adms.CheckInCommentDlg(-1);
                            Analytics.EventTrack(AnalyticsCategory.Markups, "ExportMarkups");
                        }
                        break;
                    case DialogResult.Retry:
                        if (dlg.ShowDialog(owner) == DialogResult.OK)
                        {
                            dc.Document.Annotations.ExportComments(dlg.FileName, false, APreferences.Keg.MarkupExportExcludeFilteredMarkups);
                            Analytics.EventTrack(AnalyticsCategory.Markups, "ExportMarkups");
                        }
                        break;
                }
            }
            finally
            {
                dlg.Filter = oldDlgFilter;
            }
        }

        /// <summary>
        /// The DMS open dialog is tried first, and Retry falls back to the standard open dialog
        /// with the import filter. In both cases the dialog's filter is restored at the end.
        /// </summary>
        public void ImportMarkups()
        {
            if (!InputManager.SetDefaultInteractionAndClearInputFlags())
                return;

            DocumentContext dc = ActiveDocumentContext;
            if (dc == null)
                return;

            var dlg = OpenFileDialog;
            string oldDlgFilter = dlg.Filter;

            try
            {
                var document = dc.Document;

                List<ADMSDocument> selectedDocuments;
                var result = DMSManager.OpenFilesDialog(null, true, true, false, false, DMSFileFilterType.All, out selectedDocuments, "", false);

                switch (result)
                {
                    case DialogResult.OK:
                        // Comments are imported from the local copies of all selected DMS
                        // documents in a single call.
                        var sources = new string[selectedDocuments.Count];
                        for (int i = 0; i < selectedDocuments.Count; i++)
                        {
                            sources[i] = selectedDocuments[i].LocalFileName;
                        }
                        document.Annotations.ImportComments(sources, false, false, DocumentsOnPromptPassword);
                        DoViewRefresh(document, GraphicsUtil.RefreshFlags.Content);
                        Analytics.EventTrack(AnalyticsCategory.Markups, "ImportMarkups");
                        break;
                    case DialogResult.Retry:
                        dlg.Filter = CoreLoc.Translated.StrFilterImportMarkups;
                        // The file name is cleared so that an earlier selection is not offered
                        // again.
                        dlg.FileName = string.Empty;
                        if (dlg.ShowDialog(this.ParentWindow) == DialogResult.OK)
                        {
                            // A clone of FileNames is passed, so the import works on its own array
                            // rather than on the one the dialog returned.
                            document.Annotations.ImportComments((string[])dlg.FileNames.Clone(), false, false, DocumentsOnPromptPassword);
                            DoViewRefresh(document, GraphicsUtil.RefreshFlags.Content);
                            Analytics.EventTrack(AnalyticsCategory.Markups, "ImportMarkups");
                        }
                        break;
                }
            }
            finally
            {
                dlg.Filter = oldDlgFilter;
            }
        }

        #endregion

        /// <summary>
        /// Applies the same stylus mode to the pen plugin of every workspace in the main container.
        /// </summary>
        internal void SetPenPluginMode(APenPlugin.PenStylusModeEnu pMode)
        {
            foreach (WorkspaceControl wksp in MainWorkspaceContainerControl)
                wksp.PenPlugin.Mode = pMode;
        }

        /// <summary>
        /// Gets the cursor used for the <see cref="AnnotationMarkup"/>.  Accounts for shapes like polylines/polygons
        /// allowing for point insertions rather than just moving markup
        /// </summary>
        /// <param name="pAnnMarkup"></param>
        /// <param name="pScreenPoint"></param>
        /// <returns></returns>
        internal Cursor GetCursorMarkupSelect(AnnotationMarkup pAnnMarkup, Core.Graphics.BBPointF pScreenPoint)
        {
            // The cursor is chosen in order of priority: a point-insert cursor on polylines and
            // polygons, then a move-all-points cursor over a measured area's text when Shift is
            // held, then a plain move cursor for text markups and carets, and move-point-all for
            // anything else.
            var polyAnn = pAnnMarkup as AnnotationPolyBase;

            if (polyAnn != null)
            {
                // Point insertion is offered on ungrouped polygons, and on grouped ones only when
                // Cloud9Friend is set.
                if (!polyAnn.IsGrouped || polyAnn.Cloud9Friend != null)
                {
                    if (EditPoly.CanInsertPoint(ActiveDocumentCanvas, polyAnn, pScreenPoint, InputManager.SHIFTDown, false, InputManager))
                    {
                        return CursorManager.PointAdd;
                    }
                }
            }

            if (pAnnMarkup is AnnotationMeasureArea measArea) {
                // The text region is hit-tested in PDF space, so the screen point is converted
                // first.
                if (InputManager.SHIFTDown && measArea.TextRegion != null && measArea.TextRegion.HitTest(ActiveDocumentCanvas.ScreenToPDF(pScreenPoint))) {
                    return AInteraction.CURSOR_MOVE_POINT_ALL;
                }
            }

            // Text markups are not able to be resized
            if (pAnnMarkup is AnnotationTextMarkup
                // Text markups are not able to be resized this also applies to carets
                || pAnnMarkup is AnnotationCaret)
            {
                return CursorManager.Move;
            }

            return CursorManager.MovePointAll;
        }
    }
}
