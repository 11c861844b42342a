/*
 * Options panel for a checkmark column with one two-entry combo for the default state: index 0
 * means marked and index 1 means not marked. LoadData and SaveData map that choice to a bool
 * string under "DefaultValue".
 */
using System.Collections.Generic;
using System.Windows.Forms;


namespace Mirilix.Framework.Dialogs.Markup.Column.Panels
{
   public class ColumnPanelCheckmark : AColumnPanel
   {
      /// <summary>
      /// Column Check mark panel for column manager dialog
      /// </summary>
      public ColumnPanelCheckmark()
      {
         InitializeComponent();

         comboBoxDefault.SelectedIndex = 1; // default to not marked
      }

      /// <summary>
      /// Loads the data for this panel control
      /// </summary>
      public override void LoadData(Dictionary<string, string> pData)
      {
         string defValue;
         bool defVal;
         // Only a value bool.TryParse accepts, such as "True" or "false", changes the selection; a
         // missing key or "yes" keeps the current one.
         if (pData.TryGetValue("DefaultValue", out defValue) && bool.TryParse(defValue, out defVal))
            comboBoxDefault.SelectedIndex = defVal ? 0 : 1;
      }

      /// <summary>
      /// Saves the data for this panel control
      /// </summary>
      public override bool SaveData(Dictionary<string, string> pData)
      {
         // Writes "True" for index 0 and "False" otherwise; this panel never rejects a save.
         pData["DefaultValue"] = (comboBoxDefault.SelectedIndex == 0).ToString();
         return true;
      }

      #region Windows Form Designer generated code

      private System.ComponentModel.IContainer components = null;

      protected override void Dispose(bool disposing)
      {
         if (disposing && (components != null))
         {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      private void InitializeComponent()
      {
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ColumnPanelCheckmark));
         this.labelDefault = new System.Windows.Forms.Label();
         this.comboBoxDefault = new System.Windows.Forms.ComboBox();
         this.SuspendLayout();
         // 
         // labelDefault
         // 
         resources.ApplyResources(this.labelDefault, "labelDefault");
         this.labelDefault.Name = "labelDefault";
         // 
         // comboBoxDefault
         // 
         this.comboBoxDefault.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
         this.comboBoxDefault.FormattingEnabled = true;
         this.comboBoxDefault.Items.AddRange(new object[] {
            resources.GetString("comboBoxDefault.Items"),
            resources.GetString("comboBoxDefault.Items1")});
         resources.ApplyResources(this.comboBoxDefault, "comboBoxDefault");
         this.comboBoxDefault.Name = "comboBoxDefault";
         // 
         // ColumnPanelCheckmark
         // 
         resources.ApplyResources(this, "$this");
         this.Controls.Add(this.comboBoxDefault);
         this.Controls.Add(this.labelDefault);
         this.Name = "ColumnPanelCheckmark";
         this.ResumeLayout(false);

      }

      private System.Windows.Forms.Label labelDefault;
      private System.Windows.Forms.ComboBox comboBoxDefault;

      #endregion
   }
}
