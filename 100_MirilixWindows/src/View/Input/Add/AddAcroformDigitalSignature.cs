/*
 * Places digital signature form fields on top of AddDigitalSignature: SingleClick turns a click
 * into a default-sized rectangle and hands it to the base class's
 * AddDigitalSignature_OnSelectRectangle. BuildTempAnnotation prepares a template signature field
 * in core's temporary document and names it from the first signature field in the active document
 * when one exists. The remaining members tie the mode to snapping to form edges and to the shared
 * form field edit mode.
 */
using System.Windows.Forms;
using Mirilix.NORTEVEX;
using Mirilix.Framework.Redline.Core;
using Mirilix.Framework.Redline.Forms;
using Mirilix.Framework.Redline.Forms.Interfaces;
using Mirilix.Framework.Redline.Interop;
using Mirilix.Framework.Redline.Properties;
using Mirilix.Framework.View;
using Mirilix.Framework.View.Input;
using Mirilix.Framework.View.Input.Select;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Forms;
using Mirilix.Windows.Properties;
using Mirilix.Windows.View.Input.Edit;
using Res = Mirilix.Framework.View.Properties.Resources;

namespace Mirilix.Windows.View.Input.Add
{
	public class AddAcroformDigitalSignature : AddDigitalSignature, IAddAnnotation
	{
		/// <summary>
		/// Default size in points; at scale 2 a click makes a 500 by 150 screen-unit rectangle.
		/// </summary>
		public const int DefaultWidth = 250; // points
		public const int DefaultHeight = 75; // points

		public AddAcroformDigitalSignature(string pKey, bool pSign)
			: base(pKey, pSign)
		{

		}

		/// <summary>
		/// The click point, snapped when snapping finds a target, becomes the top-left corner;
		/// returns false only when there is no document context.
		/// </summary>
		public override bool SingleClick(MouseEventArgs e)
		{
            DocumentCanvas canvas = this.ActiveDocumentCanvas;

            DocumentContext dc = canvas.DocumentContext;

            if (dc == null)
                return false;

            System.Drawing.PointF screen = new System.Drawing.PointF(e.X, e.Y);

            // see if there is a snap under the cursor
            screen = UnitsManager.GetSnapPointScreen(canvas, screen, this.SupportSnapToContent, this.SupportSnapToMarkup, false);

            System.Drawing.RectangleF screenRectangle = new System.Drawing.RectangleF(screen.X, screen.Y, AddAcroformDigitalSignature.DefaultWidth * dc.Scale, AddAcroformDigitalSignature.DefaultHeight * dc.Scale);

			this.AddDigitalSignature_OnSelectRectangle(screenRectangle, false);

			return true;
		}

        /// <summary>
        /// Hands this mode's key to EditAcroformField when switching to it.
        /// </summary>
        public override void OnBeforeInterractionModeSwitch(AInteraction pNewMode)
        {
            base.OnBeforeInterractionModeSwitch(pNewMode);

            EditAcroformField edit = pNewMode as EditAcroformField;

            if (edit != null)
                edit.SetPreviousAddMode(this.Key);
        }

		public override bool SnapToMarkupOverride
		{
			get { return PreferenceKeg.SnapToForm; }
		}

        public override DradeZa.Annotations.SnapData.SnapTypeEnum SnapToMarkupType
		{
			get { return DradeZa.Annotations.SnapData.SnapTypeEnum.Edge; }
		}

		/// <summary>
		/// Any widget passes, even one without a form field, unlike in the check box and combo box
		/// modes.
		/// </summary>
		protected override bool ValidateFieldType(Annotation pAnnotation)
		{
			AnnotationWidget wid = pAnnotation as AnnotationWidget;
			return (wid != null);
		}

        protected override string AddMode
        {
            get { return "AddAcroformDigitalSignature"; }
        }

        protected override string EditMode
        {
            get { return "EditAcroformField"; }
        }

        public override string FriendCategory
        {
            get
            {
                return "AddAcroformField";
            }
        }

        /// <summary>
        /// Builds a template only when core.TempAnnotation is not already a widget. The name comes
        /// from GenerateName with the signature name resource, seeded by the first signature field
        /// found, or stays the default when there is none. The temporary AcroForm is emptied before
        /// the signature field is added.
        /// </summary>
        public void BuildTempAnnotation()
        {
            if (core.TempAnnotation is AnnotationWidget == false)
            {
                DocumentCanvas canvas = this.ActiveDocumentCanvas;

                DocumentContext dc = canvas.DocumentContext;

                if (dc == null)
                    return;

                string name = null;

                AcroForm defaultAcroForm = dc.Document.DocCatalog.AcroForm;
                if (defaultAcroForm != null && defaultAcroForm.Fields != null)
                {
                    foreach (AcroFormField field in defaultAcroForm.Fields)
                    {
                        if (field is AcroFormFieldSignature)
                        {
                            name = defaultAcroForm.GenerateName(field, Resources.StrAcroformSignatureName, 1);
                            break;
                        }
                    }
                }

                var acroform = core.TempDocument.DocCatalog.CreateAcroForm();

                if (acroform.Fields != null)
                    acroform.Fields.Clear();

                AcroFormFieldSignature fieldSignature = acroform.AddField(FormFieldTypeEnu.Signature, core.TempPage) as AcroFormFieldSignature;

                if (name != null)
                {
                    fieldSignature.NameFull = name;
                    fieldSignature.NamePartial = name;
                }

                AnnotationWidget widget = fieldSignature.Widget;

                core.TempAnnotation = widget;

                widget.Rebuild();

                // Marks the fresh template's name as not yet taken by a placed field.
                this.tempFieldNameUsed = false;
            }
        }
    }

}
