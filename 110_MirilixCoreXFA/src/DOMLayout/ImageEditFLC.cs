/*
 * Lays out an image field whose content area is a fixed 12 by 12 points, whatever the image. Image
 * properties are read from the XFAImage under the field's value, with fixed defaults when there is
 * none. Entered values go to the field only when the UI element is an ImageEdit.
 */
using System;
using Mirilix.Core.XFA.DOMHierarchy;
using Mirilix.Core.XFA.DOMLayout.Interfaces;

namespace Mirilix.Core.XFA.DOMLayout
{
    internal class ImageEditFLC : FieldLayoutContent, IXFAImageEditField
    {
        protected readonly ImageEdit _imageEditFDE;

        //XFAImage is a subclass of Image, and is always directly under value
        XFAImage _imageFDE { get { return _fieldFDE?.Value?.OneOfChild as XFAImage; } }

        public ImageEditFLC(Field pField) : base(pField)
        {
            // Null when the UI child is not an ImageEdit, in which case PassValueToXFA returns
            // false.
            _imageEditFDE = pField.Ui.OneOfChild as ImageEdit;
        }

        public override Measurement ContentW
        {
            get
            {
                // Content size comes only from the minimums, so the image never drives the field's
                // width or height.
                return new Measurement(FIELD_MIN_WIDTH_PTS, MeasurementUnits.pt);
            }
        }

        public override Measurement ContentH
        {
            get
            {
                return new Measurement(FIELD_MIN_HEIGHT_PTS, MeasurementUnits.pt);
            }
        }

        public ImageEditData DataStorage
        {
            get
            {
                return _imageEditFDE.data;
            }
        }

        public Aspect ImageAspect
        {
            get
            {
                // Without an image the aspect defaults to fit; likewise the content type is empty,
                // the encoding is base64 and the link is null.
                if (_imageFDE != null)
                {
                    return _imageFDE.Aspect;
                }
                return Aspect.fit;
            }
        }

        public string ContentType
        {
            get
            {
                if (_imageFDE != null)
                {
                    return _imageFDE.ContentType;
                }
                return string.Empty;
            }
        }

        public TransferEncoding TransferEncoding
        {
            get
            {
                if (_imageFDE != null)
                {
                    return _imageFDE.TransferEncoding;
                }
                return TransferEncoding.base64;
            }
        }

        public byte[] ImageData
        {
            get
            {
                return null;
            }
        }

        public Uri HRef
        {
            get
            {
                if (_imageFDE != null)
                {
                    return _imageFDE.Href;
                }
                return null;
            }
        }

        public override Mirilix.Core.XFA.Interfaces.IBorder WidgetBorder { get { return _imageEditFDE.Border; } }

        protected override float FIELD_MIN_HEIGHT_PTS
        {
            get { return 12f; }
        }

        protected override float FIELD_MIN_WIDTH_PTS
        {
            get { return 12f; }
        }

        public override bool PassValueToXFA(string pEnteredValue)
        {
            if(_imageEditFDE == null)
            { return false; }

            _fieldFDE.PassValueToXFA(pEnteredValue);
            // Reports success whenever an ImageEdit is present, whatever the field's own result.
            return true;
        }

    }
}
