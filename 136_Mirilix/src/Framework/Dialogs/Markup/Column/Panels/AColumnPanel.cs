/*
 * Base control for the per-type option panels. The column dialog calls LoadData when a panel is
 * shown, SaveData on OK, where false keeps the dialog open, and reads IncludeMargin for layout.
 * These defaults do nothing, accept every save and request the designer margin.
 */
using System.Collections.Generic;
using System.Windows.Forms;

using Mirilix;

namespace Mirilix.Framework.Dialogs.Markup.Column.Panels
{
   public class AColumnPanel : UserControl
   {
      private System.ComponentModel.IContainer components = null;

      /// <summary>
      /// Inherited class for column option panels
      /// </summary>
      public AColumnPanel()
      {
         InitializeComponent();
      }

      /// <summary>
      /// Loads the data for this panel control
      /// </summary>
      public virtual void LoadData(Dictionary<string, string> pData)
      {
      }

      /// <summary>
      /// Saves the data for this panel control
      /// </summary>
      public virtual bool SaveData(Dictionary<string, string> pData)
      {
         return true;
      }

      public virtual bool IncludeMargin
      {
         get
         {
            // True aligns the host panel to its designer X; an override returning false uses this
            // control's Margin.Left instead.
            return true;
         }
      }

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
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AColumnPanel));
         this.SuspendLayout();
         // 
         // AColumnPanel
         // 
         resources.ApplyResources(this, "$this");
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.Name = "AColumnPanel";
         this.ResumeLayout(false);
      }
   }
}
