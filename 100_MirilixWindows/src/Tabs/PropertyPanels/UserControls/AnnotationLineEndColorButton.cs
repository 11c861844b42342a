/*
 * Lets the user pick the line-end colour of the panel's active free-text annotation, with the
 * button's BackColor holding the chosen colour. RefreshDisplay copies the annotation's colour into
 * BackColor. A pick calls PropertyPanel.UpdateAnnotationNoFocus. UpdateAnnotationData converts
 * BackColor back and stores it unless the annotation carries a session status colour.
 */
using System;
using System.Drawing;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Eventing.Weak;
using Mirilix.Windows.Entitlement;
using Mirilix.Windows.UI.WinForms.Controls;
using Exts = Mirilix.WinExtentions;

namespace Mirilix.Windows.Tabs.PropertyPanels.UserControls
{
    using Dependencies = Mirilix.Core.Utilities.Dependencies;

    public class AnnotationLineEndColorButton : BBColorPickerButton
    {
        #region Public Properties
        public IAnnotationPropertyPanel PropertyPanel { get; set; }
        public IShowMessage ShowMessage { get; set; }
        #endregion

        #region Constructors
        
        public AnnotationLineEndColorButton()
        {
            SelectedColorChanged += new ColorChangeDelegate(OnSelectedColorChanged);
            ShowEyeDropper = true;
            AllowTransparent = true;
            ColorSource = ColorSources.Fill;
            // Each entitlement change resets the colour source to Fill, and the handler is
            // attached through a weak event listener rather than by subscribing the button
            // directly.
            Dependencies.UtilitiesFactory.Worker.GetEntitlementService().EntitlementChanged += new WeakEventListener<EventArgs>((s, a) => { ColorSource = ColorSources.Fill; }).HandleEvent;
        }
        #endregion

        #region Event Handlers

        private void OnSelectedColorChanged(Color color)
        {
            PropertyPanel.UpdateAnnotationNoFocus();
        }

        #endregion

        #region Public Functions

        public void RefreshDisplay()
        {
            // Other annotation types leave BackColor untouched.
            var pFree = PropertyPanel.ActiveAnnotation as DradeZa.Annotations.AnnotationFreeText;
            if (pFree != null)
                BackColor = Exts.ToGDIColor(pFree.LineEndColor);
        }

        public void UpdateAnnotationData(DradeZa.Annotations.AnnotationFreeText pAnn)
        {
            // Nothing happens for a null annotation or when the colours already match. When the
            // annotation has a session status colour, the change is refused with an error message,
            // which is skipped silently if ShowMessage is null, and BackColor keeps the refused
            // colour.
            if (pAnn != null && WinExtentions.ToBBColor(BackColor) != pAnn.LineEndColor)
            {
                if (pAnn.HasSessionStateHistoryColor)
                {
                    ShowMessage?.DoErrorMessage(CoreLoc.Translated.CantChangeAnnotationColorWhenItHasACustomStatusInASession);
                    return;
                }
                else
                    pAnn.LineEndColor = WinExtentions.ToBBColor(BackColor);
            }
        }
        #endregion
    }
}
