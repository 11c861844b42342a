/*
 * Adapts an image draw element for layout and keeps it at a fixed size in both directions. Storage
 * comes from an optional ImageEdit UI child. Aspect, content type, encoding, link and bytes come
 * from an optional XFAImage value. Each property has a fallback for when its child is missing.
 */
namespace Mirilix.Core.XFA.DOMLayout
{
    using Mirilix.Core.XFA.DOMHierarchy;
    using System;

    internal class ImageEditDLC : DrawLayoutContent, Interfaces.IXFAImageEditDraw
    {
        protected readonly ImageEdit _imageEditFDE;
        protected readonly XFAImage _imageFDE;

        public ImageEditDLC(Draw pDraw) : base(pDraw)
        {
            _isHGrowable = false;
            _isWGrowable = false;

            if (pDraw.Ui != null)
                _imageEditFDE = pDraw.Ui.OneOfChild as ImageEdit;

            if (pDraw.Value != null)
                _imageFDE = pDraw.Value.OneOfChild as XFAImage;
        }

        public override FieldType FieldType => FieldType.Image;
        #region Interfaces.IXFAImageEditField

        /// <summary>
        /// With no ImageEdit child this gives the enum default, and the aspect falls back to fit.
        /// </summary>
        public ImageEditData DataStorage => _imageEditFDE == null ? default(ImageEditData) : _imageEditFDE.data;
        public Aspect ImageAspect => _imageFDE == null ? Aspect.fit : _imageFDE.Aspect;

        #endregion Interfaces.IXFAImageEditField

        #region Interfaces.IXFAImageEditContent

        public string ContentType => _imageFDE == null ? string.Empty : _imageFDE.ContentType;
        public TransferEncoding TransferEncoding => _imageFDE == null ? TransferEncoding.base64 : _imageFDE.TransferEncoding;

        public byte[] ImageData
        {
            get
            {
                byte[] result = null;

                // Null is returned when there is no image or it carries no character data.
                if (_imageFDE != null && _imageFDE.PCData != null)
                {
                    switch (TransferEncoding)
                    {
                        case TransferEncoding.base64:
                            result = Convert.FromBase64String(_imageFDE.PCData);
                            break;
                        case TransferEncoding.package:
                            throw new NotImplementedException();
                        // Copies the raw UTF-16 code units of the text, two bytes per char, so
                        // "AB" yields 4 bytes in the machine's byte order.
                        case TransferEncoding.none:
                            result = new byte[_imageFDE.PCData.Length * 2];
                            Buffer.BlockCopy(_imageFDE.PCData.ToCharArray(), 0, result, 0, result.Length);
                            break;
                    }
                }

                return result;
            }
        }
        public Uri HRef => _imageFDE == null ? null : _imageFDE.Href;

        #endregion Interfaces.IXFAImageEditContent
    }
}
