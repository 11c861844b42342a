/*
 * Edits an annotation's border width and snaps spinner-button changes to fixed steps: quarter
 * points up to 1pt and whole points above that. RefreshDisplay stores the annotation's current
 * width in a cache, and −1 blanks the text. The ValueChanged handler compares each new Value with
 * that cached width, picks the snapped value and then raises ValueChangeCommitted. A key press
 * sets a flag so that typed input skips snapping, and m_bChangingThickness stops the handler's own
 * Value writes from re-entering it. The upper bound depends on the Collaboration.MarkupProperties
 * feature.
 */
using Mirilix.Core.Entitlement;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Windows.UI.WinForms.Controls;

using System;
using System.Linq;
using System.Windows.Forms;

namespace Mirilix.Windows.Tabs.PropertyPanels.UserControls
{
    public class AnnotationBorderThicknessNumericUpDown : BBNumericUpDown, IBorderThickness
    {
        /// <summary>
        /// Re-entry guard. While it is true the ValueChanged handler returns at once, which covers
        /// both SetValueNoEvents and the snapped values the handler assigns itself.
        /// </summary>
        private bool m_bChangingThickness = false;

        /// <summary>
        /// Last width passed to RefreshDisplay. The handler never updates it, so snapping is always
        /// measured from the last refreshed value; −1 means the text was blanked.
        /// </summary>
        protected float m_fCachedThickness = 0.0f;

        /// <summary>
        /// Set by any key press and cleared after the next handled ValueChanged, so a typed value
        /// is kept exactly as entered.
        /// </summary>
        private bool m_bThicknessChangedViaKeyboard = false;

        private static IEntitlementService EntitlementService => UtilitiesFactory.Worker.GetEntitlementService();

        /// <summary>
        /// Returns 1 when the Collaboration.MarkupProperties feature is off and 100 otherwise; it
        /// is re-read on each access.
        /// </summary>
        public static int MAX_THICKNESS
        {
            get
            {
                if (!EntitlementService.IsFeatureEnabled("Collaboration.MarkupProperties"))
                {
                    return 1;
                }
                return 100;
            }
        }

        public IAnnotationPropertyPanel PropertyPanel { get; set; }

        public AnnotationBorderThicknessNumericUpDown()
        {
            DecimalPlaces = 2;
            // The decimal(int[]) constructor takes the low, middle and high 32-bit words plus a
            // flags word. {1,0,0,0} is the integer 1 with scale 0, so each spinner click moves the
            // value by 1pt before snapping.
            Increment = new decimal(new int[] { 1, 0, 0, 0 });
            Maximum = new decimal(new int[] { MAX_THICKNESS, 0, 0, 0 });
            Minimum = new decimal(new int[] { 0, 0, 0, 0 });

            ValueChanged += numericUpDownThickness_ValueChanged;
            KeyDown += numericUpDownThickness_KeyDown;

            EntitlementService.EntitlementChanged += EntitlementServiceOnEntitlementChanged;
        }

        private void EntitlementServiceOnEntitlementChanged(object sender, EventArgs e)
        {
            Maximum = new decimal(new int[] { MAX_THICKNESS, 0, 0, 0 });
        }

        /// <summary>
        /// Assigns Value while the guard is set, so this control does no snapping and raises no
        /// ValueChangeCommitted for the change.
        /// </summary>
        public void SetValueNoEvents(decimal value)
        {
            try
            {
                m_bChangingThickness = true;
                Value = value;
            }
            finally
            {
                m_bChangingThickness = false;
            }
        }

        private void numericUpDownThickness_KeyDown(object sender, KeyEventArgs e)
        {
            //We need to catch the scenario when we must handle key inputs differently so we can adjust the thickness to the nearest valid discrete step.
            m_bThicknessChangedViaKeyboard = true;
        }

        protected void numericUpDownThickness_ValueChanged(object sender, EventArgs e)
        {
            // Changes made while the owning panel is loading are also ignored, so PropertyPanel
            // must be set before any change reaches this handler.
            if (m_bChangingThickness || PropertyPanel.IsLoading)
            {
                return;
            }

            try
            {
                m_bChangingThickness = true;

                if (m_bThicknessChangedViaKeyboard == false)
                {
                    float fVal = (float)Value;
                    // Up-click example: with a cache of 0.3 the click gives 1.3. The cache is not
                    // under 0.25 but is under 0.5, so Value becomes 0.5. With a cache of 1.5 the
                    // click gives 2.5, which is fractional and above 1, so it is cut to 2.
                    if (fVal > m_fCachedThickness) //INCREMENETED
                    {
                        if (m_fCachedThickness < 0)        //If the prev cached was -1, then we were rev and it should snap to the following #s
                        {
                            //                    ... do nothing the value is already set correctly
                        }
                        else //Valid values for Free.  
                        {
                            if (m_fCachedThickness < 1f)     //We are between 0.00.pt - 1.0pt, between fractional pts only
                            {
                                if (m_fCachedThickness < 0.25f)
                                {
                                    Value = 0.25m;
                                }
                                else if (m_fCachedThickness < 0.5f)
                                {
                                    Value = 0.5m;
                                }
                                else if (m_fCachedThickness < 0.75f)
                                {
                                    Value = 0.75m;
                                }
                                else
                                {
                                    Value = 1;
                                }
                            }
                            else     //We are anywhere from 1pt upwards
                            {
                                if (fVal - (int)fVal > 0 && fVal > 1) //handle changes for when we were fractional and incremement to 2 
                                {
                                    Value = (int)fVal;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Down-click examples: a cache of 1 gives 0.75, a cache from 0.75 up to 1
                        // gives 0.5, and one from 0.5 gives 0.25; below 0.5 the spinner's value
                        // stays. Above 1, a cache of 2.5 clicked down gives 1.5, which is
                        // fractional, so it rounds up to 2.
                        if (m_fCachedThickness <= 1)
                        {
                            if (m_fCachedThickness >= 1)
                            {
                                Value = 0.75m;
                            }
                            else if (m_fCachedThickness >= 0.75)
                            {
                                Value = 0.5m;
                            }
                            else if (m_fCachedThickness >= 0.5)
                            {
                                Value = 0.25m;
                            }
                        }
                        else
                        {
                            if (fVal - (int)fVal > 0 && m_fCachedThickness > 1) //Handle case where we went from 2 -> 1.5
                            {
                                Value = (int)fVal + 1;
                            }
                        }
                    }
                }

                // Raised for keyboard and spinner changes alike, after any snapping, so listeners
                // read the final value.
                ValueChangeCommitted?.Invoke();
            }
            finally
            {
                m_bChangingThickness = false;
                m_bThicknessChangedViaKeyboard = false;
            }
        }

        public event Action ValueChangeCommitted;

        /// <summary>
        /// Updates the cache before assigning Value, so the ValueChanged handler compares against
        /// the new width. A value of −1 clears the text through ResetText instead of setting a
        /// number.
        /// </summary>
        public void RefreshDisplay(float newValue)
        {
            m_fCachedThickness = newValue;
            if (newValue == -1.0f)
            {
                ResetText();
            }
            else
            {
                Value = (decimal)newValue;
            }
        }

        public void UpdateAnnotationData(DradeZa.Annotations.Annotation pAnn)
        {
            pAnn.BorderWidth = (float)decimal.ToDouble(Value);
        }

        decimal IBorderThickness.Value => Value;
    }
}
