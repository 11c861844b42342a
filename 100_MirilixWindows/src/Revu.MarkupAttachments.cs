using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.ConstrainedExecution;
using System.Security;
using System.Security.Permissions;
using System.Windows;
using System.Windows.Forms;
using Mirilix;
using Mirilix.Autoalignment;
using Mirilix.Core.Application;
using Mirilix.Core.Application.Annotations;
using Mirilix.Core.Entitlement;
using Mirilix.Core.Framework;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Logger;
using Mirilix.Core.RecentsDb;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Analytics;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Extensions;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Core.Utilities.Interfaces;
using Mirilix.FeatureFlags.Core;
using DradeZa;
using DradeZa.Actions;
using DradeZa.Annotations;
using DradeZa.Util;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Script;
using Mirilix.Types.Core.Interfaces;
using Mirilix.Windows.DMS;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.Support;
using Mirilix.Windows.Support.AutoAlignment;
using Mirilix.Windows.Support.RoomExtraction;
using Mirilix.Windows.Tabs;
using Mirilix.Windows.UI;
using Mirilix.Windows.UI.Utilities;
using Mirilix.Windows.View;
using Mirilix.Windows.View.Input;
using Mirilix.Windows.View.Input.Edit;
using Mirilix.Windows.View.Input.Measurement;
using Mirilix.Windows.View.Input.Tablet;
using Mirilix.Windows.View.MarkupButtons.PhotoPreview;
using Mirilix.Windows.View.RoomExtraction;
using Mirilix.Framework.DMS;
using Mirilix.Framework.View.MarkupButtons.PhotoPreview;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;
using BBDialogResult = Mirilix.Core.Utilities.GUI.BBDialogResult;
using IPhotoPreviewModelFactory = Mirilix.Windows.View.MarkupButtons.PhotoPreview.IPhotoPreviewModelFactory;
using PhotoPreviewModel = Mirilix.Windows.View.MarkupButtons.PhotoPreview.PhotoPreviewModel;

namespace Mirilix.Windows
{
    using Redline = Mirilix.Framework.Redline;

      public partial class Revu : Redline, IUserSettings, IParentForm, IPhotoPreviewModelFactory
      {
            internal void BuildMarkupEditActionDMS(DocumentContext pDocumentContext, AnnotationMarkup pMarkup, string pPath, string pURI)
            {
                  List<Annotation> list = new List<Annotation>();
                  list.Add(pMarkup);
                  // The provider gets the markup's current action, or null, and returns the action
                  // to store. Returning null leaves the markup unchanged, because
                  // BuildMarkupEditAction then cancels the batch.
                  BuildMarkupEditAction(pDocumentContext, list, delegate(DradeZa.Document pDoc, AAction pOldAction)
                  {
                        // A relative launch link is built only when the document itself comes from
                        // a DMS, the relative-paths preference is on, the target path matches a
                        // configured site, and that site's hyperlink mode includes Relative.
                        // Otherwise the link stays an absolute URI action.
                        if (pDoc.DMSDocument != null && APreferences.Keg.UseRelativePaths && DMSManager.GetSiteMatch(pPath, out var pConfig, out var _) && (pConfig.DMS.HyperlinkMode & DMSHyperlinkMode.Relative) == DMSHyperlinkMode.Relative)
                        {
                              ADMSDocument aDMSDocument = pDoc.DMSDocument as ADMSDocument;
                              // The relative link is used only when the document and the target
                              // share the same DMS. A link relative to another system's URI would
                              // not resolve, so this case falls through to the absolute URI
                              // action.
                              if (aDMSDocument.DMS == pConfig.DMS)
                              {
                                    Uri uri = new Uri(DMSManager.GetURI(aDMSDocument.RemoteFilePath));
                                    // The target is made relative to the document's own remote URI
                                    // and then URL-decoded, so the launch action stores a readable
                                    // relative path rather than an escaped URI string.
                                    string relativePath = WebUtil.BBUrlDecode(uri.MakeRelativeUri(new Uri(pURI)).ToString());
                                    // An existing launch action is edited in place. Any other
                                    // action type, or none, is replaced by a new launch action.
                                    if (!(pOldAction is ActionLaunch pLaunch))
                                    {
                                          pLaunch = DradeZa.Actions.AAction.CreateAction(pDoc, AAction.ActionTypeEnu.Launch) as ActionLaunch;
                                    }
                                    pLaunch.Edit(relativePath);
                                    return pLaunch;
                              }
                        }
                        // This is the fallback for every case above that does not return a
                        // relative link. An existing URI action is reused, and anything else is
                        // replaced.
                        if (!(pOldAction is ActionURI pURI2))
                        {
                              pURI2 = DradeZa.Actions.AAction.CreateAction(pDoc, AAction.ActionTypeEnu.URI) as ActionURI;
                        }
                        pURI2.EditDMS(pPath, pURI);
                        return pURI2;
                  });
            }

            /// <summary>
            /// Attaches the processed image to the markup and returns the processing result for
            /// analytics and the 360 warning. The caller must already have put the markup in edit
            /// mode.
            /// </summary>
            private ProcessedImage ProcessAndAttachImage(AnnotationMarkup pMarkup, string pPath)
            {
                  bool flag = EntitlementService.IsFeatureEnabled("SpecialtyMarkup.Capture360");
                  ProcessedImage result = ProcessImageForAttachment(pPath);
                  // Without the 360 entitlement, an image is attached only if it is known not to
                  // be 360. An image whose 360 status is unknown (null) is also left out.
                  if (flag || result.Is360.IsNotNullAndFalse())
                  {
                        pMarkup.AddAttachment(result.ImagePath);
                  }
                  // The temporary copy made during processing, and its folder, are deleted after
                  // it has been attached. A failed delete is ignored so that it cannot undo an
                  // attachment that already succeeded.
                  try
                  {
                        if (result.IsTemporary)
                        {
                              File.Delete(result.ImagePath);
                              Directory.Delete(Path.GetDirectoryName(result.ImagePath));
                        }
                        return result;
                  }
                  catch
                  {
                        return result;
                  }
            }

            /// <summary>
            /// Shows a warning only when the user dropped a 360 image without the Capture360
            /// entitlement, which is the same case in which ProcessAndAttachImage skipped the
            /// attachment.
            /// </summary>
            private void WarnNonEntitled360Images(IWin32Window owner, bool? has360)
            {
                  if (!EntitlementService.IsFeatureEnabled("SpecialtyMarkup.Capture360") && has360.IsNotNullAndTrue())
                  {
                        MessageBoxViewModel messageBoxViewModel = new MessageBoxViewModel(CoreLoc.Translated.StrEntitlementMissingTitleFeatureUnavailable, CoreLoc.Translated.StrEntitlementMissing360ImageCaptureHeader, CoreLoc.Translated.StrEntitlementMissing360ImageCaptureMessage, AlertIcons.Warning, pIsDoNotShowAgainVisible: false, AlertButtons.Ok.ToDialogResults(), null, BBDialogResult.OK);
                        messageBoxViewModel.DialogService.ShowModal(messageBoxViewModel, owner);
                  }
            }

            /// <summary>
            /// Records one analytics event per dropped image. The result is FAIL when processing
            /// threw, NOT_ENTITLED when the image was skipped as possibly 360, and SUCCESS
            /// otherwise.
            /// </summary>
            private void TrackImageAttachment(ProcessedImage pImg)
            {
                  bool flag = pImg.Exception != null;
                  // This mirrors the attach condition in ProcessAndAttachImage, so an image counts
                  // as SUCCESS exactly when it would have been attached.
                  bool flag2 = pImg.Is360.IsNotNullAndFalse() || EntitlementService.IsFeatureEnabled("SpecialtyMarkup.Capture360");
                  string pResult = (flag ? "FAIL" : (flag2 ? "SUCCESS" : "NOT_ENTITLED"));
                  AnalyticsEventAccumulator analyticsEventAccumulator = new AnalyticsEventAccumulator(AnalyticsCategory.ReplayImage, pResult, "AddFileImageCapture");
                  if (flag)
                  {
                        analyticsEventAccumulator.Add("Exception", pImg.Exception);
                  }
                  analyticsEventAccumulator.Add("Width", pImg.Width);
                  analyticsEventAccumulator.Add("Height", pImg.Height);
                  analyticsEventAccumulator.Add("Is360", pImg.Is360);
                  analyticsEventAccumulator.Add("PixelFormat", pImg.PixelFormat.ToString());
                  analyticsEventAccumulator.Add("Downsample", pImg.Downsample.ToString());
                  analyticsEventAccumulator.Finalize(Analytics);
            }

            /// <summary>
            /// Dropping a file onto a markup does one of two things. If the preference is set to
            /// capture and the file is one of the listed image types, the file becomes a capture
            /// attachment. Any other file, or any file when capture is off, becomes a launch action
            /// on the markup.
            /// </summary>
            internal void ProcessDragFileOntoMarkup(DocumentContext pDocumentContext, AnnotationMarkup pMarkup, string pPath)
            {
                  if (APreferences.Keg.PhotoDragDropBehavior == APreferences.PhotoDragDropBehaviorEnu.AttachPhoto)
                  {
                        // The value starts as a default so that the finally block can still report
                        // and warn when processing throws before a result is assigned.
                        ProcessedImage pImg = default(ProcessedImage);
                        // The extension is compared in lower case, so ".JPG" and ".jpg" are
                        // treated alike. Extensions not listed here fall through to the
                        // launch-action path below.
                        switch (System.IO.Path.GetExtension(pPath).ToLower())
                        {
                        case ".bmp":
                        case ".gif":
                        case ".jpg":
                        case ".jpeg":
                        case ".png":
                        case ".tif":
                        case ".tiff":
                              try
                              {
                                    // The attachment is wrapped in a single batch so that it forms
                                    // one undoable capture step for the markup.
                                    BatchAnnotationManager.Begin(pDocumentContext.Document, CoreLoc.Translated.StrCapture, pDocumentContext.GetPagePosition());
                                    pMarkup.Edit();
                                    pImg = ProcessAndAttachImage(pMarkup, pPath);
                                    pMarkup.Rebuild();
                              }
                              finally
                              {
                                    // The batch is always closed, the view refreshed, and the
                                    // attempt tracked and warned about, even when processing
                                    // fails.
                                    BatchAnnotationManager.End(pDocumentContext.Document);
                                    DoViewRefresh(pDocumentContext.Document, GraphicsUtil.RefreshFlags.PDF);
                                    TrackImageAttachment(pImg);
                                    WarnNonEntitled360Images(null, pImg.Is360.IsNotNullAndTrue());
                              }
                              // The return skips the launch-action path once the file has been
                              // handled as a capture.
                              return;
                        }
                  }
                  List<Annotation> list = new List<Annotation>();
                  list.Add(pMarkup);
                  BuildMarkupEditAction(pDocumentContext, list, delegate(DradeZa.Document pDoc, AAction pOldAction)
                  {
                        if (!(pOldAction is ActionLaunch actionLaunch))
                        {
                              actionLaunch = DradeZa.Actions.AAction.CreateAction(pDoc, AAction.ActionTypeEnu.Launch) as ActionLaunch;
                        }
                        // With relative paths enabled, the file path is rewritten relative to the
                        // document before it is stored in the launch action.
                        if (APreferences.Keg.UseRelativePaths)
                        {
                              pPath = DockTabSearch2.ProcessRelative(pDoc, pRelative: true, pPath, _messageManager);
                        }
                        actionLaunch.Edit(pPath);
                        return actionLaunch;
                  });
            }

            /// <summary>
            /// Applies the action returned by the provider to the selected markups, as one batch.
            /// Grouped children are skipped and follow their group. If any item in the list is not
            /// a markup, the method returns and nothing is changed.
            /// </summary>
            internal void BuildMarkupEditAction(DocumentContext pDocumentContext, List<Annotation> pAnnotations, ActionProvider pActionProvider)
            {
                  DradeZa.Document document = pDocumentContext.Document;
                  if (pAnnotations == null)
                  {
                        return;
                  }
                  List<AnnotationMarkup> list = new List<AnnotationMarkup>();
                  BSIActionItem bSIActionItem = null;
                  bool needsNewAction = false;
                  // The loop collects the top-level markups and checks whether they all point to
                  // the same action item.
                  foreach (Annotation pAnnotation in pAnnotations)
                  {
                        if (!(pAnnotation is AnnotationMarkup annotationMarkup))
                        {
                              return;
                        }
                        if (!annotationMarkup.IsGroupedChild)
                        {
                              BSIActionItem action = annotationMarkup.Action;
                              if (bSIActionItem == null)
                              {
                                    bSIActionItem = action;
                              }
                              else if (bSIActionItem != action)
                              {
                                    // The selected markups carry different actions, so no single
                                    // shared action can be edited in place.
                                    needsNewAction = true;
                              }
                              list.Add(annotationMarkup);
                        }
                  }
                  // None of the selected markups has an action yet, so a new action item has to be
                  // created.
                  if (bSIActionItem == null)
                  {
                        needsNewAction = true;
                  }
                  // The shared action is also used by markups outside this selection. Editing it
                  // in place would change those markups too, so a separate copy is made instead.
                  if (!needsNewAction && bSIActionItem.RefrerenceCount != list.Count)
                  {
                        needsNewAction = true;
                  }
                  // The action belongs to a Tool Chest item. Editing it in place would alter that
                  // tool, so a copy is made instead.
                  if (!needsNewAction && (DockTabs["Tool Chest"] as DockTabToolChest).ActionFindToolChestItem(bSIActionItem.ActionID) != null)
                  {
                        needsNewAction = true;
                  }
                  bool actionChanged = false;
                  try
                  {
                        // With the Always rebuild type, the markups are rebuilt when the batch
                        // ends.
                        BatchAnnotationManager.Begin(document, CoreLoc.Translated.StrEditAction, false, BatchAnnotationManagerBase.BatchRebuildType.Always, pDocumentContext.GetPagePosition());
                        // In-place edit: the single shared action is replaced on its item, so
                        // every selected markup picks up the change.
                        if (!needsNewAction)
                        {
                              AAction action2 = pActionProvider(document, bSIActionItem.AAction);
                              if (action2 != null)
                              {
                                    actionChanged = true;
                                    bSIActionItem.AAction = action2;
                              }
                              // The return still runs the finally block, which commits the batch
                              // or cancels it depending on whether the provider produced an
                              // action.
                              return;
                        }
                        // The provider receives a clone rather than the shared action, so editing
                        // the clone cannot affect other users of the original. When there is no
                        // existing action, the provider receives null.
                        AAction pCopyAction = null;
                        if (bSIActionItem != null)
                        {
                              pCopyAction = bSIActionItem.AAction.Clone();
                        }
                        AAction aAction = pActionProvider(document, pCopyAction);
                        if (aAction != null)
                        {
                              actionChanged = true;
                              // The new action item is given fresh unique ids and is attached to
                              // each selected top-level markup.
                              bSIActionItem = document.DocCatalog.CreateBSIActions().CreateAction(aAction, PDFUtil.BuildUniqueID(), PDFUtil.BuildUniqueID());
                              foreach (AnnotationMarkup annot in list)
                              {
                                    bSIActionItem.Add(annot);
                              }
                              return;
                        }
                  }
                  finally
                  {
                        // The batch is committed only when the provider returned an action.
                        // Otherwise it is cancelled, so a declined edit leaves no undo step.
                        if (actionChanged)
                        {
                              BatchAnnotationManager.End(document);
                        }
                        else
                        {
                              BatchAnnotationManager.Cancel(document);
                        }
                        DoViewRefresh(document, GraphicsUtil.RefreshFlags.PDF);
                  }
            }

            /// <summary>
            /// Removes the actions from the selected top-level markups in one batch. Any non-markup
            /// in the list aborts the call before the batch starts.
            /// </summary>
            internal void DeleteMarkupEditAction(DocumentContext pDocumentContext, List<Annotation> pAnnotations)
            {
                  DradeZa.Document document = pDocumentContext.Document;
                  if (pAnnotations == null)
                  {
                        return;
                  }
                  List<AnnotationMarkup> list = new List<AnnotationMarkup>();
                  foreach (Annotation pAnnotation in pAnnotations)
                  {
                        if (!(pAnnotation is AnnotationMarkup annotationMarkup))
                        {
                              return;
                        }
                        if (!annotationMarkup.IsGroupedChild)
                        {
                              list.Add(annotationMarkup);
                        }
                  }
                  try
                  {
                        BatchAnnotationManager.Begin(document, CoreLoc.Translated.StrDeleteAction, false, BatchAnnotationManagerBase.BatchRebuildType.Always, pDocumentContext.GetPagePosition());
                        foreach (AnnotationMarkup item in list)
                        {
                              // Markups without an action are skipped, so they are not edited or
                              // rebuilt.
                              if (item.Action != null)
                              {
                                    item.Edit();
                                    item.Action = null;
                                    item.Rebuild();
                              }
                        }
                  }
                  finally
                  {
                        BatchAnnotationManager.End(document);
                  }
                  DoViewRefresh(document, GraphicsUtil.RefreshFlags.PDF);
            }

            /// <summary>
            /// Exports the capture files of every markup that has a capture in the active document.
            /// Errors are logged silently rather than shown to the user.
            /// </summary>
            public void ExportMarkupsCaptureMedia()
            {
                  // This returns early when the current interaction cannot be reset to the
                  // default. The same guard appears in the export and import entry points below.
                  if (!InputManager.SetDefaultInteractionAndClearInputFlags())
                  {
                        return;
                  }
                  DocumentContext activeDocumentContext = ActiveDocumentContext;
                  if (activeDocumentContext == null)
                  {
                        return;
                  }
                  try
                  {
                        int exportedCount = PhotoPreviewModel.ExportAll(ParentWindow, activeDocumentContext.Document.Annotations.GetMarkupsWithCapture(), _messageManager, DMSManager);
                        Analytics.EventTrack(AnalyticsCategory.Export, "ExportMarkupsWithCapture");
                        Analytics.EventTrack(AnalyticsCategory.Export, "CaptureFilesExported", exportedCount);
                  }
                  catch (Exception pException)
                  {
                        PDFUtil.Report.ErrSilent(pException);
                  }
            }

            public void ShowMissingWindowsMediaError()
            {
                  PDFUtil.Report.Err(CoreLoc.Const.StrMissingMediaFeaturePackLogError);
                  // If Windows reports a component reboot is pending, the feature is probably
                  // installed but not yet active, so the user is only told to reboot. Otherwise
                  // the dialog offers a button that opens the Windows optional features page.
                  MessageBoxViewModel messageBoxViewModel = (GenericRegistryValues.IsWindowsComponentRebootPending() ? new MessageBoxViewModel(CoreLoc.Translated.StrPendingMediaFeaturePack, CoreLoc.Translated.StrRebootRequiredMediaFeaturePack, AlertButtons.Ok, AlertIcons.Warning, pIsDoNotShowAgainVisible: false) : new MessageBoxViewModel(CoreLoc.Translated.StrMissingMediaFeaturePack, CoreLoc.Translated.StrPleaseEnableMediaFeaturePack, AlertIcons.Warning, pIsDoNotShowAgainVisible: false, new string[2]
                  {
                        CoreLoc.Translated.StrWindowsOptionalFeatures,
                        CoreLoc.Translated.StrOK1
                  }, null, CoreLoc.Translated.StrOK1));
                  messageBoxViewModel.DialogService.ShowModal(messageBoxViewModel);
                  // The button pressed is identified by comparing its translated caption, so this
                  // text must match the button text passed above.
                  if (messageBoxViewModel.ResultText == CoreLoc.Translated.StrWindowsOptionalFeatures)
                  {
                        OpenWindowsOptionalFeatures();
                  }
            }

            private void OpenWindowsOptionalFeatures()
            {
                  try
                  {
                        // PowerShell opens the ms-settings URI without a visible console window.
                        ProcessStartInfo startInfo = new ProcessStartInfo
                        {
                              UseShellExecute = false,
                              ErrorDialog = false,
                              FileName = "Powershell.exe",
                              Arguments = "start ms-settings:optionalfeatures",
                              CreateNoWindow = true
                        };
                        using (Process process = new Process
                        {
                              StartInfo = startInfo
                        })
                        {
                              process.Start();
                              // The call waits at most one second, so it does not block the UI on the
                              // launched process. It does not kill the process.
                              process.WaitForExit(1000);
                        }
                  }
                  catch (Exception pException)
                  {
                        PDFUtil.Report.Err("OpenWindowsOptionalFeatures", null, pException);
                  }
            }

            /// <summary>
            /// The manager is created lazily on first access and reused after that.
            /// </summary>
            public AutoAlignmentManager AutoAlignmentManager
            {
                  get
                  {
                        if (_autoAlignmentManager == null)
                        {
                              AutoAlignmentGenerator autoAlignment = new AutoAlignmentGenerator();
                              _autoAlignmentManager = new AutoAlignmentManager(autoAlignment);
                        }
                        return _autoAlignmentManager;
                  }
            }

            /// <summary>
            /// The manager is created lazily from the current preferences. Settings changed later
            /// do not reach an instance that already exists.
            /// </summary>
            public RoomExtractionManager RoomExManager
            {
                  get
                  {
                        if (_roomExtractionManager == null)
                        {
                              RexSettings rexSettings = new RexSettings(APreferences.Keg);
                              RexLibrary.RoomExtractor roomExtractor = new RexLibrary.RoomExtractor(rexSettings.ToRexStruct());
                              _roomExtractionManager = new RoomExtractionManager(rexSettings, roomExtractor, true, _messageManager, Core);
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
                  catch (Exception pException)
                  {
                        // A failure to enter the mode is shown as the missing Media Feature Pack
                        // message when that component is absent. In every other case the exception
                        // message is shown.
                        if (!GenericRegistryValues.IsWindowsMediaInstalled())
                        {
                              ShowMissingWindowsMediaError();
                        }
                        else
                        {
                              DoErrorMessage(pException.Message);
                        }
                  }
            }

            /// <summary>
            /// This checks the field rather than the property, so querying the state never creates
            /// the manager. Any failure is reported as false.
            /// </summary>
            public bool IsInRoomExtractionMode
            {
                  get
                  {
                        if (_roomExtractionManager == null)
                        {
                              return false;
                        }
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

            public void ExitRoomExtractionMode()
            {
                  try
                  {
                        RoomExManager.ExitRoomExtractionMode();
                  }
                  catch (Exception pException)
                  {
                        DoErrorMessage(pException.Message);
                  }
            }

            /// <summary>
            /// Exports markups to a file chosen through the DMS save dialog, or through the local
            /// save dialog when DMSManager returns Retry.
            /// </summary>
            public void ExportMarkups()
            {
                  if (!InputManager.SetDefaultInteractionAndClearInputFlags())
                  {
                        return;
                  }
                  DocumentContext activeDocumentContext = ActiveDocumentContext;
                  if (activeDocumentContext == null)
                  {
                        return;
                  }
                  // The shared dialog's filter is saved and restored in the finally block so that
                  // other users of the dialog keep their own filter.
                  SaveFileDialog saveFileDialog = SaveFileDialog;
                  string filter = saveFileDialog.Filter;
                  try
                  {
                        saveFileDialog.Filter = CoreLoc.Translated.StrFilterExportMarkups;
                        // For a DMS document the dialog starts in the folder of the local copy,
                        // because FileName is a DMS identifier rather than a local path.
                        if (DMSManager.IsADMS(activeDocumentContext.Document.FileName))
                        {
                              saveFileDialog.InitialDirectory = Path.GetDirectoryName(activeDocumentContext.Document.LocalFileName);
                        }
                        else
                        {
                              saveFileDialog.InitialDirectory = Path.GetDirectoryName(activeDocumentContext.Document.FileName);
                        }
                        saveFileDialog.FileName = Path.GetFileNameWithoutExtension(activeDocumentContext.Document.LocalFileName);
                        saveFileDialog.RestoreDirectory = true;
                        saveFileDialog.SupportMultiDottedExtensions = true;
                        switch (DMSManager.SaveAsDialog(activeDocumentContext.Document, saveFileDialog.FileName + ".bax", true, false, false, DMSFileFilterType.Custom, out var pFile))
                        {
                        case DialogResult.Retry:
                              if (saveFileDialog.ShowDialog(ParentWindow) == DialogResult.OK)
                              {
                                    activeDocumentContext.Document.Annotations.ExportComments(saveFileDialog.FileName, false, APreferences.Keg.MarkupExportExcludeFilteredMarkups);
                                    Analytics.EventTrack(AnalyticsCategory.Export, "ExportMarkups");
                              }
                              break;
                        case DialogResult.OK:
                              if (pFile != null)
                              {
                                    // A DMS target is written to its local file and then checked
                                    // in, with a comment dialog.
                                    activeDocumentContext.Document.Annotations.ExportComments(pFile.LocalFileName, false, APreferences.Keg.MarkupExportExcludeFilteredMarkups);
                                    pFile.CheckInCommentDlg();
                                    Analytics.EventTrack(AnalyticsCategory.Export, "ExportMarkups");
                              }
                              break;
                        }
                  }
                  finally
                  {
                        saveFileDialog.Filter = filter;
                  }
            }

            /// <summary>
            /// Imports markups from one or more files, picked through the DMS dialog or through the
            /// local dialog on Retry. Existing markups are not overwritten.
            /// </summary>
            public void ImportMarkups()
            {
                  if (!InputManager.SetDefaultInteractionAndClearInputFlags())
                  {
                        return;
                  }
                  DocumentContext activeDocumentContext = ActiveDocumentContext;
                  if (activeDocumentContext == null)
                  {
                        return;
                  }
                  OpenFileDialog openFileDialog = OpenFileDialog;
                  string filter = openFileDialog.Filter;
                  try
                  {
                        DradeZa.Document document = activeDocumentContext.Document;
                        switch (DMSManager.OpenFilesDialog(null, true, true, false, false, DMSFileFilterType.All, out var pFiles))
                        {
                        case DialogResult.OK:
                              if (pFiles != null)
                              {
                                    string[] fileNames = new string[pFiles.Count];
                                    for (int index = 0; index < pFiles.Count; index++)
                                    {
                                          fileNames[index] = pFiles[index].LocalFileName;
                                    }
                                    document.Annotations.ImportComments(fileNames, false, false, DocumentsOnPromptPassword);
                                    DoViewRefresh(document, GraphicsUtil.RefreshFlags.PDF);
                                    Analytics.EventTrack(AnalyticsCategory.Export, "ImportMarkups");
                              }
                              break;
                        case DialogResult.Retry:
                              openFileDialog.Filter = CoreLoc.Translated.StrFilterImportMarkups;
                              openFileDialog.FileName = string.Empty;
                              if (openFileDialog.ShowDialog(ParentWindow) == DialogResult.OK)
                              {
                                    // A clone is passed so that the import gets an array
                                    // independent of the shared dialog.
                                    document.Annotations.ImportComments((string[])openFileDialog.FileNames.Clone(), false, false, DocumentsOnPromptPassword);
                                    DoViewRefresh(document, GraphicsUtil.RefreshFlags.PDF);
                                    Analytics.EventTrack(AnalyticsCategory.Export, "ImportMarkups");
                              }
                              break;
                        }
                  }
                  finally
                  {
                        openFileDialog.Filter = filter;
                  }
            }

            internal void SetPenPluginMode(APenPlugin.PenStylusModeEnu pMode)
            {
                  foreach (WorkspaceControl item in MainWorkspaceContainerControl)
                  {
                        item.PenPlugin.Mode = pMode;
                  }
            }

            /// <summary>
            /// The cursor checks run in priority order. First, adding a vertex on a polygon edge;
            /// then, with Shift held, moving the text region of an area measurement; then a plain
            /// move for text markups and carets; otherwise move-all.
            /// </summary>
            internal Cursor GetCursorMarkupSelect(AnnotationMarkup pAnnMarkup, BBPointF pScreenPoint)
            {
                  // A grouped polygon still gets the add-point cursor when it has a Cloud9Friend.
                  if (pAnnMarkup is AnnotationPolyBase ann && (!ann.IsGrouped || ann.Cloud9Friend != null) && EditPoly.CanInsertPoint(ActiveDocumentCanvas, ann, pScreenPoint, InputManager.SHIFTDown, false, InputManager))
                  {
                        return CursorManager.PointAdd;
                  }
                  if (pAnnMarkup is AnnotationMeasureArea annotationMeasureArea && InputManager.SHIFTDown && annotationMeasureArea.TextRegion != null && annotationMeasureArea.TextRegion.HitTest(ActiveDocumentCanvas.ScreenToPDF(pScreenPoint)))
                  {
                        return AInteraction.CURSOR_MOVE_POINT_ALL;
                  }
                  if (pAnnMarkup is AnnotationTextMarkup || pAnnMarkup is AnnotationCaret)
                  {
                        return CursorManager.Move;
                  }
                  return CursorManager.MovePointAll;
            }

#if REPEATED_DECLARATION
            /// <summary>
            /// Point-editing cursors for polygons and free-text leaders take priority. After that,
            /// the control point's own direction decides the cursor, and unknown types fall back to
            /// move-all.
            /// </summary>
            internal Cursor GetControlPointCursor(ControlPoint pControlPoint)
            {
                  if (pControlPoint.Annotation is AnnotationPolyBase ann && (!ann.IsGrouped || ann.Cloud9Friend != null))
                  {
                        if (EditPoly.CanSubtractPoint(ActiveDocumentCanvas, pControlPoint, InputManager.SHIFTDown, false, InputManager))
                        {
                              return CursorManager.PointSubtract;
                        }
                        if (EditPoly.CanConvertPoint(pControlPoint, InputManager.CTRLDown, pIsControlPoint: false, InputManager))
                        {
                              return CursorManager.PointConvert;
                        }
                  }
                  if (pControlPoint.Annotation is AnnotationFreeText)
                  {
                        if (EditFreeTextBox.CanAddLeader(pControlPoint, InputManager.SHIFTDown))
                        {
                              return CursorManager.PointAdd;
                        }
                        if (EditFreeTextBox.CanSubtractLeader(pControlPoint, InputManager.SHIFTDown))
                        {
                              return CursorManager.PointSubtract;
                        }
                  }
                  switch (pControlPoint.CursorType)
                  {
                  case ControlPoint.CursorTypeEnum.LeftRight:
                        return CursorManager.MovePointLeftRight;
                  case ControlPoint.CursorTypeEnum.UpDown:
                        return CursorManager.MovePointUpDown;
                  case ControlPoint.CursorTypeEnum.NeSw60:
                        return CursorManager.MovePointNeSw60;
                  case ControlPoint.CursorTypeEnum.NeSw75:
                        return CursorManager.MovePointNeSw75;
                  case ControlPoint.CursorTypeEnum.NeSw:
                        return CursorManager.MovePointNeSw;
                  case ControlPoint.CursorTypeEnum.NeSw15:
                        return CursorManager.MovePointNeSw15;
                  case ControlPoint.CursorTypeEnum.NeSw30:
                        return CursorManager.MovePointNeSw30;
                  case ControlPoint.CursorTypeEnum.NwSe15:
                        return CursorManager.MovePointNwSe15;
                  case ControlPoint.CursorTypeEnum.NwSe30:
                        return CursorManager.MovePointNwSe30;
                  case ControlPoint.CursorTypeEnum.NwSe:
                        return CursorManager.MovePointNwSe;
                  case ControlPoint.CursorTypeEnum.NwSe60:
                        return CursorManager.MovePointNwSe60;
                  case ControlPoint.CursorTypeEnum.NwSe75:
                        return CursorManager.MovePointNwSe75;
                  case ControlPoint.CursorTypeEnum.Rotation:
                        return CursorManager.MovePointRotation;
                  default:
                        return AInteraction.CURSOR_MOVE_POINT_ALL;
                  }
            }
#endif
      }
}
