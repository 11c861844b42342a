/*
 * A colour-picker button for an annotation's interior (fill) colour, and it allows transparent.
 * Picking a colour updates the annotation through the panel without moving focus, and closing the
 * popup returns focus to the document canvas. RefreshDisplay and UpdateAnnotationData move the
 * colour between BackColor and the annotation's InteriorColor.
 */
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Eventing.Weak;
using DradeZa.Annotations;
using Mirilix.Windows.Entitlement;
using Mirilix.Windows.UI.WinForms.Controls;
using System;
using System.Drawing;

namespace Mirilix.Windows.Tabs.PropertyPanels.UserControls
{
    public class AnnotationFillColorButton : BBColorPickerButton
    {
        public AnnotationFillColorButton()
        {
            SelectedColorChanged += OnSelectedColorChanged;
            ColorPickerPopupClosed += OnColorPickerPopupClosed;
            ShowEyeDropper = true;
            AllowTransparent = true;
            ColorSource = ColorSources.Fill;

            // Re-applies the fill colour source whenever the entitlement changes.
            UtilitiesFactory.Worker.GetEntitlementService().EntitlementChanged += new WeakEventListener<EventArgs>(OnEntitlementChanged).HandleEvent;
        }

        public IAnnotationPropertyPanel PropertyPanel { get; set; }
        public IShowMessage ShowMessage { get; set; }

        private void OnSelectedColorChanged(Color color)
        {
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
                BackColor = markup.InteriorColor.ToGDIColor();
            }
        }

        public void UpdateAnnotationData(DradeZa.Annotations.Annotation pAnn)
        {
            // Compares with the annotation first, so an unchanged fill is never rejected. Only a
            // real change on a markup with a session status colour is refused, with an error shown
            // when ShowMessage is set.
            if (BackColor.ToBBColor() != pAnn.InteriorColor)
            {
                if (pAnn is DradeZa.Annotations.AnnotationMarkup markup && markup.HasSessionStateHistoryColor)
                {
                    ShowMessage?.DoErrorMessage(Core.Localization.CoreLoc.Translated.CantChangeAnnotationColorWhenItHasACustomStatusInASession);
                    return;
                }
                else
                {
                    pAnn.InteriorColor = BackColor.ToBBColor();
                }
            }
        }

        private void OnEntitlementChanged(object s, EventArgs a)
        {
            ColorSource = ColorSources.Fill;
        }
    }
}
