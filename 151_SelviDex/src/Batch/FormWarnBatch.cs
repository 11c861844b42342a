/*
 * Shows a fixed-size modal dialog that lists the given file names with a localized title, label
 * and buttons. The designer part returns OK from Continue and Cancel from Cancel. The list box
 * uses SelectionMode.None, so its items can only be read, not selected.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Mirilix.Plugin.Localization; using Plugin = Mirilix.Plugin; // the names below start at Plugin.Localization

namespace SelviDex.Batch
{
    public partial class FormWarnBatch : System.Windows.Forms.Form
    {
        public FormWarnBatch(List<string> pUnsaved)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            // InitializeComponent has to run first because it creates the controls whose texts are
            // set here; calling it later would hit null fields.
            LocalizeTextContent();
            foreach (string item in pUnsaved)
            {
                listBoxUnsaved.Items.Add(item);
            }
        }

        private void LocalizeTextContent()
        {
            this.Text = Plugin.Localization.CoreLoc.Translated.Text_FormWarnBatch;
            this.buttonContinue.Text = Plugin.Localization.CoreLoc.Translated.ButtonContinue;
            this.labelWarning.Text = Plugin.Localization.CoreLoc.Translated.LabelWarning;
            this.buttonCancel.Text = Plugin.Localization.CoreLoc.Translated.ButtonCancel;
        }

        private void FormWarnBatch_Load(object sender, System.EventArgs e)
        {
        }

    }
}
