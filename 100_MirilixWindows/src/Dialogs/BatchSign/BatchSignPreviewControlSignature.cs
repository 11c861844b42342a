using System.Security.Cryptography.X509Certificates;
using Mirilix.Core.Graphics;
using DradeZa;
using DradeZa.Forms.Signature;
using DradeZa.PDFGraphics.Rendering;

namespace Mirilix.Windows.Dialogs.BatchSign
{
    /// <summary>
    /// The signature on the batch-sign preview, drawn from the chosen appearance with the signer's
    /// certificate and texts.
    /// </summary>
    public class BatchSignPreviewControlSignature : BatchSignPreviewControl
    {
        private static readonly int m_PriorityKey = UniqueID.Get();

        private SignatureAppearance _appearance;
        private X509Certificate2 _certificate;

        public BatchSignPreviewControlSignature(BatchSignDocumentPreviewViewModel pViewModel)
            : base(pViewModel)
        {
        }

        public void SetAppearance(SignatureAppearance pAppearance, X509Certificate2 pCert, string pContactInfo, string pLocation, string pReason)
        {
            _appearance = pAppearance;
            _certificate = pCert;
            _appearance.SetData(pCert?.Subject, pCert?.SubjectName.Name, pContactInfo, pLocation, pReason);
            RefreshContent();
        }

        public void SetTextValue(SignatureAppearance.SignatureTextItemEnu pKey, string pValue)
        {
            if (_appearance != null)
            {
                _appearance.SetTextValue(pKey, pValue);
                RefreshContent();
            }
        }

        public void ClearAppearance()
        {
            _appearance = null;
            _certificate = null;
            Visible = false;
            RefreshContent();
        }

        protected override bool DrawContent(APDFGraphics pGraphics)
        {
            if (_appearance == null)
            {
                return false;
            }
            // The preview form of the appearance is drawn while no certificate is chosen.
            return _appearance.DrawAppearance(Mirilix.Framework.Redline.Core.Documents, pGraphics, new BBSizeF(Width, Height), Mirilix.Framework.Redline.BaseScaleX, _certificate == null, m_PriorityKey);
        }
    }
}
