/*
 * Collects the target length for a scale calibration. The caller passes the measure tab and a base
 * length, and the dialog shows that base length in a label while the user types a target value and
 * picks its unit. On load it fills the unit list from the tab's unit manager and restores the
 * tab's last target value and unit. Leaving the text box selects the unit parsed from the text,
 * and changing the unit reformats the text at that unit's precision. After the dialog closes, the
 * caller reads TargetScale as raw text and BaseScale as the converted base length.
 */
using System;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Text;
using System.Windows.Forms;

using Mirilix.Redline.DockTabs;
using Mirilix.Redline.DockTabs.Measurement;
using PDFMeasure = DradeZa.Measurement.Measure;

namespace Mirilix.Redline.Dialogs
{
    public class DialogCalibrateEnd : Dialog
    {

        #region Control Instancers

        #region Components
        private IContainer
            components;
        #endregion Components

        #endregion Control Instancers

        #region Controls

        private Label labelScale;
        private Label labelInstructions;
        private TextBox textBoxTargetScale;
        private ComboBox comboBoxTargetUnits;
        private Label labelErrorMessage;

        #endregion Controls

        #region Globals

        /// <summary>
        /// Set only by the ShowDialog overload below. The Load, Leave, unit-change and OK handlers
        /// all read it, so the dialog has to be opened through that overload.
        /// </summary>
        private DockTabMeasure2
            m_oMeasureTab;

        /// <summary>
        /// Holds the base length after it is multiplied by the base unit's conversion factor, which
        /// is the value BaseScale returns.
        /// </summary>
        private float
            m_fBaseScale;

        #endregion Globals

        #region Dispose

        protected override void Dispose(
            bool bDisposing)
        {
            if (bDisposing
                && components != null)
            {
                components.Dispose();
            }
            base.Dispose(bDisposing);
        }

        #endregion Dispose

        #region Code

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DialogCalibrateEnd));
            this.labelScale = new System.Windows.Forms.Label();
            this.labelInstructions = new System.Windows.Forms.Label();
            this.textBoxTargetScale = new System.Windows.Forms.TextBox();
            this.comboBoxTargetUnits = new System.Windows.Forms.ComboBox();
            this.labelErrorMessage = new System.Windows.Forms.Label();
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
            // labelScale
            // 
            resources.ApplyResources(this.labelScale, "labelBaseScale");
            this.labelScale.Name = "labelBaseScale";
            // 
            // labelInstructions
            // 
            resources.ApplyResources(this.labelInstructions, "labelInstructions");
            this.labelInstructions.Name = "labelInstructions";
            // 
            // textBoxTargetScale
            // 
            resources.ApplyResources(this.textBoxTargetScale, "textBoxTargetScale");
            this.textBoxTargetScale.Name = "textBoxTargetScale";
            this.textBoxTargetScale.Leave += new System.EventHandler(this.textBoxTargetScale_Leave);
            // 
            // comboBoxTargetUnits
            // 
            this.comboBoxTargetUnits.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxTargetUnits.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxTargetUnits, "comboBoxTargetUnits");
            this.comboBoxTargetUnits.Name = "comboBoxTargetUnits";
            this.comboBoxTargetUnits.SelectedIndexChanged += new System.EventHandler(this.comboBoxTargetUnits_SelectedIndexChanged);
            // 
            // labelErrorMessage
            // 
            resources.ApplyResources(this.labelErrorMessage, "labelErrorMessage");
            this.labelErrorMessage.Name = "labelErrorMessage";
            // 
            // DialogCalibrateEnd
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.labelInstructions);
            this.Controls.Add(this.labelScale);
            this.Controls.Add(this.comboBoxTargetUnits);
            this.Controls.Add(this.textBoxTargetScale);
            this.Controls.Add(this.labelErrorMessage);
            this.Name = "DialogCalibrateEnd";
            this.Load += new System.EventHandler(this.DialogMeasureScaleAdvanced_Load);
            this.Controls.SetChildIndex(this.labelErrorMessage, 0);
            this.Controls.SetChildIndex(this.textBoxTargetScale, 0);
            this.Controls.SetChildIndex(this.comboBoxTargetUnits, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.labelScale, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.Controls.SetChildIndex(this.labelInstructions, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        public DialogCalibrateEnd()
        {
            InitializeComponent();
        }

        public DialogResult ShowDialog(
            IWin32Window owner,
            DockTabMeasure2 pMeasureTab,
            float pBaseScale)
        {
            m_oMeasureTab = pMeasureTab;
            m_fBaseScale = pBaseScale;

            StringBuilder oSB = new StringBuilder();
            oSB.Append("(");
            oSB.Append(Properties.Resources.GetString("STR_117_PANEL_MEASURE_BASE_SCALE"));
            oSB.AppendFormat(m_oMeasureTab.FormatBaseLength(pBaseScale));
            oSB.AppendFormat(")");
            // The label text was built from the unconverted value, but BaseScale returns the
            // converted one. With a base of 2 and a Conversion of 10, the label shows the tab's
            // formatting of 2 and BaseScale returns 20.
            m_fBaseScale *= m_oMeasureTab.ScaleBaseUnit.FirstMeasureUnit.Conversion;
            labelScale.Text = oSB.ToString();

            return base.ShowDialog(owner);
        }

        public string TargetScale
        {
            get 
            {
                // Returns the text as typed or as last reformatted, not a parsed number, so the
                // caller still has to parse it.
                return textBoxTargetScale.Text;
            }
        }

        public float BaseScale
        {
            get
            {
                return m_fBaseScale;
            }
        }

        #endregion Code

        #region Events

        private void DialogMeasureScaleAdvanced_Load(
            object sender,
            EventArgs e)
        {
            // Any exception while filling the controls is caught and dropped, and the dialog opens
            // with whatever was set before it.
            try
            {
                // The unit list is filled before the saved unit is selected. The text box is still
                // empty at that point, so the unit-change handler returns early and does not
                // reformat anything.
                m_oMeasureTab.MeasureUnitManager.PopulateTargetComboBox(comboBoxTargetUnits);

                // Most common case.
                //
                comboBoxTargetUnits.SelectedItem = m_oMeasureTab.ScaleTargetUnit;

                float f;

                // The saved target value is restored only when it parses as a number; otherwise
                // the text box stays empty. It is reformatted with the precision currently
                // registered for the saved unit.
                if (PDFMeasure.TryParseNumber(m_oMeasureTab.ScaleTargetValue, out f))
                {
                    // We saved this settings when we set the Scale - but we might have to 
                    // check if this is still good after our precision migration
                    //
                    int iP = m_oMeasureTab.MeasureUnitManager.LookupPrecisionValue(m_oMeasureTab.ScaleTargetUnit).Precision;

                    textBoxTargetScale.Text = m_oMeasureTab.ScaleTargetUnit.Format(f, iP);
                }

                // Puts the caret in the text box so the target can be typed straight away.
                textBoxTargetScale.Select();
            }
            catch 
            {
            }
        }

        private void comboBoxTargetUnits_SelectedIndexChanged(
            object sender,
            EventArgs e)
        {
            // With no text there is nothing to convert. This also covers the selection made during
            // Load.
            if (textBoxTargetScale.Text.Length == 0)
                return;

            float f;
            MeasureUnit oMU;

            if (m_oMeasureTab.MeasureUnitManager.TryParseMeasureText(
                textBoxTargetScale.Text,
                out f,
                out oMU))
            {
                // The event fires after the change, so SelectedItem is the newly chosen unit. The
                // parsed number is written back using that unit's format and precision.
                MeasureUnit oMUOld = comboBoxTargetUnits.SelectedItem as MeasureUnit;
                int iPOld = m_oMeasureTab.MeasureUnitManager.LookupPrecisionValue(oMUOld).Precision;

                textBoxTargetScale.Text = oMUOld.Format(f, iPOld);
            }
        }

        private void textBoxTargetScale_Leave(
            object sender,
            EventArgs e)
        {
            float f;
            MeasureUnit oMU;

            if (false == m_oMeasureTab.MeasureUnitManager.TryParseMeasureText(
                textBoxTargetScale.Text,
                out f,
                out oMU))
            {
                labelErrorMessage.Text = Properties.Resources.GetString("STR_119_PANEL_MEASURE_CUSTOM_UNIT_OUT_MESSAGE");
                return;
            }
            // Selecting the unit found in the text raises SelectedIndexChanged when it differs
            // from the current selection, and that handler then reformats the text in the new
            // unit.
            comboBoxTargetUnits.SelectedItem = oMU;
        }

        private void buttonOK_Click(
            object sender,
            EventArgs e)
        {
            float f;
            MeasureUnit oMU;

            if (false == m_oMeasureTab.MeasureUnitManager.TryParseMeasureText(
                textBoxTargetScale.Text,
                out f,
                out oMU))
            {
                // Setting DialogResult back to None inside the Click handler keeps the modal
                // dialog open, so the text can be corrected after the message is shown.
                DialogResult = DialogResult.None;
                labelErrorMessage.Text = Properties.Resources.GetString("STR_119_PANEL_MEASURE_CUSTOM_UNIT_OUT_MESSAGE");
            }
        }

        #endregion Events

    } // End class declaration DialogCalibrateEnd

} // End namespace declaration
