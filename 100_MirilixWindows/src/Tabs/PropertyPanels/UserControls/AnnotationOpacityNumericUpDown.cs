/*
 * Numeric box showing the active markup's opacity as a whole percentage from 0 to 100, in steps of
 * 10. RefreshDisplay scales Opacity by 100 into Value, and UpdateAnnotationData divides by 100 to
 * store it back. Every value change calls PropertyPanel.UpdateAnnotation.
 */
using System;
using DradeZa.Annotations;
using Mirilix.Windows.UI.WinForms.Controls;

namespace Mirilix.Windows.Tabs.PropertyPanels.UserControls
{

    public class AnnotationOpacityNumericUpDown : BBNumericUpDown
    {
        #region Public Properties

        public IAnnotationPropertyPanel PropertyPanel { get; set; }

        #endregion

        #region Constructors

        public AnnotationOpacityNumericUpDown()
        {
            DecimalPlaces = 0;
            // The int-array Decimal constructor takes the low, middle and high words and a flags
            // word, so these are the plain whole values 10, 100 and 0.
            Increment = new Decimal(new int[] { 10, 0, 0, 0 });
            Maximum = new Decimal(new int[] { 100, 0, 0, 0 });
            Minimum = new Decimal(new int[] { 0, 0, 0, 0 });
            ValueChanged += new System.EventHandler(OnValueChanged);
        }
        #endregion

        #region Event Handlers

        protected void OnValueChanged(object sender, System.EventArgs e)
        {
            PropertyPanel.UpdateAnnotation();
        }

        #endregion

        #region Public Functions

        public void RefreshDisplay()
        {
            var pAnn = PropertyPanel.ActiveAnnotation as AnnotationMarkup;

            if (pAnn != null)
                Value = new Decimal(pAnn.Opacity * 100);
        }
        
        public void UpdateAnnotationData(AnnotationMarkup pAnn)
        {
            // A Value of 70 stores an Opacity of 0.7.
            pAnn.Opacity = (float)(Decimal.ToDouble(Value) / 100.0);
        }
        #endregion
    }

}
