/*
 * Runs an interaction mode that adds, removes or converts control points, with the kind fixed at
 * construction. Message picks the status text for that kind. When the application switches into
 * poly or area editing, the kind is passed to the edit control tab. When the selection changes and
 * contains nothing this mode can edit, the mode returns to the default interaction.
 */
namespace Mirilix.Redline.View.Input.Edit
{
    using DradeZa.Annotations;
    using DradeZa.PDFGraphics.Rendering;
    using Mirilix.Redline.Support;
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;

    public class EditControlPoint : DefaultInteraction
    {
        // Nested Types
        public enum EditControlPointEnu
        {
            Add = 0,
            Subtract = 1,
            Convert = 2
        }

        // Fields
        private EditControlPointEnu m_eEditType;

        public EditControlPoint(Redline pRedline, EditControlPointEnu pEditType) : base(pRedline)
        {
            this.m_eEditType = pEditType;
        }

        // Properties
        public override string Message
        {
            get
            {
                switch (this.m_eEditType)
                {
                    case EditControlPointEnu.Add:
                        return Mirilix.Redline.Properties.Resources.AddControlPointMessage;

                    case EditControlPointEnu.Subtract:
                        return Mirilix.Redline.Properties.Resources.SubtractControlPointMessage;

                    case EditControlPointEnu.Convert:
                        return Mirilix.Redline.Properties.Resources.ConvertControlPointMessage;
                }
                // Reached only for an enum value outside the three named kinds.
                return Mirilix.Redline.Properties.Resources.AddControlPointMessage;
            }
        }

        // Methods
        public override void OnBeforeInterractionModeSwitch(InteractionModeEnu pOldMode, InteractionModeEnu pNewMode)
        {
            // Switching into any other mode leaves the edit control tab unchanged.
            switch (pNewMode)
            {
                case InteractionModeEnu.EditPoly:
                case InteractionModeEnu.EditMeasureArea:
                    base.m_oRedline.EditControlTab.SetEditControlPoint(this.m_eEditType);
                    break;
            }
        }

        public override void OnAnnotationSwitch(List<Annotation> pAnnotations)
        {
            // A null or empty selection counts as unusable from the start.
            bool flag = (pAnnotations == null) || (pAnnotations.Count == 0);
            if (pAnnotations != null)
            {
                foreach (Annotation annotation in pAnnotations)
                {
                    // One annotation that is not poly-based, or is a count or angle measure, is
                    // enough to leave the mode.
                    if (!(annotation is AnnotationPolyBase) || ((annotation is AnnotationMeasureCount) || (annotation is AnnotationMeasureAngle)))
                    {
                        flag = true;
                        break;
                    }
                }
            }
            if (flag)
            {
                base.m_oRedline.SetDefaultInteractionMode(true);
            }
        }
    }
}
