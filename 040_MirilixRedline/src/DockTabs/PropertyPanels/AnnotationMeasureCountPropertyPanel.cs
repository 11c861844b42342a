/*
 * Shows and edits the properties of a measure count markup in a property panel. RefreshDisplay
 * copies the active annotation's values into the controls while m_bLoading is set; each control
 * event then records which single property changed in mLastPropertiesChanged and calls
 * UpdateAnnotation. UpdateAnnotation passes the panel itself, as an IAnnotationPropertyProvider,
 * to the shared property manager, which reads the new values back through the getters. Getters for
 * properties a count does not have throw. SetRedline must run before any change is applied, since
 * the manager reference stays null until then.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using static Mirilix.Utilities.GUI.Support.FormsUtil;

using Mirilix.Redline;
using Mirilix.Redline.Support;
using Mirilix.Redline.Support.Annotations;
using Mirilix.Redline.Support.Annotations.ComboBoxItems;
using DradeZa.Annotations;
using DradeZa.Fonts;
using DradeZa.Fonts.Cache;
using DradeZa.Fonts.Type1;
using DradeZa.Fonts.Type1.Standard14;
using Mirilix.Redline.Properties;

namespace Mirilix.Redline.DockTabs.PropertyPanels
{
    using AnnotationPropertyManager = Mirilix.Windows.Support.Annotations.AnnotationPropertyManager;
    using IAnnotationPropertyProvider = Mirilix.Windows.Support.Annotations.IAnnotationPropertyProvider;
    using LineStyleItem2 = Mirilix.Windows.Support.Annotations.ComboBoxItems.LineStyleItem2;
    using LineEndEnum = Mirilix.Types.Core.Enums.LineEndEnum;
    using HorizontalAlignmentEnum = Mirilix.Types.Core.Enums.HorizontalAlignmentEnum;
    using VerticalAlignmentEnum = Mirilix.Types.Core.Enums.VerticalAlignmentEnum;
    using AFontItem = DradeZa.Fonts.Cache.FontItem.AFontItem;
    using HatchPattern = DradeZa.PDFGraphics.ColorSpace.Patterns.Hatch.HatchPattern;
    using Redline = Mirilix.Framework.Redline;

    public partial class AnnotationMeasureCountPropertyPanel : AnnotationPropertyPanel, IAnnotationPropertyProvider
    {
        /// <summary>
        /// Starts with no property manager and no pending change, so UpdateAnnotation returns early
        /// until SetRedline and a control event have both happened.
        /// </summary>
        public AnnotationMeasureCountPropertyPanel() :
            base()
        {
            InitializeComponent();

            PanelCaption = Resources.flyoutSettingsMeasureCount;
            mPropertyManager = null;
            mLastPropertiesChanged = AnnotationPropertyManager.ValidPropertyEnu.None;
            // Comments are edited in the rich text control, not in the plain comments box.
            richTextControlContents.Visible = true;
            textBoxComments.Visible = false;

            // The style strip gets its own renderer and the system control color as its
            // background.
            toolStripStyle.Renderer = new NorraReltripRenderer();
            toolStripStyle.BackColor = SystemColors.Control;
        }

        #region Set Overrides

        /// <summary>
        /// The scale label is appended after the base panel's left-hand controls.
        /// </summary>
        protected override void BuildLeftControls(List<Control> pLeftControls)
        {
            base.BuildLeftControls(pLeftControls);

            pLeftControls.Add(labelScale);
        }

        /// <summary>
        /// The style button panel and the scale box are appended, in that order, after the base
        /// panel's right-hand controls.
        /// </summary>
        protected override void BuildRightControls(List<Control> pRightControls)
        {
            base.BuildRightControls(pRightControls);

            pRightControls.Add(panelStyle);
            pRightControls.Add(numericUpDownScale);
        }

        public override void SetRedline(Redline pRedline)
        {
            base.SetRedline(pRedline);
            // The manager comes from the application-wide object; before this call
            // mPropertyManager is null, so a flagged change would fail in UpdateAnnotation.
            mPropertyManager = Mirilix.Windows.Revu.Application.AnnotationPropertyManager;
        }
        #endregion

        public override void RefreshDisplay()
        {
            // Assigning control values below raises their ValueChanged events; with m_bLoading
            // set, UpdateAnnotation returns at once, so loading never writes back to the markup.
            // The finally block clears the flag even if a step throws.
            m_bLoading = true;

            try
            {
                // The as-cast yields null when the active annotation is not a measure count, and
                // the next line then throws a NullReferenceException.
                AnnotationMeasureCount lMeasureCount = this.ActiveAnnotation as AnnotationMeasureCount;

                buttonColor.BackColor = lMeasureCount.Color.ToGDIColor();
                // Opacity is stored as a fraction and shown as a percent: 0.75 becomes 75.
                numericUpDownOpacity.Value = ((decimal)(lMeasureCount.Opacity * 100));
                textBoxAuthor.Text = lMeasureCount.Title;
                textBoxSubject.Text = lMeasureCount.Subject;
                textBoxLabel.Text = lMeasureCount.Label;

                // The control is cleared before it gets the markup's rich text.
                richTextControlContents.RichText = null;
                richTextControlContents.RichText = lMeasureCount.RichText;

                // The box is checked when the markup is locked or read-only, so either state shows
                // as locked.
                checkBoxLock.Checked = (lMeasureCount.Locked || lMeasureCount.ReadOnly);

                linkLabelReplies.Text = string.Format(Resources.stringAnnotationRepliesCountOnly, lMeasureCount.Replies.Length.ToString());

                // DateTime.MinValue means there is no modification date, and the label is left
                // empty.
                if (lMeasureCount.ModDate != DateTime.MinValue)
                {
                    labelDate.Text = lMeasureCount.ModDate.ToShortDateString() + " " + lMeasureCount.ModDate.ToLongTimeString();
                }
                else
                {
                    labelDate.Text = "";
                }

                // Sets at most one button: the one matching the style. A style outside these five,
                // such as Custom, leaves every button unchecked.
                toolStripButtonTriangle.Checked = (lMeasureCount.CountStyle == MeasureCountStyleEnum.Triangle);
                toolStripButtonSquare.Checked = (lMeasureCount.CountStyle == MeasureCountStyleEnum.Square);
                toolStripButtonCircle.Checked = (lMeasureCount.CountStyle == MeasureCountStyleEnum.Circle);
                toolStripButtonDiamond.Checked = (lMeasureCount.CountStyle == MeasureCountStyleEnum.Diamond);
                toolStripButtonCheckmark.Checked = (lMeasureCount.CountStyle == MeasureCountStyleEnum.Checkmark);

                // Scale 1.0 shows as 100. The designer limits the box to 10 through 500, so a
                // scale below 0.1 or above 5 makes NumericUpDown.Value throw
                // ArgumentOutOfRangeException.
                numericUpDownScale.Value = (decimal)(lMeasureCount.Scale * 100);

                // The main panel starts 27 pixels down and its height shrinks by the same amount,
                // so it fills the rest of the panel below that strip.
                panelMain.Location = new Point(0, 27);
                panelMain.Height = (this.Height - 27);

                RefreshEnabled(false, true);
            }
            finally
            {
                m_bLoading = false;
            }
        }

        public override void UpdateAnnotation()
        {
            // Returns while loading and when no property has been flagged. The flag is not cleared
            // after an update, so it keeps naming the last changed property.
            if (m_bLoading) return;
            if (mLastPropertiesChanged == AnnotationPropertyManager.ValidPropertyEnu.None) return;

            // The manager gets the flagged property and this panel as the source of the new
            // values.
            mPropertyManager.UpdateAnnotations(mLastPropertiesChanged, this);
            
            // Unless focus stealing is prevented, keyboard focus goes back to the document canvas
            // after each update.
            if (!m_bPreventFocusStealing)
            {
                FocusDocumentCanvas();
            }
        }

        /// <summary>
        /// The manager reads the new color through the Color getter, which returns
        /// buttonColor.BackColor.
        /// </summary>
        protected override void OnColorSelection(Color pColor)
        {
            mLastPropertiesChanged = AnnotationPropertyManager.ValidPropertyEnu.Color;
            UpdateAnnotation();
        }


        /// <summary>
        /// Overrides the base handler so that an opacity change is flagged and applied; the manager
        /// reads the Opacity getter.
        /// </summary>
        protected override void numericUpDownOpacity_ValueChanged(object sender, EventArgs e)
        {
            mLastPropertiesChanged = AnnotationPropertyManager.ValidPropertyEnu.Opacity;
            UpdateAnnotation();
        }

        private void toolStripButtonTriangle_Click(object sender, EventArgs e)
        {
            // Clicking the button that is already checked does nothing, so reselecting the current
            // style sends no update. The other four style handlers follow the same pattern.
            if (!toolStripButtonTriangle.Checked)
            {
                SetCountStyle(MeasureCountStyleEnum.Triangle);
            }
        }

        private void toolStripButtonSquare_Click(object sender, EventArgs e)
        {
            if (!toolStripButtonSquare.Checked)
            {
                SetCountStyle(MeasureCountStyleEnum.Square);
            }
        }

        private void toolStripButtonCircle_Click(object sender, EventArgs e)
        {
            if (!toolStripButtonCircle.Checked)
            {
                SetCountStyle(MeasureCountStyleEnum.Circle);
            }
        }

        private void toolStripButtonDiamond_Click(object sender, EventArgs e)
        {
            if (!toolStripButtonDiamond.Checked)
            {
                SetCountStyle(MeasureCountStyleEnum.Diamond);
            }
        }

        private void toolStripButtonCheckmark_Click(object sender, EventArgs e)
        {
            if (!toolStripButtonCheckmark.Checked)
            {
                SetCountStyle(MeasureCountStyleEnum.Checkmark);
            }
        }

        /// <summary>
        /// Makes the five buttons act as a radio group: only the chosen style's button is checked.
        /// The style is then flagged and applied, and the manager reads it back through CountStyle.
        /// </summary>
        private void SetCountStyle(MeasureCountStyleEnum pStyle)
        {
            toolStripButtonTriangle.Checked = (pStyle == MeasureCountStyleEnum.Triangle);
            toolStripButtonSquare.Checked = (pStyle == MeasureCountStyleEnum.Square);
            toolStripButtonCircle.Checked = (pStyle == MeasureCountStyleEnum.Circle);
            toolStripButtonDiamond.Checked = (pStyle == MeasureCountStyleEnum.Diamond);
            toolStripButtonCheckmark.Checked = (pStyle == MeasureCountStyleEnum.Checkmark);
            
            mLastPropertiesChanged = AnnotationPropertyManager.ValidPropertyEnu.CountStyle;
            UpdateAnnotation();
        }

        private void numericUpDownScale_ValueChanged(object sender, EventArgs e)
        {
            // Flags the scale change; the manager reads the new value through CountScale.
            mLastPropertiesChanged = AnnotationPropertyManager.ValidPropertyEnu.CountScale;
            UpdateAnnotation();
        }

        /// <summary>
        /// Only sets the flag and does not call UpdateAnnotation itself. A text box other than
        /// these three leaves the flag unchanged.
        /// </summary>
        protected override void OnBeforeTextBoxCommit(TextBox pTextBox)
        {
            if (pTextBox == textBoxAuthor)
            {
                mLastPropertiesChanged = AnnotationPropertyManager.ValidPropertyEnu.Author;
            }
            else if (pTextBox == textBoxSubject)
            {
                mLastPropertiesChanged = AnnotationPropertyManager.ValidPropertyEnu.Subject;
            }
            else if (pTextBox == textBoxLabel)
            {
                mLastPropertiesChanged = AnnotationPropertyManager.ValidPropertyEnu.Label;
            }
        }

        /// <summary>
        /// A committed rich text edit is flagged as Comments and applied at once.
        /// </summary>
        protected override void richTextControlContents_OnCommitRichText()
        {
            mLastPropertiesChanged = AnnotationPropertyManager.ValidPropertyEnu.Comments;
            UpdateAnnotation();
        }


        #region IAnnotationPropertyProvider Members
        public System.Drawing.Color Color
        {
            get { return buttonColor.BackColor; }
        }

        public System.Drawing.Color ColorFill
        {
            // Every getter that throws like this one covers a property a measure count does not
            // support; reading it raises a plain System.Exception.
            get { throw new System.Exception("Not supported by Measure Count"); }
        }

        public System.Drawing.Color ColorMask
        {
            get { throw new System.Exception("Not supported by Measure Count"); }
        }

        public float ColorMaskTolerance
        {
            get { throw new System.Exception("Not supported by Measure Count"); }
        }

        public System.Drawing.Color ColorFont
        {
            get { throw new System.Exception("Not supported by Measure Count"); }
        }

        public float Opacity
        {
            // Turns the percent back into a fraction: 75 gives 0.75.
            get { return (float)(decimal.ToDouble(numericUpDownOpacity.Value) / 100); }
        }

        public float OpacityFill
        {
            get { throw new System.Exception("Not supported by Measure Count"); }
        }

        public float OpacityDynamic
        {
            get { throw new System.Exception("Not supported by Measure Count"); }
        }

        public float LineWidth
        {
            get { throw new System.Exception("Not supported by Measure Count"); }
        }

        public LineStyleItem2 LineStyle2
        {
            get { throw new System.Exception("Not supported by Measure Count"); }
        }

        public LineEndEnum LineStart
        {
            get { throw new System.Exception("Not supported by Measure Count"); }
        }

        public LineEndEnum LineEnd
        {
            get { throw new System.Exception("Not supported by Measure Count"); }
        }

        public float LineStartScale
        {
            get { throw new System.Exception("Not supported by Measure Count"); }
        }

        public float LineEndScale
        {
            get { throw new System.Exception("Not supported by Measure Count"); }
        }

        public AFontItem FontItem
        {
            get { throw new System.Exception("Not supported by Measure Count"); }
        }


        public Standard14.FontStyleEnu FontStyle
        {
            get { throw new System.Exception("Not supported by Measure Count"); }
        }

        public float FontSize
        {
            get { throw new System.Exception("Not supported by Measure Count"); }
        }

        public bool FontSizeAuto
        {
            get { throw new System.Exception("Not supported by Measure Count"); }
        }

        public HorizontalAlignmentEnum FontAlignment
        {
            get { throw new System.Exception("Not supported by Measure Count"); }
        }

        public VerticalAlignmentEnum FontVAlignment
        {
            get { throw new System.Exception("Not supported by Measure Count"); }
        }

        public bool FontUnderline
        {
            get { throw new System.Exception("Not supported by Measure Count"); }
        }

        public bool FontStrikeThrough
        {
            get { throw new System.Exception("Not supported by Measure Count"); }
        }

        public bool FontSubscript
        {
            get { throw new System.Exception("Not supported by Measure Count"); }
        }

        public bool FontSuperscript
        {
            get { throw new System.Exception("Not supported by Measure Count"); }
        }

        public float Rotation
        {
            get { throw new System.Exception("Not supported by Measure Count"); }
        }

        public string Author
        {
            // Author, Subject, Comments and Lock return the controls' current contents, which
            // RefreshDisplay filled from the markup.
            get { return textBoxAuthor.Text; }
        }

        public string Subject
        {
            get { return textBoxSubject.Text; }
        }

        public DradeZa.Fonts.RichText.PDFRichText Comments
        {
            get { return richTextControlContents.RichText; }
        }

        public bool Lock
        {
            get { return checkBoxLock.Checked; }
        }

        public float LayoutLocationX
        {
            get { throw new System.Exception("Not supported by Measure Count"); }
        }

        public float LayoutLocationY
        {
            get { throw new System.Exception("Not supported by Measure Count"); }
        }

        public float LayoutSizeWidth
        {
            get { throw new System.Exception("Not supported by Measure Count"); }
        }

        public float LayoutSizeHeight
        {
            get { throw new System.Exception("Not supported by Measure Count"); }
        }
        #endregion

        #region IAnnotationPropertyProvider Members
        public MeasureCountStyleEnum CountStyle
        {
            get
            {
                // Square is tested first. When no button is checked, as after showing a Custom
                // style, the getter also returns Square.
                if (toolStripButtonSquare.Checked)
                {
                    return MeasureCountStyleEnum.Square;
                }
                else if (toolStripButtonCircle.Checked)
                {
                    return MeasureCountStyleEnum.Circle;
                }
                else if (toolStripButtonTriangle.Checked)
                {
                    return MeasureCountStyleEnum.Triangle;
                }
                else if (toolStripButtonDiamond.Checked)
                {
                    return MeasureCountStyleEnum.Diamond;
                }
                else if (toolStripButtonCheckmark.Checked)
                {
                    return MeasureCountStyleEnum.Checkmark;
                }
                else
                {
                    return MeasureCountStyleEnum.Square;
                }
            }
        }
        /// <summary>
        /// The property manager reads the style in the shared enum and casts it back to the
        /// markup's (same order of members).
        /// </summary>
        Mirilix.Types.Core.Enums.MeasureCountStyleEnum IAnnotationPropertyProvider.CountStyle
        {
            get { return (Mirilix.Types.Core.Enums.MeasureCountStyleEnum)CountStyle; }
        }

        /// <summary>
        /// The single property that the next UpdateAnnotation will ask the manager to apply; None
        /// means nothing to apply.
        /// </summary>
        private AnnotationPropertyManager.ValidPropertyEnu mLastPropertiesChanged;
        private AnnotationPropertyManager mPropertyManager;

        public float CountScale
        {
            // Turns the percent back into a factor: 150 gives 1.5, and the box's limits keep it
            // between 0.1 and 5.
            get { return (float)(decimal.ToDouble(numericUpDownScale.Value) / 100); }
        }

        /// <summary>
        /// The data of the selected custom count (its symbol and properties), which a custom style
        /// gives the other selected counts; null when the selected markup is no custom count.
        /// </summary>
        public string CountCustomData
        {
            get
            {
                AnnotationMeasureCount lMeasureCount = ActiveAnnotation as AnnotationMeasureCount;
                // Checks the markup's own style, not the buttons, so the data is returned only
                // while the selected markup itself is a custom count.
                return (lMeasureCount != null && lMeasureCount.CountStyle == MeasureCountStyleEnum.Custom) ? lMeasureCount.GetData(true, false) : null;
            }
        }
        #endregion

        /// <summary>
        /// The label text is read from its text box; OnBeforeTextBoxCommit flags it as Label.
        /// </summary>
        public string Label { get { return textBoxLabel.Text; } }

        public bool ShowLabel
        {
            // These remaining getters cover captions, hatching, measurement display and blending,
            // none of which a count supports; each throws when read.
            get { throw new System.Exception("Not supported by Measure Count"); }
        }

        public HatchPattern HatchPattern
        {
            get { throw new System.Exception("Not supported by Measure Count"); }
        }

        public System.Drawing.Color HatchColor
        {
            get { throw new System.Exception("Not supported by Measure Count"); }
        }

        public float HatchScale
        {
            get { throw new System.Exception("Not supported by Measure Count"); }
        }

        public bool ShowCaption
        {
            get { throw new System.Exception("Not supported by Measure Count"); }
        }

        public bool ShowAllMeasurements
        {
            get { throw new System.Exception("Not supported by Measure Count"); }
        }

        public uint MeasurementTypes
        {
            get { throw new System.Exception("Not supported by Measure Count"); }
        }

        public bool ShowSegmentValues
        {
            get { throw new System.Exception("Not supported by Measure Count"); }
        }

        public bool AlignOnSegment
        {
            get { throw new System.Exception("Not supported by Measure Count"); }
        }

        public bool BlendMode
        {
            get { throw new System.Exception("Not supported by Measure Count"); }
        }

    }
}
