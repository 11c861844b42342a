/*
 * Lets the user drag a rectangle to add a signature form field to the active page, optionally
 * opening the signing dialog straight after. BuildTempAnnotation prepares a template signature
 * widget in the core temp document, named after the document's existing signature fields. When a
 * rectangle is selected, the handler creates a real field on the active page inside a batch. If
 * the temp annotation is a widget, it copies that widget's data, flags and, once per template, its
 * name, then removes the template field and refreshes the view. Edit mode toggles the static
 * AcroFormField.EDIT_MODE flag, and only editable form widgets can be selected or edited.
 */
using System;
using System.Windows.Forms;
using DradeZa.Annotations;
using Mirilix.Windows.Support;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Framework.Support.Units;
using G = Mirilix.Core.Graphics;

using R = Mirilix.Framework.Redline;
using U = Mirilix.Core.Utilities;

using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.UI;
using DradeZa.Forms;
using Mirilix.Framework.View.Input.Select;
using PdfDocument = DradeZa.Document;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels.Interactions.Add;
using Mirilix.Framework.Dialogs.Signatures;

namespace Mirilix.Windows.View.Input.Add
{
    using PDF = DradeZa;
    public class AddDigitalSignature : AddField, IAddAnnotation
    {
        /// <summary>
        /// When true, the signing dialog opens after each field is placed, and the default
        /// interaction is restored afterwards.
        /// </summary>
        private bool m_bSign;
        private readonly IShowMessage _messageManager;
        private readonly DMS.IWinDMSManager _dmsManager;
        /// <summary>
        /// Set once the template's name has been given to a field, and cleared by
        /// BuildTempAnnotation, so only one field per template receives that name.
        /// </summary>
        public bool tempFieldNameUsed = false;

        public AddDigitalSignature(
            InputManager pInputManager,
            UnitsManager pUnitsManager,
            BatchAnnotationManager pBatchAnnotationManager,
            string pKey,
            bool pSign,
            IShowMessage messageManager,
            DMS.IWinDMSManager dmsManager)
            : base(pInputManager, pUnitsManager, pBatchAnnotationManager, pKey)
        {
            _dmsManager = dmsManager;
            m_bSign = pSign;
            _messageManager = messageManager;
            // Every rectangle selection made in this mode is routed to the handler below.
            OnSelectRectangle += AddDigitalSignature_OnSelectRectangle;
        }

        public override bool ValidateSecurity(PDF.Security.DocSecurityFlags pDocSecurityFlags)
        {
            if (pDocSecurityFlags == null)
                return false;

            // Requires permission to add signature fields, a different flag from the comment
            // permission used by markup tools.
            return pDocSecurityFlags.CanAddSignatureFields;
        }

        protected override string EditMode
        {
            get { return "EditDigitalSignature"; }
        }

        protected override bool AllowSelect(PDF.Annotations.Annotation pAnn)
        {
            return AllowEditMode(pAnn);
        }

        protected override bool AllowEditMode(PDF.Annotations.Annotation pAnn)
        {
            // The is test runs first, so a non-widget or a widget without a form field yields
            // false instead of throwing.
            return (pAnn is AnnotationWidget) && (pAnn as AnnotationWidget).FormField != null && (pAnn as AnnotationWidget).FormField.AllowEditing;
        }

        protected override void EnterMode()
        {
            // EDIT_MODE is static, so it affects every AcroFormField until ExitMode clears it.
            AcroFormField.EDIT_MODE = true;
        }

        protected override void ExitMode()
        {
            AcroFormField.EDIT_MODE = false;
        }

        protected override bool ValidateFieldType(PDF.Annotations.Annotation pAnnotation)
        {
            AnnotationWidget widget = pAnnotation as AnnotationWidget;
            return widget != null && widget.FormField is AcroFormFieldSignature;
        }

        public override string Message => CoreLoc.Translated.StrAddSignatureMsg;

        protected void AddDigitalSignature_OnSelectRectangle(G.BBRectangleF pRectangle, bool pRightToLeft)
        {
            DocumentCanvas oDocumentCanvas = this.ActiveDocumentCanvas;
            DocumentContext oDocumentContext = oDocumentCanvas.DocumentContext;
            if (oDocumentContext == null) return;
            PDF.Page oActivePage = oDocumentContext.ActivePage;
            // The dragged screen rectangle is converted to PDF units for the widget's placement.
            G.BBRectangleF oPDFRect = oDocumentCanvas.ScreenToPDF(pRectangle);
            AcroFormFieldSignature oAcroFormFieldSig = null;
            // Begin pairs with End in the finally block, grouping the changes under one batch; End
            // runs even if field creation throws.
            BatchAnnotationManager.Begin(oDocumentContext.Document, CoreLoc.Translated.StrAddSignature, oDocumentContext.GetPagePosition());
            try
            {
                oAcroFormFieldSig = oDocumentContext.Document.DocCatalog.CreateAcroForm().AddField(FormFieldTypeEnu.Signature, oActivePage) as AcroFormFieldSignature;
                //take characteristics from tempAnnotation
                AnnotationWidget oWidg = oAcroFormFieldSig.Widget;

                //If the temp annotation is an AnnotationWidget that means we've selected a signature field from the Tool Chest
                //Note that this isn't true when the temp annotation was created when the user selects the online signature process from the Stamps dropdown menu
                if (R.Core.TempAnnotation is AnnotationWidget)
                {
                    AnnotationWidget oTempWidget = (AnnotationWidget)R.Core.TempAnnotation;
                    // The template is rebuilt before GetData so the copied data reflects its
                    // current state.
                    oTempWidget.Rebuild();
                    oWidg.SetData(oTempWidget.GetData(), false, false);
                    // Position and orientation come from the dragged rectangle and the active
                    // page, not from the template.
                    oWidg.RectangleF = oPDFRect;
                    oWidg.Orientation = oActivePage.Rotate;
                    AcroFormFieldSignature oTempAcroField = oTempWidget.FormField as AcroFormFieldSignature;

                    // Only the first field placed from this template takes its name. Later
                    // placements, for example in sticky mode, keep the name AddField assigned.
                    if (!tempFieldNameUsed)
                    {
                        //Because of the SetData above this needs to copy the access... at least for now
                        oAcroFormFieldSig.NameFull = oTempAcroField.NameFull;
                        oAcroFormFieldSig.NamePartial = oTempAcroField.NamePartial;
                        tempFieldNameUsed = true;
                    }
                    oAcroFormFieldSig.Flags = oTempAcroField.Flags;
                    oAcroFormFieldSig.Rebuild();

                    oWidg.Edit();
                    oWidg.Rebuild();
                    // After its settings are copied, the template field is removed from the temp
                    // document's form, if that form exists.
                    AcroForm oAcroForm = R.Core.TempDocument.DocCatalog.AcroForm;
                    if (oAcroForm != null)
                        oAcroForm.DeleteField(oTempAcroField);
                }
                else
                {
                    oWidg.Edit();
                    oWidg.RectangleF = oPDFRect;
                    oWidg.Orientation = oActivePage.Rotate;
                    oWidg.Rebuild();
                }
                // Outside sticky mode the new widget becomes the active annotation. In sticky mode
                // it is left unselected so placement can continue.
                if (!this.InputManager.StickyInterractionMode)
                    oDocumentContext.ActiveAnnotation = oWidg;
            }
            finally
            {
                BatchAnnotationManager.End(oDocumentContext.Document);
            }

            ((IRefreshView)R.Core).DoViewRefresh(oActivePage.Document, U.GraphicsUtil.RefreshFlags.Annotations);

            if (m_bSign)
            {
                // The dialog is modal to the parent window and is disposed after it closes.
                DialogSign oSignDialog = new DialogSign(oAcroFormFieldSig);
                oSignDialog.ShowDialog(R.Core.ParentWindow);
                oSignDialog.Dispose();
                InputManager.SetDefaultInteraction(false);
            }
        }

        public void BuildTempAnnotation()
        {
            // Stops when CheckCleanTempAnnotation reports false, leaving the current temp
            // annotation untouched.
            if (!CheckCleanTempAnnotation<AnnotationWidget>())
                return;
            DocumentContext oDocumentContext = this.ActiveDocumentCanvas.DocumentContext;
            if (oDocumentContext == null) return;
            string sFieldName = null;
            AcroForm oSessionAcroForm = oDocumentContext.Document.DocCatalog.AcroForm;
            // The name is generated from the first signature field found, using the localized base
            // name. If none exists, sFieldName stays null and the template keeps the name AddField
            // gave it.
            if (oSessionAcroForm?.Fields != null)
            {
                foreach (AcroFormField oField in oSessionAcroForm.Fields)
                {
                    if (oField is AcroFormFieldSignature)
                    {
                        sFieldName = oSessionAcroForm.GenerateName(oField, CoreLoc.Translated.StrAcroformSignatureName);
                        break;
                    }
                }
            }

            AcroForm oAcroForm2 = R.Core.TempDocument.DocCatalog.CreateAcroForm();
            // Clearing the temp form leaves only the template field created next.
            oAcroForm2.Fields?.Clear();
            AcroFormFieldSignature oAcField = oAcroForm2.AddField(FormFieldTypeEnu.Signature, R.Core.TempPage) as AcroFormFieldSignature;
            if (sFieldName != null)
                oAcField.NameFull = oAcField.NamePartial = sFieldName;
            AnnotationWidget oEmbeddedAnnot = oAcField.Widget;
            R.Core.TempAnnotation = oEmbeddedAnnot;
            oEmbeddedAnnot.Rebuild();
            // Reset here so the next placed field takes this template's name.
            tempFieldNameUsed = false;
        }

        public bool ShowTempAnnotationInProperties => true;
    }
}
