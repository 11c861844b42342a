/*
 * Edits table cells in place with a single phantom text box and sets the rules for checkbox edits
 * in the model table tab. The box is placed over a text subitem, and the pair
 * _editNode/_editColumn records which cell it belongs to. EndTextEdit either discards the text or
 * runs it through the annotation's text processor and stores it as the part name or a metadata
 * value. It suppresses redraw around the write and restores the vertical scroll offset afterwards.
 * The file also supplies a fixed list of render-mode dropdown entries and two document-context
 * containers that copy themselves when cloned.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Web.Services.Description;
using Mirilix.Core;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Interop;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.DataStructures;
using DradeZa.PDFGraphics3D.Scene;
using Mirilix.Revu.Model.Core;
using Mirilix.Revu.ViewModel;
using Mirilix.Windows.Dialogs.Labels;
using Mirilix.Windows.Dock;
using Mirilix.Windows.Mip.MipControl;
using Mirilix.Windows.Support.Annotations.RichText;
using Mirilix.Windows.Support.Annotations.TextHighlighter;
using Mirilix.Windows.Support.Documents.Organizer;
using Mirilix.Windows.Tabs.Aideal;
using Mirilix.Windows.Tabs.Aideal.List;
using Mirilix.Windows.Tabs.Files;
using Mirilix.Windows.Tabs.Model3D;
using Mirilix.Windows.UI.WinForms.Controls.TreeListView;
using Mirilix.Windows.UI.WinForms.Dialogs;
using Image = DradeZa.Image;
using TLVirtualSortOrder = Mirilix.Windows.UI.WinForms.Controls.TreeListView.TLView.TLVirtualSortOrder;
using Mirilix.Core.Framework.DocumentView;
using System.Collections.Immutable;
using Mirilix.Core.Graphics;
using Mirilix.Revu.Model.PDF;
using Mirilix.Windows.Routing.PDFGraphics3D;
using Polyline3D = DradeZa.PDFGraphics3D.Polyline3D;

namespace Mirilix.Windows.Tabs
{
    public partial class DockTabModelTable : DockTab
    {
        /// <summary>
        /// Matches any single carriage return or line feed character.
        /// </summary>
        private static readonly Regex _newlineRegex = new Regex(@"[\r\n]");

        #region methods

        /// <summary>
        /// Lays the phantom box exactly over the cell being edited, using the subitem's location
        /// moved down by the tool strip's height and the subitem's width and height. It does
        /// nothing when no edit is active or the edited column is not a text-box subitem.
        /// </summary>
        private void ResizeTextBox()
        {
            if (_editNode == null)
                return;
            var subitem = _editNode.GetSubItem(_editColumn) as TLSubItemTextbox;
            if (subitem == null)
                return;
            Point p = subitem.Location;
            _phantomTextBox.Location = new Point(p.X, p.Y + ToolStrip.Height);
            _phantomTextBox.Width = subitem.Width;
            _phantomTextBox.Height = subitem.Height;
        }

        /// <summary>
        /// Text is stored only when pForced is false, an edit is active, the cell is a text-box
        /// subitem and its row's scene node has an annotation. In every case the edit state is
        /// cleared and the box is hidden afterwards.
        /// </summary>
        private void EndTextEdit(bool pForced)
        {
            if (_editNode != null && !pForced && _editNode.GetSubItem(_editColumn) is TLSubItemTextbox subitem)
            {
                SceneNode node = subitem.Parent.Tag as SceneNode;
                Annotation annot = node.Annotation;
                if (annot != null)
                {
                    // The scroll offset is captured before the write so the rows do not jump once
                    // it is put back below.
                    int offset = TLView.VScrollOffset;
                    try
                    {
                        // WM_SETREDRAW false stops the tree view from painting while the value is
                        // written and the scroll position is reset.
                        User32.SendMessage(TLView.Handle, (uint)WinMsg.WM_SETREDRAW, false, IntPtr.Zero);
                        // Use ProcessTextOut because we are the "UI" that requested a change. Some annotations have custom
                        // processors that manage stuff that ProcessSubjectOut can't handle :/
                        string newValue = annot.ProcessTextOut(_phantomTextBox.Text);
                        if (subitem.Column == ColumnName)
                        {
                            SetPartName(node, newValue);
                        }
                        else if (subitem.Column is TLColumn3DMetadata mcol)
                        {
                            // When the dictionary is null or the key is absent, the value counts
                            // as changed and is always written. For example, typing the same text
                            // back into an existing key skips the write.
                            Dictionary<string, string> metadata = GetMetadataDict(node);
                            bool unchanged = false;
                            if (metadata != null && metadata.TryGetValue(mcol.Key, out string oldValue))
                            {
                                unchanged = (oldValue == newValue);
                            }
                            if (!unchanged)
                            {
                                // The edit is stored under the localized "edit metadata column"
                                // string; the last argument is passed as false.
                                SetPartMetadata(node, CoreLoc.Translated.StrEditMetadataColumn, mcol.Key, newValue, false);
                            }
                        }
                        // can not use ensureColumnVisible, because the ScrollBar is somehow disabled anyway, because ListView does it differently
                        // hack for this is to set ScrollValue to self, fixes the display 
                        TLView.VScrollBar.Value = -offset;
                        // The scroll bar value is set to the negated offset and VScrollOffset is
                        // set to the positive offset.
                        TLView.VScrollOffset = offset;
                    }
                    finally
                    {
                        // Redraw is re-enabled in finally, so an exception from the value
                        // processing or the setters cannot leave the view frozen.
                        User32.SendMessage(TLView.Handle, (uint)WinMsg.WM_SETREDRAW, true, IntPtr.Zero);
                    }
                    ((IRefreshView)Redline.Core).DoViewRefresh(annot.Document, GraphicsUtil.RefreshFlags.ViewOnly);
                }
            }
            // The edit state is cleared before the box is hidden, so the Leave that hiding
            // raises finds no edit to commit.
            _editNode = null;
            _editColumn = -1;
            _phantomTextBox.Visible = false;
        }

        /// <summary>
        /// Leaving the box commits the edit. Because EndTextEdit clears the state before hiding the
        /// box, the Leave raised by that hiding finds nothing to commit.
        /// </summary>
        private void TextBoxPhantomLeave(object sender, EventArgs e)
        {
            EndTextEdit(false);
        }

        /// <summary>
        /// Enter never inserts a newline, because the key press is always suppressed. In a
        /// single-line box Enter also commits, while in a multiline box it does nothing further and
        /// the edit stays open.
        /// </summary>
        private void TextBoxPhantomKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                e.SuppressKeyPress = true;     //prevent new line into field contents when pressing Enter
                if (!_phantomTextBox.MultiLine) //ignore Enter if multiline since our whole reason for being here is to support multiline
                {
                    EndTextEdit(false);
                    e.Handled = true;
                    return;
                }
            }
            else if (e.KeyCode == Keys.Escape)
            {
                // Escape discards the typed text, because EndTextEdit is called with true.
                EndTextEdit(true);
                return;
            }
            else if (e.Control && e.KeyCode == Keys.A)
            {
                // allow ctrl+a to select all, not delete all of the scene annotation tree
                if (_phantomTextBox.MultiLine)
                {
                    // Marking the key handled keeps Ctrl+A from reaching the tree view. This only
                    // happens in multiline mode; in a single-line box the keystroke passes through
                    // unchanged.
                    e.Handled = true;
                    _phantomTextBox.SelectAll();
                }
            }
        }

        /// <summary>
        /// Redraws the table by calling RefreshDisplay.
        /// </summary>
        private void cbw()
        {
            RefreshDisplay();
        }

        /// <summary>
        /// Vetoes a checkbox toggle by setting e.Cancel. This happens when the row is not an
        /// AnnotationMarkup or its document forbids commenting. It also happens when the document
        /// is a temporary remote one, or when a remote document cannot checkmark others' markups
        /// and this markup is read-only. Every other case lets the toggle proceed.
        /// </summary>
        private void DTMOnCheckBoxCheckChanged(TLSubItemCheckbox pCheckBox, TLSubItemCheckbox.TLSubItemCheckBoxEventArgs e)
        {
            var annot = pCheckBox.Parent.Tag as AnnotationMarkup;
            if (annot == null)
            {
                e.Cancel = true;
                return;
            }

            if (!annot.Document.DocSecurityFlags.CanComment)
            {
                e.Cancel = true;
                return;
            }
            if (annot.Document.IsTempRemote)
            {
                e.Cancel = true;
                return;
            }
            // Both conditions must hold: a read-only markup on a remote document that does support
            // checkmarking others' markups is still allowed.
            if (annot.Document.RemoteDocument is not null &&
                !annot.Document.RemoteDocument.SupportsCheckmarkOthersMarkups && annot.ReadOnly)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Any mouse press in the tree view closes an open rich-text popup.
        /// </summary>
        private void TLViewMouseDown(object sender, MouseEventArgs e)
        {
            if (DialogRichTextPopup.RichTextPopupVisible)
            {
                DialogRichTextPopup.ClosePopup();
            }
        }

        #endregion
    }

    /// <summary>
    /// Pairs a 3D render mode with its display text; ToString returns the text, so a list control
    /// shows the label rather than the type name.
    /// </summary>
    public class RenderModeMenuItem
    {
        public PDFGraphics3D.RenderMode3D.RenderModeEnum RenderMode;
        public string String;
        public RenderModeMenuItem(PDFGraphics3D.RenderMode3D.RenderModeEnum renderMode, string s)
        {
            RenderMode = renderMode;
            String = s;
        }

        public override string ToString()
        {
            return String;
        }

        /// <summary>
        /// Built once when the type is first used, so each label keeps the localized string read at
        /// that moment. The array order is the order in which the entries appear in a dropdown.
        /// </summary>
        public static object[] RenderModeDropdownObjects =
        {
            new RenderModeMenuItem(PDFGraphics3D.RenderMode3D.RenderModeEnum.None,
                CoreLoc.Translated.StrBlendModeNone),
            new RenderModeMenuItem(PDFGraphics3D.RenderMode3D.RenderModeEnum.Shaded,
                CoreLoc.Translated.StrLineStyleSolid),
            new RenderModeMenuItem(PDFGraphics3D.RenderMode3D.RenderModeEnum.SolidWireframe,
                CoreLoc.Translated.StrSolidWireframe),
            new RenderModeMenuItem(PDFGraphics3D.RenderMode3D.RenderModeEnum.Transparent,
                CoreLoc.Translated.StrTransparent),
            new RenderModeMenuItem(PDFGraphics3D.RenderMode3D.RenderModeEnum.TransparentWireframe,
                CoreLoc.Translated.StrTransparentWireframe),
            new RenderModeMenuItem(PDFGraphics3D.RenderMode3D.RenderModeEnum.BoundingBox,
                CoreLoc.Translated.StrBoundingBox),
            new RenderModeMenuItem(PDFGraphics3D.RenderMode3D.RenderModeEnum.TransparentBoundingBox,
                CoreLoc.Translated.StrTransparentBoundingBox),
            new RenderModeMenuItem(PDFGraphics3D.RenderMode3D.RenderModeEnum.TransparentBoundingBoxOutline,
                CoreLoc.Translated.StrTransparentBoundingBoxOutline),
            new RenderModeMenuItem(PDFGraphics3D.RenderMode3D.RenderModeEnum.Wireframe,
                CoreLoc.Translated.StrWireframe),
            new RenderModeMenuItem(PDFGraphics3D.RenderMode3D.RenderModeEnum.ShadedWireframe,
                CoreLoc.Translated.StrShadedWireframe),
            new RenderModeMenuItem(PDFGraphics3D.RenderMode3D.RenderModeEnum.HiddenWireframe,
                CoreLoc.Translated.StrHiddenWireframe),
            new RenderModeMenuItem(PDFGraphics3D.RenderMode3D.RenderModeEnum.RenderedVertices,
                CoreLoc.Translated.StrVertices),
            new RenderModeMenuItem(PDFGraphics3D.RenderMode3D.RenderModeEnum.ShadedVertices,
                CoreLoc.Translated.StrShadedVertices),
            new RenderModeMenuItem(PDFGraphics3D.RenderMode3D.RenderModeEnum.Illustration,
                CoreLoc.Translated.StrIllustration),
            new RenderModeMenuItem(PDFGraphics3D.RenderMode3D.RenderModeEnum.SolidOutline,
                CoreLoc.Translated.StrSolidOutline),
            new RenderModeMenuItem(PDFGraphics3D.RenderMode3D.RenderModeEnum.ShadedIllustration,
                CoreLoc.Translated.StrShadedIllustration)
        };
    }
	#region Context Classes

	/// <summary>
	/// Per-document map from a string key to a TLColumn. Clone copies the entries into a new
	/// dictionary that holds the same TLColumn objects, uses the default key comparer and ignores
	/// the new context argument.
	/// </summary>
	public class MetadataColumnDictionary : Dictionary<string, TLColumn>, IDocumentContextData
	{
		public MetadataColumnDictionary(Dictionary<string, TLColumn> data) : base(data) { }

		public MetadataColumnDictionary() { }

        public IDocumentContextData Clone(IDocumentContextCore newDocumentContext)
		{
			return new MetadataColumnDictionary(this);
		}
	}

	/// <summary>
	/// Per-document ordered list of column names. Clone returns a new list with the same strings in
	/// the same order and ignores the new context argument.
	/// </summary>
	public class ColumnDisplayOrderList : List<string>, IDocumentContextData
	{
		public ColumnDisplayOrderList(IEnumerable<string> collection) : base(collection) { }

		public IDocumentContextData Clone(IDocumentContextCore newDocumentContext)
		{
			return new ColumnDisplayOrderList(this);
		}
	}

	#endregion
}
