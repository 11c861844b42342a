using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using Mirilix.Core.Graphics;
using DradeZa.Annotations;
using DradeZa.Forms;
using DradeZa.Forms.Signature;
using DradeZa.Stamp;
using Mirilix.Windows.DMS;
using static DradeZa.Documents;
using BBPage = DradeZa.Page;

namespace Mirilix.Windows.Dialogs.BatchSign
{
    /// <summary>
    /// The batch-sign preview: the chosen page, fitted to the control and zoomable, with the
    /// signature, seal and date placed on it. Moving or resizing an item reports its place and
    /// size in page units.
    /// </summary>
    public class BatchSignDocumentPreviewControl : Panel, IBatchSignDocumentPreviewControl
    {
        private const float ZOOM_STEP = 1.25f;

        private readonly BatchSignDocumentPreviewViewModel _viewModel;
        private readonly IWinDMSManager _dmsManager;
        private readonly BatchSignPreviewControlSignature _signature;
        private readonly BatchSignPreviewControlSeal _seal;
        private readonly BatchSignPreviewControlDate _date;
        private Bitmap _previewBitmap;
        private float _zoom = 1;
        private bool _signatureVisible;
        private bool _dateVisible;

        public BatchSignDocumentPreviewControl(BatchSignDocumentPreviewViewModel pViewModel, IWinDMSManager pDMSManager)
        {
            _viewModel = pViewModel;
            _dmsManager = pDMSManager;
            AutoScroll = true;
            DoubleBuffered = true;
            BackColor = SystemColors.ControlDark;

            _signature = new BatchSignPreviewControlSignature(pViewModel);
            _seal = new BatchSignPreviewControlSeal(pViewModel);
            _date = new BatchSignPreviewControlDate(pViewModel);
            foreach (var item in new BatchSignPreviewControl[] { _signature, _seal, _date })
            {
                var control = item;
                control.OnRectChanged += (pRect) => ItemRectChanged(control, pRect);
                Controls.Add(control);
            }
        }

        public event ControlPositionHandler OnControlPosChanged;
        public event ControlSizeHandler OnControlSizeUpdate;

        public StampWrapper Stamp => _seal.Stamp;

        public void SetPreviewBitmap(BBPage pPage)
        {
            _zoom = 1;
            _previewBitmap = _viewModel.SetPreviewBitmap(this, pPage);
            PlaceItems();
            Invalidate();
        }

        public void LockSignatureToExisting(BBPage pPage, ICollection<KeyValuePair<string, List<BBPage>>> pExistingSigNames)
        {
            var names = pExistingSigNames.Where(p => p.Value.Contains(pPage)).Select(p => p.Key).ToList();
            LockToField(_signature, pPage, names, _signatureVisible);
        }

        public void UnlockSignatureFromExisting()
        {
            _signature.Locked = false;
            _signature.Visible = _signatureVisible;
        }

        public void LockDateToExisting(BBPage pPage, ICollection<string> pExistingDateNames)
        {
            LockToField(_date, pPage, pExistingDateNames, _dateVisible);
        }

        public void UnlockDateFromExisting(bool dateIsVisible, BBPoint position)
        {
            _date.Locked = false;
            SetDateVisibility(dateIsVisible);
            _date.SetPagePosition((BBPointF)position);
        }

        public void SetSignatureControlPosition(BBPointF pPosition)
        {
            _signature.Locked = false;
            _signature.SetPagePosition(pPosition);
            _signature.Visible = _signatureVisible;
        }

        public void SetSealControlPosition(BBPointF pPosition)
        {
            _seal.SetPagePosition(pPosition);
        }

        public void AdjustSignatureControlPosition(BBPointF pDelta)
        {
            _signature.SetPagePosition(new BBPointF(_signature.PagePosition.X + pDelta.X, _signature.PagePosition.Y + pDelta.Y));
            OnControlPosChanged?.Invoke(_signature, new BBPoint((int)_signature.PagePosition.X, (int)_signature.PagePosition.Y));
        }

        public void SetSignatureAppearance(SignatureAppearance pAppearance, BBSize pSize, X509Certificate2 pCert, string pContactInfo, string pLocation, string pReason, bool pVisible = true)
        {
            _signature.SetAppearance(pAppearance, pCert, pContactInfo, pLocation, pReason);
            _signature.SetPageSize(new BBSizeF(pSize.Width, pSize.Height));
            _signatureVisible = pVisible;
            _signature.Visible = pVisible;
        }

        public void SetSignatureTextValue(SignatureAppearance.SignatureTextItemEnu pKey, string pValue)
        {
            _signature.SetTextValue(pKey, pValue);
        }

        public void ClearSignatureAppearance()
        {
            _signatureVisible = false;
            _signature.ClearAppearance();
        }

        public bool LoadStamp(string pFileName, out DocumentOpenResultEnu pResults)
        {
            if (!_seal.LoadStamp(pFileName, Revu.Application.DocumentsOnPromptPassword, out pResults))
            {
                return false;
            }
            OnControlSizeUpdate?.Invoke(_seal, new BBSize((int)_seal.PageSize.Width, (int)_seal.PageSize.Height));
            return true;
        }

        public void CloseStamp()
        {
            _seal.CloseStamp();
        }

        public void HideStamp()
        {
            _seal.Visible = false;
        }

        public List<string> ImportSeal(string sealLocation)
        {
            return new BatchSignSealImporter(sealLocation, _dmsManager).ImportSeal(_seal.Stamp);
        }

        public void SetDate(string pFormat, string pFontFamily, BBColor pColor, float pFontSize)
        {
            _date.SetDate(pFormat, pFontFamily, pColor, pFontSize);
            DateSizeChanged();
        }

        public void SetDateValue(object pData)
        {
            _date.SetValue(pData);
            DateSizeChanged();
        }

        public void SetDateControlPosition(BBPointF pPosition)
        {
            _date.Locked = false;
            _date.SetPagePosition(pPosition);
            _date.Visible = _dateVisible;
        }

        public void SetDateVisibility(bool isVisible)
        {
            _dateVisible = isVisible;
            _date.Visible = isVisible;
        }

        /// <summary>
        /// Zooms in or out by one step, keeping the page point under pCenterPoint where it is.
        /// </summary>
        public void Zoom(bool pZoomIn, Point pCenterPoint)
        {
            if (_previewBitmap == null)
            {
                return;
            }
            var data = _viewModel.Data;
            float pageX = (pCenterPoint.X - data.Offset.X) / data.ScaleX;
            float pageY = (pCenterPoint.Y - data.Offset.Y) / data.ScaleY;
            float oldZoom = _zoom;
            _zoom = pZoomIn ? _zoom * ZOOM_STEP : Math.Max(1, _zoom / ZOOM_STEP);
            if (_zoom == oldZoom)
            {
                return;
            }
            float scale = data.ScaleX / oldZoom * _zoom;
            data.ScaleX = scale;
            data.ScaleY = scale;
            AutoScrollMinSize = new Size((int)(_previewBitmap.Width * scale), (int)(_previewBitmap.Height * scale));
            // AutoScrollPosition is set with positive values and read back as negative ones.
            AutoScrollPosition = new Point((int)(pageX * scale - pCenterPoint.X), (int)(pageY * scale - pCenterPoint.Y));
            UpdateOffset();
            PlaceItems();
            Invalidate();
        }

        protected override void OnScroll(ScrollEventArgs se)
        {
            base.OnScroll(se);
            FollowScroll();
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            FollowScroll();
        }

        private void FollowScroll()
        {
            if (_previewBitmap != null)
            {
                UpdateOffset();
                PlaceItems();
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (_previewBitmap != null)
            {
                var data = _viewModel.Data;
                e.Graphics.DrawImage(_previewBitmap, data.Offset.X, data.Offset.Y, _previewBitmap.Width * data.ScaleX, _previewBitmap.Height * data.ScaleY);
            }
        }

        /// <summary>
        /// The page is drawn at the scroll position, centred along an axis where it is smaller
        /// than the control, as the view model lays it out when it renders.
        /// </summary>
        private void UpdateOffset()
        {
            var data = _viewModel.Data;
            float scaledWidth = _previewBitmap.Width * data.ScaleX;
            float scaledHeight = _previewBitmap.Height * data.ScaleY;
            float offsetX = AutoScrollPosition.X;
            float offsetY = AutoScrollPosition.Y;
            if (Width > scaledWidth)
            {
                offsetX += Width / 2 - scaledWidth / 2;
            }
            if (Height > scaledHeight)
            {
                offsetY += Height / 2 - scaledHeight / 2;
            }
            data.Offset = new BBPointF(offsetX, offsetY);
        }

        private void PlaceItems()
        {
            _signature.PlaceOnPreview();
            _seal.PlaceOnPreview();
            _date.PlaceOnPreview();
        }

        private void DateSizeChanged()
        {
            OnControlSizeUpdate?.Invoke(_date, new BBSize((int)_date.PageSize.Width, (int)_date.PageSize.Height));
        }

        private void ItemRectChanged(BatchSignPreviewControl pControl, BBRectangle pRect)
        {
            OnControlPosChanged?.Invoke(pControl, new BBPoint(pRect.X, pRect.Y));
            OnControlSizeUpdate?.Invoke(pControl, new BBSize(pRect.Width, pRect.Height));
        }

        /// <summary>
        /// Puts the item on the first named field of the page and locks it there; with no such
        /// field on the page the item is hidden.
        /// </summary>
        private static void LockToField(BatchSignPreviewControl pControl, BBPage pPage, ICollection<string> pNames, bool pVisible)
        {
            pControl.Locked = true;
            pPage.Annotations.Load();
            var widget = pPage.Annotations.OfType<AnnotationWidget>().FirstOrDefault(w => w.FormField != null && pNames.Contains(w.FormField.NameFull));
            if (widget == null)
            {
                pControl.Visible = false;
                return;
            }
            BBRectangleF rect = DisplayedRectangle(pPage, widget.RectangleF);
            pControl.SetPagePosition(new BBPointF(rect.X, rect.Y));
            pControl.SetPageSize(new BBSizeF(rect.Width, rect.Height));
            pControl.Visible = pVisible;
        }

        /// <summary>
        /// Turns a rectangle of page space into one from the top-left of the page as displayed,
        /// the reverse of the batch-sign engine's placement for each rotation.
        /// </summary>
        private static BBRectangleF DisplayedRectangle(BBPage pPage, BBRectangleF pRect)
        {
            switch (pPage.Rotate)
            {
                case 90:
                    return new BBRectangleF(pRect.Y, pRect.X, pRect.Height, pRect.Width);
                case 180:
                    return new BBRectangleF(pPage.Width - (pRect.X + pRect.Width), pRect.Y, pRect.Width, pRect.Height);
                case 270:
                    return new BBRectangleF(pPage.Width - (pRect.Y + pRect.Height), pPage.Height - (pRect.X + pRect.Width), pRect.Height, pRect.Width);
                default:
                    return new BBRectangleF(pRect.X, pPage.Height - (pRect.Y + pRect.Height), pRect.Width, pRect.Height);
            }
        }
    }
}
