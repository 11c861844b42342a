/*
 * Edits optional-content layer properties for one or more selected groups. The constructor stores
 * the properties and the selection, then LoadSettings fills each control; where the selected
 * groups disagree, a combo is left with no selection or the lock box is set to indeterminate,
 * meaning "leave as is". On OK, buttonOK_Click normalizes the zoom text boxes and refuses a zoom
 * range with neither bound. ApplySettings then writes only the controls that hold a definite value
 * back to the groups and the active configuration, and rebuilds the properties inside a document
 * transaction. The title and zoom controls can be edited only when exactly one group is selected.
 */
using System;
using System.Collections.Generic;
using DradeZa.OptionalContent;
using System.Windows.Forms;
using DradeZa;
using System.ComponentModel;

namespace Mirilix.Redline.Dialogs.Layers
{
    public class DialogLayerProperties : Dialog
    {
        private IContainer components;

        private Label labelTitle;
        private TextBox textBoxTitle;
        private Label labelDefaultState;
        private ComboBox comboBoxDefaultState;
        private CheckBox checkBoxLocked;
        private GroupBox groupBoxUsage;
        private Label labelZoomRange2;
        private TextBox textBoxZoomRangeMax;
        private Label labelZoomRange1;
        private TextBox textBoxZoomRangeMin;
        private ComboBox comboBoxZoom;
        private Label labelZoom;
        private ComboBox comboBoxExport;
        private Label labelExport;
        private ComboBox comboBoxPrint;
        private Label labelPrint;
        private ComboBox comboBoxView;
        private Label labelView;

        /// <summary>
        /// Optional-content properties whose active configuration receives default states, locks
        /// and usage applications, and which is rebuilt at the end of ApplySettings.
        /// </summary>
        OCProperties m_oProperties;
        /// <summary>
        /// Groups being edited. The count decides whether the title and zoom controls are enabled
        /// (exactly one), and each per-group setting is applied to every entry.
        /// </summary>
        List<OCGroup> m_oSelectedGroups;

        /// <summary>
        /// Text of whichever zoom box last gained focus. It is captured in textBox_Enter and
        /// restored by VerifyAndFormatTextBoxForInt when the new text does not parse as a number.
        /// </summary>
        string m_oLastZoomBeforeChange;

        /// <summary>
        /// Builds the controls and fills the combo items from resources. Other methods rely on the
        /// item order by index: default state 0 Off, 1 On, 2 Unchanged; view, print and export 0
        /// none, 1 state "ON" (true), 2 any other state (false); zoom 0 no range, 1 range. Both
        /// zoom boxes share one set of Enter, Leave and KeyDown handlers.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogLayerProperties));
            this.labelTitle = new System.Windows.Forms.Label();
            this.textBoxTitle = new System.Windows.Forms.TextBox();
            this.labelDefaultState = new System.Windows.Forms.Label();
            this.comboBoxDefaultState = new System.Windows.Forms.ComboBox();
            this.checkBoxLocked = new System.Windows.Forms.CheckBox();
            this.groupBoxUsage = new System.Windows.Forms.GroupBox();
            this.labelZoomRange2 = new System.Windows.Forms.Label();
            this.textBoxZoomRangeMax = new System.Windows.Forms.TextBox();
            this.labelZoomRange1 = new System.Windows.Forms.Label();
            this.textBoxZoomRangeMin = new System.Windows.Forms.TextBox();
            this.comboBoxZoom = new System.Windows.Forms.ComboBox();
            this.labelZoom = new System.Windows.Forms.Label();
            this.comboBoxExport = new System.Windows.Forms.ComboBox();
            this.labelExport = new System.Windows.Forms.Label();
            this.comboBoxPrint = new System.Windows.Forms.ComboBox();
            this.labelPrint = new System.Windows.Forms.Label();
            this.comboBoxView = new System.Windows.Forms.ComboBox();
            this.labelView = new System.Windows.Forms.Label();
            this.groupBoxUsage.SuspendLayout();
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
            // labelTitle
            // 
            resources.ApplyResources(this.labelTitle, "labelTitle");
            this.labelTitle.Name = "labelTitle";
            // 
            // textBoxTitle
            // 
            resources.ApplyResources(this.textBoxTitle, "textBoxTitle");
            this.textBoxTitle.Name = "textBoxTitle";
            // 
            // labelDefaultState
            // 
            resources.ApplyResources(this.labelDefaultState, "labelDefaultState");
            this.labelDefaultState.Name = "labelDefaultState";
            // 
            // comboBoxDefaultState
            // 
            resources.ApplyResources(this.comboBoxDefaultState, "comboBoxDefaultState");
            this.comboBoxDefaultState.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxDefaultState.FormattingEnabled = true;
            this.comboBoxDefaultState.Items.AddRange(new object[] {
            resources.GetString("comboBoxDefaultState.Items"),
            resources.GetString("comboBoxDefaultState.Items1"),
            resources.GetString("comboBoxDefaultState.Items2")});
            this.comboBoxDefaultState.Name = "comboBoxDefaultState";
            // 
            // checkBoxLocked
            // 
            resources.ApplyResources(this.checkBoxLocked, "checkBoxLocked");
            this.checkBoxLocked.Name = "checkBoxLocked";
            this.checkBoxLocked.UseVisualStyleBackColor = true;
            // 
            // groupBoxUsage
            // 
            resources.ApplyResources(this.groupBoxUsage, "groupBoxUsage");
            this.groupBoxUsage.Controls.Add(this.labelZoomRange2);
            this.groupBoxUsage.Controls.Add(this.textBoxZoomRangeMax);
            this.groupBoxUsage.Controls.Add(this.labelZoomRange1);
            this.groupBoxUsage.Controls.Add(this.textBoxZoomRangeMin);
            this.groupBoxUsage.Controls.Add(this.comboBoxZoom);
            this.groupBoxUsage.Controls.Add(this.labelZoom);
            this.groupBoxUsage.Controls.Add(this.comboBoxExport);
            this.groupBoxUsage.Controls.Add(this.labelExport);
            this.groupBoxUsage.Controls.Add(this.comboBoxPrint);
            this.groupBoxUsage.Controls.Add(this.labelPrint);
            this.groupBoxUsage.Controls.Add(this.comboBoxView);
            this.groupBoxUsage.Controls.Add(this.labelView);
            this.groupBoxUsage.Name = "groupBoxUsage";
            this.groupBoxUsage.TabStop = false;
            // 
            // labelZoomRange2
            // 
            resources.ApplyResources(this.labelZoomRange2, "labelZoomRange2");
            this.labelZoomRange2.Name = "labelZoomRange2";
            // 
            // textBoxZoomRangeMax
            // 
            resources.ApplyResources(this.textBoxZoomRangeMax, "textBoxZoomRangeMax");
            this.textBoxZoomRangeMax.Name = "textBoxZoomRangeMax";
            this.textBoxZoomRangeMax.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyDown);
            this.textBoxZoomRangeMax.Leave += new System.EventHandler(this.textBox_Leave);
            this.textBoxZoomRangeMax.Enter += new System.EventHandler(this.textBox_Enter);
            // 
            // labelZoomRange1
            // 
            resources.ApplyResources(this.labelZoomRange1, "labelZoomRange1");
            this.labelZoomRange1.Name = "labelZoomRange1";
            // 
            // textBoxZoomRangeMin
            // 
            resources.ApplyResources(this.textBoxZoomRangeMin, "textBoxZoomRangeMin");
            this.textBoxZoomRangeMin.Name = "textBoxZoomRangeMin";
            this.textBoxZoomRangeMin.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_KeyDown);
            this.textBoxZoomRangeMin.Leave += new System.EventHandler(this.textBox_Leave);
            this.textBoxZoomRangeMin.Enter += new System.EventHandler(this.textBox_Enter);
            // 
            // comboBoxZoom
            // 
            resources.ApplyResources(this.comboBoxZoom, "comboBoxZoom");
            this.comboBoxZoom.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxZoom.FormattingEnabled = true;
            this.comboBoxZoom.Items.AddRange(new object[] {
            resources.GetString("comboBoxZoom.Items"),
            resources.GetString("comboBoxZoom.Items1")});
            this.comboBoxZoom.Name = "comboBoxZoom";
            this.comboBoxZoom.SelectedIndexChanged += new System.EventHandler(this.comboBoxZoom_SelectedIndexChanged);
            // 
            // labelZoom
            // 
            resources.ApplyResources(this.labelZoom, "labelZoom");
            this.labelZoom.Name = "labelZoom";
            // 
            // comboBoxExport
            // 
            resources.ApplyResources(this.comboBoxExport, "comboBoxExport");
            this.comboBoxExport.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxExport.FormattingEnabled = true;
            this.comboBoxExport.Items.AddRange(new object[] {
            resources.GetString("comboBoxExport.Items"),
            resources.GetString("comboBoxExport.Items1"),
            resources.GetString("comboBoxExport.Items2")});
            this.comboBoxExport.Name = "comboBoxExport";
            // 
            // labelExport
            // 
            resources.ApplyResources(this.labelExport, "labelExport");
            this.labelExport.Name = "labelExport";
            // 
            // comboBoxPrint
            // 
            resources.ApplyResources(this.comboBoxPrint, "comboBoxPrint");
            this.comboBoxPrint.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxPrint.FormattingEnabled = true;
            this.comboBoxPrint.Items.AddRange(new object[] {
            resources.GetString("comboBoxPrint.Items"),
            resources.GetString("comboBoxPrint.Items1"),
            resources.GetString("comboBoxPrint.Items2")});
            this.comboBoxPrint.Name = "comboBoxPrint";
            // 
            // labelPrint
            // 
            resources.ApplyResources(this.labelPrint, "labelPrint");
            this.labelPrint.Name = "labelPrint";
            // 
            // comboBoxView
            // 
            resources.ApplyResources(this.comboBoxView, "comboBoxView");
            this.comboBoxView.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxView.FormattingEnabled = true;
            this.comboBoxView.Items.AddRange(new object[] {
            resources.GetString("comboBoxView.Items"),
            resources.GetString("comboBoxView.Items1"),
            resources.GetString("comboBoxView.Items2")});
            this.comboBoxView.Name = "comboBoxView";
            // 
            // labelView
            // 
            resources.ApplyResources(this.labelView, "labelView");
            this.labelView.Name = "labelView";
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.groupBoxUsage);
            this.Controls.Add(this.textBoxTitle);
            this.Controls.Add(this.checkBoxLocked);
            this.Controls.Add(this.comboBoxDefaultState);
            this.Controls.Add(this.labelTitle);
            this.Controls.Add(this.labelDefaultState);
            this.Name = "DialogLayerProperties";
            this.Controls.SetChildIndex(this.labelDefaultState, 0);
            this.Controls.SetChildIndex(this.labelTitle, 0);
            this.Controls.SetChildIndex(this.comboBoxDefaultState, 0);
            this.Controls.SetChildIndex(this.checkBoxLocked, 0);
            this.Controls.SetChildIndex(this.textBoxTitle, 0);
            this.Controls.SetChildIndex(this.groupBoxUsage, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.groupBoxUsage.ResumeLayout(false);
            this.groupBoxUsage.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// InitializeComponent must run first because LoadSettings writes into the controls it
        /// creates. The selection list is stored by reference, so ApplySettings updates the same
        /// group objects the caller passed in.
        /// </summary>
        public DialogLayerProperties(Redline pRedline, OCProperties pProperties, List<OCGroup> pSelectedGroups)
        {
            InitializeComponent();

            m_oRedline = pRedline;
            m_oProperties = pProperties;
            m_oSelectedGroups = pSelectedGroups;

            LoadSettings();
        }

        /// <summary>
        /// For default state, lock, view, print and export, each loop takes the first group's value
        /// and stops at the first group that differs; only a value shared by all groups is shown.
        /// Example: default states Off, Off, On end with theSame false, so the combo is cleared. An
        /// empty selection also leaves theSame false, which gives blank combos and an indeterminate
        /// lock box.
        /// </summary>
        private void LoadSettings()
        {
            this.Text = m_oSelectedGroups.Count == 1 ? Properties.Resources.OCGPropertiesTitle : Properties.Resources.OCGPropertiesTitlePlural;

            OCConfiguration activeConfig = m_oProperties.ActiveConfiguration;

            // Title
            if (m_oSelectedGroups.Count == 1)
            {
                textBoxTitle.Text = m_oSelectedGroups[0].Name;
            }
            else
            {
                // With several groups no single name can be shown, so the title is blanked and
                // disabled. ApplySettings skips renaming in this case.
                labelTitle.Enabled = textBoxTitle.Enabled = false;
                textBoxTitle.Text = "";
            }

            // default state
            bool theSame = false;
            OCStateEnum theDefState = OCStateEnum.Off;
            foreach (OCGroup oGroup in m_oSelectedGroups)
            {
                OCStateEnum findDefState = activeConfig.GetDefaultState(oGroup);
                if (!theSame)
                {
                    theDefState = findDefState;
                    theSame = true;
                }
                else if (findDefState != theDefState)
                {
                    theSame = false;
                    break;
                }
            }
            if (theSame)
            {
                // Maps the shared state to an item index; ApplySettings uses the inverse mapping.
                switch (theDefState)
                {
                    case OCStateEnum.Off:
                        comboBoxDefaultState.SelectedIndex = 0;
                        break;
                    case OCStateEnum.On:
                        comboBoxDefaultState.SelectedIndex = 1;
                        break;
                    case OCStateEnum.Unchanged:
                        comboBoxDefaultState.SelectedIndex = 2;
                        break;
                }
            }
            else
            {
                // No selection marks mixed values. ApplySettings reads a null SelectedItem as
                // "leave the default state unchanged".
                comboBoxDefaultState.SelectedItem = null;
            }

            // locked?
            theSame = false;
            bool theLocked = false;
            foreach (OCGroup oGroup in m_oSelectedGroups)
            {
                bool findLocked = oGroup.Locked;
                if (!theSame)
                {
                    theLocked = findLocked;
                    theSame = true;
                }
                else if (findLocked != theLocked)
                {
                    theSame = false;
                    break;
                }
            }
            if (theSame)
            {
                checkBoxLocked.Checked = theLocked;
            }
            else
            {
                // Indeterminate marks mixed lock flags, and ApplySettings then leaves every
                // group's lock as it was.
                checkBoxLocked.CheckState = CheckState.Indeterminate;
            }

            // view
            theSame = false;
            int theView = 0;
            foreach (OCGroup oGroup in m_oSelectedGroups)
            {
                // Encodes the usage as a combo index: 0 when the group has no usage or no view
                // entry, 1 only when ViewState is exactly "ON", and 2 for any other view state.
                int findView = 0;  // NONE
                if ((oGroup.Usage != null) && (oGroup.Usage.HasView))
                {
                    if (oGroup.Usage.ViewState == "ON")
                        findView = 1;  // show
                    else
                        findView = 2;  // hide
                }
                if (!theSame)
                {
                    theView = findView;
                    theSame = true;
                }
                else if (findView != theView)
                {
                    theSame = false;
                    break;
                }
            }
            if (theSame)
            {
                comboBoxView.SelectedIndex = theView;
            }
            else
            {
                comboBoxView.SelectedItem = null;
            }


            // print
            theSame = false;
            int thePrint = 0;
            foreach (OCGroup oGroup in m_oSelectedGroups)
            {
                // Same encoding as for view, applied to the print entry.
                int findPrint = 0;  // NONE
                if ((oGroup.Usage != null) && (oGroup.Usage.HasPrint))
                {
                    if (oGroup.Usage.PrintState == "ON")
                        findPrint = 1;  // show
                    else
                        findPrint = 2;  // hide
                }
                if (!theSame)
                {
                    thePrint = findPrint;
                    theSame = true;
                }
                else if (findPrint != thePrint)
                {
                    theSame = false;
                    break;
                }
            }
            if (theSame)
            {
                comboBoxPrint.SelectedIndex = thePrint;
            }
            else
            {
                comboBoxPrint.SelectedItem = null;
            }

            // export
            theSame = false;
            int theExport = 0;
            foreach (OCGroup oGroup in m_oSelectedGroups)
            {
                // Same encoding again, applied to the export entry.
                int findExport = 0;  // NONE
                if ((oGroup.Usage != null) && (oGroup.Usage.HasExport))
                {
                    if (oGroup.Usage.ExportState == "ON")
                        findExport = 1;  // show
                    else
                        findExport = 2;  // hide
                }
                if (!theSame)
                {
                    theExport = findExport;
                    theSame = true;
                }
                else if (findExport != theExport)
                {
                    theSame = false;
                    break;
                }
            }
            if (theSame)
            {
                comboBoxExport.SelectedIndex = theExport;
            }
            else
            {
                comboBoxExport.SelectedItem = null;
            }

            // zoom
            if (m_oSelectedGroups.Count == 1)
            {
                OCUsage selectedUsage = m_oSelectedGroups[0].Usage;
                bool hasZoom = ((selectedUsage != null) && selectedUsage.HasZoom) ? true : false;
                comboBoxZoom.SelectedIndex = hasZoom ? 1 : 0;  // if it has zoom, show zoom index; else, always visible

                if (hasZoom)
                {
                    // Bounds are stored as scale factors and shown as whole percentages, so 0.5
                    // displays as 50 and 1.234 as 123. The stored defaults 0 and float.MaxValue
                    // show as empty boxes, and ApplySettings turns empty boxes back into those
                    // defaults.
                    if (selectedUsage.ZoomMin == 0.0F)  // default
                        textBoxZoomRangeMin.Text = "";
                    else
                        textBoxZoomRangeMin.Text = (selectedUsage.ZoomMin * 100.0F).ToString("0");
                    if (selectedUsage.ZoomMax == float.MaxValue)  // default
                        textBoxZoomRangeMax.Text = "";
                    else
                        textBoxZoomRangeMax.Text = (selectedUsage.ZoomMax * 100.0F).ToString("0");
                }
                else  // disable the zoom range
                {
                    textBoxZoomRangeMin.Enabled = false;
                    textBoxZoomRangeMax.Enabled = false;
                    labelZoomRange1.Enabled = false;
                    labelZoomRange2.Enabled = false;
                }
            }
            else  // only do zoom for a single layer
            {
                // Zoom controls stay disabled for multiple groups, which matches ApplySettings
                // writing zoom only for a single group.
                labelZoom.Enabled = false;
                comboBoxZoom.Enabled = false;
                textBoxZoomRangeMin.Enabled = false;
                textBoxZoomRangeMax.Enabled = false;
                labelZoomRange1.Enabled = false;
                labelZoomRange2.Enabled = false;
            }
        }

        /// <summary>
        /// Each section runs only if its control holds a definite value, so mixed values that were
        /// loaded as blank or indeterminate leave the groups untouched. Changes go to the groups'
        /// usage objects and the active configuration first, and the properties are rebuilt once at
        /// the end.
        /// </summary>
        private void ApplySettings()
        {
            if (m_oSelectedGroups.Count == 1)
            {
                m_oSelectedGroups[0].Name = textBoxTitle.Text;
            }

            OCConfiguration activeConfig = m_oProperties.ActiveConfiguration;

            // default state
            if (comboBoxDefaultState.SelectedItem != null)
            {
                // Index-to-state mapping is the inverse of LoadSettings; an index outside 0..2
                // keeps the Off default.
                OCStateEnum theState = OCStateEnum.Off;
                switch (comboBoxDefaultState.SelectedIndex)
                {
                    case 0:
                        theState = OCStateEnum.Off;
                        break;
                    case 1:
                        theState = OCStateEnum.On;
                        break;
                    case 2:
                        theState = OCStateEnum.Unchanged;
                        break;
                }
                foreach (OCGroup oGroup in m_oSelectedGroups)
                {
                    activeConfig.SetDefaultState(oGroup, theState);
                }
            }

            // locked?
            if (checkBoxLocked.CheckState != CheckState.Indeterminate)
            {
                // The lock is written through the active configuration for each selected group,
                // while LoadSettings reads it back from OCGroup.Locked.
                foreach (OCGroup oGroup in m_oSelectedGroups)
                {
                    activeConfig.SetLocked(oGroup, checkBoxLocked.Checked);
                }
            }

            // view
            List<OCGroup> oOCGViewList = new List<OCGroup>();
            // Groups set to show or hide are collected so they can be registered with the View
            // usage application below. Choosing none only clears the view entry of an existing
            // usage and registers nothing.
            if (comboBoxView.SelectedItem != null)
            {
                foreach (OCGroup oGroup in m_oSelectedGroups)
                {
                    switch (comboBoxView.SelectedIndex)
                    {
                        case 0:  // none
                            if (oGroup.Usage != null)
                            {
                                oGroup.Usage.ClearView();
                            }
                            break;
                        case 1:  // show
                            {
                                OCUsage oUsage = oGroup.CreateUsage();
                                oUsage.SetViewState(true);
                                oOCGViewList.Add(oGroup);
                            }
                            break;
                        case 2:  // hide
                            {
                                OCUsage oUsage = oGroup.CreateUsage();
                                oUsage.SetViewState(false);
                                oOCGViewList.Add(oGroup);
                            }
                            break;
                    }
                }
            }
            // The View usage application is requested only when at least one group needs it, and
            // Contains keeps a group that is already listed from being added twice.
            if (oOCGViewList.Count > 0)
            {
                OCUsageApplication oUsageApp = activeConfig.CreateUsageApplication(OCEventTypeEnum.View, "View");
                foreach (OCGroup oGroup in oOCGViewList)
                {
                    if (!oUsageApp.OCGs.Contains(oGroup))
                    {
                        oUsageApp.OCGs.Add(oGroup);
                    }
                }
            }

            // print
            List<OCGroup> oOCGPrintList = new List<OCGroup>();
            if (comboBoxPrint.SelectedItem != null)
            {
                foreach (OCGroup oGroup in m_oSelectedGroups)
                {
                    switch (comboBoxPrint.SelectedIndex)
                    {
                        case 0:  // none
                            if (oGroup.Usage != null)
                            {
                                oGroup.Usage.ClearPrint();
                            }
                            break;
                        case 1:  // show
                            {
                                OCUsage oUsage = oGroup.CreateUsage();
                                oUsage.SetPrintState(true);
                                oOCGPrintList.Add(oGroup);
                            }
                            break;
                        case 2:  // hide
                            {
                                OCUsage oUsage = oGroup.CreateUsage();
                                oUsage.SetPrintState(false);
                                oOCGPrintList.Add(oGroup);
                            }
                            break;
                    }
                }
            }
            // Print groups are registered with the Print usage application, skipping groups
            // already in it.
            if (oOCGPrintList.Count > 0)
            {
                OCUsageApplication oUsageApp = activeConfig.CreateUsageApplication(OCEventTypeEnum.Print, "Print");
                foreach (OCGroup oGroup in oOCGPrintList)
                {
                    if (!oUsageApp.OCGs.Contains(oGroup))
                    {
                        oUsageApp.OCGs.Add(oGroup);
                    }
                }
            }

            // export
            List<OCGroup> oOCGExportList = new List<OCGroup>();
            if (comboBoxExport.SelectedItem != null)
            {
                foreach (OCGroup oGroup in m_oSelectedGroups)
                {
                    switch (comboBoxExport.SelectedIndex)
                    {
                        case 0:  // none
                            if (oGroup.Usage != null)
                            {
                                oGroup.Usage.ClearExport();
                            }
                            break;
                        case 1:  // show
                            {
                                OCUsage oUsage = oGroup.CreateUsage();
                                oUsage.SetExportState(true);
                                oOCGExportList.Add(oGroup);
                            }
                            break;
                        case 2:  // hide
                            {
                                OCUsage oUsage = oGroup.CreateUsage();
                                oUsage.SetExportState(false);
                                oOCGExportList.Add(oGroup);
                            }
                            break;
                    }
                }
            }
            // Export groups are added to the Export usage application in the same way, without
            // duplicates.
            if (oOCGExportList.Count > 0)
            {
                OCUsageApplication oUsageApp = activeConfig.CreateUsageApplication(OCEventTypeEnum.Export, "Export");
                foreach (OCGroup oGroup in oOCGExportList)
                {
                    if (!oUsageApp.OCGs.Contains(oGroup))
                    {
                        oUsageApp.OCGs.Add(oGroup);
                    }
                }
            }

            // zoom
            if (m_oSelectedGroups.Count == 1)
            {
                OCGroup selectedOCGroup = m_oSelectedGroups[0];
                // Index 0 removes any zoom range from an existing usage; index 1 builds a range
                // from the text boxes.
                if (comboBoxZoom.SelectedIndex == 0)  // no zoom needed
                {
                    if (selectedOCGroup.Usage != null)
                    {
                        selectedOCGroup.Usage.ClearZoom();
                    }
                }
                else
                {
                    // The defaults mean no lower and no upper bound, and an empty box keeps its
                    // default.
                    float theMin = 0;
                    float theMax = float.MaxValue;

                    if (!String.IsNullOrEmpty(textBoxZoomRangeMin.Text))
                    {
                        // Percent text becomes a scale factor: "250" gives 2.5, and the 12000% cap
                        // from VerifyAndFormatTextBoxForInt becomes 120.
                        theMin = float.Parse(textBoxZoomRangeMin.Text) / 100.0F;
                    }

                    if (!String.IsNullOrEmpty(textBoxZoomRangeMax.Text))
                    {
                        theMax = float.Parse(textBoxZoomRangeMax.Text) / 100.0F;
                    }

                    // keep the range within 0-12000%
                    if (theMin < 0)
                        theMin = 0;

                    // An empty maximum (float.MaxValue) is not clamped here, so it stays
                    // unbounded and later shows as an empty box.
                    if (theMax != float.MaxValue && theMax > 120.0F)
                        theMax = 120.0F;


                    OCUsage oUsage = selectedOCGroup.CreateUsage();
                    oUsage.SetZoom(theMin, theMax);

                    // The zoom range is registered under the View event with the name "Zoom",
                    // separately from the "View" application above.
                    OCUsageApplication oUsageApp = activeConfig.CreateUsageApplication(OCEventTypeEnum.View, "Zoom");
                    if (!oUsageApp.OCGs.Contains(selectedOCGroup))
                    {
                        oUsageApp.OCGs.Add(selectedOCGroup);
                    }
                }
            }

            // update the OCP
            Document theDoc = m_oProperties.Document;
            // Rebuild runs inside a transaction started with the Always rebuild flag. The finally
            // block ends the transaction even when Rebuild throws.
            try
            {
                theDoc.TransactionStart(Properties.Resources.LayerPropertiesTransaction, DocTransRebuildEnum.Always, null);
                m_oProperties.Rebuild();
            }
            finally
            {
                theDoc.TransactionEnd();
            }
            
        }

        /// <summary>
        /// Validates before applying. Both zoom boxes are normalized first, so ApplySettings parses
        /// clamped whole-number text, and a range with both boxes empty is refused. Setting
        /// DialogResult to None keeps the dialog open after the error message so the user can enter
        /// a bound.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            if (comboBoxZoom.SelectedIndex == 1)
            {
                VerifyAndFormatTextBoxForInt(textBoxZoomRangeMin);
                VerifyAndFormatTextBoxForInt(textBoxZoomRangeMax);
                if (String.IsNullOrEmpty(textBoxZoomRangeMax.Text) && String.IsNullOrEmpty(textBoxZoomRangeMin.Text))
                {
                    this.DialogResult = DialogResult.None;
                    m_oRedline.DoErrorMessage(Mirilix.Redline.Properties.Resources.ZoomRangeError);
                    return;
                }
            }
            ApplySettings();
        }

        /// <summary>
        /// Enables the range boxes and their labels only when index 1 (a zoom range) is chosen.
        /// </summary>
        private void comboBoxZoom_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (comboBoxZoom.SelectedIndex == 0)  // no zoom
            {
                this.textBoxZoomRangeMin.Enabled = false;
                this.textBoxZoomRangeMax.Enabled = false;
                this.labelZoomRange1.Enabled = false;
                this.labelZoomRange2.Enabled = false;
            }
            else
            {
                this.textBoxZoomRangeMin.Enabled = true;
                this.textBoxZoomRangeMax.Enabled = true;
                this.labelZoomRange1.Enabled = true;
                this.labelZoomRange2.Enabled = true;
            }
        }

        /// <summary>
        /// Remembers the text on entry so an invalid edit can be reverted. Because both boxes share
        /// the field, it holds the value of whichever box was entered most recently.
        /// </summary>
        private void textBox_Enter(object sender, EventArgs e)
        {
            m_oLastZoomBeforeChange = (sender as TextBox).Text;
        }

        private void textBox_Leave(object sender, EventArgs e)
        {
            VerifyAndFormatTextBoxForInt(sender as TextBox);
        }

        /// <summary>
        /// Pressing Return normalizes the text at once, without waiting for focus to leave.
        /// </summary>
        private void textBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                VerifyAndFormatTextBoxForInt(sender as TextBox);
            }
        }

        /// <summary>
        /// Empty text stays empty, which means the default bound. Parsable text is clamped to
        /// 0..12000 and rounded to a whole number: "-5" becomes "0", "12.6" becomes "13" and
        /// "20000" becomes "12000". Unparsable text such as "abc" is replaced by the text the box
        /// held when it was entered.
        /// </summary>
        private void VerifyAndFormatTextBoxForInt(TextBox sender)
        {
            if (!String.IsNullOrEmpty(sender.Text))
            {
                float theZoom;
                if (float.TryParse(sender.Text, out theZoom))
                {
                    if (theZoom < 0.0F)
                        theZoom = 0.0F;
                    if (theZoom > 12000.0F)
                        theZoom = 12000.0F;
                    sender.Text = theZoom.ToString("0");

                }
                else
                {
                    sender.Text = m_oLastZoomBeforeChange;
                }
            }
        }
    }
}
