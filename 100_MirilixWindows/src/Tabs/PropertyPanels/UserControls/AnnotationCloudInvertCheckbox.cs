/*
 * A checkbox that writes its checked state into the cloud-inversion setting of the active built-in
 * line style, then asks the property panel to update the annotation.
 */
using Mirilix.Core.Localization;
using DradeZa.Annotations;
using DradeZa.PDFGraphics.Line;
using Mirilix.Windows.Support.Annotations.ComboBoxItems;
using Mirilix.Windows.UI.WinForms.Controls;
using System;
using System.ComponentModel;

namespace Mirilix.Windows.Tabs.PropertyPanels.UserControls
{
    public class AnnotationCloudInvertCheckbox : BBCheckBox
    {
        public IAnnotationPropertyPanel PropertyPanel { get; set; }
        public ILineStyleContainer LineStyleContainer { get; set; }
        public LineStyleItem2 ActiveLineStyle { get; set; }

        public AnnotationCloudInvertCheckbox()
        {
            CheckedChanged += checkBoxCloudInvert_CheckedChanged;
            Text = CoreLoc.Translated.StrInvert;
            AutoSize = true;
        }

        /// <summary>
        /// Hidden from the Properties grid and from designer serialization, so designer-generated
        /// code does not overwrite the values set in the constructor.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool AutoSize { get => base.AutoSize; set => base.AutoSize = value; }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string Text { get => base.Text; set => base.Text = value; }

        protected void checkBoxCloudInvert_CheckedChanged(object sender, EventArgs e)
        {
            if (PropertyPanel.IsLoading) return;

            // Takes effect only when the active item's style is a built-in style and is the same
            // object the container has selected; otherwise the click changes nothing.
            if (ActiveLineStyle?.LineStyle is LineStyleBuiltIn lineStyleBuiltIn && lineStyleBuiltIn == LineStyleContainer.SelectedLineStyle)
            {
                lineStyleBuiltIn.CloudInverted = Checked;

                PropertyPanel.UpdateAnnotation();
            }
        }
    }
}
