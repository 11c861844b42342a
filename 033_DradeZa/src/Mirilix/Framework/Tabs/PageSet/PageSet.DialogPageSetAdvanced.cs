/*
 * A modal dialog that edits advanced page-set options: the field an addendum key is tested
 * against, the key text, the action for addendum pages and the action for previous revisions. The
 * constructor builds the controls, then rewrites the first entry of each action drop-down so it
 * shows which action the stored preference default stands for. Callers set the starting values
 * through SetupAddendumField and the property setters, show the dialog, and then read the choices
 * back through the getters, which turn combo indices into PageSetBEXFile enum values.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Windows.Forms;
using Mirilix.Framework.Dialogs;
using Mirilix.Framework.Tabs.PageSet;
using DradeZa;

namespace Mirilix.Framework.Tabs.PageSet
{
    public class DialogPageSetAdvanced : Dialog
    {
        // Fields
        private IContainer components;
        private GroupBox _groupBoxAdvancedOptions;
        /// <summary>
        /// Item order is fixed by the resources: index 0 Default, 1 Highlight, 2 Stack, which is
        /// the mapping the AddendumAction property relies on.
        /// </summary>
        private ComboBox _comboBoxAddendum;
        private Label _labelAddendumField;
        /// <summary>
        /// Item order is index 0 Default, 1 Hide, 2 GrayOut, 3 CrossOut, matching the
        /// PreviousRevisionAction property.
        /// </summary>
        private ComboBox comboBoxPreviousRevistion;
        private TextBox _textBoxAddendumKey;
        private Label _labelPreviousRevisions;
        private Label label3;
        private Label label1;
        private Label _labelNote;
        private Label label2;
        /// <summary>
        /// Its selected index is cast straight to AddendumFieldType, so the item order must follow
        /// that enum's numeric values.
        /// </summary>
        private ComboBox _comboBoxAddendumField;
        private Label label4;

        // Methods
        public DialogPageSetAdvanced()
        {
            // The controls and their resource-loaded items must exist before the first items are
            // relabelled below.
            InitializeComponent();
            // Writing Items[0] on an empty list would throw, so the relabelling only runs when
            // items exist.
            if (_comboBoxAddendum.Items.Count > 0)
            {
                // A preference value outside 0 to 2 leaves the resource text of item 0 unchanged.
                // For example, a preference of 1 gives "<" + StrDefault + " : " + StrHighlight +
                // ">".
                switch (PreferenceKeg.PageSetDefaultAddendumAction)
                {
                    case 0:
                        _comboBoxAddendum.Items[0] = "<" + Mirilix.Properties.Resources.StrDefault + " : " + Mirilix.Properties.Resources.StrNone + ">";
                        break;

                    case 1:
                        _comboBoxAddendum.Items[0] = "<" + Mirilix.Properties.Resources.StrDefault + " : " + Mirilix.Properties.Resources.StrHighlight + ">";
                        break;

                    case 2:
                        _comboBoxAddendum.Items[0] = "<" + Mirilix.Properties.Resources.StrDefault + " : " + Mirilix.Properties.Resources.StrStack + ">";
                        break;
                }
            }
            if (comboBoxPreviousRevistion.Items.Count > 0)
            {
                // Same pattern with four cases; a value outside 0 to 3 keeps the resource text.
                switch (PreferenceKeg.PageSetDefaultPreviousRevisionAction)
                {
                    case 0:
                        comboBoxPreviousRevistion.Items[0] = "<" + Mirilix.Properties.Resources.StrDefault + " : " + Mirilix.Properties.Resources.StrNone + ">";
                        break;

                    case 1:
                        comboBoxPreviousRevistion.Items[0] = "<" + Mirilix.Properties.Resources.StrDefault + " : " + Mirilix.Properties.Resources.StrHide + ">";
                        break;

                    case 2:
                        comboBoxPreviousRevistion.Items[0] = "<" + Mirilix.Properties.Resources.StrDefault + " : " + Mirilix.Properties.Resources.StrGrayOut + ">";
                        break;

                    case 3:
                        comboBoxPreviousRevistion.Items[0] = "<" + Mirilix.Properties.Resources.StrDefault + " : " + Mirilix.Properties.Resources.StrCrossOut + ">";
                        break;
                }
            }
        }

        /// <summary>
        /// Selects the entry by the enum's numeric value and greys out the choice when pEditable is
        /// false. SelectedIndex throws for a value outside the two loaded items.
        /// </summary>
        public void SetupAddendumField(PageSetBEXFile.AddendumFieldType pAddendumField, bool pEditable)
        {
            _comboBoxAddendumField.SelectedIndex = (int)pAddendumField;
            _comboBoxAddendumField.Enabled = pEditable;
        }

        /// <summary>
        /// Releases the designer component container only on an explicit Dispose; the base class
        /// then disposes the form and its child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the controls, applies the localized layout and text from the form's resource
        /// file, and loads the drop-down items in the order that the index mappings in the
        /// properties depend on.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogPageSetAdvanced));
            this._groupBoxAdvancedOptions = new System.Windows.Forms.GroupBox();
            this._comboBoxAddendumField = new System.Windows.Forms.ComboBox();
            this._labelAddendumField = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this._comboBoxAddendum = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.comboBoxPreviousRevistion = new System.Windows.Forms.ComboBox();
            this._textBoxAddendumKey = new System.Windows.Forms.TextBox();
            this._labelPreviousRevisions = new System.Windows.Forms.Label();
            this._labelNote = new System.Windows.Forms.Label();
            this._groupBoxAdvancedOptions.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            // 
            // groupBoxAdvancedOptions
            // 
            resources.ApplyResources(this._groupBoxAdvancedOptions, "groupBoxAdvancedOptions");
            this._groupBoxAdvancedOptions.Controls.Add(this._comboBoxAddendumField);
            this._groupBoxAdvancedOptions.Controls.Add(this._labelAddendumField);
            this._groupBoxAdvancedOptions.Controls.Add(this.label3);
            this._groupBoxAdvancedOptions.Controls.Add(this.label2);
            this._groupBoxAdvancedOptions.Controls.Add(this.label1);
            this._groupBoxAdvancedOptions.Controls.Add(this._comboBoxAddendum);
            this._groupBoxAdvancedOptions.Controls.Add(this.label4);
            this._groupBoxAdvancedOptions.Controls.Add(this.comboBoxPreviousRevistion);
            this._groupBoxAdvancedOptions.Controls.Add(this._textBoxAddendumKey);
            this._groupBoxAdvancedOptions.Controls.Add(this._labelPreviousRevisions);
            this._groupBoxAdvancedOptions.Controls.Add(this._labelNote);
            this._groupBoxAdvancedOptions.Name = "groupBoxAdvancedOptions";
            this._groupBoxAdvancedOptions.TabStop = false;
            // 
            // comboBoxAddendumField
            // 
            resources.ApplyResources(this._comboBoxAddendumField, "comboBoxAddendumField");
            this._comboBoxAddendumField.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._comboBoxAddendumField.FormattingEnabled = true;
            this._comboBoxAddendumField.Items.AddRange(new object[] {
            resources.GetString("comboBoxAddendumField.Items"),
            resources.GetString("comboBoxAddendumField.Items1")});
            this._comboBoxAddendumField.Name = "comboBoxAddendumField";
            // 
            // labelAddendumField
            // 
            resources.ApplyResources(this._labelAddendumField, "labelAddendumField");
            this._labelAddendumField.Name = "labelAddendumField";
            // 
            // labelNote2
            // 
            resources.ApplyResources(this.label3, "labelNote2");
            this.label3.Name = "labelNote2";
            // 
            // labelWildCard
            // 
            resources.ApplyResources(this.label2, "labelWildCard");
            this.label2.Name = "labelWildCard";
            // 
            // labelNote
            // 
            resources.ApplyResources(this.label1, "labelNote");
            this.label1.Name = "labelNote";
            // 
            // comboBoxAddendum
            // 
            resources.ApplyResources(this._comboBoxAddendum, "comboBoxAddendum");
            this._comboBoxAddendum.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._comboBoxAddendum.FormattingEnabled = true;
            this._comboBoxAddendum.Items.AddRange(new object[] {
            resources.GetString("comboBoxAddendum.Items"),
            resources.GetString("comboBoxAddendum.Items1"),
            resources.GetString("comboBoxAddendum.Items2")});
            this._comboBoxAddendum.Name = "comboBoxAddendum";
            // 
            // labelAddendumAction
            // 
            resources.ApplyResources(this.label4, "labelAddendumAction");
            this.label4.Name = "labelAddendumAction";
            // 
            // comboBoxPreviousRevistion
            // 
            resources.ApplyResources(this.comboBoxPreviousRevistion, "comboBoxPreviousRevistion");
            this.comboBoxPreviousRevistion.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxPreviousRevistion.FormattingEnabled = true;
            this.comboBoxPreviousRevistion.Items.AddRange(new object[] {
            resources.GetString("comboBoxPreviousRevistion.Items"),
            resources.GetString("comboBoxPreviousRevistion.Items1"),
            resources.GetString("comboBoxPreviousRevistion.Items2"),
            resources.GetString("comboBoxPreviousRevistion.Items3")});
            this.comboBoxPreviousRevistion.Name = "comboBoxPreviousRevistion";
            // 
            // textBoxAddendumKey
            // 
            resources.ApplyResources(this._textBoxAddendumKey, "textBoxAddendumKey");
            this._textBoxAddendumKey.Name = "textBoxAddendumKey";
            // 
            // labelPreviousRevisions
            // 
            resources.ApplyResources(this._labelPreviousRevisions, "labelPreviousRevisions");
            this._labelPreviousRevisions.Name = "labelPreviousRevisions";
            // 
            // labelAddendumFilter
            // 
            resources.ApplyResources(this._labelNote, "labelAddendumFilter");
            this._labelNote.Name = "labelAddendumFilter";
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this._groupBoxAdvancedOptions);
            this.Name = "DialogPageSetAdvanced";
            this.Controls.SetChildIndex(this._groupBoxAdvancedOptions, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this._groupBoxAdvancedOptions.ResumeLayout(false);
            this._groupBoxAdvancedOptions.PerformLayout();
            this.ResumeLayout(false);

        }

        // Properties
        public PageSetBEXFile.AddendumFieldType AddendumField
        {
            get
            {
                // With no selection SelectedIndex is -1, and that value is returned cast to the
                // enum.
                return (PageSetBEXFile.AddendumFieldType)_comboBoxAddendumField.SelectedIndex;
            }
        }

        public string AddendumKey
        {
            get
            {
                return _textBoxAddendumKey.Text;
            }
            set
            {
                _textBoxAddendumKey.Text = value;
            }
        }

        public PageSetBEXFile.PreviousRevisionAction PreviousRevisionAction
        {
            get
            {
                // An index of -1 (no selection), or any index above 3, falls through to Default.
                switch (comboBoxPreviousRevistion.SelectedIndex)
                {
                    case 0:
                        return PageSetBEXFile.PreviousRevisionAction.Default;

                    case 1:
                        return PageSetBEXFile.PreviousRevisionAction.Hide;

                    case 2:
                        return PageSetBEXFile.PreviousRevisionAction.GrayOut;

                    case 3:
                        return PageSetBEXFile.PreviousRevisionAction.CrossOut;
                }
                return PageSetBEXFile.PreviousRevisionAction.Default;
            }
            set
            {
                // Any enum value not listed selects index 0, the same as Default.
                switch (value)
                {
                    case PageSetBEXFile.PreviousRevisionAction.Default:
                    default:
                        comboBoxPreviousRevistion.SelectedIndex = 0;
                        break;

                    case PageSetBEXFile.PreviousRevisionAction.Hide:
                        comboBoxPreviousRevistion.SelectedIndex = 1;
                        break;

                    case PageSetBEXFile.PreviousRevisionAction.GrayOut:
                        comboBoxPreviousRevistion.SelectedIndex = 2;
                        break;

                    case PageSetBEXFile.PreviousRevisionAction.CrossOut:
                        comboBoxPreviousRevistion.SelectedIndex = 3;
                        break;
                }
            }
        }

        public PageSetBEXFile.AddendumAction AddendumAction
        {
            get
            {
                // An index of -1, or any index above 2, falls through to Default.
                switch (_comboBoxAddendum.SelectedIndex)
                {
                    case 0:
                        return PageSetBEXFile.AddendumAction.Default;

                    case 1:
                        return PageSetBEXFile.AddendumAction.Highlight;

                    case 2:
                        return PageSetBEXFile.AddendumAction.Stack;
                }
                return PageSetBEXFile.AddendumAction.Default;
            }
            set
            {
                // Any enum value not listed selects index 0.
                switch (value)
                {
                    case PageSetBEXFile.AddendumAction.Default:
                    default:
                        _comboBoxAddendum.SelectedIndex = 0;
                        break;

                    case PageSetBEXFile.AddendumAction.Highlight:
                        _comboBoxAddendum.SelectedIndex = 1;
                        break;

                    case PageSetBEXFile.AddendumAction.Stack:
                        _comboBoxAddendum.SelectedIndex = 2;
                        break;
                }
            }
        }
    }
}
