/*
 * Adds or edits one choice: its item text, a subject with autocomplete, an optional numeric value
 * and a default flag. The caller passes the set of item texts already taken. OK is refused while
 * the text is in that set, with the error shown through the optional message manager or
 * Redline.Core. The subject box is registered with the autocomplete manager on construction and
 * unregistered when the form closes. Numeric values travel as strings formatted with PDFUtil.NFI.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DradeZa.Util;


namespace Mirilix.Framework.Dialogs.Markup.Column.Panels.Choice
{
   /// <summary>
   /// Class to Add or Edit a CustomColumn Choice
   /// </summary>
   public class DialogManageChoice : Dialog
   {
      /// <summary>
      /// The caller's set, held by reference; Contains follows the comparer the set was built with,
      /// so under the default one "Apple" and "apple" count as different.
      /// </summary>
      private HashSet<string> _wkDuplicateHash;

      /// <summary>
      /// Null unless the second constructor supplies it; null routes errors to Redline.Core.
      /// </summary>
      private Mirilix.Windows.IShowMessage _messageManager;

      /// <summary>
      /// Dialog to Add/Edit a CustomColumn Choice
      /// </summary>
      public DialogManageChoice(HashSet<string> pDuplicateHash)
      {
         InitializeComponent();

         _wkDuplicateHash = pDuplicateHash;

         // Paired with UnregisterTextBox in the FormClosing handler, so registration lasts for the
         // life of the form.
         Redline.Core.AutoCompleteManager.RegisterTextBox(textBoxSubject, "Subject");

         // Widening the range to the whole decimal range lets any parsed value be assigned; two
         // decimal places are displayed.
         numericUpDownValue.Minimum = decimal.MinValue;
         numericUpDownValue.Maximum = decimal.MaxValue;
         numericUpDownValue.DecimalPlaces = 2;
      }

      /// <summary>
      /// The same dialog, telling a repeated item through the caller's message manager.
      /// </summary>
      public DialogManageChoice(HashSet<string> pDuplicateHash, Mirilix.Windows.IShowMessage pMessageManager)
         : this(pDuplicateHash)
      {
         // The chained constructor runs first, so the set and autocomplete are ready before the
         // manager is stored.
         _messageManager = pMessageManager;
      }

      public string Item
      {
         get { return textBoxItem.Text; }
         set { textBoxItem.Text = value; }
      }

      public string Subject
      {
         get { return textBoxSubject.Text; }
         set { textBoxSubject.Text = value; }
      }

      public string NumericValue
      {
         get
         {
            // The value passes through double, so it keeps about 15 significant digits:
            // 123456.78 returns "123456.78". Unchecked yields an empty string, meaning no value.
            if (checkBoxAssignNumericValue.Checked)
               return decimal.ToDouble(numericUpDownValue.Value).ToString(PDFUtil.NFI);

            return string.Empty;
         }
         set
         {
            // Null or empty input unchecks the box; the spinner keeps its old value, but the
            // getter then returns an empty string.
            if (string.IsNullOrEmpty(value))
            {
               checkBoxAssignNumericValue.Checked = false;
            }
            else
            {
               checkBoxAssignNumericValue.Checked = true;

               double x;
               // Input that does not parse leaves the box checked and the spinner's previous value
               // in place; "abc", for example, changes only the checkbox.
               if (double.TryParse(value, System.Globalization.NumberStyles.Float, PDFUtil.NFI, out x))
                  numericUpDownValue.Value = (decimal)x;
            }
         }
      }

      public bool Default
      {
         get { return checkBoxDefault.Checked; }
         set { checkBoxDefault.Checked = value; }
      }

      protected override void OnLoad(EventArgs e)
      {
         base.OnLoad(e);

         System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
         timer.Interval = 10;
         timer.Tick += delegate (object sender2, EventArgs e2)
         {
            (sender2 as System.Windows.Forms.Timer).Stop();
            // Selecting all the text lets typing replace an existing item name when editing.
            textBoxItem.Focus();
            textBoxItem.SelectAll();
         };
         timer.Start();
      }

      private void DialogManageChoice_FormClosing(object sender, FormClosingEventArgs e)
      {
         // Releases the autocomplete registration made in the constructor.
         Redline.Core.AutoCompleteManager.UnregisterTextBox(textBoxSubject);
      }

      private void checkBoxAssignNumericValue_CheckedChanged(object sender, EventArgs e)
      {
         // Setting Checked through the NumericValue setter raises this handler too, keeping the
         // spinner's enabled state in step.
         numericUpDownValue.Enabled = checkBoxAssignNumericValue.Checked;
      }

      private void buttonOK_Click(object sender, EventArgs e)
      {
         // Duplicates are the only check here; an empty item text passes unless the set contains
         // an empty string.
         if (_wkDuplicateHash.Contains(Item))
         {
            (_messageManager ?? Redline.Core).DoErrorMessage(Properties.Resources.ErrStrChoiceItemMustBeUnique);
            // None cancels the close the OK click would otherwise cause, leaving the user's input
            // in place.
            DialogResult = System.Windows.Forms.DialogResult.None;
         }
      }

      #region Windows Form Designer generated code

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
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogManageChoice));
         this.labelItem = new System.Windows.Forms.Label();
         this.textBoxItem = new System.Windows.Forms.TextBox();
         this.labelSubject = new System.Windows.Forms.Label();
         this.textBoxSubject = new System.Windows.Forms.TextBox();
         this.checkBoxAssignNumericValue = new System.Windows.Forms.CheckBox();
         this.numericUpDownValue = new System.Windows.Forms.NumericUpDown();
         this.labelDescription = new System.Windows.Forms.Label();
         this.checkBoxDefault = new System.Windows.Forms.CheckBox();
         ((System.ComponentModel.ISupportInitialize)(this.numericUpDownValue)).BeginInit();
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
         // labelItem
         // 
         resources.ApplyResources(this.labelItem, "labelItem");
         this.labelItem.Name = "labelItem";
         // 
         // textBoxItem
         // 
         resources.ApplyResources(this.textBoxItem, "textBoxItem");
         this.textBoxItem.Name = "textBoxItem";
         // 
         // labelSubject
         // 
         resources.ApplyResources(this.labelSubject, "labelSubject");
         this.labelSubject.Name = "labelSubject";
         // 
         // textBoxSubject
         // 
         resources.ApplyResources(this.textBoxSubject, "textBoxSubject");
         this.textBoxSubject.Name = "textBoxSubject";
         // 
         // checkBoxAssignNumericValue
         // 
         resources.ApplyResources(this.checkBoxAssignNumericValue, "checkBoxAssignNumericValue");
         this.checkBoxAssignNumericValue.Name = "checkBoxAssignNumericValue";
         this.checkBoxAssignNumericValue.UseVisualStyleBackColor = true;
         this.checkBoxAssignNumericValue.CheckedChanged += new System.EventHandler(this.checkBoxAssignNumericValue_CheckedChanged);
         // 
         // numericUpDownValue
         // 
         resources.ApplyResources(this.numericUpDownValue, "numericUpDownValue");
         this.numericUpDownValue.Name = "numericUpDownValue";
         // 
         // labelDescription
         // 
         resources.ApplyResources(this.labelDescription, "labelDescription");
         this.labelDescription.Name = "labelDescription";
         // 
         // checkBoxDefault
         // 
         resources.ApplyResources(this.checkBoxDefault, "checkBoxDefault");
         this.checkBoxDefault.Name = "checkBoxDefault";
         this.checkBoxDefault.UseVisualStyleBackColor = true;
         // 
         // DialogManageChoice
         // 
         resources.ApplyResources(this, "$this");
         this.Controls.Add(this.labelDescription);
         this.Controls.Add(this.textBoxItem);
         this.Controls.Add(this.textBoxSubject);
         this.Controls.Add(this.labelItem);
         this.Controls.Add(this.labelSubject);
         this.Controls.Add(this.checkBoxAssignNumericValue);
         this.Controls.Add(this.numericUpDownValue);
         this.Controls.Add(this.checkBoxDefault);
         this.Name = "DialogManageChoice";
         this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DialogManageChoice_FormClosing);
         this.Controls.SetChildIndex(this.checkBoxDefault, 0);
         this.Controls.SetChildIndex(this.numericUpDownValue, 0);
         this.Controls.SetChildIndex(this.checkBoxAssignNumericValue, 0);
         this.Controls.SetChildIndex(this.labelSubject, 0);
         this.Controls.SetChildIndex(this.labelItem, 0);
         this.Controls.SetChildIndex(this.textBoxSubject, 0);
         this.Controls.SetChildIndex(this.textBoxItem, 0);
         this.Controls.SetChildIndex(this.labelDescription, 0);
         this.Controls.SetChildIndex(this.buttonOK, 0);
         this.Controls.SetChildIndex(this.buttonCancel, 0);
         ((System.ComponentModel.ISupportInitialize)(this.numericUpDownValue)).EndInit();
         this.ResumeLayout(false);
         this.PerformLayout();

      }

      private System.ComponentModel.IContainer components = null;

      private System.Windows.Forms.Label labelItem;
      private System.Windows.Forms.TextBox textBoxItem;
      private System.Windows.Forms.Label labelSubject;
      private System.Windows.Forms.TextBox textBoxSubject;
      private System.Windows.Forms.CheckBox checkBoxAssignNumericValue;
      private System.Windows.Forms.NumericUpDown numericUpDownValue;
      private System.Windows.Forms.Label labelDescription;
      private System.Windows.Forms.CheckBox checkBoxDefault;

      #endregion
   }
}
