using System;
using System.Collections.Generic;
using System.Windows.Forms;

using DradeZa.Annotations;
using Mirilix.Redline.DockTabs.PropertyPanels;
using Mirilix.Redline.Properties;

namespace Mirilix.Redline.DockTabs.PropertyPanels
{
    /// <summary>
    /// Specialized control for note property panels.
    /// </summary>
    public partial class AnnotationNotePropertyPanel : AnnotationPropertyPanel
    {

        /// <summary>
        /// Constructs a new object.
        /// </summary>
        public AnnotationNotePropertyPanel()
            : base()
        {
            InitializeComponent();

            //set the caption for the panel
            this.PanelCaption = Resources.PROPERTY_PANEL_NOTE;

            //add the icon items to the combobox
            BuildIconOptions();
        }

        /// <summary>
        /// Builds the left controls for the collapsable panel.
        /// </summary>
        /// <param name="pLeftControls">The collection of left controls to build.</param>
        protected override void BuildLeftControls(List<Control> pLeftControls)
        {
            base.BuildLeftControls(pLeftControls);

            pLeftControls.Add(labelIcon);
        }

        /// <summary>
        /// Builds the right controls for the collapsable panel.
        /// </summary>
        /// <param name="pRightControls">the collection of right controls to build.</param>
        protected override void BuildRightControls(List<Control> pRightControls)
        {
            base.BuildRightControls(pRightControls);

            pRightControls.Add(listBoxIcon);
        }


        /// <summary>
        /// Builds the icon options list.
        /// </summary>
        private void BuildIconOptions()
        {
            listBoxIcon.Items.Clear();
            listBoxIcon.Items.Add(new ListBoxIconItem("Check", Resources.ICON_CHECK));
            listBoxIcon.Items.Add(new ListBoxIconItem("Circle", Resources.ICON_CIRCLE));
            listBoxIcon.Items.Add(new ListBoxIconItem("Comment", Resources.ICON_COMMENT));
            listBoxIcon.Items.Add(new ListBoxIconItem("Cross", Resources.ICON_CROSS));
            listBoxIcon.Items.Add(new ListBoxIconItem("Help", Resources.ICON_HELP));
            listBoxIcon.Items.Add(new ListBoxIconItem("Insert", Resources.ICON_INSERT));
            listBoxIcon.Items.Add(new ListBoxIconItem("Key", Resources.ICON_KEY));
            listBoxIcon.Items.Add(new ListBoxIconItem("NewParagraph", Resources.ICON_NEW_PARAGRAPH));
            listBoxIcon.Items.Add(new ListBoxIconItem("Note", Resources.ICON_NOTE));
            listBoxIcon.Items.Add(new ListBoxIconItem("Paragraph", Resources.ICON_PARAGRAPH));
            listBoxIcon.Items.Add(new ListBoxIconItem("RightArrow", Resources.ICON_RIGHT_ARROW));
            listBoxIcon.Items.Add(new ListBoxIconItem("RightPointer", Resources.ICON_RIGHT_POINTER));
            listBoxIcon.Items.Add(new ListBoxIconItem("Star", Resources.ICON_STAR));
            listBoxIcon.Items.Add(new ListBoxIconItem("UpArrow", Resources.ICON_UP_ARROW));
            listBoxIcon.Items.Add(new ListBoxIconItem("UpLeftArrow", Resources.ICON_UP_LEFT_ARROW));
        }

        /// <summary>
        /// Refreshes the display on this panel.
        /// </summary>
        public override void RefreshDisplay()
        {
            // m_bLoading is set for the whole refresh so that setting the controls
            // programmatically does not write values back to the annotation through the change
            // handlers. The finally block clears it even if the refresh throws.
            m_bLoading = true;

            try
            {
                RefreshEnabled();

                AnnotationText note = ActiveAnnotation as AnnotationText;
                if (note != null)
                {
                    //update the opacity and icon
                    this.numericUpDownOpacity.Value = (decimal)(note.Opacity * 100);
                    // The list is re-selected only when it does not already match the note's icon
                    // name. This avoids resetting the selection on every refresh.
                    if (listBoxIcon.SelectedItem == null || ((ListBoxIconItem)(listBoxIcon.SelectedItem)).RealName != note.Name)
                    {
                        // An unknown icon name falls back to the first entry, "Check", because no
                        // item matches it.
                        listBoxIcon.SelectedIndex = 0;
                        // The match is on RealName, the code-level icon name stored on the note,
                        // not on the localized text shown in the list.
                        foreach (ListBoxIconItem iconItem in listBoxIcon.Items)
                        {
                            if (iconItem.RealName == note.Name)
                            {
                                listBoxIcon.SelectedItem = iconItem;
                                break;
                            }
                        }
                    }

                    //update the GUI
                    base.RefreshDisplay();
                }
            }
            finally
            {
                m_bLoading = false;
            }
        }

        /// <summary>
        /// Updates the data for the provided annotation.
        /// </summary>
        /// <param name="pAnn">Annotation to update.</param>
        protected override void UpdateAnnotationData(Annotation pAnn)
        {
            AnnotationText note = pAnn as AnnotationText;
            if (note != null)
            {
                //update the opacity and icon
                note.Opacity = (float)(decimal.ToDouble(this.numericUpDownOpacity.Value) / 100.0);
                // This assumes an item is selected. RefreshDisplay always selects at least index 0
                // once the list has items.
                note.Name = ((ListBoxIconItem)(listBoxIcon.SelectedItem)).RealName;

                //update the style
                base.UpdateAnnotationData(pAnn);
            }
        }

        /// <summary>
        /// Handles when a different icon has been selected.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event information.</param>
        private void listBoxIcon_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Selection changes made during RefreshDisplay are ignored, so only user picks update
            // the annotation.
            if (m_bLoading == true)
                return;

            UpdateAnnotation();
        }

        /// <summary>
        /// Single object used in the list box.
        /// </summary>
        private class ListBoxIconItem
        {
            /// <summary>
            /// RealName is the icon name written to the note, and DisplayName is the text shown in
            /// the list. ToString returns DisplayName, because the ListBox displays an item by
            /// calling ToString on it.
            /// </summary>
            private string _RealName;
            private string _DisplayName;

            /// <summary>
            /// Constructs a new object.
            /// </summary>
            /// <param name="pRealName">The annotation name in code.</param>
            /// <param name="pDisplayName">The name to display in the GUI.</param>
            public ListBoxIconItem(string pRealName, string pDisplayName)
            {
                _RealName = pRealName;
                _DisplayName = pDisplayName;
            }

            /// <summary>
            /// Gets the annotation name in code.
            /// </summary>
            public string RealName
            {
                get
                {
                    return _RealName;
                }
            }

            /// <summary>
            /// Gets the name to display in the GUI.
            /// </summary>
            public string DisplayName
            {
                get
                {
                    return _DisplayName;
                }
            }

            /// <summary>
            /// Gets the string object of this object.
            /// </summary>
            /// <returns>The display name.</returns>
            public override string ToString()
            {
                return _DisplayName;
            }
        }
    }
}
