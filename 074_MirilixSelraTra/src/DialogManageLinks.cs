/*
 * Shows the workbook's live links in a list with one row per link, and lets the user jump to, edit
 * or remove them. On Load, each item in NorveRelAPIManager.LiveLinks is matched to a worksheet by
 * name and then to a cell range, and items with no range are marked broken. Two dictionaries hold
 * state between handlers: GetSheet fills _sheets as a name cache, and Load fills _cellRanges,
 * which DeleteLinks later shrinks. The selection handler reads both to activate the sheet and
 * select the cells in Excel. Edit and remove requests come from the buttons, the context menu and
 * the Delete key, and all of them end at EditLinks or DeleteLinks, which pass the work to the
 * manager. The list is owner-drawn, and the Selection column gets a colour swatch.
 */
#region Usings
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.Office.Interop.Excel;
using Interop = System.Runtime.InteropServices;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Core.Utilities.Office;
using Mirilix.Core.Utilities.UI.Support;
using Mirilix.Core.Localization;
using Mirilix.Core.PDF;
using Mirilix.Core.Graphics;
#endregion

namespace Mirilix.SelraTra
{
    /// <summary>
    /// Provides a dialog to manage Bb Live Links for Excel.
    /// </summary>
    public class DialogManageLinks : Form
    {
        /// <summary>
        /// Manager instance taken from the constructor; edit and remove requests are handed to it.
        /// </summary>
        private NorveRelAPIManager _manager;
        /// <summary>
        /// Maps each listed link to the range found for it on Load. The value is null when the link
        /// is broken, so readers must check for null.
        /// </summary>
        private Dictionary<BbLiveLinkItem, Range> _cellRanges;
        /// <summary>
        /// Cache of worksheets found by name, filled only by GetSheet. A sheet name that was never
        /// found has no entry here.
        /// </summary>
        private Dictionary<string, Worksheet> _sheets;
        /// <summary>
        /// Rows already invalidated once during the current hover pass. The set is emptied whenever
        /// the list view raises Invalidated.
        /// </summary>
        private List<ListViewItem> _compensatedItems = new List<ListViewItem>();
        /// <summary>
        /// Comparer installed as the list's ListViewItemSorter; its column and order are switched
        /// in listViewLiveLinks_ColumnClick.
        /// </summary>
        private ListViewColumnSorter _columnSorter;
        private System.ComponentModel.IContainer components = null;
        private Button buttonOK;
        private Button buttonCancel;
        private DoubleBufferedListView listViewLiveLinks;
        private ColumnHeader columnHeaderCellName;
        private ColumnHeader columnHeaderMeasurement;
        private ColumnHeader columnHeaderSelection;
        private ContextMenuStrip contextMenuStripLinks;
        private ToolStripMenuItem editLinkToolStripMenuItem;
        private ToolStripMenuItem deleteLinkToolStripMenuItem;
        private ColumnHeader columnHeaderWorksheet;
        private ColumnHeader columnHeaderCellCoordinates;
        private ColumnHeader columnHeaderUnits;
        private ColumnHeader columnHeaderQuantity;
        /// <summary>
        /// Repaint delay timer with a 60 ms interval. It is restarted on each column resize, so the
        /// full list repaints only once after the resizing stops.
        /// </summary>
        private Timer timerInvalidate;
        private Button buttonRemove;
        private Button buttonEdit;

        /// <summary>
        /// Constructor for the dialog.
        /// <para>Declares the Dictionaries and transfers Scope of manager from the Main call.</para>
        /// </summary>
        /// <param name="pManager"></param>
        public DialogManageLinks(NorveRelAPIManager pManager)
        {
            // The dictionaries are created before InitializeComponent so they exist before any
            // handler wired there can run.
            _manager = pManager;
            _cellRanges = new Dictionary<BbLiveLinkItem, Range>();
            _sheets = new Dictionary<string, Worksheet>();
            // Creates the controls and applies the designer resources. It must run before
            // LocalizeTextContent, which sets text on these controls.
            InitializeComponent();
            // Overwrites the resource texts applied in InitializeComponent with the current
            // translations.
            LocalizeTextContent();
            _columnSorter = new ListViewColumnSorter();
            this.listViewLiveLinks.ListViewItemSorter = _columnSorter;
            // Lets an invalidation of the list reset the hover bookkeeping in _compensatedItems.
            this.listViewLiveLinks.Invalidated += ListViewLiveLinks_Invalidated;
        }

        /// <summary>
        /// Calls from translations.
        /// </summary>
        private void LocalizeTextContent()
        {
            // Sets every caption from CoreLoc.Translated, so the resource file's strings for these
            // controls are replaced at run time.
            this.buttonCancel.Text = CoreLoc.Translated.StrCancel;
            this.Text = CoreLoc.Translated.StrManageLinks;
            this.buttonEdit.Text = CoreLoc.Translated.StrEdit;
            this.columnHeaderSelection.Text = CoreLoc.Translated.StrSelection;
            this.buttonOK.Text = CoreLoc.Translated.StrOK1;
            this.columnHeaderMeasurement.Text = CoreLoc.Translated.StrMeasurement;
            this.buttonRemove.Text = CoreLoc.Translated.StrRecoverStatusRemove;
            this.columnHeaderQuantity.Text = CoreLoc.Translated.StrQuantity;
            this.editLinkToolStripMenuItem.Text = CoreLoc.Translated.StrEditLink;
            this.columnHeaderUnits.Text = CoreLoc.Translated.StrUnits;
            this.columnHeaderCellCoordinates.Text = CoreLoc.Translated.StrCell;
            this.columnHeaderWorksheet.Text = CoreLoc.Translated.StrWorksheet;
            this.deleteLinkToolStripMenuItem.Text = CoreLoc.Translated.StrRemoveLink;
            this.columnHeaderCellName.Text = CoreLoc.Translated.StrCellName;
        }

        /// <summary>
        /// When the Load is called when Manage Links is clicked, we have to populate the list,
        ///  as well as check for if non-existent (broken) deleted links.
        /// <para>Must also adjust columns and buttons accordingly.</para>
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DialogManageLinks_Load(object sender, EventArgs e)
        {
            // When Cancel is reported as not visible, OK is moved to Cancel's left position so the
            // single button sits at the outer edge.
            if (!this.buttonCancel.Visible)//For showing 1 button only
            {
                this.buttonOK.Left = this.buttonCancel.Left;
            }

            // Each link gets its row and its dictionary entry here. A link that appears twice
            // would make _cellRanges.Add throw, because Dictionary.Add rejects duplicate keys.
            foreach (BbLiveLinkItem item in NorveRelAPIManager.LiveLinks)//Fill the list....
            {
                // May return null when no sheet has this name; LocateRange then receives a null
                // sheet.
                Worksheet sheet = GetSheet(item.SheetName);
                Range range = NorveRelAPIManager.LocateRange(item, sheet);
                // An unresolved range marks the link broken, and the link is refreshed so the row
                // can show that state.
                if (range == null)
                {
                    item.IsLinkBroken = true;
                    item.RefreshDisplay();
                }

                // A broken link is still stored, with a null range, so selecting it later skips
                // range.Select and deleting it passes null to the manager.
                _cellRanges.Add(item, range);
                this.listViewLiveLinks.Items.Add(item);
            }

            // Columns and buttons are laid out only after the rows exist, so column layout can
            // take the filled list into account.
            FormsUtil.LayoutListViewColumns(this.listViewLiveLinks);
            FormAdjustment.AlignFormControlsToLeft(new Control[] { this.buttonRemove, this.buttonEdit });
            FormAdjustment.AdjustFormControlsToRight(new Control[] { buttonOK, buttonCancel });
        }

        /// <summary>
        /// Locate Excel sheet using sheet name
        /// </summary>
        /// <param name="pSheetName"></param>
        /// <returns></returns>
        private Worksheet GetSheet(string pSheetName)
        {
            // A cache hit returns at once. On a miss the workbook's sheets are scanned, and only a
            // match is cached, so an unknown name is scanned again on every call.
            if (_sheets.ContainsKey(pSheetName))
            {
                return _sheets[pSheetName];
            }
            else
            {
                foreach (object obj in NorveRelAPIManager._excelBook.Sheets)
                {
                    // Sheets that are not Worksheet objects are skipped by the as-cast.
                    Worksheet workSheet = obj as Worksheet;
                    if (workSheet != null && workSheet.Name == pSheetName)
                    {
                        _sheets.Add(pSheetName, workSheet);
                        return workSheet;
                    }
                }
            }
            // Reached only when no worksheet in the workbook has the requested name.
            return null;
        }

        /// <summary>
        /// Click on OK closes the form
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            // The OK and Cancel handlers both simply close the form; no changes are applied here.
            this.Close();
        }

        /// <summary>
        /// Click on Cancel closes the form.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Easily Edit links/properties, on click.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void editLinkToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The menu item and the Edit button both go through EditLinks, which checks the
            // selection itself.
            EditLinks();
        }

        /// <summary>
        /// Easily remove links/properties, on click.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void deleteLinkToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The context menu, the Remove button and the Delete key all call DeleteLinks, which
            // asks for confirmation.
            DeleteLinks();
        }

        /// <summary>
        /// A button for removing links.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonRemove_Click(object sender, EventArgs e)
        {
            DeleteLinks();
        }

        /// <summary>
        /// A button for Editing links.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonEdit_Click(object sender, System.EventArgs e)
        {
            EditLinks();
        }

        /// <summary>
        /// Handles the Context Strip Opening.
        /// <para>This basically disables the Edit Link option in the context menu if more than 1 links are selected.</para>
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void contextMenuStripLinks_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // With nothing selected, the menu is not shown at all.
            if (this.listViewLiveLinks.SelectedItems.Count == 0)
            {
                e.Cancel = true;
                return;
            }

            // Edit is allowed only for exactly one selected row; Remove stays enabled for any
            // nonempty selection.
            if (this.listViewLiveLinks.SelectedItems.Count == 1)
                this.editLinkToolStripMenuItem.Enabled = true;
            else
                this.editLinkToolStripMenuItem.Enabled = false;
        }

        /// <summary>
        /// Sorts the list by the clicked column.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void listViewLiveLinks_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // Clicking the current sort column flips the order; clicking another column sorts it
            // ascending. For example, two clicks on column 2 give ascending, then descending.
            if (e.Column == _columnSorter.SortColumn)
            {
                // Reverse the current sort direction for this column.
                if (_columnSorter.Order == SortOrder.Ascending)
                {
                    _columnSorter.Order = SortOrder.Descending;
                }
                else
                {
                    _columnSorter.Order = SortOrder.Ascending;
                }
            }
            else
            {
                // Set the column number that is to be sorted; default to ascending.
                _columnSorter.SortColumn = e.Column;
                _columnSorter.Order = SortOrder.Ascending;
            }

            // Perform the sort with these new sort options.
            this.listViewLiveLinks.Sort();
        }

        /// <summary>
        /// Column headers of the Dialog's List View are drawn the default way.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void listViewLiveLinks_DrawColumnHeader(object sender, DrawListViewColumnHeaderEventArgs e)
        {
            // Headers use the system drawing; only the rows are custom drawn.
            e.DrawDefault = true;
        }

        /// <summary>
        /// Draws the list view item.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void listViewLiveLinks_DrawItem(object sender, DrawListViewItemEventArgs e)
        {
            // The background is painted first so the highlight and the text are drawn on top of
            // it.
            e.DrawBackground();

            if (e.Item.Selected)
            {
                // The highlight starts 4 pixels in from the row's left edge and is 4 pixels
                // narrower, so it ends at the row's right edge.
                Rectangle rect = new Rectangle(e.Bounds.Left + 4, e.Bounds.Top,
                e.Bounds.Width - 4, e.Bounds.Height);
                e.Graphics.FillRectangle(SystemBrushes.Highlight, rect);
                // The item's ForeColor is changed to contrast with the highlight before the text
                // is drawn.
                e.Item.ForeColor = SystemColors.HighlightText;
            }
            else
            {
                e.Item.ForeColor = SystemColors.WindowText;
            }

            // The text is drawn after the colours are set, and the focus rectangle is drawn last
            // so it stays visible.
            e.DrawText();
            e.DrawFocusRectangle();
        }

        /// <summary>
        /// Draws the selected subitem in the list view.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void listViewLiveLinks_DrawSubItem(object sender, DrawListViewSubItemEventArgs e)
        {
            //Instead of having a column for color, place a color square next to the
            //string holding the color
            if (e.ColumnIndex == 6)
            {
                //Visuals
                e.DrawDefault = false;
                // Index 6 is the seventh column added in InitializeComponent, Selection; every
                // other column takes the default drawing in the else branch.
                e.DrawBackground();

                // Repeats the row highlight inside this cell over its full bounds, because
                // DrawDefault is false here.
                if (e.Item.Selected)
                {
                    Rectangle rect = new Rectangle(e.Bounds.Left, e.Bounds.Top,
                                                    e.Bounds.Width, e.Bounds.Height);
                    e.Graphics.FillRectangle(SystemBrushes.Highlight, rect);
                    e.SubItem.ForeColor = SystemColors.HighlightText;
                }
                else
                {
                    e.SubItem.ForeColor = SystemColors.WindowText;
                }
                // The text is drawn before the swatch, so the swatch is painted over the text
                // area.
                e.DrawText();

                //Special behavior
                var containsColor = e.SubItem.Text.Contains("Color");
                // Both the literal word and the translated word are checked, so the swatch appears
                // for either text.
                var containsTranslatedColor = e.SubItem.Text.Contains(CoreLoc.Translated.StrColor);
                if (containsColor || containsTranslatedColor)
                {
                    // Only rows that are BbLiveLinkItem have a colour to show; other rows get just
                    // the text.
                    var item = e.Item as BbLiveLinkItem;
                    if (item != null)
                    {
                        string firstPartLine = string.Empty;
                        // The prefix ends two characters past the colour word. For "Line Color:
                        // Red", IndexOf("Color") is 5 and 5 + 7 = 12, so the prefix is "Line
                        // Color: ".
                        if (containsTranslatedColor)
                            firstPartLine = e.SubItem.Text.Substring(0,
                                e.SubItem.Text.IndexOf(CoreLoc.Translated.StrColor) +
                                (CoreLoc.Translated.StrColor.Length + 2));
                        else
                            firstPartLine = e.SubItem.Text.Substring(0,
                                e.SubItem.Text.IndexOf("Color") + 7);

                        // The prefix's pixel width puts the swatch just after the label, in place
                        // of the text that follows it.
                        var measure = TextRenderer.MeasureText(firstPartLine, listViewLiveLinks.Font);

                        // The brush is disposed when the block ends; its ARGB value comes from the
                        // link's ColorOfFilter.
                        using (var _BrushFore = new SolidBrush(Color.FromArgb(item.ColorOfFilter(null))))
                        {
                            // Clipping to the cell keeps the swatch from drawing over the next
                            // column when the cell is narrow.
                            e.Graphics.SetClip(e.Bounds);
                            // Sizes scale with the high-resolution factor. At 1.5, the swatch is
                            // (int)16.5 = 16 pixels and the margin is (int)10.5 = 10 pixels.
                            int colorSize = (int)(11f * FormsUtil.ScaleFactorHiRes);
                            int colorMargin = (int)(7f * FormsUtil.ScaleFactorHiRes);
                            var rect = new Rectangle(e.Bounds.Left + measure.Width + colorMargin,
                                e.Bounds.Y + 3, colorSize, colorSize);
                            e.Graphics.FillRectangle(_BrushFore, rect);
                            // The clip is reset so later drawing in the same paint pass is not
                            // limited to this cell.
                            e.Graphics.ResetClip();
                        }
                    }
                }
            }
            else
            {
                // Columns other than Selection are drawn by the system.
                e.DrawDefault = true;
            }
        }

        /// <summary>
        /// Invalidates an item the mouse moves over once, so that it is redrawn.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void listViewLiveLinks_MouseMove(object sender, MouseEventArgs e)
        {
            // Each row under the cursor is repainted only once until the set is cleared, which
            // keeps repeated mouse moves from invalidating it again.
            ListViewItem item = this.listViewLiveLinks.GetItemAt(e.X, e.Y);
            if (item != null && !this._compensatedItems.Contains(item))
            {
                this.listViewLiveLinks.Invalidate(item.Bounds);
                this._compensatedItems.Add(item);
            }
        }

        /// <summary>
        /// This uses the above to clear out all the compensation.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ListViewLiveLinks_Invalidated(object sender, InvalidateEventArgs e)
        {
            // Any invalidation of the list empties the set, so rows can be repainted again on the
            // next hover.
            this._compensatedItems.Clear();
        }

        /// <summary>
        /// if the Column Widths are changed we want to restart the invalidation Timer (60 ms interval).
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void listViewLiveLinks_ColumnWidthChanged(object sender, ColumnWidthChangedEventArgs e)
        {
            // Stopping before starting resets the interval, so a drag that changes the width many
            // times leads to one repaint 60 ms after the last change.
            this.timerInvalidate.Stop();
            this.timerInvalidate.Start();
        }

        /// <summary>
        /// Begins the list view update on a timer.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void timerInvalidate_Tick(object sender, EventArgs e)
        {
            // The timer is stopped first so each restart leads to a single full invalidation.
            this.timerInvalidate.Stop();
            this.listViewLiveLinks.Invalidate();
        }

        /// <summary>
        /// Highlights a range of cells in the spreadsheet that are selected in the DialogManageLinks.
        /// <para>When a single link is selected, this will also show the highlighted range in the Excel workbook/sheet.</para>
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void listViewLiveLinks_SelectedIndexChanged(object sender, EventArgs e)
        {
            ListView.SelectedListViewItemCollection collection = this.listViewLiveLinks.SelectedItems;
            // Excel is driven only for a single selection; multiple selections update the buttons
            // only.
            if (collection != null && collection.Count == 1)
            {
                foreach (ListViewItem item in collection)
                {
                    BbLiveLinkItem link = item as BbLiveLinkItem;
                    if (link != null)
                    {
                        // Only links recorded on Load are looked up here.
                        if (this._cellRanges.ContainsKey(link))
                        {
                            try
                            {
                                // The sheet comes from the _sheets cache. A link whose sheet was
                                // never found has no entry, so the indexer throws and the catch
                                // below logs the error.
                                Worksheet sheet = (Worksheet)_sheets[link.SheetName];
                                // The sheet is activated before the range is selected, so the
                                // selection happens on the active sheet.
                                sheet.Activate();


                                Range range = (Range)_cellRanges[link];
                                // Broken links have a null range, so only the sheet is activated
                                // for them.
                                if (range != null)
                                {
                                    range.Select();
                                }
                            }
                            catch (Exception ex)
                            {
                                NorveRelAPIManager.log.Err("ListViewSelection", "", ex);
                            }
                        }
                    }
                }
            }

            // Remove is enabled for any selection and Edit only for exactly one, which matches the
            // context menu rule.
            if (collection != null && collection.Count > 0)
            {
                if (collection.Count == 1)
                {
                    this.buttonEdit.Enabled = true;
                }
                else
                {
                    this.buttonEdit.Enabled = false;
                }
                this.buttonRemove.Enabled = true;
            }
            else
            {
                this.buttonRemove.Enabled = false;
                this.buttonEdit.Enabled = false;
            }
        }

        /// <summary>
        /// Keyboard Shortcut for Deletion Item Links.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void listViewLiveLinks_KeyDown(object sender, KeyEventArgs e)
        {
            // Delete goes through the same confirmed path as the Remove button.
            if (e.KeyCode == Keys.Delete)
            {
                DeleteLinks();
            }
        }

        /// <summary>
        /// Edit links and properties of user selected manage links.
        /// </summary>
        private void EditLinks()
        {
            // Runs only for exactly one selected row. The manager is called with no arguments, so
            // it works out for itself which link is meant.
            if (this.listViewLiveLinks.SelectedItems.Count != 1) 
                return;

            _manager.EditWorksheetPropertyLink();
        }

        /// <summary>
        /// Deletes dialog listed links, on click
        /// <para>Asks the user for confirmation first.</para>
        /// </summary>
        private void DeleteLinks()
        {
            // With nothing selected, no confirmation dialog is shown.
            if (this.listViewLiveLinks.SelectedItems.Count == 0) 
                return;

            string ask = CoreLoc.Translated.StrRemoveConfirm;
            string title = CoreLoc.Translated.StrRemoveCaption;


            // The dialog is owned by this form, so it stays in front of it.
            DialogResult dr = MessageBox.Show(this, ask, title, MessageBoxButtons.YesNo);

            //this runs the removal request
            if (dr == DialogResult.Yes)
            {
                // The selected links are copied first, because removing rows from the list changes
                // SelectedItems during the loop.
                List<BbLiveLinkItem> removeList = new List<BbLiveLinkItem>();
                foreach (ListViewItem item in this.listViewLiveLinks.SelectedItems)
                {
                    var link = item as BbLiveLinkItem;
                    if (link != null)
                    {
                        removeList.Add(link);
                    }
                }

                foreach (BbLiveLinkItem removeItem in removeList)
                {
                    // Each link is removed from the list and from _cellRanges before the manager
                    // is told. A range still found in _cellRanges is handed on, otherwise null.
                    this.listViewLiveLinks.Items.Remove(removeItem);
                    Range range = null;
                    if (_cellRanges.ContainsKey(removeItem))
                    {
                        range = _cellRanges[removeItem];
                        _cellRanges.Remove(removeItem);
                    }
                    _manager.RemoveLinkHelper(removeItem, range, false, true);
                }
            }
        }

        /// <summary>
        /// Disposes the components of the form.
        /// </summary>
        /// <param name="disposing">true to release managed resources.</param>
        protected override void Dispose(bool disposing)
        {
            // Only managed components, such as the context menu and the timer, are disposed here,
            // and only when disposing is true.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogManageLinks));
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.listViewLiveLinks = new Mirilix.SelraTra.DoubleBufferedListView();
            this.columnHeaderCellName = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderCellCoordinates = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderWorksheet = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderMeasurement = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderUnits = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderQuantity = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderSelection = new System.Windows.Forms.ColumnHeader();
            this.contextMenuStripLinks = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.editLinkToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteLinkToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.timerInvalidate = new System.Windows.Forms.Timer(this.components);
            this.buttonRemove = new System.Windows.Forms.Button();
            this.buttonEdit = new System.Windows.Forms.Button();
            this.contextMenuStripLinks.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // listViewLiveLinks
            // 
            resources.ApplyResources(this.listViewLiveLinks, "listViewLiveLinks");
            this.listViewLiveLinks.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderCellName,
            this.columnHeaderCellCoordinates,
            this.columnHeaderWorksheet,
            this.columnHeaderMeasurement,
            this.columnHeaderUnits,
            this.columnHeaderQuantity,
            this.columnHeaderSelection});
            this.listViewLiveLinks.ContextMenuStrip = this.contextMenuStripLinks;
            this.listViewLiveLinks.FullRowSelect = true;
            this.listViewLiveLinks.Name = "listViewLiveLinks";
            this.listViewLiveLinks.OwnerDraw = true;
            this.listViewLiveLinks.UseCompatibleStateImageBehavior = false;
            this.listViewLiveLinks.View = System.Windows.Forms.View.Details;
            this.listViewLiveLinks.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listViewLiveLinks_ColumnClick);
            this.listViewLiveLinks.ColumnWidthChanged += new System.Windows.Forms.ColumnWidthChangedEventHandler(this.listViewLiveLinks_ColumnWidthChanged);
            this.listViewLiveLinks.DrawColumnHeader += new System.Windows.Forms.DrawListViewColumnHeaderEventHandler(this.listViewLiveLinks_DrawColumnHeader);
            this.listViewLiveLinks.DrawItem += new System.Windows.Forms.DrawListViewItemEventHandler(this.listViewLiveLinks_DrawItem);
            this.listViewLiveLinks.DrawSubItem += new System.Windows.Forms.DrawListViewSubItemEventHandler(this.listViewLiveLinks_DrawSubItem);
            this.listViewLiveLinks.SelectedIndexChanged += new System.EventHandler(this.listViewLiveLinks_SelectedIndexChanged);
            this.listViewLiveLinks.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listViewLiveLinks_KeyDown);
            this.listViewLiveLinks.MouseMove += new System.Windows.Forms.MouseEventHandler(this.listViewLiveLinks_MouseMove);
            // 
            // columnHeaderCellName
            // 
            resources.ApplyResources(this.columnHeaderCellName, "columnHeaderCellName");
            // 
            // columnHeaderCellCoordinates
            // 
            resources.ApplyResources(this.columnHeaderCellCoordinates, "columnHeaderCellCoordinates");
            // 
            // columnHeaderWorksheet
            // 
            resources.ApplyResources(this.columnHeaderWorksheet, "columnHeaderWorksheet");
            // 
            // columnHeaderMeasurement
            // 
            resources.ApplyResources(this.columnHeaderMeasurement, "columnHeaderMeasurement");
            // 
            // columnHeaderUnits
            // 
            resources.ApplyResources(this.columnHeaderUnits, "columnHeaderUnits");
            // 
            // columnHeaderQuantity
            // 
            resources.ApplyResources(this.columnHeaderQuantity, "columnHeaderQuantity");
            // 
            // columnHeaderSelection
            // 
            resources.ApplyResources(this.columnHeaderSelection, "columnHeaderSelection");
            // 
            // contextMenuStripLinks
            // 
            this.contextMenuStripLinks.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.contextMenuStripLinks.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.editLinkToolStripMenuItem,
            this.deleteLinkToolStripMenuItem});
            this.contextMenuStripLinks.Name = "contextMenuStripLinks";
            resources.ApplyResources(this.contextMenuStripLinks, "contextMenuStripLinks");
            this.contextMenuStripLinks.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStripLinks_Opening);
            // 
            // editLinkToolStripMenuItem
            // 
            this.editLinkToolStripMenuItem.Name = "editLinkToolStripMenuItem";
            resources.ApplyResources(this.editLinkToolStripMenuItem, "editLinkToolStripMenuItem");
            this.editLinkToolStripMenuItem.Click += new System.EventHandler(this.editLinkToolStripMenuItem_Click);
            // 
            // deleteLinkToolStripMenuItem
            // 
            this.deleteLinkToolStripMenuItem.Name = "deleteLinkToolStripMenuItem";
            resources.ApplyResources(this.deleteLinkToolStripMenuItem, "deleteLinkToolStripMenuItem");
            this.deleteLinkToolStripMenuItem.Click += new System.EventHandler(this.deleteLinkToolStripMenuItem_Click);
            // 
            // timerInvalidate
            // 
            this.timerInvalidate.Interval = 60;
            this.timerInvalidate.Tick += new System.EventHandler(this.timerInvalidate_Tick);
            // 
            // buttonRemove
            // 
            resources.ApplyResources(this.buttonRemove, "buttonRemove");
            this.buttonRemove.Name = "buttonRemove";
            this.buttonRemove.UseVisualStyleBackColor = true;
            this.buttonRemove.Click += new System.EventHandler(this.buttonRemove_Click);
            // 
            // buttonEdit
            // 
            resources.ApplyResources(this.buttonEdit, "buttonEdit");
            this.buttonEdit.Name = "buttonEdit";
            this.buttonEdit.UseVisualStyleBackColor = true;
            this.buttonEdit.Click += new System.EventHandler(this.buttonEdit_Click);
            // 
            // DialogManageLinks
            // 
            this.AcceptButton = this.buttonOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.Controls.Add(this.buttonEdit);
            this.Controls.Add(this.buttonRemove);
            this.Controls.Add(this.listViewLiveLinks);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.Name = "DialogManageLinks";
            this.ShowIcon = false;
            this.Load += new System.EventHandler(this.DialogManageLinks_Load);
            this.contextMenuStripLinks.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
