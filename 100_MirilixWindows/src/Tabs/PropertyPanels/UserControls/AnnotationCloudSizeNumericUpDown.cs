/*
 * A numeric box that copies its value into the cloud intensity of the active built-in line style
 * and refreshes the annotation, ignoring changes made while the panel is loading.
 */
using Mirilix.Windows.Support.Annotations.ComboBoxItems;
using Mirilix.Windows.UI.WinForms.Controls;
using System;

namespace Mirilix.Windows.Tabs.PropertyPanels.UserControls
{
    public class AnnotationCloudSizeNumericUpDown : BBNumericUpDown
    {
        public IAnnotationPropertyPanel PropertyPanel { get; set; }
        public ILineStyleContainer LineStyleContainer { get; set; }
        public LineStyleItem2 ActiveLineStyle { get; set; }

        public AnnotationCloudSizeNumericUpDown()
        {
            ValueChanged += numericUpDownCloudSize_ValueChanged;
        }

        protected void numericUpDownCloudSize_ValueChanged(object sender, EventArgs e)
        {
            if (PropertyPanel.IsLoading) return;

            // Takes effect only when the active item's built-in style is the one the container
            // currently has selected.
            if (ActiveLineStyle?.LineStyle is DradeZa.PDFGraphics.Line.LineStyleBuiltIn lineStyleBuiltIn && lineStyleBuiltIn == LineStyleContainer.SelectedLineStyle)
            {
                lineStyleBuiltIn.CloudIntensity = (float)Value;

                PropertyPanel.UpdateAnnotation();
            }
        }
    }
}
