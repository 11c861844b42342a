/*
 * Shows a drop-down list of formula names in three groups, variables, constants and functions, and
 * tracks a typed prefix to select the best match. The owner fills it with SetItems, starts a
 * session with Initialize, and feeds keystrokes through AppendChar and SubtractChar. Each of these
 * calls selects the first item whose text starts with the buffer. Double-click, Return or Space
 * resets the drop-down and raises AutoCompleteSelection with the chosen text, and Escape only
 * resets it. Between sessions the buffer, the bracket flag and the selection are shared state that
 * Reset clears.
 */
using System;
using System.Collections.Generic;
using System.Text;

using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

using Mirilix.Utilities.GUI.Support;
using DradeZa;

namespace Mirilix.Framework.Dialogs.Markup.Column.Panels.Formula
{
  class FormulaAutoCompleteDropDown : ToolStripDropDown
  {
    private ListView _ListView = null;
    private ListViewGroup _LVGVariables = null;
    private ListViewGroup _LVGConstants = null;
    private ListViewGroup _LVGFunctions = null;

    /// <summary>
    /// Prefix typed since the session began; UpdateSelection matches item text against it.
    /// </summary>
    private StringBuilder _Buffer;
    /// <summary>
    /// Set when the session began with a bracket; it limits matching to the variables group until
    /// Reset.
    /// </summary>
    private bool _NoIdentifierStall;

    /// <summary>
    /// Raised with the chosen item text after Reset has already run.
    /// </summary>
    public event HandlerString AutoCompleteSelection;

    #region Constructor
    /// <summary>
    /// Builds a fixed-size, owner-drawn details list in the text box's font, with one column and
    /// three groups, and hosts it as the only item. AutoClose is off, so the drop-down stays open
    /// until Reset closes it.
    /// </summary>
    public FormulaAutoCompleteDropDown(TextBox pTextBox)
    : base()
    {
      //Setup dropdown from scratch
      this.AutoClose = false;
      this.AutoSize = true;

      //Create listview container
      _ListView = new ListView();
      _ListView.Width = FormsUtil.ScaleUIHiRes(250);
      _ListView.Height = FormsUtil.ScaleUIHiRes(350);
      _ListView.BorderStyle = BorderStyle.None;
      _ListView.View = System.Windows.Forms.View.Details;
      _ListView.ShowGroups = true;
      _ListView.HeaderStyle = ColumnHeaderStyle.None;
      _ListView.FullRowSelect = true;
      _ListView.MultiSelect = false;
      // HideSelection off keeps the selected match highlighted when the list does not have focus.
      _ListView.HideSelection = false;

      // Only DrawSubItem is handled; in details view with one column, every row is painted there.
      _ListView.OwnerDraw = true;
      _ListView.DrawSubItem += new DrawListViewSubItemEventHandler(_ListView_DrawSubItem);
      _ListView.MouseDoubleClick +=new MouseEventHandler(_ListView_MouseDoubleClick);
      _ListView.KeyDown += new KeyEventHandler(_ListView_KeyDown);
      _ListView.PreviewKeyDown += new PreviewKeyDownEventHandler(_ListView_PreviewKeyDown);

      _ListView.Font = pTextBox.Font;

      //Add columns to listview
      _ListView.Columns.Add("Item");

      //Create variables group
      _LVGVariables = new ListViewGroup(Properties.Resources.StrVariables, HorizontalAlignment.Left);

      //Create constants group
      _LVGConstants = new ListViewGroup(Properties.Resources.StrConstants, HorizontalAlignment.Left);

      //Create functions group
      _LVGFunctions = new ListViewGroup(Properties.Resources.StrFunctions, HorizontalAlignment.Left);

      //Add groups to listview
      _ListView.Groups.AddRange(new ListViewGroup[] { _LVGVariables, _LVGConstants, _LVGFunctions });

      //Create hosting tool strip item
      ToolStripControlHost toolStrip = new ToolStripControlHost(_ListView);

      // Zero margin and padding make the host fit the list exactly.
      toolStrip.Margin = Padding.Empty;
      toolStrip.Padding = Padding.Empty;
      toolStrip.AutoSize = true;
      toolStrip.AutoToolTip = false;

      //Modify toolstrip container to host listview
      this.Items.Clear();
      this.Items.Add(toolStrip);

      //Aggregated ListView so autoresize changes
      _ListView.Parent = this;

      //Set up reusable buffer
      _Buffer = new StringBuilder();
      _NoIdentifierStall = false;
    }

    #endregion

    #region Properties

    /// <summary>
    /// Direct reference to dropdown listview control for convenience.
    /// </summary>
    public ListView ListView
    {
      get { return _ListView; }
    }

    #endregion

    #region Methods

    public void SetItems(List<string> pVariables, List<string> pConstants, List<string> pFunctions)
    {
      // Items are replaced wholesale: each list is copied and sorted on its own, then added as
      // variables, constants and functions, so Items indices run through the groups in that order,
      // which ForceUp and ForceDown step along.
      _ListView.Items.Clear();

      string[] var = pVariables.ToArray();
      Array.Sort(var);

      string[] con = pConstants.ToArray();
      Array.Sort(con);

      string[] func = pFunctions.ToArray();
      Array.Sort(func);

      try
      {
        // BeginUpdate stops redrawing per item; EndUpdate in finally restores painting even if an
        // add throws.
        _ListView.BeginUpdate();

        foreach (var v in var)
          _ListView.Items.Add(new ListViewItem(v, 0, _LVGVariables));

        foreach (var c in con)
          _ListView.Items.Add(new ListViewItem(c, 0, _LVGConstants));

        foreach (var f in func)
          _ListView.Items.Add(new ListViewItem(f, 0, _LVGFunctions));
      }
      finally
      {
        _ListView.EndUpdate();
      }
    }

    public void Reset()
    {
      // Clearing the buffer, selection and bracket flag readies the next session, since Initialize
      // appends to the buffer rather than replacing it.
      _Buffer.Clear();
      _ListView.SelectedItems.Clear();
      _NoIdentifierStall = false;

      if (this.Visible)
        this.Close();
    }

    public void Initialize(string pTrackerText)
    {
      switch (pTrackerText)
      {
        //Bracket will not detect identifiers, should move immediately into a function by design
        case "[":
          // The bracket itself is not buffered, so the empty prefix matches every name and the
          // first variable is selected.
          _NoIdentifierStall = true;
          break;
        default:
          _Buffer.Append(pTrackerText);
          break;
      }

      UpdateSelection();
    }

    public void AppendChar(string pChar)
    {
      _Buffer.Append(pChar);
      UpdateSelection();
    }

    public void SubtractChar()
    {
      // Backspace on an empty buffer leaves it empty but still selects again.
      if (_Buffer.Length > 0)
        _Buffer.Length -= 1;
      UpdateSelection();
    }

    /// <summary>
    /// Moves the selection one row up across all groups; selecting an item deselects the others
    /// because MultiSelect is off.
    /// </summary>
    public void ForceUp()
    {
      ListViewItem item = null;
      if ((_ListView.SelectedItems != null) && (_ListView.SelectedItems.Count == 1))
        item = _ListView.SelectedItems[0];

      if (item != null)
      {
        // At the first item the selection stays put.
        if (item.Index > 0)
        {
          item = _ListView.Items[item.Index - 1];
          item.Selected = true;
          item.EnsureVisible();
        }
      }
      else
      {
        // With no selection, the first item is picked.
        item = _ListView.Items[0];
        item.Selected = true;
        item.EnsureVisible();
      }
    }

    public void ForceDown()
    {
      ListViewItem item = null;
      if ((_ListView.SelectedItems != null) && (_ListView.SelectedItems.Count == 1))
        item = _ListView.SelectedItems[0];

      if (item != null)
      {
        // At the last item the selection stays put.
        if (item.Index < (_ListView.Items.Count - 1))
        {
          item = _ListView.Items[item.Index + 1];
          item.Selected = true;
          item.EnsureVisible();
        }
      }
      else
      {
        item = _ListView.Items[0];
        item.Selected = true;
        item.EnsureVisible();
      }
    }

    /// <summary>
    /// Text of the selected item, or an empty string when nothing matches; the accept handlers
    /// treat empty as nothing to insert.
    /// </summary>
    public string AutoCompletedText
    {
      get
      {
        ListViewItem item = null;
        if ((_ListView.SelectedItems != null) && (_ListView.SelectedItems.Count == 1))
          item = _ListView.SelectedItems[0];

        if (item != null)
        {
          return item.Text;
        }
        return string.Empty;
      }
    }

    private void UpdateSelection()
    {
      // Groups are searched in the order variables, constants, functions, and the first
      // case-insensitive prefix match wins: with buffer "su", a variable "Subtotal" is chosen over
      // a function "SUM".
      string buffer = _Buffer.ToString();

      //Variables
      foreach (ListViewItem item in _LVGVariables.Items)
      {
        if (item.Text.StartsWith(buffer, StringComparison.OrdinalIgnoreCase))
        {
          item.Selected = true;
          item.EnsureVisible();
          return;
        }
      }

      //Was already started with a bracket - do not check constants, functions
      if (!_NoIdentifierStall)
      {
        //Constants
        foreach (ListViewItem item in _LVGConstants.Items)
        {
          if (item.Text.StartsWith(buffer, StringComparison.OrdinalIgnoreCase))
          {
            item.Selected = true;
            item.EnsureVisible();
            return;
          }
        }

        //Functions
        foreach (ListViewItem item in _LVGFunctions.Items)
        {
          if (item.Text.StartsWith(buffer, StringComparison.OrdinalIgnoreCase))
          {
            item.Selected = true;
            item.EnsureVisible();
            return;
          }
        }
      }

      // No match clears the selection, so AutoCompletedText returns empty and Return or Space
      // inserts nothing.
      _ListView.SelectedItems.Clear();
    }

    #endregion

    #region Events
    protected override void OnOpening(System.ComponentModel.CancelEventArgs e)
    {
      base.OnOpening(e);
      // Columns are laid out again each time the drop-down opens.
      FormsUtil.LayoutListViewColumns(_ListView);
    }

    void _ListView_DrawSubItem(object sender, DrawListViewSubItemEventArgs e)
    {
      Color foreColor = _ListView.ForeColor;

      // Selected rows get a filled ColorUtil background with white text; other rows use the
      // default background and the list's fore color.
      if (e.Item.Selected)
      {
        foreColor = Color.White;
        e.Graphics.FillRectangle(ColorUtil.BB_BLUE10_BRUSH, e.Bounds);
      }
      else
      {
        e.DrawBackground();
      }

      // Long names are cut with an ellipsis rather than wrapped.
      TextFormatFlags flags = TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsClipping | TextFormatFlags.PreserveGraphicsTranslateTransform | TextFormatFlags.NoPadding;
      TextRenderer.DrawText(e.Graphics, e.Item.Text, _ListView.Font, e.Bounds, foreColor, flags);
    }

    void _ListView_MouseDoubleClick(object sender, MouseEventArgs e)
    {
      // The text is read before Reset because Reset clears the selection.
      string result = this.AutoCompletedText;
      if (!string.IsNullOrEmpty(result))
      {
        this.Reset();

        if (this.AutoCompleteSelection != null)
          this.AutoCompleteSelection(result);
      }
    }

    void _ListView_KeyDown(object sender, KeyEventArgs e)
    {
      switch (e.KeyCode)
      {
        case Keys.Return:
        case Keys.Space:
          {
            string result = this.AutoCompletedText;

            // Return and Space accept like a double-click; with no selection the key does nothing
            // here.
            if (!string.IsNullOrEmpty(result))
            {
              this.Reset();

              if (this.AutoCompleteSelection != null)
                this.AutoCompleteSelection(result);
            }
            break;
          }
        //Esc should hide the autocomplete menu
        case Keys.Escape:
          {
            this.Reset();
            break;
          }
      }
    }

    void _ListView_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
    {
      switch (e.KeyCode)
      {          
        case Keys.Return:
        case Keys.Escape:
          // Marking Return and Escape as input keys sends them to KeyDown instead of letting them
          // be handled first as dialog keys.
          e.IsInputKey = true;
          break;
      }
    }

    #endregion
  }
}
