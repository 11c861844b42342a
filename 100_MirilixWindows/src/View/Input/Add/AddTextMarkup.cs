/*
 * Adds underline, squiggly or strike-out markups by letting the user select text and turning the
 * selected rectangles into a markup of the type given to the constructor. That type decides the
 * prompt message, which temporary annotation is kept or built, and what kind of markup
 * OnSelectText asks the application to create. OnSelectText reads the shared temporary annotation
 * that BuildTempAnnotation prepares. The tool is only valid when the document allows commenting.
 */
using Mirilix.Core.Application;
using Mirilix.Core.Localization;
using Mirilix.Core.Graphics;
using DradeZa.Annotations;
using DradeZa.Security;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Framework.Support.Units;
using Mirilix.Framework.View.Input.Select;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels.Interactions.Add;
using Mirilix.Core.Utilities;
namespace Mirilix.Windows.View.Input.Add
{
    using PDF = DradeZa;
    using Redline = Mirilix.Framework.Redline;
    public class AddTextMarkup : SelectText, IAddAnnotation
    {
        #region Declarations

        /// <summary>
        /// Set once in the constructor; drives the prompt text, the reuse check in
        /// BuildTempAnnotation and the type passed to the markup builder.
        /// </summary>
        private readonly AnnotationTypeEnu m_eAnnotationType;

        #endregion


        #region Construction

        public AddTextMarkup(InputManager pInputManager, UnitsManager pUnitsManager, BatchAnnotationManager pBatchAnnotationManager, string pKey, AnnotationTypeEnu pAnnotationType)
            : base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey)
        {
            m_eAnnotationType = pAnnotationType;
        }
        #endregion
        #region Overrides

        public override bool ValidateSecurity(DocSecurityFlags pDocSecurityFlags)
        {
            // Without security flags the tool is refused rather than assumed to be allowed.
            if (pDocSecurityFlags == null)
            {
                return false;
            }

            return pDocSecurityFlags.CanComment;
        }

        #endregion

        #region Properties

        public override string Message
        {
            get
            {
                // Types without a dedicated prompt fall back to the base selection message.
                switch (m_eAnnotationType)
                {
                    case AnnotationTypeEnu.Underline:
                        return CoreLoc.Translated.StrAddUnderlineMsg;

                    case AnnotationTypeEnu.Squiggly:
                        return CoreLoc.Translated.StrAddSquigglyMsg;

                    case AnnotationTypeEnu.StrikeOut:
                        return CoreLoc.Translated.StrAddStrikeOutMsg;

                    default:
                        return base.Message;
                }
            }
        }
        public override bool IsMarkupIn3DContent(BBRectangleF pBBox)
        {
            return true;
        }


        public override bool IsMarkup
        {
            get { return true; }
        }

        public override bool IsCursorSupported
        {
            get { return false; }
        }

        public override bool AllowAnnotationSelection
        {
            get { return false; }
        }

        protected override bool RefreshAfterDoubleClick
        {
            get { return false; }
        }

        #endregion

        #region Public Methods

        protected override void OnSelectText(System.Collections.Generic.List<BBRectangleF> pSelectedText)
        {
            var pAnnotation = Redline.Core.TempAnnotation as AnnotationTextMarkup;
            // The as cast yields null when the temporary annotation is not a text markup, and that
            // null is passed on to the builder as it is.
            Revu.Application.BuildTextMarkupFromSelectedText(m_eAnnotationType, pAnnotation, PDF.APreferences.Keg.CopyTextIntoTextMarkups, true, true);
        }

        public void BuildTempAnnotation()
        {
            // Returns early when the current temporary annotation already matches the requested
            // type, so it is reused instead of replaced; otherwise control falls through to build
            // a new one.
            switch (m_eAnnotationType)
            {
                case AnnotationTypeEnu.Underline:
                    // Underline and squiggly share the AnnotationUnderline class, so the Mode must
                    // match too; an AnnotationUnderline in squiggly mode is not reused for the
                    // underline tool.
                    var underline = Redline.Core.TempAnnotation as AnnotationUnderline;
                    if (null != underline && underline.Mode == AnnotationUnderline.UnderlineModeEnum.Underline)
                    {
                        return;
                    }
                    break;
                case AnnotationTypeEnu.Squiggly:
                    var squiggly = Redline.Core.TempAnnotation as AnnotationUnderline;
                    if (null != squiggly && squiggly.Mode == AnnotationUnderline.UnderlineModeEnum.Squiggly)
                    {
                        return;
                    }
                    break;
                case AnnotationTypeEnu.StrikeOut:
                    // For strike-out, being an AnnotationStrikeOut is enough for reuse.
                    if (Redline.Core.TempAnnotation as AnnotationStrikeOut != null)
                    {
                        return;
                    }
                    break;
            }

            CheckCleanTempAnnotation<AnnotationTextMarkup>();
            // Requires that the configured type creates an AnnotationTextMarkup, since the result
            // is used below without a null check.
            var pAnnotation = Redline.Core.TempPage.Annotations.Add(m_eAnnotationType, null) as AnnotationTextMarkup;
            Redline.Core.TempAnnotation = pAnnotation;
            // The new markup gets its default text color and subject before the rebuild, so the
            // rebuilt appearance reflects both.
            pAnnotation.Color = pAnnotation.DefaultTextColor;
            pAnnotation.SetSubject();
            Redline.Core.TempAnnotation.Rebuild();
        }

        public bool ShowTempAnnotationInProperties
        {
            get
            {
                return true;
            }
        }

        #endregion
    }
}
