/*
 * Links an AcroForm signature field to its matching XFA field, which Initialize looks up once by
 * full name and caches. That XFA object supplies the name, SOM expression, tooltip, events and
 * read-only state. When it is missing, those members return null or fall back to the base field.
 * Signing a dynamic XFA form goes through a temporary clone that receives a copy of this field's
 * signature info and is signed to the output file. The current document is then closed and
 * reopened from that file. Other forms are signed directly through this field.
 */
using System;
using Mirilix.Core.XFA;
using Mirilix.Core.XFA.DOMHierarchy;
using Mirilix.Core.XFA.DOMLayout.Interfaces;
using Mirilix.Core.XFA.SOM;
using DradeZa.Forms.XFA.Primitives;
using DradeZa.PDFTypes;
using DradeZa.Util;

namespace DradeZa.Forms.XFA
{
    /// <summary>
    /// Represents a dynamic XFA signature field in a PDF.
    /// </summary>
    internal class PDFXFASignatureField : AcroFormFieldSignature, IPDFXFAFormField
    {
        #region Members

        /// <summary>
        /// Stays null until Initialize finds a match; every member that reads it checks for null
        /// first.
        /// </summary>
        internal IXFASignatureField _xfaSignature;

        private PDFXFAPrimitiveText _caption;
        private PDFXFAPrimitiveRectangle _border;

        #endregion

        #region Constructors/Destructors

        internal PDFXFASignatureField(Document pDoc, AcroForm pAcroForm, PDFDictionary pDict,
            AcroFormField pParent, FormFieldFlagsEnum pFlags) : base(pDoc, pAcroForm, pDict, pParent, pFlags)
        {
            // Both constructors mark the field type as a signature field, whichever base
            // constructor ran.
            m_sFT = FIELD_SIG;
        }

        internal PDFXFASignatureField(Document pDoc, AcroForm pAcroForm, AcroFormField pParent) :
            base(pDoc, pAcroForm, pParent)
        {
            m_sFT = FIELD_SIG;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Reading Value always throws InvalidOperationException.
        /// </summary>
        public string Value => throw new InvalidOperationException();

        #endregion

        /// <summary>
        /// Initializes this instance of <see cref="PDFXFASignatureField"/>
        /// </summary>
        public void Initialize()
        {
            // The lookup runs only while nothing is cached, so repeated calls reuse the first
            // match but still re-apply the read-only check below. It requires the owning form to
            // be a PDFXFAForm; any other form type makes the cast yield null and the member access
            // fail.
            if (_xfaSignature == null)
            {
                _xfaSignature =
                    (m_oAcroForm as PDFXFAForm).XFAForm.GetCorrespondingXFAFormField(NameFull)
                        as IXFASignatureField;
                if (_xfaSignature == null)
                {
                    PDFUtil.Report.Debug($"XFA Correspondence failed for text field {NameFull}");
                }
            }

            // Any access value other than open makes the field read-only; this method never sets
            // ReadOnly back to false.
            if (_xfaSignature != null && _xfaSignature.FieldAccess != Access.open)
            {
                ReadOnly = true;
            }
        }

        public override bool SignAs(Signature.ISigner pSigner, Mirilix.Types.Core.Enums.DigitalSignatureType pSignatureType,
            Forms.Signature.SignatureAppearance pAppearance, string pFileName, string pLocation, string pReason,
            string pContactInfo, int pProgressID, bool pValidateAfterSigning = true)
        {
            if (m_oAcroForm.IsDynamicXFA)
            {
                bool ret = false;

                var tmpDoc = m_oDoc.CloneXFADocument(false);

                // The clone's file source is kept so its temporary file can be deleted once the
                // clone is closed.
                var tempFile = tmpDoc.FileSource.Clone();
                tmpDoc.TransactionStart("*");
                tmpDoc.Initialize();

                var tmpAcroForm = tmpDoc.DocCatalog.AcroForm as PDFXFAForm;
                // The live form is saved before its signature info is copied into the clone, and
                // the clone's AcroForm is rebuilt afterwards.
                m_oAcroForm.Save();
                var tmpSig = tmpAcroForm.CopySignatureInfo(m_oDoc, this);

                tmpDoc.DocCatalog.RebuildCheckAcroForm(tmpDoc.Documents.IsPreviewDocs);

                ret = tmpDoc.Sign(pSigner, tmpSig, (DradeZa.Forms.Signature.DigitalSignatureType)pSignatureType, pAppearance, pFileName, pLocation, pReason, pContactInfo,
                    pProgressID, pValidateAfterSigning);

                // Teardown order is close the clone, end its transaction, then delete the
                // temporary file.
                tmpDoc.Close(false);
                tmpDoc.TransactionEnd();
                tempFile.DeleteFile();

                // The current document is reloaded from pFileName whether or not signing reported
                // success, and the result of Sign is returned unchanged.
                m_oDoc.Close(false);
                m_oDoc.Open(pFileName);
                m_oDoc.Initialize();

                return ret;
            }
            else
            {
                // Non-dynamic forms are signed in place, with this field passed as the target.
                return m_oDoc.Sign(pSigner, this, (DradeZa.Forms.Signature.DigitalSignatureType)pSignatureType, pAppearance, pFileName, pLocation, pReason, pContactInfo, pProgressID, pValidateAfterSigning);
            }
        }

        #region IPDFXFAFormField

        /// <summary>
        /// Returns the <see cref="IXFAField"/> object associated with this <see cref="PDFXFASignatureField"/>.
        /// </summary>
        public IXFAContent XFAContent => _xfaSignature;

        /// <summary>
        /// Gets the name of this signature field.
        /// </summary>
        public string FieldName => _xfaSignature == null ? null : (_xfaSignature.Name == null ? "field" : _xfaSignature.Name);

        /// <summary>
        /// Gets the SOM expression of this signature field.
        /// </summary>
        public ISOMExpression SOMExpression => _xfaSignature?.SOMExpression;

        /// <summary>
        /// Triggers an event handler.
        /// </summary>
        /// <param name="pActivity">The triggering event.</param>
        public void TriggerFormFieldEvent(EventActivity pActivity)
        {
            _xfaSignature?.Event(pActivity);
        }

        public PDFXFAPrimitiveText PrimitiveCaption { get => _caption; set => _caption = value; }

        public PDFXFAPrimitiveRectangle PrimitiveBorder { get => _border; set => _border = value; }

        #endregion

        #region AcroFormFieldSignature

        public override bool IsXFASignature => true;

        /// <summary>
        /// Indicates whether this field has been signed
        /// </summary>
        public bool IsSigned => Dict == null ? false : Dict["V"] != null;

        /// <summary>
        /// Gets the ToolTip text for this field
        /// </summary>
        public override string ToolTipText
        {
            get => _xfaSignature?.ToolTip ?? base.ToolTipText;
        }

        #endregion
    }
}
