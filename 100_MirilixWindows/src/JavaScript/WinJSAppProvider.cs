/*
 * Windows implementation of the script host's application services, bridging script calls to the
 * app's dialogs, documents, mail, menus and URL launching. Alert, response and dialog requests are
 * turned into the app's own dialog classes, and their results are mapped back into the numbers or
 * strings the script side expects. The two pop-up menu methods build a context menu recursively,
 * record each item by its menu id, and use the id returned by TrackPopupMenu to find the chosen
 * item. Several members rely on the application core and its parent window being available when
 * they are called.
 */
extern alias v8;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Interop;
using Mirilix.Core.Utilities.UI.Support;
using Mirilix.JavaScript;
using IJSExtender = v8::Mirilix.JavaScript.IJSExtender;
using DradeZa;
using DradeZa.Actions;
using DradeZa.Dependencies;
using DradeZa.JavaScript;
using DradeZa.Util;
using Mirilix.Framework.Dialogs;
using Mirilix.Windows.JavaScript.ExecDialog;
using DialogBoxImageEnu = Mirilix.Framework.Dialogs.Dialog.DialogBoxImageEnu;
using Microsoft.ClearScript;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Mirilix.Windows.View;

namespace Mirilix.Windows.JavaScript
{
    using Redline = Mirilix.Framework.Redline;
    using Menu = System.Windows.Forms.Menu;
    using Document = DradeZa.Document;

    public class WinJSAppProvider : WinJSAppProviderBase
    {
        /// <summary>
        /// Setting the flag redraws every view so the change shows at once.
        /// </summary>
        public override bool DrawFocusRect
        {
            get
            {
                return CanvasDrawingUtil.DrawFocusRect;
            }
            set
            {
                CanvasDrawingUtil.DrawFocusRect = value;
                Redline.Core.DoViewRefreshAllViews( GraphicsUtil.RefreshFlags.DrawingOverlayChanged );
            }
        }

        /// <summary>
        /// Falls back to a fixed version string when the application core is not available.
        /// </summary>
        public override string VersionNumber => Redline.Core?.VersionNumber ?? "1.1.1";

        public override string DefaultDialogTitle
        {
            get
            {
                return Revu.Application.Title;
            }
        }

        public override int PresentAlert( AlertData pData)
        {
            // Error is the default icon and stays when the image type is unmapped; Question shows
            // the message icon and Stop shows none.
            var icon = DialogBoxImageEnu.Error;
			switch ( pData.ImageType )
			{
				case AlertImageTypeEnum.Error:
					icon = DialogBoxImageEnu.Error;
					break;
				case AlertImageTypeEnum.Warning:
					icon = DialogBoxImageEnu.Warning;
					break;
				case AlertImageTypeEnum.Question:
					icon = DialogBoxImageEnu.Message;
					break;
				case AlertImageTypeEnum.Stop:
					icon = DialogBoxImageEnu.None;
					break;
				default:
					break;
			}
			// Unmapped button types fall back to a plain OK button.
			var buttons = DialogQuestion.DialogQuestionEnum.OK;
			switch ( pData.ButtonType )
			{
				case AlertButtonTypeEnum.OK:
					buttons = DialogQuestion.DialogQuestionEnum.OK;
					break;
				case AlertButtonTypeEnum.OK_Cancel:
					buttons = DialogQuestion.DialogQuestionEnum.OK_Cancel;
					break;
				case AlertButtonTypeEnum.Yes_No:
					buttons = DialogQuestion.DialogQuestionEnum.Yes_No;
					break;
				case AlertButtonTypeEnum.Yes_No_Cancel:
					buttons = DialogQuestion.DialogQuestionEnum.Yes_No_Cancel;
					break;
				default:
					break;
			}

			DialogQuestion dialog = new DialogQuestion();
            dialog.SetupQuestion( pData.Title, pData.Message, buttons );
            dialog.Image = icon;
            if ( pData.ShowCheckBox )
            {
                dialog.CheckBoxVisible = true;
                dialog.CheckBoxMessage = pData.CheckBoxMessage;
                dialog.CheckBoxValue = pData.CheckBoxValue;
            }

            // If the call arrives on a thread that needs invoking, no dialog is shown and -1 is
            // returned.
            int retVal = -1;
            if ( !( Redline.Core.GetInvoker().InvokeRequired ) )
            {
                try
                {
                    //QA Defect 5990 Subindex 9.0
                    //Script opens modal dialog in autamoted testcase. Do not draw, when dialog is open.
                    //Otherwise Problems in PDFCanvasHid.DrawingComplete.
                    DocumentCanvas.SuspendDraw = true;
                    // Results map to OK 1, Cancel 2, No 3, Yes 4, and any other result to 1.
                    switch ( dialog.ShowDialog( Redline.Core.ParentWindow ) )
                    {
                        case DialogResult.OK:
                            retVal = 1;
                            break;
                        case DialogResult.Cancel:
                            retVal = 2;
                            break;
                        case DialogResult.No:
                            retVal = 3;
                            break;
                        case DialogResult.Yes:
                            retVal = 4;
                            break;
                        default:
                            retVal = 1;
                            break;
                    }
                }
                finally
                {
                    // Drawing is resumed in finally so that a failing dialog cannot leave canvases
                    // suspended.
                    DocumentCanvas.SuspendDraw = false;
                }
            }

            // The check box value is copied back even when the dialog was not shown, in which case
            // it is the value set above.
            if ( pData.ShowCheckBox )
            {
                pData.CheckBoxValue = dialog.CheckBoxValue;
            }

            return retVal;
        }

        public override string ExecDialog( JSApp pApp, ScriptObject monitor, ScriptObject inheritDialog = null, ScriptObject parentDoc = null)
        {
            if ( monitor is null )
            {
                throw new JSError( JSErrorEnum.Argument );
            }

            // The monitor must carry a "description" object; it is the root of the element tree
            // that is parsed.
            var obj = monitor.GetProperty( "description" ) as ScriptObject;
            if ( obj is null )
            {
                throw new JSError( JSErrorEnum.Properties );
            }

            var jsDialog = new JSDialog( monitor.Engine );

            // The root is attached to the script dialog before parsing, so the dialog already
            // holds it when the elements are built.
            var root = new DialogRootElement( monitor, jsDialog );
            jsDialog.AttachRoot( root );

            // A null parent alignment means the root's children inherit none unless the root sets
            // align_children.
            if ( !root.Parse( obj, null ) )
            {
                throw new JSError( JSErrorEnum.IO );
            }
            Control parent = null;
            // The parent window is used only when it is a WinForms control; otherwise the dialog
            // is shown with no owner.
            if (Redline.Core != null && Redline.Core.ParentWindow is Control c)
            {
                parent = c;
            }
            if ( !root.TryShowDialog( monitor, parent, out string retVal ) )
            {
                throw new JSError( JSErrorEnum.IO );
            }

            return retVal;
        }

        public override bool ExecuteCommand( AJavaScriptContext pContext, string pCommand )
        {
            // Only "SaveAs" is carried out, and only when the document's security flags allow
            // saving. Every other command is reported and still returns true.
            switch ( pCommand )
            {
                case "SaveAs":
                    if ( !pContext.JSDoc.Document.DocSecurityFlags.CanSave )
                    {
                        throw new JSError( JSErrorEnum.Security );
                    }

                    Redline.Core.SaveAs( SaveAsType.PDF, null );
                    return true;
                default:
                    PDFUtil.Report.Msg( "App.ExecMenuItem, unsupported command: " + pCommand );
                    return true;
            }
        }

        public override bool Mail( bool pUI, string pTo, string pCc, string pBcc, string pSubject, string pMsg )
        {
            try
            {
                // Account for the situation where 'pTo' is an array of email addresses separated by a
                // semi-colon
                List<string> to = null;
                // Empty or null recipient strings give null lists instead of empty ones.
                if ( !string.IsNullOrEmpty( pTo ) )
                {
                    to = EmailAttachment.NormalizeEmail( pTo );
                }

                List<string> cc = null;
                if ( !string.IsNullOrEmpty( pCc ) )
                {
                    cc = EmailAttachment.NormalizeEmail( pCc );
                }

                List<string> bcc = null;
                if ( !string.IsNullOrEmpty( pBcc ) )
                {
                    bcc = EmailAttachment.NormalizeEmail( pBcc );
                }

                EmailAttachment.Email( Redline.Core.ParentWindow.Handle, to, cc, bcc, pSubject, pMsg, null );
                
                return true;
            }
            catch ( Exception e )
            {
                PDFUtil.Report.Err( e );
                return false;
            }
        }

        public override JSDoc Open( AJavaScriptContext pContext, Document pRelativeDoc, string pPath, bool pHidden, string pDestination )
        {
            try
            {
                // A relative path is resolved against the folder of the calling document; with no
                // such document it is passed on as given. Any failure while resolving becomes an
                // IO error.
                if ( !System.IO.Path.IsPathRooted( pPath ) && pRelativeDoc != null )
                {
                    pPath = Win32Util.GetFullPath( System.IO.Path.GetDirectoryName( pRelativeDoc.LocalFileName ), pPath );
                }
            }
            catch
            {
                throw new JSError( JSErrorEnum.IO );
            }
            
            DradeZa.Documents.DocumentOpenResultEnu openResult;
            Document doc = Redline.Core.Documents.Open( pPath, pHidden, out openResult, null, default, true, false );

            // The document counts as opened only with a Success result; any other outcome returns
            // null even when a document object came back.
            if ( doc != null && openResult == DradeZa.Documents.DocumentOpenResultEnu.Success )
            {
                doc.LoadJavaScriptContext();

                // The new document's script context is loaded and then pushed onto the calling
                // context, so the returned JSDoc comes from a ready context.
                pContext.PushAddedContext( doc.JavaScriptContext );

                if (!pHidden && !string.IsNullOrEmpty(pDestination))
                {
                    var docCtx = Redline.Core.ActiveDocumentContext;
                    // The destination is applied only when the document is visible and became the
                    // active document, using the active view's scale.
                    if (docCtx.Document == doc)
                    {
                        var dest = doc.DocCatalog.GetNamedDestination(pDestination);
                        if (dest != null)
                        {
                            Revu.Application.DoDestination(dest, docCtx.Scale);
                        }
                    }
                }

                return doc.JavaScriptContext.JSDoc;
            }

            return null;
        }

        /// <summary>
        /// Each argument is either a plain item, shown by its string form, or a non-empty list
        /// whose first entry is the submenu caption and whose remaining entries are its items. The
        /// chosen item's caption is returned, or null when nothing was chosen.
        /// </summary>
        public override string PopUpMenu( object[] args )
        {
            using ( ContextMenu menu = new ContextMenu() )
            {
                Dictionary<int, MenuItem> menuCache = new Dictionary<int, MenuItem>();
                ProcessPopUpMenu( menuCache, menu.Handle, menu.MenuItems, args );
                // The returned value is used as the selected item's menu id, and zero or less
                // means nothing was picked.
                int selection = User32.TrackPopupMenu( menu.Handle, 0x100, Cursor.Position.X, Cursor.Position.Y, 0, Redline.Core.ParentWindow.Handle, System.IntPtr.Zero );
                if ( selection > 0 )
                {
                    return menuCache[ selection ].Text;
                }
                return null;
            }
        }

        private void ProcessPopUpMenu( Dictionary<int, MenuItem> pMenuCache, System.IntPtr pHandle, Menu.MenuItemCollection pCollection, object[] args )
        {
            foreach ( var item in args )
            {
                var subMenu = item as IList<object>;
                // An empty list is not a submenu; it falls to the else branch and becomes a plain
                // item showing the list's string form.
                if ( subMenu != null && subMenu.Any() )
                {
                    var itemMenu = new BBMenuItem( subMenu.First().ToString() );
                    pCollection.Add( itemMenu );
                    // Every item, submenu captions included, is recorded under its menu id so the
                    // id returned by the tracking call can be mapped back.
                    pMenuCache.Add( itemMenu.GetID(), itemMenu );
                    ProcessPopUpMenu( pMenuCache, itemMenu.Handle, itemMenu.MenuItems, subMenu.Skip( 1 ).ToArray() );
                }
                else
                {
                    var itemMenu = new BBMenuItem( item.ToString() );
                    pCollection.Add( itemMenu );
			        pMenuCache.Add( itemMenu.GetID(), itemMenu );
                }
            }
        }

        private class BBMenuItem : MenuItem
        {
            /// <summary>
            /// Text returned to script when this item is chosen; it can differ from the caption
            /// shown.
            /// </summary>
            private string m_sRetVal;

            public BBMenuItem( string pText )
                : base( pText )
            {
                m_sRetVal = pText;
            }

            public BBMenuItem( string pText, string pRetVal )
                : base( pText )
            {
                m_sRetVal = pRetVal;
            }

            public string RetVal
            {
                get
                {
                    return m_sRetVal;
                }
            }
            public int GetID()
            {
                return MenuID;
            }
        }

        /// <summary>
        /// Items are objects with a required string "cName", optional booleans "bMarked" and
        /// "bEnabled", an optional string "cReturn" and an optional "oSubMenu". An empty argument
        /// array is an Argument error, and any malformed item is an IO error. The chosen item's
        /// return text is returned, or null when nothing is chosen.
        /// </summary>
        public override string PopupMenuEx( object[] args )
        {
            if ( args.Length == 0 )
            {
                throw new JSError( JSErrorEnum.Argument );
            }

            using ( ContextMenu menu = new ContextMenu() )
            {
                Dictionary<int, MenuItem> menuCache = new Dictionary<int, MenuItem>();
                if ( !ProcessPopUpMenuEx( menuCache, menu.Handle, menu.MenuItems, args ) )
                {
                    throw new JSError( JSErrorEnum.IO );
                }

                int selection = User32.TrackPopupMenu( menu.Handle, 0x100, Cursor.Position.X, Cursor.Position.Y, 0, Redline.Core.ParentWindow.Handle, System.IntPtr.Zero );
                if ( selection > 0 )
                {
                    return ( menuCache[ selection ] as BBMenuItem ).RetVal;
                }

                return null;
            }
        }

        private bool ProcessPopUpMenuEx( Dictionary<int, MenuItem> pMenuCache, System.IntPtr pHandle, Menu.MenuItemCollection pCollection, object[] args )
        {
            bool marked = false;
            bool enabled = false;
            foreach ( var item in args )
            {
                var obj = item as IDictionary<string, object>;
                if ( obj == null )
                {
                    return false;
                }

                object cName;
                string menuText;
                if ( !obj.TryGetValue( "cName", out cName ) || (menuText = cName as string) == null )
                {
                    return false;
                }

                // An item is checked only when "bMarked" is the boolean true, and enabled only
                // when "bEnabled" is the boolean true, so leaving out "bEnabled" disables the
                // item.
                bool bMarked = obj.TryGetValue( "bMarked", out object tmpObj1 ) && tmpObj1 is bool
                    && ( marked = (bool)tmpObj1 );
                bool bEnabled = obj.TryGetValue( "bEnabled", out object tmpObj2 ) && tmpObj2 is bool
                    && ( enabled = (bool)tmpObj2 );

                // The return text defaults to the caption; a present "cReturn" must be a string or
                // the whole menu is rejected.
                var retVal = menuText;
                if ( obj.TryGetValue( "cReturn", out object cReturn ) )
                {
                    string _retVal;
                    if ( ( _retVal = cReturn as string ) != null )
                    {
                        retVal = _retVal;
                    }
                    else
                    {
                        return false;
                    }
                }

                var menuItem = new BBMenuItem( menuText, retVal );
                menuItem.Checked = bMarked;
                menuItem.Enabled = bEnabled;
                pCollection.Add( menuItem );
                pMenuCache.Add( menuItem.GetID(), menuItem );

                if ( obj.TryGetValue( "oSubMenu", out object subMenu ) && subMenu != null )
                {
                    object[] args1;
                    // "oSubMenu" can be a list of item objects or a single item object, which is
                    // wrapped into a one-item array.
                    IList<object> subList = subMenu as IList<object>;
                    if ( subList != null )
                    {
                        args1 = subList.ToArray();
                    }
                    else
                    {
                        args1 = new object[] { subMenu };
                    }

                    if ( !ProcessPopUpMenuEx( pMenuCache, pHandle, menuItem.MenuItems, args1 ) )
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Returns the entered text only when the user confirms with OK, and null for any other
        /// result.
        /// </summary>
        public override string PresentResponse( ResponseData pResponse )
        {
            DialogInputBox dialog = new DialogInputBox( pResponse.Title, pResponse.Question, pResponse.Label, pResponse.Password );
            dialog.Image = DialogBoxImageEnu.Message;
            dialog.Value = pResponse.Default;
            if ( dialog.ShowDialog( Redline.Core.ParentWindow ) == DialogResult.OK )
            {
                return dialog.Value;
            }

            return null;
        }

        public override void PreviousView()
        {
            Revu.Application.PreviousView();
        }

        public override void NextView()
        {
            Revu.Application.NextView();
        }

        public override void LaunchURL( AJavaScriptContext pContext, string pURL )
        {
            // Check if open action has access
            if ( !pContext.HasPrivileges() )
            {
                var question = new DialogQuestion();
                question.SetupQuestion(
                        CoreLoc.Translated.StrSecurityWarning,
                        string.Format( CoreLoc.Translated.WarnStrLaunchURL, pURL ),
                        DialogQuestion.DialogQuestionEnum.Allow_Block
                        );
                question.Image = DialogBoxImageEnu.Warning;
                if ( question.ShowDialog( Redline.Core.ParentWindow ) != DialogResult.OK )
                {
                    throw new JSError( JSErrorEnum.Security );
                }                
            }

            // URLs starting with "file" or "javascript" in any letter case are refused even for
            // privileged contexts.
            if ( pURL.ToLowerInvariant().StartsWith( "file" ) || pURL.ToLowerInvariant().StartsWith( "javascript" ) )
            {
                throw new JSError( JSErrorEnum.Security );
            }

            Revu.Application.LaunchURL( pURL, null, false );
        }

        /// <summary>
        /// Maps script object types to the extenders that add host properties to them. The document
        /// extender reads the core's input manager when each provider instance is created.
        /// </summary>
        public override Dictionary<Type, IJSExtender> JSExtenders { get; } = new Dictionary<Type, IJSExtender>
        {
            { typeof(JSIdentity), new JSIdentityExtender() },
            { typeof(JSDoc), new JSDocExtender(Redline.Core.InputManager) }
        };
    }

}
