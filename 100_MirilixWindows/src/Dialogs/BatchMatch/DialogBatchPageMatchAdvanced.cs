/*
 * Shows advanced matching options for a batch compare, overlay or slip-sheet run: a caption naming
 * the operation, a read-only field naming how pages are matched, and an editable match key.
 * SetupTitleAndMatchField should be called after construction to fill the caption and field; the
 * static TitleOf and MatchFieldOf helpers hold the text mapping so other code can reuse it. The
 * match key goes in and out through the MatchKey property.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Mirilix.Framework;
using Mirilix.Windows.Properties;
using BatchOperationEnu = Mirilix.Windows.Dialogs.PagesManagement.BatchOperationEnu;

namespace Mirilix.Windows.Dialogs.BatchMatch
{
    public class DialogBatchPageMatchAdvanced : Mirilix.Framework.Dialogs.Dialog
    {
        public DialogBatchPageMatchAdvanced()
        {
            this.InitializeComponent();
        }

        public void SetupTitleAndMatchField(BatchOperationEnu pBatchOperation, BatchMatchTypeEnu pBatchMatchType)
        {
            this.Text = TitleOf(pBatchOperation);
            // Passing the field's own text means an unlisted match type keeps whatever the field
            // already shows.
            this.textBoxMatchField.Text = MatchFieldOf(pBatchMatchType, this.textBoxMatchField.Text);
        }

        /// <summary>
        /// The caption for the batch operation; the WPF advanced options read it too.
        /// </summary>
        public static string TitleOf(BatchOperationEnu pBatchOperation)
        {
            // An operation without a case leaves this empty, so the format string is still filled,
            // just with no operation name.
            string strBatchOperation = string.Empty;
            switch (pBatchOperation)
            {
                case BatchOperationEnu.Compare:
                    strBatchOperation = Resources.StrFeatureBatchCompareDocuments;
                    break;
                case BatchOperationEnu.Overlay:
                    strBatchOperation = Resources.StrFeatureBatchOverlayPages;
                    break;
                case BatchOperationEnu.SlipSheet:
                    strBatchOperation = Resources.StrFeatureBatchSlipsheetPages;
                    break;
                default:
                    break;
            }
            // With a known operation, e.g. Overlay, its feature caption is inserted into the
            // localized title format.
            return string.Format(Resources.StrTitleBatchMatchAdvancedFormat,
                                      strBatchOperation);
        }

        /// <summary>
        /// The match field's text for the match type, or pMatchField for a type not listed.
        /// </summary>
        public static string MatchFieldOf(BatchMatchTypeEnu pBatchMatchType, string pMatchField)
        {
            switch (pBatchMatchType)
            {
                case BatchMatchTypeEnu.FileName:
                    pMatchField = Resources.StrFilename;
                    break;
                case BatchMatchTypeEnu.PageLabel:
                    pMatchField = Resources.StrPageLabel;
                    break;
                case BatchMatchTypeEnu.PageRegion:
                    pMatchField = Resources.StrPageRegion;
                    break;
                case BatchMatchTypeEnu.ManualCorrelation:
                    // Manual correlation maps to the none string rather than to a field name.
                    pMatchField = Resources.StrNone;
                    break;
                default:
                    break;
            }
            return pMatchField;
        }

        public string MatchKey
        {
            get
            {
                return this.textBoxMatchKey.Text;
            }
            set
            {
                // Setting this before showing the dialog pre-fills the key; reading it afterwards
                // returns the user's edit.
                this.textBoxMatchKey.Text = value;

            }
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
        }

        protected override void Dispose(bool disposing)
        {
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogBatchPageMatchAdvanced));
            this.groupBoxAdvancedOptions = new System.Windows.Forms.GroupBox();
            this.textBoxMatchField = new System.Windows.Forms.TextBox();
            this.labelMatchField = new System.Windows.Forms.Label();
            this.labelNote2 = new System.Windows.Forms.Label();
            this.labelWildCard = new System.Windows.Forms.Label();
            this.labelNote = new System.Windows.Forms.Label();
            this.textBoxMatchKey = new System.Windows.Forms.TextBox();
            this.labelMatchFilter = new System.Windows.Forms.Label();
            this.checkBoxCapsSensitive = new System.Windows.Forms.CheckBox();
            this.groupBoxAdvancedOptions.SuspendLayout();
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
            // groupBoxAdvancedOptions
            // 
            resources.ApplyResources(this.groupBoxAdvancedOptions, "groupBoxAdvancedOptions");
            this.groupBoxAdvancedOptions.Controls.Add(this.textBoxMatchField);
            this.groupBoxAdvancedOptions.Controls.Add(this.labelMatchField);
            this.groupBoxAdvancedOptions.Controls.Add(this.labelNote2);
            this.groupBoxAdvancedOptions.Controls.Add(this.labelWildCard);
            this.groupBoxAdvancedOptions.Controls.Add(this.labelNote);
            this.groupBoxAdvancedOptions.Controls.Add(this.textBoxMatchKey);
            this.groupBoxAdvancedOptions.Controls.Add(this.labelMatchFilter);
            this.groupBoxAdvancedOptions.Name = "groupBoxAdvancedOptions";
            this.groupBoxAdvancedOptions.TabStop = false;
            // 
            // textBoxMatchField
            // 
            resources.ApplyResources(this.textBoxMatchField, "textBoxMatchField");
            this.textBoxMatchField.Name = "textBoxMatchField";
            this.textBoxMatchField.ReadOnly = true;
            // 
            // labelMatchField
            // 
            resources.ApplyResources(this.labelMatchField, "labelMatchField");
            this.labelMatchField.Name = "labelMatchField";
            // 
            // labelNote2
            // 
            resources.ApplyResources(this.labelNote2, "labelNote2");
            this.labelNote2.Name = "labelNote2";
            // 
            // labelWildCard
            // 
            resources.ApplyResources(this.labelWildCard, "labelWildCard");
            this.labelWildCard.Name = "labelWildCard";
            // 
            // labelNote
            // 
            resources.ApplyResources(this.labelNote, "labelNote");
            this.labelNote.Name = "labelNote";
            // 
            // textBoxMatchKey
            // 
            resources.ApplyResources(this.textBoxMatchKey, "textBoxMatchKey");
            this.textBoxMatchKey.Name = "textBoxMatchKey";
            // 
            // labelMatchFilter
            // 
            resources.ApplyResources(this.labelMatchFilter, "labelMatchFilter");
            this.labelMatchFilter.Name = "labelMatchFilter";
            // 
            // checkBoxCapsSensitive
            // 
            resources.ApplyResources(this.checkBoxCapsSensitive, "checkBoxCapsSensitive");
            this.checkBoxCapsSensitive.Name = "checkBoxCapsSensitive";
            this.checkBoxCapsSensitive.UseVisualStyleBackColor = true;
            // 
            // DialogBatchPageMatchAdvanced
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.checkBoxCapsSensitive);
            this.Controls.Add(this.groupBoxAdvancedOptions);
            this.Name = "DialogBatchPageMatchAdvanced";
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.Controls.SetChildIndex(this.groupBoxAdvancedOptions, 0);
            this.Controls.SetChildIndex(this.checkBoxCapsSensitive, 0);
            this.groupBoxAdvancedOptions.ResumeLayout(false);
            this.groupBoxAdvancedOptions.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

            #endregion

        }

        private System.ComponentModel.IContainer components;
        private GroupBox groupBoxAdvancedOptions;
        private Label labelNote2;
        private Label labelWildCard;
        private Label labelNote;
        private Label labelMatchFilter;
        private TextBox textBoxMatchKey;
        private Label labelMatchField;
        private TextBox textBoxMatchField;
        private CheckBox checkBoxCapsSensitive;
    }
}
