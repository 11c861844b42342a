/*
 * A colour-picker button for an annotation's line colour. Picking a colour updates the annotation
 * through the property panel without moving focus, and closing the popup returns focus to the
 * document canvas. RefreshDisplay shows the active annotation's colour as BackColor.
 * UpdateAnnotationData writes BackColor back to an annotation unless a session status colour
 * blocks the change.
 */
using System.Drawing;

using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Eventing.Weak;
using DradeZa.Annotations;
using Mirilix.Windows.Entitlement;
using Mirilix.Windows.UI.WinForms.Controls;
using System;

namespace Mirilix.Windows.Tabs.PropertyPanels.UserControls
{
    public class AnnotationColorButton : BBColorPickerButton
    {
        public AnnotationColorButton()
        {
            SelectedColorChanged += OnSelectedColorChanged;
            ColorPickerPopupClosed += OnColorPickerPopupClosed;
            ShowEyeDropper = true;
            ColorSource = ColorSources.Line;

            // Re-applies the line colour source whenever the entitlement changes.
            UtilitiesFactory.Worker.GetEntitlementService().EntitlementChanged += new WeakEventListener<EventArgs>(OnEntitlementChanged).HandleEvent;
        }

        public IAnnotationPropertyPanel PropertyPanel { get; set; }
        public IBorderThickness BorderThickness { get; set; }
        public IShowMessage ShowMessage { get; set; }

        private void OnSelectedColorChanged(Color color)
        {
            //This assumes we are being shown for only updating annotations, not when these are describing the default from the panel
            if (BorderThickness != null && BorderThickness.Value == 0 && !AnnotationFreeText.CheckIsCalloutType(PropertyPanel.ActiveAnnotation))
            {
                // For annotations that are not callouts, a border width of 0 is raised to 1 before
                // the update below runs. It is set without events so the thickness control does
                // not commit a change of its own.
                BorderThickness.SetValueNoEvents(1);
            }

            PropertyPanel.UpdateAnnotationNoFocus();
        }

        private void OnColorPickerPopupClosed()
        {
            PropertyPanel.FocusDocumentCanvas();
        }

        public void RefreshDisplay()
        {
            if (PropertyPanel.ActiveAnnotation is Annotation markup)
            {
                BackColor = markup.Color.ToGDIColor();
            }
        }

        public void UpdateAnnotationData(DradeZa.Annotations.Annotation pAnn)
        {
            // Writes only when the colour differs. A markup with a session status colour keeps its
            // colour, and the error is shown if ShowMessage is set.
            if (BackColor.ToBBColor() != pAnn.Color)
            {
                if (pAnn is DradeZa.Annotations.AnnotationMarkup markup && markup.HasSessionStateHistoryColor)
                {
                    ShowMessage?.DoErrorMessage(Core.Localization.CoreLoc.Translated.CantChangeAnnotationColorWhenItHasACustomStatusInASession);
                    return;
                }
                else
                {
                    pAnn.Color = BackColor.ToBBColor();
                }
            }
        }

        private void OnEntitlementChanged(object s, EventArgs a)
        {
            ColorSource = ColorSources.Line;
        }
    }
}
