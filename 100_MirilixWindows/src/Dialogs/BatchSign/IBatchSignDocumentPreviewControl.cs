/*
 * Defines a preview control that shows a page bitmap with signature, seal, date and stamp
 * overlays, plus two delegates through which the control reports an overlay's new position or
 * size. Callers place overlays through the Set…Position methods in floating-point BBPointF, while
 * the OnControlPosChanged and OnControlSizeUpdate events report integer BBPoint and BBSize values.
 * Signature and date overlays can be locked to existing fields and later unlocked.
 */
using System;
using Mirilix.Core.Graphics;
using static DradeZa.Documents;
using DradeZa.Forms.Signature;
using DradeZa.Stamp;
using BBPage = DradeZa.Page;

namespace Mirilix.Windows.Dialogs.BatchSign
{
    public delegate void ControlPositionHandler(object pControl, BBPoint pPosition);
    public delegate void ControlSizeHandler(object pControl, BBSize pSize);

    public interface IBatchSignDocumentPreviewControl
    {
        void SetPreviewBitmap(BBPage pPage);
        /// <summary>
        /// Each existing signature is given as a name paired with a list of pages, the same shape
        /// as IBatchSignStateModel.ExistingSignatureFields.
        /// </summary>
        void LockSignatureToExisting(BBPage pPage, System.Collections.Generic.ICollection<System.Collections.Generic.KeyValuePair<string, System.Collections.Generic.List<BBPage>>> pExistingSigNames);
        void UnlockSignatureFromExisting();
        void LockDateToExisting(BBPage pPage, System.Collections.Generic.ICollection<string> pExistingDateNames);
        /// <summary>
        /// Unlike UnlockSignatureFromExisting, this takes the visibility and position the date
        /// overlay should have once unlocked.
        /// </summary>
        void UnlockDateFromExisting(bool dateIsVisible, Core.Graphics.BBPoint position);
        void SetSignatureControlPosition(BBPointF pPosition);
        void SetSealControlPosition(BBPointF pPosition);
        void AdjustSignatureControlPosition(BBPointF pDelta);
        /// <summary>
        /// pVisible is optional and defaults to true, so omitting it leaves the appearance visible.
        /// </summary>
        void SetSignatureAppearance(SignatureAppearance pAppearance, BBSize pSize, System.Security.Cryptography.X509Certificates.X509Certificate2 pCert, string pContactInfo, string pLocation, string pReason, bool pVisible = true);
        void SetSignatureTextValue(SignatureAppearance.SignatureTextItemEnu pKey, string pValue);
        void ClearSignatureAppearance();
        StampWrapper Stamp { get; }
        /// <summary>
        /// Returns a bool and passes the detailed open result through the out parameter, so a
        /// caller can inspect the outcome when loading fails.
        /// </summary>
        bool LoadStamp(string pFileName, out DocumentOpenResultEnu pResults);
        void CloseStamp();
        void HideStamp();
        System.Collections.Generic.List<string> ImportSeal(string sealLocation);
        void SetDate(string pFormat, string pFontFamily, BBColor pColor, float pFontSize);
        void SetDateValue(object pData);
        void SetDateControlPosition(BBPointF pPosition);
        void SetDateVisibility(bool isVisible);
        /// <summary>
        /// Invalidate, PointToClient and MouseEnter match members of System.Windows.Forms.Control,
        /// so a Control subclass satisfies them through inherited members.
        /// </summary>
        void Invalidate();
        System.Drawing.Point PointToClient(System.Drawing.Point p);
        void Zoom(bool pZoomIn, System.Drawing.Point pCenterPoint);

        event EventHandler MouseEnter;
        event ControlPositionHandler OnControlPosChanged;
        event ControlSizeHandler OnControlSizeUpdate;
    }
}
