/*
 * Turns PDF destinations and actions into viewer navigation and side effects, and also holds
 * smaller document commands for page deletion, form reset, password prompting, security and
 * protection hooks, and the properties dialog. DoAction is the entry point: it records navigation
 * actions in the workspace history, dispatches on the action's runtime type, and passes go-to
 * targets to one of the two DoDestination overloads. Those overloads choose the page and zoom from
 * the destination type and its parameters. Actions and destinations form chains through Next and
 * NextAction, and both methods follow these chains recursively. A document that belongs to the
 * open page set in the "Sets" dock tab is activated through its page set item first; otherwise the
 * code falls back to normal loading or execution.
 */
#region Directives & Alias

#region I Just Like Compiling Everything

#pragma warning disable CS0162 // Compile with warnings => Skip unreachable code
#pragma warning disable CS1587 // XML comment only valid on valid language elements ( ie class ) 

#endregion

#region .NET Framework

using System;
using System.IO;
using System.Linq;
using System.Windows;
using CefSharp.Wpf;
using System.Drawing;
using System.Reflection;
using System.Data.Common;
using System.Net.NetworkInformation;
using System.Collections.Generic;
using System.Windows.Interop;
using System.Windows.Input;
using System.Windows.Controls;
using Mirilix.Windows.Documents;
using Mirilix.Core.Localization;
using Mirilix.Windows.View.Layers;
using System.ComponentModel.Design;
using Mirilix.Core.CommandInvoking;
using Mirilix.Core.Entitlement.Permission;
using Mirilix.Windows.View.Stamps;
using Forms = System.Windows.Forms;

#endregion

#region Main References

#region Mirilix.Core

#region Mirilix.Core.Graphics

using Mirilix.Core.Graphics;

#endregion

#region Mirilix.Core.Utilities

using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.UI;
using Mirilix.Core.Utilities.UI.Framework;

#endregion

#endregion

#region Mirilix.Revu

using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels;

#region Mirilix.Studio.Client

using Mirilix.Studio.Client;
using Mirilix.Studio.Client.API;
using Mirilix.Studio.Client.Models;
using Mirilix.Studio.Client.Enum;

#endregion

#region DradeZa

using DradeZa;
using DradeZa.Actions;
using Mirilix.Windows.DMS;
using DradeZa.Pages;
using DradeZa.Annot;
using DradeZa.Forms;
using DradeZa.Util;
using DradeZa.Internal;
using DradeZa.JavaScript;
using DradeZa.Content.Command;
using DradeZa.Documents;

#endregion

#region Mirilix.Windows

using Mirilix.Windows.View;
using Mirilix.Windows.Tabs;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.Markups;
using Mirilix.Windows.Tabs.TTS;
using Mirilix.Windows.Tabs.PageSet;

using View = Mirilix.Windows.View.Legacy;
using Mirilix.Windows.PropertyBar;

#endregion

#endregion

#endregion

#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member

#endregion Directives & Alias

namespace Mirilix.Windows
{
    public partial class Revu : Mirilix.Windows.Redline, Mirilix.Types.Core.Interfaces.IUserSettings, IParentForm, Mirilix.Windows.View.MarkupButtons.PhotoPreview.IPhotoPreviewModelFactory
    {
        /// <summary>
        /// Navigates the document context that owns the destination to the destination's page and
        /// zoom. pInheritedScale is used only when an XYZ destination sits at the crop box corner
        /// with a scale of zero or -1. Returns at once when the destination is null or no context
        /// is found for its document. Page navigation happens only if the destination page belongs
        /// to that context's document, but the chained NextAction and the view-switch notification
        /// run either way.
        /// </summary>
        public  void DoDestination(Destination pDestination, float pInheritedScale)
        {
            if (pDestination == null)
            {
                return;
            }

            DocumentContext tConext = FindDocumentContext(pDestination.Document);
            if (tConext == null)
            {
                return;
            }

            DocumentCanvas tDocumentCanvas = tConext.DocumentCanvas as DocumentCanvas;

            if (pDestination.Page != null && tConext.Document == pDestination.Page.Document)
            {
                IMainThreadInvoker invoker = GetInvoker();
                // Please try to ensure this method is always called from the UI thread.
                if(invoker.InvokeRequired)
                {
                    // The call is queued for the UI thread and this call returns at once. The
                    // queued call repeats the whole method, so NextAction and the view-switch
                    // notification are left to it instead of running twice.
                    invoker.BeginInvoke(new
                        HandlerDestinationFloat(DoDestination),
                        pDestination,
                        pInheritedScale
                    );
                    return;
                }

                switch (pDestination.DesintationType)
                {
                // Action and Goto destinations show the whole page.
                case Destination.DestinationTypeEnu.Action:
                case Destination.DestinationTypeEnu.Goto:
                    tConext.SetPage(pDestination.Page.Index, false);
                    tConext.ZoomFit(ZoomFitEnu.ZoomFitPage);
                    break;

                case Destination.DestinationTypeEnu.GotoRemoteResource:
                case Destination.DestinationTypeEnu.Remote:
                {
                    float tTop = 0;
                    bool tValidPositionTop = false;
                    
                    // Only the first nullable parameter is read, as the top position. A null first
                    // entry, or a value equal to -32768 under BBMath comparison, leaves
                    // tValidPositionTop false.
                    float?[] tParams = pDestination.ParamsNullable;
                    if (tParams != null && tParams.Length > 0)
                    {
                        if (tParams[0] != null)
                        {
                            tTop = (float) tParams[0];
                            tValidPositionTop = (!BBMath.Equals(tTop, -32768f));
                        }
                    }

                    BBPointF tPos = BBPointF.Empty;
                    if (tValidPositionTop)
                    {
                        // For pages rotated 90 or 270 the top value goes into X, and otherwise
                        // into Y. For example, a top of 500 on a page rotated 90 gives (500, 0).
                        switch (pDestination.Page.Rotate)
                        {
                        case 90:
                        case 270:
                            tPos = new BBPointF(tTop, 0);
                            break;
                        default:
                            tPos = new BBPointF(0, tTop);
                            break;
                        }
                    }

                    if (tValidPositionTop)
                    {
                        // Reapplies the current scale in fit-width mode before moving to the
                        // position, and -1 is passed as the scale to SetPage.
                        tConext.SetScale(tConext.Scale, ZoomFitEnu.ZoomFitWidth, false);
                        tConext.SetPage(pDestination.Page.Index, tPos, true, -1, true);
                    }
                    else
                    {
                        // Without a usable top, the page is shown fit to width.
                        tConext.SetPage(pDestination.Page.Index, false);
                        tConext.ZoomFit(ZoomFitEnu.ZoomFitWidth);
                    }
                }
                    break;

                case Destination.DestinationTypeEnu.GotoEmbedded:
                {
                    tConext.SetPage(pDestination.Page.Index, false);
                    // Params is read as two corners (x1, y1, x2, y2), with width and height taken
                    // as the differences. For example, [10, 20, 110, 220] gives a 100 by 200
                    // rectangle at (10, 20), which is converted to screen space before zooming.
                    float[] tParams = pDestination.Params;
                    BBRectangleF tTargetRc = new BBRectangleF(tParams[0], tParams[1], tParams[2] - tParams[0],
                        tParams[3] - tParams[1]);
                    BBRectangleF tScreenRc = tDocumentCanvas.PDFToScreen(tTargetRc, (DocumentContext) tConext);
                    tConext.ZoomToRectangle(tScreenRc);
                }
                    break;

                case Destination.DestinationTypeEnu.Launch:
                case Destination.DestinationTypeEnu.URI:
                    // Launch and URI destinations show the visible area.
                    tConext.SetPage(pDestination.Page.Index, false);
                    tConext.ZoomFit(ZoomFitEnu.ZoomFitVisible);
                    break;

                case Destination.DestinationTypeEnu.XYZ:
                {
                    // Params are read as x, y and an optional scale. With no params, the position
                    // stays BBPointF.Empty and the scale stays -1.
                    float[] tParams = pDestination.Params;
                    BBPointF tPos = BBPointF.Empty;
                    float tScale = -1.0F;
                    
                    if (tParams != null)
                    {
                        tPos = new BBPointF(tParams[0], tParams[1]);
                        if (tParams.Length > 2)
                        {
                            tScale = tParams[2];
                        }
                    }

                    BBRectangleF tCropBox = pDestination.Page.CropBox;
                    // Three cases, compared with BBMath tolerance. At the crop box left/bottom
                    // corner with scale 1, the page uses the XYBacklog fit. At that corner with
                    // scale 0 or -1, the inherited scale is kept. Any other combination goes to
                    // the explicit position. With a crop box corner at (0, 0), [0, 0, 1] takes the
                    // first case, [0, 0, 0] the second and [72, 700, 2] the third.
                    if (BBMath.Equals(tCropBox.Left, tPos.X) && BBMath.Equals(tCropBox.Bottom, tPos.Y) && BBMath.Equals(tScale, 1.0f))
                    {
                        tConext.SetPage(pDestination.Page.Index, false);
                        tConext.ZoomFit(ZoomFitEnu.ZoomFitXYBacklog);
                    }
                    else if (BBMath.Equals(tCropBox.Left, tPos.X) && BBMath.Equals(tCropBox.Bottom, tPos.Y) &&
                             (BBMath.IsZero(tScale) || BBMath.Equals(tScale, -1.0f)))
                    {
                        tConext.SetPage(pDestination.Page.Index, tPos, true, pInheritedScale, true);
                        RefreshDisplay();
                    }
                    else
                    {
                        // A positive scale is applied first in ZoomFitMax mode, so the following
                        // SetPage positions the view at that zoom. For a zero or negative scale, a
                        // light canvas refresh follows the SetPage instead.
                        if (tScale > 0.0f)
                        {
                            tConext.SetScale(tScale, ZoomFitEnu.ZoomFitMax, false);
                        }
                        tConext.SetPage(pDestination.Page.Index, tPos, true, tScale, true);
                        if (tScale <= 0.0f)
                        {
                            tDocumentCanvas.LightRefresh(true);
                        }

                        RefreshDisplay();
                    }
                }
                    break;

                }
            }

            // NextAction runs with no JavaScript event and not as an open action.
            if (pDestination.NextAction != null)
            {
                DoAction(pDestination.NextAction, null, false);
            }

            // Notifies listeners when the navigated context's view is not the active one. The
            // handler receives the context's document.
            if (tConext.DocumentView != ActiveDocumentView)
            {
                OnDocumentViewSwitch?.Invoke(tConext.Document);
            }
        }

        /// <summary>
        /// Applies the same navigation rules as the other overload, but to an explicitly given
        /// document and page; page set items use this to navigate their own document. This overload
        /// has no UI thread check and raises no view-switch notification.
        /// </summary>
        public  void DoDestination(Destination pDestination, Document pDoc, PDF.Page pPage, float pInheritedScale)
        {
            if (pDestination == null)
            {
                return;
            }

            DocumentContext tConext = FindDocumentContext(pDoc);
            if (tConext == null)
            {
                return;
            }

            DocumentCanvas tDocumentCanvas = tConext.DocumentCanvas as DocumentCanvas;

            // Navigation needs a page, and the found context's document must be pDoc.
            if (pPage != null && tConext.Document == pDoc)
            {
                switch (pDestination.DesintationType)
                {
                case Destination.DestinationTypeEnu.Action:
                case Destination.DestinationTypeEnu.Goto:
                    tConext.SetPage(pPage.Index, false);
                    tConext.ZoomFit(ZoomFitEnu.ZoomFitPage);
                    break;

                case Destination.DestinationTypeEnu.GotoRemoteResource:
                case Destination.DestinationTypeEnu.Remote:
                {
                    float tTop = 0;
                    bool tValidPositionTop = false;
                    
                    float?[] tParams = pDestination.ParamsNullable;
                    if (tParams != null && tParams.Length > 0)
                    {
                        if (tParams[0] != null)
                        {
                            tTop = (float) tParams[0];
                            tValidPositionTop = (!BBMath.Equals(tTop, -32768f));
                        }
                    }

                    BBPointF tPos = BBPointF.Empty;
                    if (tValidPositionTop)
                    {
                        switch (pPage.Rotate)
                        {
                        case 90:
                        case 270:
                            tPos = new BBPointF(tTop, 0);
                            break;
                        default:
                            tPos = new BBPointF(0, tTop);
                            break;
                        }
                    }

                    if (tValidPositionTop)
                    {
                        tConext.SetScale(tConext.Scale, ZoomFitEnu.ZoomFitWidth, false);
                        tConext.SetPage(pPage.Index, tPos, true, -1, true);
                    }
                    else
                    {
                        tConext.SetPage(pPage.Index, false);
                        tConext.ZoomFit(ZoomFitEnu.ZoomFitWidth);
                    }
                }
                    break;

                case Destination.DestinationTypeEnu.GotoEmbedded:
                {
                    tConext.SetPage(pPage.Index, false);
                    float[] tParams = pDestination.Params;
                    BBRectangleF tTargetRc = new BBRectangleF(tParams[0], tParams[1], tParams[2] - tParams[0],
                        tParams[3] - tParams[1]);
                    BBRectangleF tScreenRc = tDocumentCanvas.PDFToScreen(tTargetRc, (DocumentContext) tConext);
                    tConext.ZoomToRectangle(tScreenRc);
                }
                    break;

                case Destination.DestinationTypeEnu.Launch:
                case Destination.DestinationTypeEnu.URI:
                    tConext.SetPage(pPage.Index, false);
                    tConext.ZoomFit(ZoomFitEnu.ZoomFitVisible);
                    break;

                case Destination.DestinationTypeEnu.XYZ:
                {
                    float[] tParams = pDestination.Params;
                    BBPointF tPos = BBPointF.Empty;
                    float tScale = -1.0F;
                    
                    if (tParams != null)
                    {
                        tPos = new BBPointF(tParams[0], tParams[1]);
                        if (tParams.Length > 2)
                        {
                            tScale = tParams[2];
                        }
                    }

                    BBRectangleF tCropBox = pDestination.Page.CropBox;
                    if (BBMath.Equals(tCropBox.Left, tPos.X) && BBMath.Equals(tCropBox.Bottom, tPos.Y) && BBMath.Equals(tScale, 1.0f))
                    {
                        tConext.SetPage(pPage.Index, false);
                        tConext.ZoomFit(ZoomFitEnu.ZoomFitXYBacklog);
                    }
                    else
                    if (BBMath.Equals(tCropBox.Left, tPos.X) && BBMath.Equals(tCropBox.Bottom, tPos.Y) &&
                             (BBMath.IsZero(tScale) || BBMath.Equals(tScale, -1.0f)))
                    {
                        tConext.SetPage(pPage.Index, tPos, true, pInheritedScale, true);
                        RefreshDisplay();
                    }
                    else
                    {
                        if (tScale > 0.0f)
                        {
                            tConext.SetScale(tScale, ZoomFitEnu.ZoomFitMax, false);
                        }
                        tConext.SetPage(pPage.Index, tPos, true, tScale, true);
                        if (tScale <= 0.0f)
                        {
                            tDocumentCanvas.LightRefresh(true);
                        }

                        RefreshDisplay();
                    }
                }
                    break;

                }
            }

            // NextAction runs after navigation, and also when no navigation took place.
            if (pDestination.NextAction != null)
            {
                DoAction(pDestination.NextAction, null, false);
            }
        }

       

        /// <summary>
        /// Executes an action and then its Next chain. Only JavaScript actions are handed to the UI
        /// thread, through the core invoker's Invoke; other action types run on the calling thread.
        /// The early returns for a missing context skip the Next chain as well.
        /// </summary>
        public  void DoAction(AAction pAction, JavaScriptEvent pEvent, bool pIsOpenAction)
        {
            if (pAction == null)
            {
                return;
            }

            // Please try to ensure this method is always called from the UI thread.
            if (pAction is ActionJavaScript && Redline.Core.GetInvoker().InvokeRequired)
            {
                Redline.Core.GetInvoker().Invoke(new System.Action(() => DoAction(pAction, pEvent, pIsOpenAction)));
                return;
            }

            DocumentContext tContext = FindDocumentContext(pAction.Document);

            // History is recorded before dispatch, even when no context was found for the action's
            // document.
            this.AddQuickActionToHistory(pAction, tContext);

            if (pAction is ActionGoTo)
            {
                if (tContext == null)
                {
                    return;
                }

                bool tSetsActive = false;
                // If the action's document is in the open page set and the destination page maps
                // to a page set item, that item is activated and navigated with the
                // explicit-document overload. Otherwise the destination is handled against its own
                // document. In both cases the current context's scale is passed as the inherited
                // scale.
                if (DockTabs["Sets"] is DockTabPageSet tPageSetTab)
                {
                    if (tPageSetTab.IsInPageSet(pAction.Document))
                    {
                        
                        Destination tDestination = (pAction as ActionGoTo).Destination;
                        PageSetItem tItem = tPageSetTab.PageSetBEXFile.GetPageSetItem(tDestination.Page, true);
                        if (tItem != null)
                        {
                            tPageSetTab.PageSetBEXFile.ActivatePageSetItem(tItem);
                            DoDestination(tDestination, tItem.GetDocument(), tItem.Page, tContext.Scale);
                            tSetsActive = true;
                        }
                    }
                }

                if (!tSetsActive)
                {
                    DoDestination((pAction as ActionGoTo).Destination, tContext.Scale);
                }
            }
            else if (pAction is ActionGoToR)
            {
                if (tContext == null)
                {
                    return;
                }

                ActionGoToR tActionGoToR = pAction as ActionGoToR;
                // With RedirectActionToURL set, the remote file name is launched as a URL instead
                // of being opened.
                if (this.RedirectActionToURL)
                {
                    this.LaunchURL(tActionGoToR.RemoteFileName, tActionGoToR.NewWinodwFlag, true);
                }
                else
                {

                    bool tLoadedFromPageSet = false;
                    if (DockTabs["Sets"] is DockTabPageSet tPageSetTab)
                    {

                        // The page set route is tried when either the source document or the
                        // remote document belongs to the page set. The remote file is looked up by
                        // its full path; when found, it is assigned as the action's remote
                        // document before its destination page is mapped to an item.
                        if (tPageSetTab.IsInPageSet(pAction.Document) ||
                            tPageSetTab.IsInPageSet(tActionGoToR.RemoteDocument))

                        {
                            string tPath = tActionGoToR.RemoteFullFileName(true);
                            Document tRemoteDocument = tPageSetTab.PageSetBEXFile.GetDocument(tPath, false, true);

                            if (tRemoteDocument == null && !tPageSetTab.IsInPageSet(pAction.Document))
                            {
                                tRemoteDocument = tPageSetTab.PageSetBEXFile.GetDocument(tPath, false, true);
                            }

                            if (tRemoteDocument != null)
                            {
                                tActionGoToR.RemoteDocument = tRemoteDocument;

                                PageSetItem tItem =
                                    tPageSetTab.PageSetBEXFile.GetPageSetItem(tActionGoToR.RemoteDestination.Page, true);
                                if (tItem != null)
                                {
                                    tLoadedFromPageSet = true;
                                    tPageSetTab.PageSetBEXFile.ActivatePageSetItem(tItem);
                                    DoDestination(tActionGoToR.RemoteDestination, tItem.GetDocument(), tItem.Page,
                                        tContext.Scale);
                                }
                            }
                        }
                    }

                    // Fallback when no page set item handled the action: the action's own loader
                    // is tried first. If that fails, the remote file name is opened through
                    // DMSManager, with relative names resolved against the source document's DMS
                    // when it has one.
                    if (!tLoadedFromPageSet)
                    {
                        PDF.Document tDocument;
                        if (!tActionGoToR.TryLoadRemoteDocument(out tDocument))
                        {
                            string tFileName = tActionGoToR.RemoteFullFileName(false);
                            if (!string.IsNullOrEmpty(tFileName))
                            {
                                if (tActionGoToR.IsRelative && tActionGoToR.Document.DMSDocument != null)
                                {
                                    tFileName = (tActionGoToR.Document.DMSDocument as ADMSDocument).DMS
                                        .BuildFullPath(tFileName);
                                }

                                DocumentOpenResultEnu tDocOpenRes;
                                tDocument = DMSManager.Open(tFileName, true, false, out tDocOpenRes);
                                tActionGoToR.RemoteDocument = tDocument;
                            }
                        }

                        if (tDocument != null)
                        {
                            DocumentContext tContextRemote = FindDocumentContext(tDocument);
                            // With CTRL held, the remote document is not activated. Instead the
                            // action is stored as the remote context's PendingAction, which only
                            // happens when that document already has a context. Without CTRL, any
                            // pending action is cleared, the document is activated and the remote
                            // destination is shown.
                            if (!InputManager.CTRLDown)
                            {
                                if (tContextRemote != null)
                                {
                                    tContextRemote.PendingAction = null;
                                }

                                ActivateDocument(tDocument);
                                DoDestination(tActionGoToR.RemoteDestination, tContext.Scale);
                            }
                            else if (tContextRemote != null)
                            {
                                tContextRemote.PendingAction = tActionGoToR;
                            }
                        }
                    }
                }
            }
            else if (pAction is ActionGoToE)
            {
                ActionGoToE tActionGoToE = pAction as ActionGoToE;
                try
                {
                    // Navigation happens only when Execute reports success. Clear runs in finally,
                    // so it also follows a failure or an exception. Without a context, the
                    // inherited scale falls back to 1.
                    if (tActionGoToE.Execute(null, pIsOpenAction))
                    {
                        if (tActionGoToE.TargetDocument != ActiveDocument)
                        {
                            ActivateDocument(tActionGoToE.TargetDocument);
                        }
                        DoDestination(tActionGoToE.TargetDestination, tContext?.Scale ?? 1.0F);
                    }
                }
                finally
                {
                    tActionGoToE.Clear();
                }
            }

            else if (pAction is ActionNamed)
            {
                if (tContext == null)
                {
                    return;
                }

                ActionNamed tActionNamed = pAction as ActionNamed;
                // Named actions map to viewer commands, and any name not listed goes to
                // ExecuteNamedAction.
                switch (tActionNamed.Name)
                {
                case ActionNamed.ActionNamedEnu.NextPage:
                    tContext.NextPage();
                    break;

                case ActionNamed.ActionNamedEnu.PrevPage:
                    tContext.PrevPage();
                    break;

                case ActionNamed.ActionNamedEnu.FirstPage:
                    tContext.FirstPage();
                    break;

                case ActionNamed.ActionNamedEnu.LastPage:
                    tContext.LastPage();
                    break;

                case ActionNamed.ActionNamedEnu.PrintDoc:
                    Print();
                    break;

                case ActionNamed.ActionNamedEnu.SaveAs:
                    SaveAs(SaveAsType.PDF, null);
                    break;

                case ActionNamed.ActionNamedEnu.PreviousView:
                    PreviousView();
                    break;

                case ActionNamed.ActionNamedEnu.SendMail:
                    tActionNamed.DoSendMail();
                    break;

                case ActionNamed.ActionNamedEnu.GoToPage:
                    GoToPage();
                    break;

                default:
                    ExecuteNamedAction(tActionNamed);
                    break;

                }
            }
            else if (RedirectActionToURL && pAction is ActionLaunch)
            {
                ActionLaunch tActionLaunch = pAction as ActionLaunch;
                string tComputerSpecific = "";
                string tRemoteFolooeright = "";
                // The launch is passed on only when GetPath returns true, and only its first out
                // value, tComputerSpecific, is used as the URL.
                if (tActionLaunch.GetPath(out tComputerSpecific, out tRemoteFolooeright))
                {
                    // Don't want any Remote Folder references for actions because it will create confusion if
                    // both are present.
                    LaunchURL(tComputerSpecific, tActionLaunch.NewWinodwFlag, true);
                }
            }
            else if (RedirectActionToURL && pAction is ActionURI)
            {
                ActionURI tActionLaunch = pAction as ActionURI;
                bool tAssumeIsBare = !tActionLaunch.TextDescription.StartsWith("www.", StringComparison.OrdinalIgnoreCase);
                LaunchURL(tActionLaunch.TextDescription, true, tAssumeIsBare);
            }
            else if (pAction is ActionSheetLink)
            {
                // Sheet link actions execute directly, skipping the page set lookup and the event
                // refresh handling below.
                pAction.Execute(pEvent, pIsOpenAction);
            }
            else
            {
                // tNeedRefreshDisplay makes RefreshDisplay run at most once for the event and all
                // its processed documents together.
                bool tNeedRefreshDisplay = false;

                bool tLoadedFromPageSet = false;
                if (DockTabs["Sets"] is DockTabPageSet tPageSetTab)
                {
                    ActionLaunch tActionLaunch = pAction as ActionLaunch;
                    if (tActionLaunch != null)
                    {
                        if (tPageSetTab.IsInPageSet(pAction.Document))
                        {
                            // Action for link in PageSet to load document
                            string tFilePath = "";
                            string tComputerSpecific = "";
                            if (tActionLaunch.GetPath(out tFilePath, out tComputerSpecific))
                            {
                                // Launch action does not include folder to show which one it is.
                                if (tActionLaunch.Document.DMSDocument != null)
                                {
                                    // The folder is RemoteFilePathDisplay with the file name's
                                    // character count cut off the end. For example, display path
                                    // "Job/Sheets/A.pdf" and file name "A.pdf" (5 characters) give
                                    // "Job/Sheets/", and the link's path is appended to that.
                                    int tFileNameLength =
                                        tActionLaunch.Document.DMSDocument.FileNameOnly.Length;
                                    string tFolderWithName = tActionLaunch.Document.DMSDocument.RemoteFilePathDisplay;
                                    tFolderWithName = tFolderWithName.Substring(0,
                                        tFolderWithName.Length - tFileNameLength);
                                    tFilePath = tFolderWithName + tFilePath;

                                    if (DMSManager.IsProjectWise(tActionLaunch.Document.DMSDocument.RemoteFilePath))
                                    {
                                        // Because of Projectwise, I have to make sure the file name is exactly like it is on the server.
                                        // ProjectWise is Case Sensitive but the file system isn't
                                        DocumentOpenResultEnu tOpenResult;
                                        ADMSDocument tDMSDoc = Windows.DMS.DMSManager.OpenDMSDocument(
                                            tFilePath, false, false, true, out tOpenResult);
                                        // The server's RemoteFilePath replaces the built path; if
                                        // the open returns null the path is cleared before the
                                        // page set lookup.
                                        if (tDMSDoc != null)
                                        {
                                            tFilePath = tDMSDoc.RemoteFilePath;
                                        }
                                        else
                                        {
                                            tFilePath = "";
                                        }
                                    }
                                }
                                else
                                {
                                    // Without a DMS document, the link path is resolved against
                                    // the folder of the document's BaseFileName.
                                    tFilePath = Win32Util.GetFullPath(
                                        Path.GetDirectoryName(tActionLaunch.Document.BaseFileName), tFilePath);
                                }

                                // Items are looked up by path with page index 0. Only a found item
                                // counts as loaded from the page set, and that suppresses Execute
                                // below.
                                PageSetItem tItem =
                                    tPageSetTab.PageSetBEXFile.GetPageSetItem(tFilePath, 0, true);
                                if (tItem != null)
                                {
                                    tLoadedFromPageSet = true;
                                    tPageSetTab.PageSetBEXFile.ActivatePageSetItem(tItem);
                                }
                            }
                        }
                    }
                    else
                    {
                        ActionURI tActionUri = pAction as ActionURI;
                        if (tActionUri != null && tPageSetTab.PageSetBEXFile != null)
                        {
                            // The URI text is treated as a DMS path. If the user cancels the open,
                            // the Next chain runs here and the method returns, skipping the page
                            // set lookup, Execute and the trailing Next call, so Next is not run
                            // twice.
                            string tFilePath = tActionUri.TextDescription;
                            DocumentOpenResultEnu tOpenResult;
                            ADMSDocument tDMSDoc = Windows.DMS.DMSManager.OpenDMSDocumentWithCancel(
                                tFilePath, false, false, false, out tOpenResult, out var tUserCanceled);
                            if (tUserCanceled)
                            {
                                if (pAction.Next != null)
                                {
                                    DoAction(pAction.Next, pEvent, false);
                                }
                                return;
                            }
                            // When the open yields no document, the raw URI text is used for the
                            // lookup.
                            if (tDMSDoc != null)
                            {
                                tFilePath = tDMSDoc.RemoteFilePath;
                            }
                            PageSetItem tItem =
                                tPageSetTab.PageSetBEXFile.GetPageSetItem(tFilePath, 0, true);
                            if (tItem != null)
                            {
                                tLoadedFromPageSet = true;
                                tPageSetTab.PageSetBEXFile.ActivatePageSetItem(tItem);
                            }
                        }
                    }
                }

                // Execute runs only when no page set item handled the action.
                if (!tLoadedFromPageSet)
                {
                    pAction.Execute(pEvent, pIsOpenAction);
                }

                if (pEvent != null)
                {
                    // The event's RefreshDocument flag refreshes only the action's own context
                    // document. Each processed document below is refreshed according to its own
                    // flags.
                    if (tContext != null && pEvent.RefreshDocument)
                    {
                        this.RefreshDocumentAndTabs(tContext.Document);
                    }

                    if (pEvent.RefreshDisplay)
                    {
                        tNeedRefreshDisplay = true;
                        RefreshDisplay();
                    }

                    foreach (var tPEvent in pEvent.ProcessedDocuments)
                    {
                        if (tPEvent.RefreshDocument)
                        {
                            RefreshDocumentAndTabs(tPEvent.Document);
                        }

                        if (tPEvent.RefreshDisplay)
                        {
                            if (!tNeedRefreshDisplay)
                            {
                                tNeedRefreshDisplay = true;
                                RefreshDisplay();
                            }
                        }

                    }
                }
            }

            // Next actions receive the same event, but always run as non-open actions.
            AAction tNext = pAction.Next;
            if (tNext != null)
            {
                DoAction(tNext, pEvent, false);
            }
        }

        /// <summary>
        /// Records history only for the exact types ActionGoTo, ActionGoToR and ActionGoToE. The
        /// test compares GetType for equality, so types derived from these are not recorded.
        /// </summary>
        private void AddQuickActionToHistory(AAction pAction, DocumentContext pDocumentContext)
        {
            Type[] quickActionTypes = new[] 
            {
                typeof(ActionGoTo),
                typeof(ActionGoToR),
                typeof(ActionGoToE)
            };

            if (Array.Exists(quickActionTypes, actionType => actionType == pAction.GetType()))
            {
                this.AddQuickActionToHistory(pDocumentContext);
            }
        }

        /// <summary>
        /// Adds the context to the main workspace container's history list.
        /// </summary>
        internal void AddQuickActionToHistory(DocumentContext pDocumentContext)
        {
            Application.MainWorkspaceContainerControl.AddHistoryItem(pDocumentContext);
        }

        /// <summary>
        /// Returns false without deleting when the document or list is null, or when the list would
        /// cover every page and pAllowAllPages is false. For a 5-page document, a list of 5 indices
        /// is refused unless allowed. The test compares list length only, so duplicate indices
        /// count toward it. Otherwise it returns true, and per-page failures come back through
        /// pPagesWithErrors from Delete.
        /// </summary>
        public  bool DeletePages(PDF.Document pDoc, List<int> pages, out List<int> pPagesWithErrors, bool pAllowAllPages = false, bool temporaryDelete = false, bool pDeleteLabels = false, Action<double> pProgressEvent = null)
        {
            pPagesWithErrors = new List<int>();
            if ((pDoc == null) || (pages == null) || ((pages.Count >= pDoc.DocCatalog.Pages.Count) && !pAllowAllPages))
            {
                return false;
            }

            pDoc.DocCatalog.Pages.Delete(pages, temporaryDelete, out pPagesWithErrors, pAllowAllPages, false, pDeleteLabels,pProgressEvent);
            return true;
        }

        

        #region Form, Signature, and Security

        /// <summary>
        /// Resets all form fields of the active document inside one transaction. TransactionEnd is
        /// in finally, so an exception from ResetAll still closes the transaction, but the view
        /// refresh is skipped. Nothing happens without an active document or form.
        /// </summary>
        public  void ResetForm()
        {
            Document tDoc = ActiveDocument;
            if ((tDoc == null) || (tDoc.DocCatalog.AcroForm == null))
            {
                return;
            }

            try
            {
                tDoc.TransactionStart(CoreLoc.Translated.StrResetForm, DocTransRebuildEnum.Complete, null);
                tDoc.DocCatalog.AcroForm.ResetAll();
            }
            finally
            {
                tDoc.TransactionEnd();
            }

            DoViewRefresh(tDoc, GraphicsUtil.RefreshFlags.DelayedRefresh);
        }

        #endregion Form, Signature, and Security

        /// <summary>
        /// Opens the go-to-page dialog modally over the parent window.
        /// </summary>
        public  void GoToPage()
        {
            DialogGoToPage tDlg = new DialogGoToPage(_messageManager);
            tDlg.ShowDialog(ParentWindow);
        }

        /// <summary>
        /// Fills in e for a password-protected load. Documents not set to prompt continue loading
        /// without a password. Off the UI thread, the call is passed to the invoker and this call
        /// returns without showing anything.
        /// </summary>
        public  void DocumentsOnPromptPassword(Document pDocument, PromptPasswordEventArgs e)
        {
            if (!pDocument.PromptForPassword)
            {
                e.CancelLoad = false;
                return;
            }

            IMainThreadInvoker invoker = GetInvoker();
            // Please try to ensure this method is always called from the UI thread.
            if (invoker.InvokeRequired)
            {
                invoker.Invoke(new
                    HandlerDocumentPassword(DocumentsOnPromptPassword),
                    pDocument,
                    e
                );
                return;
            }

            DialogInputBoxWinForms tDlg = new DialogInputBoxWinForms(CoreLoc.Translated.StrPassword);
            tDlg.Statement = Path.GetFileName(pDocument.FileName) + " " + CoreLoc.Translated.StrIsProtectedPleaseEnterAPassword;
            tDlg.Prompt = CoreLoc.Translated.StrPassword + CoreLoc.Regional.StrColon;
            tDlg.UseSystemPasswordChar = true;
            tDlg.Image = DialogWinForms.DialogBoxImageEnu.Padlock;
            int tExtraTries = 0;

            // The dialog repeats until the password is correct, the result is not OK, or three
            // wrong entries are made. For example, three wrong entries cancel the load on the
            // third, while a wrong entry followed by a correct one sets e.Password and lets
            // loading continue. Any result other than OK cancels the load.
            for (;;)
            {
                Forms.DialogResult tRes = tDlg.ShowDialog(ParentWindow);
                if (tRes == Forms.DialogResult.OK)
                {
                    if (!pDocument.Authenticate(tDlg.Value))
                    {
                        // The previous entry is selected so the next typing replaces it.
                        tDlg.SelectAll();
                        DoErrorMessage(CoreLoc.Translated.StrPasswordIncorrectPleaseVerifyThatCapsLockIsTurnedOff);
                        tExtraTries++;
                        if (tExtraTries == 3)
                        {
                            e.CancelLoad = true;
                            break;
                        }

                        continue;
                    }

                    e.CancelLoad = false;
                    e.Password = tDlg.Value;
                    break;
                }

                e.CancelLoad = true;
                break;
            }
        }

        /// <summary>
        /// Reports only whether a handler is attached to the security change event.
        /// </summary>
        internal bool CanDoDocumentChangeSecuritys()
        {
            return OnDocumentChangeSecurity != null;
        }

        /// <summary>
        /// Reports only whether a handler is attached to the protection change event.
        /// </summary>
        internal bool CanDoDocumentChangeProtections()
        {
            return OnDocumentChangeProtection != null;
        }

        /// <summary>
        /// Returns false when no prompt handler is attached, and otherwise the handler's answer.
        /// </summary>
        internal bool DoPromptDocumentChangeSecurity(Document pDocument)
        {
            return OnPropmtDocumentChangeSecurity != null && OnPropmtDocumentChangeSecurity(pDocument);
        }

        /// <summary>
        /// Raises the security change event with false when a handler exists; without a handler
        /// nothing happens.
        /// </summary>
        internal void DoDocumentChangeSecurity()
        {
            if (CanDoDocumentChangeSecuritys())
            {
                OnDocumentChangeSecurity(false);
            }
        }

        /// <summary>
        /// Returns false when no protection prompt handler is attached, and otherwise the handler's
        /// answer.
        /// </summary>
        internal bool DoPromptDocumentChangeProtection(Document pDocument)
        {
            return OnPropmtDocumentChangeProtection != null && OnPropmtDocumentChangeProtection(pDocument);
        }

        /// <summary>
        /// Raises the protection change event with false when a handler exists; without a handler
        /// nothing happens.
        /// </summary>
        internal void DoDocumentChangeProtection()
        {
            if (CanDoDocumentChangeProtections())
            {
                OnDocumentChangeProtection(false);
            }
        }

        /// <summary>
        /// Opens the properties dialog on the given tab for the active document, then updates the
        /// properties and redraws. The dialog is not shown if the input manager cannot return to
        /// the default interaction. Exceptions are reported silently and not rethrown, so a failure
        /// in the update or refresh is absorbed as well.
        /// </summary>
        public  void ShowDocumentProperties(DialogDocumentPropertiesViewModel.DialogDocumentPropertiesTab pTab)
        {
            if (!InputManager.SetDefaultInteractionAndClearInputFlags())
            {
                return;
            }

            try
            {
                var tDialogViewModel = new DialogDocumentPropertiesViewModel(ActiveDocument, pTab);
                tDialogViewModel.DialogService.ShowModal(tDialogViewModel);
                DoDocumentPropertiesUpdate();
                RefreshDisplay();
            }
            catch (Exception tEx)
            {
                PDFUtil.Report.ErrSilent(tEx);
            }
        }

        /// <summary>
        /// Clears both the active annotation and the focused annotation of the active context, when
        /// there is one.
        /// </summary>
        public  void ResetActiveAnnotation()
        {
            var tContext = ActiveDocumentContext;
            if (tContext != null)
            {
                tContext.ActiveAnnotation = null;
                tContext.ClearFocusedAnnotation();
            }
        }
    }
}
