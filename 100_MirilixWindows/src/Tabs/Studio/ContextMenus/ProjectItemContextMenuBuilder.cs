/*
 * Creates the entries of the Studio project-item context menu, one public method per entry. Each
 * method builds a menu item from a localized caption, the caller's click handler, usually an image
 * key string and sometimes a shortcut key. It passes the item to AddToCurrentGroup, which comes
 * from AbstractContextMenuBuilder, and returns that call's result as a ToolStripItem so callers
 * can adjust it further, for example its Enabled flag. The class holds no instance state; captions
 * and icons are resolved each time a method is called. The session entries run the session name
 * and ID through GetDisplayName, and the two open entries choose their icon from a file extension
 * instead of an image key.
 */
using Mirilix.Core.Application.ViewModels.Studio;
using DradeZa.Dependencies;
using Mirilix.Revu;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Windows.UI.WinForms;
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Mirilix.Core.Localization;
using Mirilix.Windows.Tabs.Studio.ContextMenus.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.ContextMenus
{
    public class ProjectItemContextMenuBuilder : AbstractContextMenuBuilder, IProjectItemContextMenuBuilder
    {
        /// <summary>
        /// Shortcut keys attached to some of the items below. A Control combination is made by
        /// OR-ing the letter key with the Control modifier flag, so CopyShortCut is Ctrl+C.
        /// </summary>
        protected const Keys CopyShortCut = Keys.C | Keys.Control;
        protected const Keys CutShortCut = Keys.X | Keys.Control;
        protected const Keys PasteShortCut = Keys.V | Keys.Control;
        protected const Keys RenameShortCut = Keys.F2;
        protected const Keys DeleteShortCut = Keys.Delete;
        protected const Keys RefreshShortCut = Keys.F5;
        protected const Keys OpenShortCut = Keys.Return;

        /// <summary>
        /// Wraps the session name in double quotes and appends the public ID, so "Weekly" and
        /// "123-456" give "Weekly" - 123-456 with the quotes kept around Weekly. A null argument is
        /// formatted as an empty string rather than throwing.
        /// </summary>
        private string GetDisplayName(string sessionName, string publicSessionID)
        {
            return string.Format("\"{0}\" - {1}", sessionName, publicSessionID);
        }

        public ToolStripItem UploadFiles(EventHandler clickEventHandler)
        {
            // The caption is the translated text followed by a literal "...", and the same pattern
            // is used for the other entries formatted with "{0}...".
            return AddToCurrentGroup(new NorraReltripMenuItem(
                string.Format("{0}...", CoreLoc.Translated.StrUploadFiles),
                "StudioUploadFile",
                clickEventHandler));
        }

        public ToolStripItem UploadFolder(EventHandler clickEventHandler)
        {
            return AddToCurrentGroup(new NorraReltripMenuItem(string.Format("{0}...", CoreLoc.Translated.StrUploadFolder),
                "Import", clickEventHandler));
        }

        public ToolStripItem CheckIn(EventHandler clickEventHandler)
        {
            return AddToCurrentGroup(new NorraReltripMenuItem(CoreLoc.Translated.StrCheckin, "DMSCheckIn", clickEventHandler));
        }

        public ToolStripItem CheckOut(EventHandler clickEventHandler)
        {
            return AddToCurrentGroup(new NorraReltripMenuItem(CoreLoc.Translated.StrCheckout, "DMSCheckOut", clickEventHandler));
        }

        public ToolStripItem Copy(EventHandler clickEventHandler)
        {
            return AddToCurrentGroup(new NorraReltripMenuItem(CoreLoc.Translated.StrCopy, "Copy", clickEventHandler,
                CopyShortCut));
        }

        public ToolStripItem NewFolder(EventHandler clickEventHandler)
        {
            return AddToCurrentGroup(new NorraReltripMenuItem(
                string.Format("{0}...", CoreLoc.Translated.StrNewFolder),
                "AddFolder", clickEventHandler));
        }

        public ToolStripItem Cut(EventHandler clickEventHandler)
        {
            return AddToCurrentGroup(new NorraReltripMenuItem(CoreLoc.Translated.StrCut, "Cut", clickEventHandler,
                CutShortCut));
        }

        public ToolStripItem Delete(EventHandler clickEventHandler)
        {
            return AddToCurrentGroup(new NorraReltripMenuItem(CoreLoc.Translated.StrDelete, "Delete", clickEventHandler,
                DeleteShortCut));
        }

        public ToolStripItem DownloadCopy(EventHandler clickEventHandler)
        {
            // Uses the constructor overload that takes no image key, so this entry has no icon;
            // ShowCheckOutReview, ShowSessions and RevertChanges do the same.
            return AddToCurrentGroup(new NorraReltripMenuItem(CoreLoc.Translated.StrDownloadCopy, clickEventHandler));
        }

        public ToolStripItem JoinSession(string sessionName, string publicSessionID, EventHandler clickEventHandler)
        {
            // StrJoinX is itself a format string, and its {0} placeholder receives the quoted
            // display name. A translation without that placeholder would show no session name, and
            // one with a higher index would make string.Format throw.
            return AddToCurrentGroup(new NorraReltripMenuItem(string.Format(CoreLoc.Translated.StrJoinX,
                    GetDisplayName(sessionName, publicSessionID)), "StudioSession",
                clickEventHandler));
        }

        public ToolStripItem Open(string path, EventHandler clickEventHandler)
        {
            // Path.GetExtension returns the extension with its leading dot, for example ".pdf". It
            // returns an empty string when the path has no extension and null when the path is
            // null, and the icon lookup is called with that value in every case.
            Image icon = WinPDFFactoryBase.ICONINATOR.GetIcon(Path.GetExtension(path), false);
            // Uses the variant of the menu item that takes an Image object, because the icon here
            // is looked up per file and not named by a key.
            return AddToCurrentGroup(new NorraReltripMenuItemDynamicImage(CoreLoc.Translated.StrOpen, icon,
                clickEventHandler));
        }

        public ToolStripItem OpenProjectCopy(string path, EventHandler clickEventHandler)
        {
            Image icon = WinPDFFactoryBase.ICONINATOR.GetIcon(Path.GetExtension(path), false);
            return AddToCurrentGroup(new NorraReltripMenuItemDynamicImage(CoreLoc.Translated.StrOpenProjectCopy,
                icon, clickEventHandler));
        }

        public ToolStripItem Paste(EventHandler clickEventHandler)
        {
            return AddToCurrentGroup(new NorraReltripMenuItem(CoreLoc.Translated.StrPaste, "Paste", clickEventHandler,
                PasteShortCut));
        }

        public ToolStripItem Rename(EventHandler clickEventHandler)
        {
            return AddToCurrentGroup(new NorraReltripMenuItem(string.Format("{0}...", CoreLoc.Translated.strRename),
                null, clickEventHandler, RenameShortCut));
        }

        public ToolStripItem ReplaceFile(EventHandler clickEventHandler)
        {
            return AddToCurrentGroup(new NorraReltripMenuItem(string.Format("{0}...", CoreLoc.Translated.StrReplaceFile),
                "ReplacePages", clickEventHandler));
        }

        public ToolStripItem RevokeCheckOut(EventHandler clickEventHandler)
        {
            // Shares the "DMSCheckOutUndo" image key with UndoCheckOut, so the two entries differ
            // only in caption.
            return AddToCurrentGroup(new NorraReltripMenuItem(CoreLoc.Translated.StrRevokeCheckOut_1,
                "DMSCheckOutUndo", clickEventHandler));
        }

        public ToolStripItem SendToExistingSession(string sessionName, string publicSessionID, EventHandler clickEventHandler)
        {
            // StrAddTo is a format string filled the same way as StrJoinX in JoinSession, and both
            // session entries use the "StudioSession" image key.
            return AddToCurrentGroup(new NorraReltripMenuItem(string.Format(CoreLoc.Translated.StrAddTo,
                    GetDisplayName(sessionName, publicSessionID)), "StudioSession",
                clickEventHandler));
        }

        public ToolStripItem SendToNewSession(EventHandler clickEventHandler)
        {
            return AddToCurrentGroup(new NorraReltripMenuItem(
                string.Format("{0}...", CoreLoc.Translated.StrAddToNewSession), "StudioSession", clickEventHandler));
        }

        public ToolStripItem ShareLink(EventHandler clickEventHandler)
        {
            // Reuses the "Copy" image key but attaches no shortcut, so Ctrl+C stays bound only to
            // the Copy entry.
            return AddToCurrentGroup(new NorraReltripMenuItem(
                string.Format("{0}...", CoreLoc.Translated.StrShareLink), "Copy", clickEventHandler));
        }

        public ToolStripItem ShowCheckOutReview(EventHandler clickEventHandler)
        {
            return AddToCurrentGroup(new NorraReltripMenuItem(
                string.Format("{0}...", CoreLoc.Translated.StrShowCheckoutReview), clickEventHandler));
        }

        public ToolStripItem ShowHistory(EventHandler clickEventHandler)
        {
            return AddToCurrentGroup(new NorraReltripMenuItem(CoreLoc.Translated.StrRevisionHistory,
                "RevisionHistory", clickEventHandler));
        }

        public ToolStripItem ShowProperties(EventHandler clickEventHandler)
        {
            return AddToCurrentGroup(new NorraReltripMenuItem(CoreLoc.Translated.StrEditFieldProperties, "Settings",
                clickEventHandler));
        }

        public ToolStripItem UndoCheckOut(EventHandler clickEventHandler)
        {
            return AddToCurrentGroup(new NorraReltripMenuItem(CoreLoc.Translated.StrUndoCheckout, "DMSCheckOutUndo",
                clickEventHandler));
        }

        /// <summary>
        /// The handler parameter is named clickEventHander here; it is passed through exactly like
        /// the handlers of the other methods.
        /// </summary>
        public ToolStripItem UpdateServerCopy(EventHandler clickEventHander)
        {
            return AddToCurrentGroup(new NorraReltripMenuItem(CoreLoc.Translated.StrUpdateServerCopy,
                "DMSUpdateServerCopy", clickEventHander));
        }

        public ToolStripItem Refresh(EventHandler clickEventHandler)
        {
            // F5 is attached as the shortcut for this refresh entry.
            return AddToCurrentGroup(new NorraReltripMenuItem(CoreLoc.Translated.StrFeatureRefresh,
                "WebTabRefresh", clickEventHandler, RefreshShortCut));
        }

        public ToolStripItem ShowSessions(EventHandler clickEventHandler)
        {
            return AddToCurrentGroup(new NorraReltripMenuItem(string.Format("{0}...", CoreLoc.Translated.StrShowSessions), clickEventHandler));
        }

        public ToolStripItem EditOffline(EventHandler clickEventHandler)
        {
            return AddToCurrentGroup(new NorraReltripMenuItem(CoreLoc.Translated.StrEditOffline, "StudioRogue", clickEventHandler));
        }

        public ToolStripItem DiscardChanges(EventHandler clickEventHandler)
        {
            // Reuses the "Delete" icon without DeleteShortCut, so the Delete key stays tied to the
            // Delete entry alone.
            return AddToCurrentGroup(new NorraReltripMenuItem(CoreLoc.Translated.StrDiscardChanges, "Delete", clickEventHandler));
        }

        public ToolStripItem RevertChanges(EventHandler clickEventHandler)
        {
            return AddToCurrentGroup(new NorraReltripMenuItem(CoreLoc.Translated.StrRevertChanges, clickEventHandler));
        }
    }
}
