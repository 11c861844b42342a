/*
 * Link editor built on EditField. It accepts temporary annotations and requires comment
 * permission. It treats a click as a selection when CTRL or SHIFT is held, or when the clicked
 * annotation is not already active.
 */
using System;
using System.Windows.Forms;

using Mirilix.Core.Application;
using Mirilix.Core.Graphics;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Fonts;
using DradeZa.Fonts.RichText;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Security;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Framework.Support.Units;

namespace Mirilix.Windows.View.Input.Edit
{
    public class EditLink : EditField
    {
		#region Constructors
        public EditLink(InputManager pInputManager, UnitsManager pUnitsManager, BatchAnnotationManager pBatchAnnotationManager, string pKey) : base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey)
		{
		}
        #endregion

        #region Overridden Methods
        public override bool SupportsTempAnnotations => true;

		/// <summary> 
		/// Validate the document security.
		/// </summary>
		public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
		{
			// Missing flags deny editing; otherwise commenting permission alone decides.
			if (pDocSecurityFlags == null)
				return false;
			return pDocSecurityFlags.CanComment;
		}

		/// <summary>
		/// m_oClickedAnnotation belongs to the base class. A click without modifiers on an
		/// annotation that is already active does not count as a selection.
		/// </summary>
		public override bool AllowAnnotationSelection => CTRLDown || SHIFTDown || !ActiveDocumentCanvas.DocumentContext.ActiveAnnotations.Contains(m_oClickedAnnotation);
        #endregion
    }
}
