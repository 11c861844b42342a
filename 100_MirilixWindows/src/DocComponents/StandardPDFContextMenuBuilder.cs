/*
 * Builds the menu items and toolbar feature states for a PDF document from its document-management
 * (DMS) status. Each Build method returns a new list of ToolStripItems. Their labels come from
 * CoreLoc.Translated and their click handlers from TabBadgeContextMenuHandlers, BaseItem,
 * RecentItemFile or RecentItemPinnedFile. The choice between check-in, update server copy, undo
 * checkout or free, and checkout rests on CanCheckIn(false) and DMSManager.IsProjectWise. The two
 * Update methods write Enabled, Visible and state values into the shared FeatureManager of
 * Redline.Core, and BadgeIcon maps the checkout state to a theme image.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Core.Localization;
using DradeZa;
using DradeZa.Annotations;
using Mirilix.Framework.DMS;
using Mirilix.Framework.Support.Annotations;
using Mirilix.Framework.User;
using Mirilix.Windows.DMS;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Windows.Tabs.FileManager;
using Mirilix.Windows.Tabs.Studio;
using Mirilix.Windows.Tabs.Studio.ContextMenus;
using Mirilix.Windows.Tabs.Studio.Projects;
using Mirilix.Windows.Tabs.Studio.Projects.DMS;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Windows.User;
using Mirilix.Windows.View;
using Mirilix.Windows.UI.Themes;

namespace Mirilix.Windows.DocComponents
{
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// Every member except the tab-header menu reads the document from the base class's
    /// TargetObject; the tab-header menu reads it from its DocumentContext.
    /// </summary>
    public class StandardPDFContextMenuBuilder : AContextMenuBuilder
    {
        /// <summary>
        /// DMS manager supplied by the caller; only the two right-click recent-file menus use it,
        /// to test a path for ADMS and to open other files.
        /// </summary>
        private readonly IWinDMSManager _dmsManager;

        public StandardPDFContextMenuBuilder(Document pTarget, IWinDMSManager dmsManager)
            : base(pTarget)
        {
            _dmsManager = dmsManager;
        }

        /// <summary>
        /// A stamp gets only Stamp Properties. A non-ADMS document gets PDF/A items when its
        /// catalog names an archive format, otherwise nothing. An ADMS document gets checkout
        /// commands, an optional version history entry, a separator and Edit Field Properties.
        /// </summary>
        public override List<ToolStripItem> BuildWorkspaceTabHeaderBadgeMenu(DocumentContext pDocumentContext, UserControl pTabHeader)
        {
            // The as cast yields null both when there is no DMS document and when it is not an
            // ADMSDocument; both cases take the PDF/A branch below.
            var dmsDoc = pDocumentContext.Document.DMSDocument as ADMSDocument;
            var items = new List<ToolStripItem>();

            // The stamp test comes first, so a stamp never shows DMS or PDF/A items, even when it
            // has a DMS document.
            if (pDocumentContext.Document.IsStamp)
            {
                items.Add(new NorraReltripMenuItemDynamicImage(CoreLoc.Translated.StrStampProperties,
                    AnnotationImages.GetImage(AnnotationTypeEnu.Image),
                    TabBadgeContextMenuHandlers.StampProperties(pDocumentContext.Document)));
            }
            else if (dmsDoc == null)
            {
                if (!string.IsNullOrEmpty(pDocumentContext.Document.DocCatalog.PDFArchiveFormat))
                {
                    // Unlock is offered only while the archive format is locked; Verify is added
                    // either way.
                    if (pDocumentContext.Document.DocCatalog.PDFArchiveFormatIsLocked)
                    {
                        items.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrUnlock,
                            TabBadgeContextMenuHandlers.PDFAUnlock(pDocumentContext.Document)));
                    }

                    items.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrVerify,
                        TabBadgeContextMenuHandlers.PDFAVerify(pDocumentContext.Document)));
                }
                else
                {
                    // No archive format and no ADMS document: the caller gets an empty list.
                    return items;
                }
            }
            else
            {
                // CanCheckIn(false) serves as the checked-out test. When it is true, the document
                // can be checked in, pushed to the server or released; otherwise only Checkout is
                // offered.
                if (dmsDoc.CanCheckIn(false))
                {
                    items.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrCheckin,
                        nameof(DMSControlNames.DMSCheckIn),
                        TabBadgeContextMenuHandlers.DMSCheckIn(pDocumentContext.Document, pDocumentContext, pTabHeader)));
                    items.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrUpdateServerCopy,
                        nameof(DMSControlNames.DMSUpdateServerCopy),
                        TabBadgeContextMenuHandlers.DMSUpdateServerCopy(pDocumentContext.Document, pDocumentContext, pTabHeader)));

                    // ProjectWise files label the undo-checkout action Free. Both branches use the
                    // same DMSCheckOutUndo control name and handler, so only the text differs.
                    if (DMSManager.IsProjectWise(pDocumentContext.Document.FileName))
                    {
                        items.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrFree,
                            nameof(DMSControlNames.DMSCheckOutUndo),
                            TabBadgeContextMenuHandlers.DMSUndoCheckout(pDocumentContext.Document, pTabHeader)));
                    }
                    else
                    {
                        items.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrUndoCheckout,
                            nameof(DMSControlNames.DMSCheckOutUndo),
                            TabBadgeContextMenuHandlers.DMSUndoCheckout(pDocumentContext.Document, pTabHeader)));
                    }
                }
                else
                {
                    items.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrCheckout,
                        nameof(DMSControlNames.DMSCheckOut),
                        TabBadgeContextMenuHandlers.DMSCheckout(pDocumentContext.Document, pTabHeader)));
                }

                if (dmsDoc.EnableVersionHistory)
                {
                    items.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrVersionHistory,
                            TabBadgeContextMenuHandlers.DMSShowVersionHistory(pDocumentContext.Document)));
                }

                // The separator sets the checkout commands apart from Edit Field Properties, which
                // every ADMS document gets.
                items.Add(new NorraReltripSeparator());

                items.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrEditFieldProperties,
                    TabBadgeContextMenuHandlers.DMSProperties(pDocumentContext.Document, pTabHeader)));
            }

            return items;

        }

        /// <summary>
        /// Paths come from pItem cast to IBaseItem, but the checked-out test reads TargetObject's
        /// DMS document. When TargetObject has no DMS document, Checkout is the only item.
        /// </summary>
        public override List<ToolStripItem> BuildRecentItemBadgeMenu(object pItem)
        {
            var item = pItem as IBaseItem;
            var items = new List<ToolStripItem>();

            if (TargetObject.DMSDocument != null && TargetObject.DMSDocument.CanCheckIn(false))
            {
                items.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrCheckin,
                    nameof(DMSControlNames.DMSCheckIn),
                    BaseItem.MenuItemCheckin(item.FullPath)));
                items.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrUpdateServerCopy,
                    nameof(DMSControlNames.DMSUpdateServerCopy),
                    BaseItem.MenuItemUpdateServerCopy(item.FullPath)));

                // Same rule as the tab-header menu: ProjectWise paths get Free instead of Undo
                // Checkout, with the same handler.
                if (DMSManager.IsProjectWise(item.FullPath))
                {
                    items.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrFree,
                        nameof(DMSControlNames.DMSCheckOutUndo),
                        BaseItem.MenuItemUndoCheckout(item.FullPath)));
                }
                else
                {
                    items.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrUndoCheckout,
                        nameof(DMSControlNames.DMSCheckOutUndo),
                        BaseItem.MenuItemUndoCheckout(item.FullPath)));
                }
            }
            else
            {
                // Unlike the other handlers, checkout receives the item itself as well as its
                // path.
                items.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrCheckout,
                    nameof(DMSControlNames.DMSCheckOut),
                    BaseItem.MenuItemCheckout(item.FullPath, item)));
            }

            return items;
        }

        /// <summary>
        /// For a recent file whose path is under ADMS, this offers the same checkout commands as
        /// the badge menu. Any other path gets a single Open File item with the image key "PDF".
        /// </summary>
        public override List<ToolStripItem> BuildRecentItemRightClickMenu(object pItem)
        {
            var item = pItem as RecentItemFile;
            var items = new List<ToolStripItem>();

            // The ADMS test reads the RecentFile path, while the handlers below receive
            // item.FullPath.
            if (_dmsManager.IsADMS(item.RecentFile.Path))
            {
                if (TargetObject.DMSDocument != null && TargetObject.DMSDocument.CanCheckIn(false))
                {
                    items.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrCheckin,
                        nameof(DMSControlNames.DMSCheckIn),
                        BaseItem.MenuItemCheckin(item.FullPath)));
                    items.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrUpdateServerCopy,
                        nameof(DMSControlNames.DMSUpdateServerCopy),
                        BaseItem.MenuItemUpdateServerCopy(item.FullPath)));

                    if (DMSManager.IsProjectWise(item.FullPath))
                    {
                        items.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrFree,
                            nameof(DMSControlNames.DMSCheckOutUndo),
                            BaseItem.MenuItemUndoCheckout(item.FullPath)));
                    }
                    else
                    {
                        items.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrUndoCheckout,
                            nameof(DMSControlNames.DMSCheckOutUndo),
                            BaseItem.MenuItemUndoCheckout(item.FullPath)));
                    }
                }
                else
                {
                    items.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrCheckout,
                        nameof(DMSControlNames.DMSCheckOut),
                        BaseItem.MenuItemCheckout(item.FullPath, item)));
                }
            }
            else
            {
                items.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrOpenFile,
                    "PDF",
                    RecentItemFile.MenuItemOpenFile(item, _dmsManager)));
            }

            return items;
        }

        /// <summary>
        /// Mirrors the recent-file right-click menu for pinned entries, testing PinnedFile.Path for
        /// ADMS.
        /// </summary>
        public override List<ToolStripItem> BuildRecentPinnedItemRightClickMenu(object pItem)
        {
            var item = pItem as RecentItemPinnedFile;
            var items = new List<ToolStripItem>();

            if (_dmsManager.IsADMS(item.PinnedFile.Path))
            {
                // This check also tests TargetObject for null; a null target falls through to the
                // Checkout item.
                if (TargetObject != null && TargetObject.DMSDocument != null && TargetObject.DMSDocument.CanCheckIn(false))
                {
                    items.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrCheckin,
                        nameof(DMSControlNames.DMSCheckIn),
                        BaseItem.MenuItemCheckin(item.FullPath)));
                    items.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrUpdateServerCopy,
                        nameof(DMSControlNames.DMSUpdateServerCopy),
                        BaseItem.MenuItemUpdateServerCopy(item.FullPath)));

                    if (DMSManager.IsProjectWise(item.FullPath))
                    {
                        items.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrFree,
                            nameof(DMSControlNames.DMSCheckOutUndo),
                            BaseItem.MenuItemUndoCheckout(item.FullPath)));
                    }
                    else
                    {
                        items.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrUndoCheckout,
                            nameof(DMSControlNames.DMSCheckOutUndo),
                            BaseItem.MenuItemUndoCheckout(item.FullPath)));
                    }
                }
                else
                {
                    items.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrCheckout,
                        nameof(DMSControlNames.DMSCheckOut),
                        BaseItem.MenuItemCheckout(item.FullPath, item)));
                }
            }
            else
            {
                items.Add(new NorraReltripMenuItem(CoreLoc.Translated.StrOpenFile,
                    "PDF",
                    RecentItemPinnedFile.MenuItemOpenFile(item, _dmsManager)));
            }

            return items;
        }

        /// <summary>
        /// Save As depends only on the document's security flags, not on login. Check In is enabled
        /// only when logged in with a DMS document.
        /// </summary>
        public override void UpdateDMSToolbarFeatureAvailability(bool pLoggedIn)
        {
            FeatureManager mgr = Redline.Core.FeatureManager;
            mgr["DMS.SaveAs"].Enabled = TargetObject != null && TargetObject.DocSecurityFlags.CanSaveAsRemote;
            mgr["DMS.CheckIn"].Enabled = pLoggedIn && TargetObject?.DMSDocument != null;
            if (pLoggedIn && TargetObject?.DMSDocument != null)
            {
                // While the document can be checked in, the Check In feature's state is reset;
                // otherwise it is set to DMS.Checkin.Out.
                if (TargetObject.DMSDocument.CanCheckIn(false))
                {
                    mgr["DMS.CheckIn"].ResetFeatureState();
                }
                else
                {
                    mgr["DMS.CheckIn"].SetFeatureState("DMS.Checkin.Out");
                }
            }
            else
            {
                // Logged out or no DMS document: Check In takes the same DMS.Checkin.Out state as
                // a document that cannot be checked in.
                mgr["DMS.CheckIn"].SetFeatureState("DMS.Checkin.Out");
            }

        }

        /// <summary>
        /// Project copy, revert, offline edit, discard and revision history are hidden in both
        /// branches. Without a DMS document, every feature listed here is hidden.
        /// </summary>
        public override void UpdateDMSDocumentFeatureAvailability()
        {
            FeatureManager mgr = Redline.Core.FeatureManager;
            if (TargetObject.DMSDocument != null)
            {
                bool isProjectWise = DMSManager.IsProjectWise(TargetObject.FileName);
                // Example: a checked-out ProjectWise file shows Check In, Free and Update Server
                // Copy and hides Check Out and Undo Check Out. A checked-out non-ProjectWise file
                // shows Undo Check Out instead of Free.
                bool isCheckedOut = TargetObject.DMSDocument.CanCheckIn(false);

                mgr["Document.DMSOpenProjectCopy"].Visible = false;
                mgr["Document.DMSRevertChanges"].Visible = false;
                mgr["Document.DMSEditOffline"].Visible = false;
                mgr["Document.DMSDiscardChanges"].Visible = false;
                mgr["Document.DMSCheckIn"].Visible = isCheckedOut;
                mgr["Document.DMSCheckOut"].Visible = !isCheckedOut;
                // Undo Check Out and Free never show together: both need the document checked out,
                // and isProjectWise picks between them.
                mgr["Document.DMSUndoCheckOut"].Visible = isCheckedOut && !isProjectWise;
                mgr["Document.DMSFree"].Visible = isCheckedOut && isProjectWise;
                mgr["Document.DMSUpdateServerCopy"].Visible = isCheckedOut;
                // Version history follows the DMS document's own flag, whatever the checkout
                // state.
                mgr["Document.DMSVirsionHistory"].Visible = TargetObject.DMSDocument.EnableVersionHistory;
                mgr["Document.DMSRevisionHistory"].Visible = false;
            }
            else
            {
                mgr["Document.DMSOpenProjectCopy"].Visible = false;
                mgr["Document.DMSRevertChanges"].Visible = false;
                mgr["Document.DMSEditOffline"].Visible = false;
                mgr["Document.DMSDiscardChanges"].Visible = false;
                mgr["Document.DMSCheckIn"].Visible = false;
                mgr["Document.DMSCheckOut"].Visible = false;
                mgr["Document.DMSUndoCheckOut"].Visible = false;
                mgr["Document.DMSFree"].Visible = false;
                mgr["Document.DMSUpdateServerCopy"].Visible = false;
                mgr["Document.DMSVirsionHistory"].Visible = false;
                mgr["Document.DMSRevisionHistory"].Visible = false;
            }
        }

        /// <summary>
        /// Badge image for the tab, taken from the ADMS checkout state of TargetObject's DMS
        /// document.
        /// </summary>
        public override Image BadgeIcon
        {
            get
            {
                if (TargetObject.DMSDocument != null)
                {
                    // GetCheckoutState is read through an ADMSDocument cast, not through the
                    // DMSDocument property's own type.
                    switch ((TargetObject.DMSDocument as ADMSDocument).GetCheckoutState(false))
                    {
                        case ADMSCheckoutState.None:
                            return BBTheme.Theme.Images.Lock;
                        case ADMSCheckoutState.NotMe:
                            return BBTheme.Theme.Images.StudioUserCheckedOut;
                        case ADMSCheckoutState.ToMe:
                            return BBTheme.Theme.Images.DMSCheckOut;
                        case ADMSCheckoutState.Rogue:
                            return BBTheme.Theme.Images.StudioRogue;
                        case ADMSCheckoutState.Conflict:
                            return BBTheme.Theme.Images.PDFAWarning;
                    }
                }
                // Reached when there is no DMS document or the state matches none of the listed
                // cases; the caller then gets no badge image.
                return null;
            }
        }
    }

}
