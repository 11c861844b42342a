/*
 * Shows and edits whether the panel's active annotation is drawn with a non-Normal blend mode,
 * which this control labels as highlighting. RefreshDisplay reads the blend mode of ink, line or
 * shape-base annotations into Checked. UpdateAnnotationData writes it back as Multiply when
 * checked and Normal when not. Any change of Checked, including one made by RefreshDisplay, calls
 * PropertyPanel.UpdateAnnotation, so PropertyPanel must be set before the box is refreshed or
 * toggled.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using DradeZa.Annotations;
using Mirilix.Types.Core.Interfaces;
using Mirilix.Windows.UI.WinForms.Controls;
using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;

namespace Mirilix.Windows.Tabs.PropertyPanels.UserControls
{
    public class AnnotationHighlightCheckbox : BBCheckBox
    {
        #region Public Properties

        public IAnnotationPropertyPanel PropertyPanel { get; set; }

        #endregion

        #region Constructors

        public AnnotationHighlightCheckbox()
        {
            CheckedChanged += new System.EventHandler(OnCheckedChanged);
            Text = CoreLoc.Translated.StrHighlight;
            AutoSize = true;
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Hidden from the property grid and from designer serialization, so forms keep the value
        /// set in the constructor rather than one stored by the designer.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new bool AutoSize
        {
            get { return base.AutoSize; }
            set { base.AutoSize = value; }
        }

        /// <summary>
        /// Hidden the same way, so the caption stays the localized string assigned in the
        /// constructor instead of designer text.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new string Text
        {
            get { return base.Text; }
            set { base.Text = value; }
        }

        #endregion

        #region Event Handlers

        private void OnCheckedChanged(object sender, EventArgs eventArgs)
        {
            PropertyPanel.UpdateAnnotation();
        }

        #endregion

        #region Public Functions

        public void RefreshDisplay()
        {
            // Annotations of any other type leave Checked as it was. Every non-Normal mode reads
            // as checked, so an annotation in some other blend mode shows checked and is stored as
            // Multiply on the next write.
            var pAnn = PropertyPanel.ActiveAnnotation;

            if (pAnn is AnnotationInk)
                Checked = (((AnnotationInk)pAnn).BlendMode != GraphicsUtil.BlendModeEnum.Normal);
            if (pAnn is AnnotationLine)
                Checked = (((AnnotationLine)pAnn).BlendMode != GraphicsUtil.BlendModeEnum.Normal);
            if (pAnn is AnnotationShapeBase)
                Checked = (((AnnotationShapeBase)pAnn).BlendMode != GraphicsUtil.BlendModeEnum.Normal);
        }

        public void UpdateAnnotationData(AnnotationMarkup pAnn)
        {
            var cSet = (Checked ? GraphicsUtil.BlendModeEnum.Multiply :
                                    GraphicsUtil.BlendModeEnum.Normal);

            // The three type tests are independent, and an annotation that matches none of them is
            // left unchanged.
            if (pAnn is AnnotationInk)
                ((AnnotationInk)pAnn).BlendMode = cSet;
            if (pAnn is AnnotationLine)
                ((AnnotationLine)pAnn).BlendMode = cSet;
            if (pAnn is AnnotationShapeBase)
                ((AnnotationShapeBase)pAnn).BlendMode = cSet;
        }

        #endregion
    }

}
