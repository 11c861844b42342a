/*
 * Lets the user name a custom column, pick its type, and edit options for that type in a panel
 * that depends on the type. Picking a type in the combo box builds that type's panel on first use
 * or reuses it from a pool. It then positions the host panel, shows only the chosen panel and has
 * it load from the shared data dictionary. On OK the name is checked, the current panel writes its
 * settings into the same dictionary, and "Name" and "Subtype" are added; any failed check keeps
 * the dialog open. OnLoad must capture the host panel's X before it selects the initial type,
 * because the layout step reads it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DradeZa.Columns;
using Mirilix.Properties;

using Mirilix.Framework.Dialogs.Markup.Column.Panels;

namespace Mirilix.Framework.Dialogs.Markup.Column
{
   /// <summary>
   /// Dialog to Modify a Custom Column's Properties
   /// </summary>
   public class DialogCustomColumn2 : Dialog
   {
      /// <summary>
      /// The caller's dictionary, held by reference: panels load from it and save into it, and the
      /// Data property hands the same object back.
      /// </summary>
      private Dictionary<string, string> _wkData;
      /// <summary>
      /// One panel per column type, created on first selection and kept, so switching types hides
      /// panels rather than removing them from panelType.
      /// </summary>
      private Dictionary<BSIColumnItem.BSIColumnItemType, AColumnPanel> _wlPanelPool;
      /// <summary>
      /// Used only to construct the formula panel.
      /// </summary>
      private List<string> _wmFormulaColumns;
      /// <summary>
      /// Null until the first type selection; buttonOK_Click relies on a panel having been
      /// selected.
      /// </summary>
      private AColumnPanel _wnCurrentPanel;
      private BSIColumnItem.BSIColumnItemType _woInitType;
      /// <summary>
      /// panelType's designer X inside the group box, captured in OnLoad; stays 0 before that.
      /// </summary>
      private int _wpPadnelX;

      /// <summary>
      /// Dialog to add a new Column Profile
      /// </summary>
      public DialogCustomColumn2(string pText, BSIColumnItem.BSIColumnItemType pType, Dictionary<string, string> pData, List<string> pFormulaColumns)
      {
         InitializeComponent();

         this._woInitType = pType;

         this.textBoxName.Text = pText;

         _wkData = pData;

         _wmFormulaColumns = pFormulaColumns;

         _wlPanelPool = new Dictionary<BSIColumnItem.BSIColumnItemType, AColumnPanel>();
         _wnCurrentPanel = null;

         _wpPadnelX = 0;

         // The items are BSIColumnItemTypeItem objects, which the ColumnType getter casts back to
         // read their Type.
         comboBoxType.Items.AddRange(DialogManageColumns.BSIColumnItemTypeList.ToArray());
      }

      public string ColumnName
      {
         get { return textBoxName.Text; }
      }

      public BSIColumnItem.BSIColumnItemType ColumnType
      {
         get { return (comboBoxType.SelectedItem as DialogManageColumns.BSIColumnItemTypeItem).Type; }
      }

      public Dictionary<string, string> Data
      {
         get { return _wkData; }
      }

      private void buttonOK_Click(object sender, EventArgs e)
      {
         if (string.IsNullOrEmpty(textBoxName.Text))
         {
            // Resetting DialogResult to None stops the OK click from closing the form.
            DialogResult = DialogResult.None;
            Redline.Core.DoErrorMessage(Resources.ErrStrColumnNameIsRequired);
            return;
         }

         if (!IsValidName(textBoxName.Text))
         {
            DialogResult = DialogResult.None;
            Redline.Core.DoErrorMessage(Resources.ErrStrTheChosenNameContainsInvalidCharacters);
            return;
         }

         // The panel validates and writes its own keys; false keeps the dialog open without a
         // message from this method.
         if (!_wnCurrentPanel.SaveData(_wkData))
         {
            DialogResult = DialogResult.None;
            return;
         }

         // Written after the panel's save, so this name wins over any "Name" a panel might write.
         _wkData["Name"] = textBoxName.Text;

         // Subtype is the type's enum name as text; a type outside these six leaves any existing
         // Subtype untouched.
         switch (ColumnType)
         {
            case BSIColumnItem.BSIColumnItemType.Checkmark:
               _wkData["Subtype"] = "Checkmark";
               break;

            case BSIColumnItem.BSIColumnItemType.Choice:
               _wkData["Subtype"] = "Choice";
               break;

            case BSIColumnItem.BSIColumnItemType.Date:
               _wkData["Subtype"] = "Date";
               break;

            case BSIColumnItem.BSIColumnItemType.Formula:
               _wkData["Subtype"] = "Formula";
               break;

            case BSIColumnItem.BSIColumnItemType.Number:
               _wkData["Subtype"] = "Number";
               break;

            case BSIColumnItem.BSIColumnItemType.Text:
               _wkData["Subtype"] = "Text";
               break;
         }
      }

      /// <summary>
      /// Every character must be a letter or digit (any script, per char.IsLetterOrDigit) or one of
      /// the listed punctuation marks. "Cost (USD)" passes; "A/B" fails at '/'. An empty string
      /// returns true, which is why the caller checks for emptiness first.
      /// </summary>
      private bool IsValidName(string currName)
      {
         foreach (char curr in currName)
         {
            if (!char.IsLetterOrDigit(curr))
            {
               switch (curr)
               {
                  case ' ':
                  case '#':
                  case '\'':
                  case '(':
                  case ')':
                  case '*':
                  case '+':
                  case ',':
                  case '-':
                  case '.':
                  case ':':
                  case ';':
                  case '[':
                  case ']':
                  case '{':
                  case '|':
                  case '}':
                     break;

                  default:
                     return false;
               }
            }
         }

         return true;
      }

      private void comboBoxType_SelectedIndexChanged(object sender, EventArgs e)
      {
         BSIColumnItem.BSIColumnItemType colType = ColumnType;
         AColumnPanel panel = null;

         // Reusing the pooled panel keeps the same control, so it is already docked and added to
         // panelType.
         if (_wlPanelPool.TryGetValue(colType, out panel))
         {
            _wnCurrentPanel = panel;
         }
         else
         {
            switch (colType)
            {
               case BSIColumnItem.BSIColumnItemType.Checkmark:
                  _wnCurrentPanel = new ColumnPanelCheckmark();
                  break;

               case BSIColumnItem.BSIColumnItemType.Choice:
                  _wnCurrentPanel = new ColumnPanelChoice();
                  break;

               case BSIColumnItem.BSIColumnItemType.Date:
                  _wnCurrentPanel = new ColumnPanelDate();
                  break;

               case BSIColumnItem.BSIColumnItemType.Formula:
                  _wnCurrentPanel = new ColumnPanelFormula(_wmFormulaColumns);
                  break;

               case BSIColumnItem.BSIColumnItemType.Number:
                  _wnCurrentPanel = new ColumnPanelNumber();
                  break;

               case BSIColumnItem.BSIColumnItemType.Text:
                  _wnCurrentPanel = new ColumnPanelText();
                  break;
            }

            _wnCurrentPanel.Dock = DockStyle.Fill;

            // Registered in the pool and added to panelType exactly once per type, on first
            // creation.
            _wlPanelPool.Add(colType, _wnCurrentPanel);
            panelType.Controls.Add(_wnCurrentPanel);
         }

         // With IncludeMargin the host panel returns to its designer X; otherwise it starts at the
         // panel's own Margin.Left. The width subtracts that X on both sides: a group box 400 wide
         // with X 12 gives a width of 376.
         int actualX = _wnCurrentPanel.IncludeMargin ? _wpPadnelX : _wnCurrentPanel.Margin.Left;
         int newX = actualX;
         int newY = panelType.Location.Y;

         panelType.Width = groupBoxOptions.Width - (actualX * 2);

         panelType.Location = new System.Drawing.Point(newX, newY);

         _wnCurrentPanel.Visible = true;
         // Runs on every selection, reused panels included, so the panel's controls are refreshed
         // from the dictionary, which only changes when OK succeeds.
         _wnCurrentPanel.LoadData(_wkData);

         // Hides every pooled panel except the current one, so only one is visible inside
         // panelType.
         foreach (AColumnPanel curr in _wlPanelPool.Values)
         {
            if (curr != _wnCurrentPanel)
            {
               curr.Visible = false;
            }
         }
      }

      protected override void OnLoad(EventArgs e)
      {
         base.OnLoad(e);

         // Must come before selecting the initial type below, since the selection handler uses
         // this value for layout.
         _wpPadnelX = panelType.Location.X;

         // A one-shot 10 ms timer moves focus to the name box after loading finishes; the tick
         // stops the timer first so focus is set once.
         System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
         timer.Interval = 10;
         timer.Tick += delegate (object sender2, EventArgs e2)
         {
            (sender2 as System.Windows.Forms.Timer).Stop();
            textBoxName.Focus();
         };
         timer.Start();

         // Setting the selection raises SelectedIndexChanged, which builds and shows the first
         // panel.
         comboBoxType.SelectedItem = DialogManageColumns.FindBSIColumnItemByType(_woInitType);
      }

      private void InitializeComponent()
      {
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogCustomColumn2));
         this.labelName = new System.Windows.Forms.Label();
         this.labelType = new System.Windows.Forms.Label();
         this.textBoxName = new System.Windows.Forms.TextBox();
         this.comboBoxType = new System.Windows.Forms.ComboBox();
         this.groupBoxOptions = new System.Windows.Forms.GroupBox();
         this.panelType = new System.Windows.Forms.Panel();
         this.groupBoxOptions.SuspendLayout();
         this.SuspendLayout();
         // 
         // buttonOK
         // 
         resources.ApplyResources(this.buttonOK, "buttonOK");
         this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
         // 
         // buttonCancel
         // 
         resources.ApplyResources(this.buttonCancel, "buttonCancel");
         // 
         // labelName
         // 
         resources.ApplyResources(this.labelName, "labelName");
         this.labelName.Name = "labelName";
         // 
         // labelType
         // 
         resources.ApplyResources(this.labelType, "labelType");
         this.labelType.Name = "labelType";
         // 
         // textBoxName
         // 
         resources.ApplyResources(this.textBoxName, "textBoxName");
         this.textBoxName.Name = "textBoxName";
         // 
         // comboBoxType
         // 
         resources.ApplyResources(this.comboBoxType, "comboBoxType");
         this.comboBoxType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
         this.comboBoxType.FormattingEnabled = true;
         this.comboBoxType.Name = "comboBoxType";
         this.comboBoxType.SelectedIndexChanged += new System.EventHandler(this.comboBoxType_SelectedIndexChanged);
         // 
         // groupBoxOptions
         // 
         resources.ApplyResources(this.groupBoxOptions, "groupBoxOptions");
         this.groupBoxOptions.Controls.Add(this.panelType);
         this.groupBoxOptions.Name = "groupBoxOptions";
         this.groupBoxOptions.TabStop = false;
         // 
         // panelType
         // 
         resources.ApplyResources(this.panelType, "panelType");
         this.panelType.Name = "panelType";
         // 
         // DialogCustomColumn2
         // 
         resources.ApplyResources(this, "$this");
         this.Controls.Add(this.labelName);
         this.Controls.Add(this.textBoxName);
         this.Controls.Add(this.groupBoxOptions);
         this.Controls.Add(this.labelType);
         this.Controls.Add(this.comboBoxType);
         this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
         this.Name = "DialogCustomColumn2";
         this.Controls.SetChildIndex(this.comboBoxType, 0);
         this.Controls.SetChildIndex(this.labelType, 0);
         this.Controls.SetChildIndex(this.groupBoxOptions, 0);
         this.Controls.SetChildIndex(this.textBoxName, 0);
         this.Controls.SetChildIndex(this.labelName, 0);
         this.Controls.SetChildIndex(this.buttonOK, 0);
         this.Controls.SetChildIndex(this.buttonCancel, 0);
         this.groupBoxOptions.ResumeLayout(false);
         this.ResumeLayout(false);
         this.PerformLayout();

      }

      #region Windows Form Designer generated code
      private System.ComponentModel.IContainer components = null;

      /// <summary> 
      /// Clean up any resources being used.
      /// </summary>
      protected override void Dispose(bool disposing)
      {
         if (disposing && (components != null))
         {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      private System.Windows.Forms.Label labelName;
      private System.Windows.Forms.Label labelType;
      private System.Windows.Forms.TextBox textBoxName;
      private System.Windows.Forms.ComboBox comboBoxType;
      private System.Windows.Forms.GroupBox groupBoxOptions;
      private System.Windows.Forms.Panel panelType;

      #endregion
   }
}
