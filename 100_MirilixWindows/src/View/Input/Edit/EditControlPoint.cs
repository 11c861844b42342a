using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using DradeZa.Util;
using DradeZa.Annotations;
using DradeZa.Security;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Framework.Support.Units;

namespace Mirilix.Windows.View.Input.Edit
{
    /// <summary>
    /// This class allows editing of ControlPoints of a polygon or polyline annotation.
    /// Used for adding or subtracting vertices of an annotation
    /// </summary>
    public class EditControlPoint : AInteraction
    {
        #region Public Enums

        /// <summary>
        /// This indicates whether we are adding or subtracting control points.
        /// </summary>
        public enum EditControlPointEnu
        {
            /// <summary>
            /// Any value that is not Subtract or Convert shows the Add message.
            /// </summary>
            Add, Subtract, Convert
        }

        #endregion // Public Enums

        #region Private Members

        private EditControlPointEnu m_eEditType;

        #endregion // Private Members

        #region Public Properties

        /// <summary>
        /// Gets the current edit operation: Add, Subtract, or Convert.
        /// </summary>
        public EditControlPointEnu EditType
        {
            get { return m_eEditType; }
        }

        /// <summary>
        /// Returns the status bar message for Add or Subtract operations.
        /// </summary>
        public override String Message
        {
            get
            {
                switch (m_eEditType)
                {
                    case EditControlPointEnu.Subtract:
                        return CoreLoc.Translated.StrSubtractPointMsg;
                    case EditControlPointEnu.Convert:
                        return CoreLoc.Translated.StrConvertPointMsg;
                    default:
                        return CoreLoc.Translated.StrAddPointMsg;
                }
            }
        }

        #endregion // Public Properties

        #region Constructor

        public EditControlPoint(InputManager pInputManager,
                                UnitsManager pUnitsManager,
                                BatchAnnotationManager pBatchAnnotationManager,
                                string pKey,
                                EditControlPointEnu pEditType)
            : base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey)
        {
            m_eEditType = pEditType;
        }
        #endregion // Constructor

        #region Overrides
        /// <summary>
        /// Vertex editing needs the document's comment permission and is refused when no security
        /// flags are given.
        /// </summary>
        public override bool ValidateSecurity(DradeZa.Security.DocSecurityFlags pDocSecurityFlags)
        {
            if (pDocSecurityFlags == null)
            {
                return false;
            }
            return pDocSecurityFlags.CanComment;
        }
        /// <summary>
        /// When the user selects an annotation with this editor target
        /// make sure it is a polygon or polyline.
        /// </summary>
        /// <param name="pAnnotations"></param>
        public override void OnAnnotationSwitch(List<Annotation> pAnnotations)
        {
            //Ensure a polygon or polyline.
            bool bMatch = pAnnotations == null || pAnnotations.Count == 0;

            if (pAnnotations != null)
            {
                foreach (Annotation pAnnotation in pAnnotations)
                {
                    // A single annotation in the selection that is not a polygon or polyline is
                    // enough to cancel the tool for the whole selection.
                    if (!(pAnnotation is AnnotationPolyBase))
                    {
                        bMatch = true;
                        break;
                    }
                    // Exclude Count, Angle and Radius Measurements from polyline/polygon processing
                    else if (pAnnotation is AnnotationMeasureCount ||
                        pAnnotation is AnnotationMeasureAngle || pAnnotation is AnnotationMeasureRadius)
                    {
                        bMatch = true;
                        break;
                    }
                }
            }

            //Cancel the add/subtract operation.
            if (bMatch)
            {
                // Switching back to the default interaction ends this add, subtract or convert
                // tool.
                InputManager.SetDefaultInteraction(true);
            }
        }

        #endregion

    } // End class EditControlPoint

}   // End of namespace
