/*
 * Shows advanced page set options and converts between combo box positions and the PageSetBEXFile
 * enums through paired getters and setters. The constructor relabels the first entry of the
 * addendum and previous-revision lists to name the current preference default. It hides the four
 * markup check boxes when Redline.Core's container reports Reader. Choosing a revision filter
 * enables or disables the dependent controls. The addendum key text box is refilled from
 * addendumFilter on every filter change, so a key typed under Wildcard survives switching modes.
 * The flatten and unflatten boxes are usable only while copy markups is both enabled and checked.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using Mirilix.Framework.Dependencies;
using Mirilix.Framework.Dialogs;
using Mirilix.Properties;

namespace Mirilix.Framework.Tabs.PageSet
{
    public partial class DialogPageSetAdvanced : Dialog
    {
        /// <summary>
        /// Last known addendum key; it is filled by the AddendumKey setter or saved from the text
        /// box when leaving Wildcard, and it is written back into the text box on every revision
        /// filter change.
        /// </summary>
        private string addendumFilter;
        /// <summary>
        /// Revision filter index seen on the previous change. The initial -1 means the first change
        /// never overwrites addendumFilter with the text box contents.
        /// </summary>
        private int prevRevFilterSelectedIndex;

        public DialogPageSetAdvanced()
        {
            InitializeComponent();

            addendumFilter = String.Empty;
            prevRevFilterSelectedIndex = -1;

            // Guards the Items[0] assignment against an empty list. A preference value outside 0
            // to 2 leaves the resource text of the first entry unchanged.
            if (comboBoxAddendum.Items.Count > 0)
            {
                switch ((int)Mirilix.Framework.Dependencies.WinPreferences.Keg.PageSetDefaultAddendumAction)
                {
                    case 0:
                        comboBoxAddendum.Items[0] = "<" + Resources.StrDefault + " : " + Resources.StrNone + ">";
                        break;
                    case 1:
                        comboBoxAddendum.Items[0] = "<" + Resources.StrDefault + " : " + Resources.StrHighlight + ">";
                        break;
                    case 2:
                        comboBoxAddendum.Items[0] = "<" + Resources.StrDefault + " : " + Resources.StrStack + ">";
                        break;
                    default:
                        break;
                }
            }

            // Same relabelling for the five-entry previous-revision list. Here a preference value
            // outside 0 to 4 keeps the resource text.
            if (comboBoxPreviousRevistion.Items.Count > 0)
            {
                switch ((int)Mirilix.Framework.Dependencies.WinPreferences.Keg.PageSetDefaultPreviousRevisionAction)
                {
                    case 0:
                        comboBoxPreviousRevistion.Items[0] = "<" + Resources.StrDefault + " : " + Resources.StrNone + ">";
                        break;
                    case 1:
                        comboBoxPreviousRevistion.Items[0] = "<" + Resources.StrDefault + " : " + Resources.StrHide + ">";
                        break;
                    case 2:
                        comboBoxPreviousRevistion.Items[0] = "<" + Resources.StrDefault + " : " + Resources.StrGrayOut + ">";
                        break;
                    case 3:
                        comboBoxPreviousRevistion.Items[0] = "<" + Resources.StrDefault + " : " + Resources.StrCrossOut + ">";
                        break;
                    case 4:
                        comboBoxPreviousRevistion.Items[0] = "<" + Resources.StrDefault + " : " + Resources.StrShow + ">";
                        break;
                    default:
                        break;
                }
            }

            // Core may be null, so it is tested before Container is read; only the markup check
            // boxes are hidden, and the revision and addendum controls stay visible.
            if (Redline.Core != null && Redline.Core.Container.Reader)
            {
                checkBoxCopyMarkups.Visible = false;
                checkBoxUnflattenMarkups.Visible = false;
                checkBoxFlattenMarkups.Visible = false;
                checkBoxStampPrevious.Visible = false;
            }
        }

        /// <summary>
        /// Selects the entry at the enum's integer value, so the enum order must match the two
        /// resource items; passing false locks the choice.
        /// </summary>
        public void SetupAddendumField(PageSetBEXFile.AddendumFieldType pAddendumField, bool pEditable)
        {
            comboBoxAddendumField.SelectedIndex = (int)pAddendumField;
            comboBoxAddendumField.Enabled = pEditable;
        }

        /// <summary>
        /// Casts the selected position straight back, so with nothing selected this yields the enum
        /// value for -1.
        /// </summary>
        public PageSetBEXFile.AddendumFieldType AddendumField
        {
            get
            {
                return (PageSetBEXFile.AddendumFieldType)comboBoxAddendumField.SelectedIndex;
            }
        }

        /// <summary>
        /// The setter only stores into addendumFilter, and the text box shows it after the next
        /// revision filter change. Set this before RevisionFilter, whose first assignment moves the
        /// index off -1 and so raises the change event. The getter returns the text box contents
        /// even when Wildcard is not selected.
        /// </summary>
        public string AddendumKey
        {
            get
            {
                return textBoxAddendumKey.Text;
            }
            set
            {
                addendumFilter = value;
            }
        }

        /// <summary>
        /// Positions 0 to 4 map to Default, Hide, GrayOut, CrossOut, Show. No selection (-1) or any
        /// other index reads as Default, and any unlisted value selects position 0.
        /// </summary>
        public PageSetBEXFile.PreviousRevisionAction PreviousRevisionAction
        {
            get
            {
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
                    case 4:
                        return PageSetBEXFile.PreviousRevisionAction.Show;
                    default:
                        return PageSetBEXFile.PreviousRevisionAction.Default;
                }
            }
            set
            {
                switch (value)
                {
                    case PageSetBEXFile.PreviousRevisionAction.Default:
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
                    case PageSetBEXFile.PreviousRevisionAction.Show:
                        comboBoxPreviousRevistion.SelectedIndex = 4;
                        break;
                    default:
                        comboBoxPreviousRevistion.SelectedIndex = 0;
                        break;
                }
            }
        }

        /// <summary>
        /// Positions 0 to 2 map to Default, Highlight, Stack, with Default as the fallback in both
        /// directions.
        /// </summary>
        public PageSetBEXFile.AddendumAction AddendumAction
        {
            get
            {
                switch (comboBoxAddendum.SelectedIndex)
                {
                    case 0:
                        return PageSetBEXFile.AddendumAction.Default;
                    case 1:
                        return PageSetBEXFile.AddendumAction.Highlight;
                    case 2:
                        return PageSetBEXFile.AddendumAction.Stack;
                    default:
                        return PageSetBEXFile.AddendumAction.Default;
                }
            }
            set
            {
                switch (value)
                {
                    case PageSetBEXFile.AddendumAction.Default:
                        comboBoxAddendum.SelectedIndex = 0;
                        break;
                    case PageSetBEXFile.AddendumAction.Highlight:
                        comboBoxAddendum.SelectedIndex = 1;
                        break;
                    case PageSetBEXFile.AddendumAction.Stack:
                        comboBoxAddendum.SelectedIndex = 2;
                        break;
                    default:
                        comboBoxAddendum.SelectedIndex = 0;
                        break;
                }
            }
        }

        /// <summary>
        /// Positions 0 Auto, 1 Wildcard, 2 Off; the change handler tests these same numbers. The
        /// setter raises SelectedIndexChanged only when the index actually changes.
        /// </summary>
        public PageSetBEXFile.RevisionFilter RevisionFilter
        {
            get
            {
                switch (comboBoxRevisionFilter.SelectedIndex)
                {
                    case 0:
                        return PageSetBEXFile.RevisionFilter.Auto;
                    case 1:
                        return PageSetBEXFile.RevisionFilter.Wildcard;
                    case 2:
                        return PageSetBEXFile.RevisionFilter.Off;
                    default:
                        return PageSetBEXFile.RevisionFilter.Auto;
                }
            }
            set
            {
                switch (value)
                {
                    case PageSetBEXFile.RevisionFilter.Auto:
                        comboBoxRevisionFilter.SelectedIndex = 0;
                        break;
                    case PageSetBEXFile.RevisionFilter.Wildcard:
                        comboBoxRevisionFilter.SelectedIndex = 1;
                        break;
                    case PageSetBEXFile.RevisionFilter.Off:
                        comboBoxRevisionFilter.SelectedIndex = 2;
                        break;
                    default:
                        comboBoxRevisionFilter.SelectedIndex = 0;
                        break;
                }
            }
        }

        public bool CopyMarkups
        {
            get
            {
                return checkBoxCopyMarkups.Checked;
            }
            // Setting false raises CheckedChanged, which clears flatten and unflatten. Assign this
            // before FlattenMarkups and UnflattenMarkups, or their values can be lost.
            set
            {
                checkBoxCopyMarkups.Checked = value;
            }
        }

        public bool UnflattenMarkups
        {
            get
            {
                return checkBoxUnflattenMarkups.Checked;
            }
            // Can leave the box checked while it is disabled if copy markups is off.
            set
            {
                checkBoxUnflattenMarkups.Checked = value;
            }
        }

        public bool FlattenMarkups
        {
            get
            {
                return checkBoxFlattenMarkups.Checked;
            }
            set
            {
                checkBoxFlattenMarkups.Checked = value;
            }
        }

        public bool StampPrevious
        {
            get
            {
                return checkBoxStampPrevious.Checked;
            }
            set
            {
                checkBoxStampPrevious.Checked = value;
            }
        }

        /// <summary>
        /// Off (2) disables every option. The key is editable only under Wildcard (1), and
        /// flatten/unflatten also need copy markups checked. Example: Wildcard with "A*" typed,
        /// then Off, saves "A*" and keeps it shown but disabled; going back to Wildcard restores
        /// it.
        /// </summary>
        private void comboBoxRevisionFilter_SelectedIndexChanged(object sender, EventArgs e)
        {
            comboBoxPreviousRevistion.Enabled = (this.comboBoxRevisionFilter.SelectedIndex != 2);
            textBoxAddendumKey.Enabled = (this.comboBoxRevisionFilter.SelectedIndex == 1);
            comboBoxAddendum.Enabled = (this.comboBoxRevisionFilter.SelectedIndex != 2);
            checkBoxCopyMarkups.Enabled = (this.comboBoxRevisionFilter.SelectedIndex != 2);
            checkBoxUnflattenMarkups.Enabled = (this.checkBoxCopyMarkups.Enabled && checkBoxCopyMarkups.Checked);
            checkBoxFlattenMarkups.Enabled = (this.checkBoxCopyMarkups.Enabled && checkBoxCopyMarkups.Checked);
            checkBoxStampPrevious.Enabled = (this.comboBoxRevisionFilter.SelectedIndex != 2);

            // Handle saving the possible addendum filter when switching between modes
            if (prevRevFilterSelectedIndex == 1)
                addendumFilter = textBoxAddendumKey.Text;

            textBoxAddendumKey.Text = addendumFilter;
            prevRevFilterSelectedIndex = this.comboBoxRevisionFilter.SelectedIndex;
        }

        /// <summary>
        /// Unchecking copy markups clears both dependent boxes before disabling them, so no hidden
        /// flatten choice remains.
        /// </summary>
        private void checkBoxCopyMarkups_CheckedChanged(object sender, EventArgs e)
        {
            if (!checkBoxCopyMarkups.Checked)
            {
                checkBoxUnflattenMarkups.Checked = false;
                checkBoxFlattenMarkups.Checked = false;
            }

            checkBoxUnflattenMarkups.Enabled = (this.checkBoxCopyMarkups.Enabled && checkBoxCopyMarkups.Checked);
            checkBoxFlattenMarkups.Enabled = (this.checkBoxCopyMarkups.Enabled && checkBoxCopyMarkups.Checked);
        }
    }
}
