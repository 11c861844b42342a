/*
 * Connects a PDF push-button field to its XFA counterpart, which is either a plain push button or
 * an image edit field, picked by Initialize from the field's full name. Mouse and focus hooks from
 * the base class are forwarded to the bound XFA object as XFA events. In image mode a mouse-up
 * lets the user pick a file: LoadImageFile reads its bytes, SetImageValue decodes them into
 * _pdfBitmap, stores them in XFA as base64 and rebuilds the widget icons, and Draw paints
 * _pdfBitmap before the base drawing. Changes made on the XFA side come back through
 * OnUnderlyingValueChanged along the same load and set path.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.IO;
using System.Xml.Linq;
using System.Diagnostics;
using Mirilix.Core.Graphics;
using DradeZa.Annotations;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Properties;
using DradeZa.Util;
using DradeZa.JavaScript;
using Mirilix.Core.XFA.DOMForm;
using Mirilix.Core.XFA.DOMHierarchy;
using Mirilix.Core.XFA.DOMLayout;
using Mirilix.Core.XFA.DOMLayout.Interfaces;
using Mirilix.Core.XFA.SOM;
using Mirilix.Core.XFA;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.IO;
using Mirilix.Core.XFA.Common;
using DradeZa.Forms.XFA.Primitives;
using System.Threading;

namespace DradeZa.Forms.XFA
{
    internal class PDFXFAFormFieldButtonPushbutton : AcroFormFieldButtonPushbutton, IPDFXFAFormField
    {
        /// <summary>
        /// Turns _pdfBitmap into a bitmap that the current graphics factory can draw; Draw asks it
        /// for one on every paint.
        /// </summary>
        private RenderableBitmapCache _renderableBitmapCache = new RenderableBitmapCache();
        /// <summary>
        /// XFA push button bound by Initialize; when set, it is checked first for events, values
        /// and the SOM expression.
        /// </summary>
        internal IXFAPushButtonField _xfaPushButton = null;
        private string _uriValue;
        /// <summary>
        /// Decoded image shown by Draw; it keeps its previous value when a new buffer cannot be
        /// decoded, since SetImageValue only logs that failure.
        /// </summary>
        private PDFBitmap _pdfBitmap;
        /// <summary>
        /// XFA image edit field bound by Initialize; being non-null is what puts the whole class in
        /// image mode.
        /// </summary>
        internal IXFAImageEditField _xfaImageEdit;
        private PDFXFAForm _parentForm;
        private PDFXFAPrimitiveText _caption;
        private PDFXFAPrimitiveRectangle _border;

        internal PDFXFAFormFieldButtonPushbutton(Document pDoc, AcroForm pAcroForm, PDFDictionary pDict, AcroFormField pParent, FormFieldFlagsEnum pFlags)
            : base(pDoc, pAcroForm, pDict, pParent, pFlags)
        {
            // Initialize's name lookup and the dynamic-form check in SetImageValue both need the
            // XFA form, so any other form type is refused at once.
            _parentForm = pAcroForm as PDFXFAForm;

            if (_parentForm == null)
            {
                throw new ArgumentException("pAcroForm");
            }
        }

        public PDFXFAPrimitiveText PrimitiveCaption
        {
            get { return _caption; }
            set { _caption = value; }
        }

        public PDFXFAPrimitiveRectangle PrimitiveBorder
        {
            get { return _border; }
            set { _border = value; }
        }

        /// <summary>
        /// Reads the tooltip from whichever XFA object drives the field, image edit first.
        /// </summary>
        public override string ToolTipText
        {
            get
            {
                if (IsImageEdit)
                {
                    return _xfaImageEdit.ToolTip;
                }
                else
                {
                    return _xfaPushButton.ToolTip;
                }
            }
        }

        public bool IsImageEdit
        {
            get { return _xfaImageEdit != null; }
        }

        internal override void OnMouseDown()
        {
            base.OnMouseDown();
            this.TriggerFormFieldEvent(EventActivity.mouseDown);
        }

        internal override void OnMouseUp()
        {
            base.OnMouseUp();
            // click is raised before mouseUp, so XFA scripts see them in that order.
            this.TriggerFormFieldEvent(EventActivity.click);
            this.TriggerFormFieldEvent(EventActivity.mouseUp);

            // A plain push button stops here; only image mode opens a file picker.
            if (!IsImageEdit)
            {
                return;
            }

            string uriPath = m_oDoc.Documents.DoSelectFile(Documents.SelectFileFilter.AllFiles);

            // Null means the user cancelled the file dialog; nothing changes and no change event
            // is raised.
            if (uriPath == null)
            {
                return;
            }

            Uri resultURI;
            // A path that cannot form a URI ends the handler silently, without a change event.
            if (Uri.TryCreate(uriPath, UriKind.RelativeOrAbsolute, out resultURI))
            {
                // true marks the path as user-picked, so LoadImageFile reads it even outside the
                // document's folder.
                byte[] buffer = LoadImageFile(resultURI, true);
                if (buffer != null && buffer.Length > 0)
                {
                    // Both flags are true: the bytes go to XFA as base64 and the widget icons are
                    // rebuilt.
                    this.SetImageValue(resultURI.ToString(), buffer, true, true);
                }

                // change fires after any accepted path, even if the file gave no bytes.
                this.TriggerFormFieldEvent(EventActivity.change);

                return;
            }
        }

        internal override void OnMouseEnter()
        {
            base.OnMouseEnter();
            this.TriggerFormFieldEvent(EventActivity.mouseEnter);
        }

        internal override void OnMouseLeave()
        {
            base.OnMouseLeave();
            this.TriggerFormFieldEvent(EventActivity.mouseExit);
        }

        internal override void OnFocus()
        {
            base.OnFocus();
            this.TriggerFormFieldEvent(EventActivity.enter);
        }

        internal override void OnFocusLost()
        {
            base.OnFocusLost();
            this.TriggerFormFieldEvent(EventActivity.exit);
        }

        /// <summary>
        /// Does nothing unless the field is in image mode and the buffer has bytes. The flags pick
        /// which side is told: pPassToXFA writes the base64 bytes into XFA and pPassToWidget
        /// rebuilds the annotation icons. Initialize passes false for both, so it only decodes the
        /// bitmap, while the XFA change handler passes only pPassToWidget so the value is not
        /// echoed back to XFA.
        /// </summary>
        private void SetImageValue(string pURI, byte[] pImageBuffer, bool pPassToXFA, bool pPassToWidget)
        {
            FormObject newImage = null;
            if (IsImageEdit && pImageBuffer != null && pImageBuffer.Length > 0)
            {
                _uriValue = pURI;
                try
                {
                    // The bytes are decoded through a GDI bitmap and converted to a PDFBitmap; the
                    // temporary GDI bitmap is disposed right after.
                    using (MemoryStream bufferStream = new MemoryStream(pImageBuffer))
                    {
                        using (PDFGraphicsWin.GDI.PDFBitmapGDI tempBitmap = new PDFGraphicsWin.GDI.PDFBitmapGDI(new System.Drawing.Bitmap(bufferStream)))
                        {
                            _pdfBitmap = tempBitmap.GetPDFBitmap();
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A decode failure is logged and the method goes on, so XFA and the widget are
                    // still updated with the new bytes.
                    PDFUtil.Report.Debug(ex.ToString());
                }

                if (pPassToXFA)
                {
                    string value = Convert.ToBase64String(pImageBuffer);
                    _xfaImageEdit.PassValueToXFA(value);
                }

                if (pPassToWidget)
                {
                    // Starts as a failure so that an exception inside the import leads to the
                    // error message below.
                    AnnotationWidget.SetIconReturnEnu retVal = AnnotationWidget.SetIconReturnEnu.CouldNotOpenFile;

                    // Two transactions are started and the finally block below ends both.
                    m_oDoc.TransactionStart(Resources.StrTransactionSelectIcon);
                    try
                    {
                        m_oDoc.TransactionStart(Resources.StrTransactionSelectIcon);
                        try
                        {
                            if (_parentForm.IsDynamicXFA)
                            {
                                // Dynamic XFA forms get a blank 50x50 24-bit bitmap as the icon
                                // instead of the picked image.
                                retVal = Annotations.AnnotationWidget.ImportIconFromEmbeddedXFAImage(this.m_oDoc, new PDFBitmap(50, 50, PDFGraphics.Rendering.PDFGraphicsTypes.PDFPixelFormat.Format24bppRgb), 0, out newImage);
                            }
                            else
                            {
                                retVal = Annotations.AnnotationWidget.ImportIconFromEmbeddedXFAImage(this.m_oDoc, _pdfBitmap, 0, out newImage);
                            }
                        }
                        catch (Exception ex)
                        {
                            PDFUtil.Report.Debug(ex.ToString());
                        }
                        if (retVal == AnnotationWidget.SetIconReturnEnu.Success)
                        {
                            // The same imported object becomes the normal, down and rollover icon,
                            // so the image stays the same when pressed or hovered; Edit before and
                            // Rebuild after bracket the change.
                            m_oWidget.Edit();
                            m_oWidget.SetIcon(newImage, AnnotationWidget.AppearanceStreamEnu.Normal);
                            m_oWidget.SetIcon(newImage, AnnotationWidget.AppearanceStreamEnu.Down);
                            m_oWidget.SetIcon(newImage, AnnotationWidget.AppearanceStreamEnu.Rollover);
                            m_oWidget.Rebuild();
                        }
                        else
                        {
                            this.m_oDoc.Documents.DoError(Resources.ErrStrCouldNotOpenFile);
                        }
                    }
                    finally
                    {
                        m_oDoc.TransactionEnd();
                        m_oDoc.TransactionEnd();
                    }
                    // The refresh runs after both transactions are closed, whether the import
                    // worked or not.
                    this.m_oWidget.DoAnnotationRefresh();
                }
            }
        }

        /// <summary>
        /// Returns the image bytes, or null when the field is not an image edit or a read step
        /// throws (the error is logged). An image embedded in the document wins over the file
        /// system: the catalog's XFAImages name tree is looked up with the URI exactly as written.
        /// </summary>
        private byte[] LoadImageFile(Uri pFileURI, bool pPassToXFA)
        {
            if (!IsImageEdit)
            {
                return null;
            }

            string finalPath = String.Empty;
            byte[] buffer = null;

            try
            {
                var embeddedImage = m_oDoc.DocCatalog.NameDictionaryLookup("XFAImages", pFileURI.OriginalString) as PDFStream;
                if (embeddedImage != null)
                {
                    using (Stream streamData = embeddedImage.DeCompress(m_oDoc))
                    {
                        using (MemoryStream mem = new MemoryStream())
                        {
                            // Stream data may have been encrypted, decompressed, filtered, decoded, or
                            // some combination of the above so we must read it, since it is not
                            // guaranteed to be at position 0.
                            const Int32 buffSize = 1024;
                            byte[] blk = new byte[buffSize];
                            Int32 offset;
                            while ((offset = streamData.Read(blk, 0, buffSize)) > 0)
                            {
                                mem.Write(blk, 0, offset);
                            }
                            buffer = mem.ToArray();
                        }
                    }
                }
                else
                {
                    // Relative references resolve against the folder of the document file, e.g.
                    // "img/a.png" for a document in C:\forms becomes C:\forms\img\a.png.
                    if (pFileURI.IsAbsoluteUri)
                    {
                        finalPath = pFileURI.LocalPath;
                    }
                    else
                    {
                        finalPath = Path.Combine(Path.GetDirectoryName(this.Document.FileName), pFileURI.OriginalString);
                    }

                    // References coming from XFA data (pPassToXFA false) are read only when they
                    // resolve inside the document's folder; otherwise the miss is logged and null
                    // is returned.
                    if (!pPassToXFA && !IsInDocumentFolder(finalPath))
                    {
                        PDFUtil.Report.Debug(Resources.ErrStrCouldNotOpenFile + " : " + pFileURI.OriginalString);
                    }
                    else
                    {
                        using (Stream s = UtilitiesFactory.Worker.CreateFileSourceFactory().Create(finalPath, false).OpenFile(BBFileMode.Open))
                        {
                            // The buffer is sized from the stream length and filled with a single
                            // Read call.
                            buffer = new byte[s.Length];
                            s.Read(buffer, 0, (int)s.Length);
                        }
                    }
                }
            }
            catch (System.Exception)
            {
                PDFUtil.Report.Debug(Resources.ErrStrCouldNotOpenFile + " : " + pFileURI.OriginalString);
            }

            return buffer;
        }

        /// <summary>
        /// Compares full paths case-insensitively, with a trailing separator added to the base so
        /// that a sibling folder such as C:\forms2 does not match C:\forms. A document file name
        /// with no directory part is treated as the current directory.
        /// </summary>
        private bool IsInDocumentFolder(string pPath)
        {
            string baseDir = Path.GetDirectoryName(this.Document.FileName);
            baseDir = Path.GetFullPath(String.IsNullOrEmpty(baseDir) ? "." : baseDir);
            if (!baseDir.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                baseDir += Path.DirectorySeparatorChar;
            }
            string fullPath = Path.GetFullPath(pPath);
            return fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Runs when XFA changes the image value. An embedded base64 display value is preferred;
        /// only when it is empty is the href file loaded, and then the href string is kept as the
        /// URI. The widget is updated but nothing is written back to XFA.
        /// </summary>
        private void OnUnderlyingValueChanged(object sender, ValueChangedEventArgs e)
        {
            if (_xfaImageEdit == null)
            {
                return;
            }
            byte[] buffer = null;
            string stringUri = string.Empty;
            if (!String.IsNullOrEmpty(_xfaImageEdit.DisplayValue))
            {
                buffer = Convert.FromBase64String(_xfaImageEdit.DisplayValue);
            }

            if (buffer == null && _xfaImageEdit.HRef != null)
            {
                stringUri = _xfaImageEdit.HRef.ToString();
                buffer = LoadImageFile(_xfaImageEdit.HRef, false);
            }

            if (buffer != null && buffer.Length > 0)
            {
                this.SetImageValue(stringUri, buffer, false, true);
            }
        }

        /// <summary>
        /// The image is drawn only in image mode, with a widget and a renderable bitmap; the base
        /// drawing always follows on top of it.
        /// </summary>
        internal override bool Draw(APDFGraphics g, BBRectangleF pRectangle, int pRotation, float pScale, float pBaseScale, bool pDim)
        {
            IRenderableBitmap renderableBitmap = _renderableBitmapCache.GetRenderable(g.PDFGraphicsFactory, _pdfBitmap);

            if (IsImageEdit && renderableBitmap != null && m_oWidget != null)
            {
                BBRectangleF targetWidgetRect = m_oWidget.Rect;
                BBMatrix oldMatrix = g.Transform;
                BBPointF center = GraphicUtil.FindCenter(m_oWidget.Rect);
                BBMatrix rotationMatrix = BBMatrix.Identity;
                // Mirrors y about the widget's centre line, so y maps to 2*centerY - y and a point
                // on the centre stays put.
                BBMatrix flipMatrix = new BBMatrix(1, 0, 0, -1, 0, 2 * center.Y);
                // The page rotation is brought into 0..359 for values from -360 up, e.g. -90
                // becomes 270, and applied around the widget centre.
                rotationMatrix.RotateAt((m_oWidget.Page.Rotate + 360) % 360, center);
                rotationMatrix.MultiplyPrepend(flipMatrix);
                g.MultiplyTransform(rotationMatrix);

                float realWidth = 0;
                float realHeight = 0;
                float scale = 1.0f;
                // Positive when the widget is larger than the bitmap; each scale mode adds the
                // matching difference divided by the bitmap size to 1.
                float smallDifferenceInWidth = targetWidgetRect.Width - renderableBitmap.Width;
                float smallDifferenceInHeight = targetWidgetRect.Height - renderableBitmap.Height;

                if (_xfaImageEdit.ImageAspect == Aspect.actual)
                {
                    // actual keeps the bitmap's own size, which may overflow or underfill the
                    // widget.
                    realWidth = renderableBitmap.Width;
                    realHeight = renderableBitmap.Height;
                }
                else if (_xfaImageEdit.ImageAspect == Aspect.fit)
                {
                    // Fit scales by the axis with the smaller scale factor, so the image stays
                    // inside the widget. Example: a 100x50 widget and a 50x50 bitmap give factors
                    // 2 and 1, so the height is used and scale = 1 + 0/50 = 1, drawing at 50x50.
                    if (smallDifferenceInHeight / renderableBitmap.Height < smallDifferenceInWidth / renderableBitmap.Width)
                    {
                        scale += smallDifferenceInHeight / renderableBitmap.Height;
                    }
                    else
                    {
                        scale += smallDifferenceInWidth / renderableBitmap.Width;
                    }
                    realWidth = renderableBitmap.Width * Math.Abs(scale);
                    realHeight = renderableBitmap.Height * Math.Abs(scale);
                }
                else if (_xfaImageEdit.ImageAspect == Aspect.width)
                {
                    // width mode matches the widget width and keeps the aspect: a 50-wide bitmap
                    // in a 100-wide widget gives scale 1 + 50/50 = 2, so both sides double.
                    scale += smallDifferenceInWidth / renderableBitmap.Width;
                    realWidth = renderableBitmap.Width * Math.Abs(scale);
                    realHeight = renderableBitmap.Height * Math.Abs(scale);
                }
                else if (_xfaImageEdit.ImageAspect == Aspect.height)
                {
                    scale += smallDifferenceInHeight / renderableBitmap.Height;
                    realWidth = renderableBitmap.Width * Math.Abs(scale);
                    realHeight = renderableBitmap.Height * Math.Abs(scale);
                }
                else
                {
                    // Any other aspect stretches the image to fill the widget exactly.
                    realWidth = targetWidgetRect.Width;
                    realHeight = targetWidgetRect.Height;
                }

                // The image is placed at the widget's X and Y corner with the computed size.
                BBRectangleF targetImageRect = new BBRectangleF(targetWidgetRect.X, targetWidgetRect.Y, realWidth, realHeight);
                g.DrawImage(renderableBitmap, targetImageRect, null, CancellationToken.None, PixelSnapMode.Round);

                // Restores the transform so that the base drawing is not flipped or rotated.
                g.Transform = oldMatrix;
            }

            return base.Draw(g, pRectangle, pRotation, pScale, pBaseScale, pDim);
        }

        /* implements IPDFXFAFormField */

        IXFAContent IPDFXFAFormField.XFAContent
        {
            // Image edit is checked first here, while SOMExpression below checks the push button
            // first.
            get
            {
                if (IsImageEdit)
                {
                    return _xfaImageEdit;
                }
                else
                {
                    return _xfaPushButton;
                }
            }
        }

        String IPDFXFAFormField.FieldName
        {
            get
            {
                if (IsImageEdit)
                {
                    // A missing XFA name falls back to "field"; null means no XFA object is bound.
                    return _xfaImageEdit.Name == null ? "field" : _xfaImageEdit.Name;
                }
                else if (_xfaPushButton != null)
                {
                    return _xfaPushButton.Name == null ? "field" : _xfaPushButton.Name;
                }
                return null;
            }
        }

        ISOMExpression IPDFXFAFormField.SOMExpression
        {
            get
            {
                if (_xfaPushButton != null)
                {
                    return _xfaPushButton.SOMExpression;
                }
                else if (_xfaImageEdit != null)
                {
                    return _xfaImageEdit.SOMExpression;
                }
                return null;
            }
        }

        String IPDFXFAFormField.Value
        {
            get
            {
                // The button exposes no value through this interface; values reach XFA only
                // through SetValue and SetImageValue.
                return string.Empty;
            }
        }

        /// <summary>
        /// Forwards the raw string to the bound XFA object, push button first; with none bound it
        /// does nothing.
        /// </summary>
        public override void SetValue(string newValue)
        {
            if (_xfaPushButton != null)
            {
                _xfaPushButton.PassValueToXFA(newValue);
            }
            else if (_xfaImageEdit != null)
            {
                _xfaImageEdit.PassValueToXFA(newValue);
            }
        }

        /// <summary>
        /// Binds an XFA object by the field's full name only when none is bound yet, taking the
        /// image edit match in preference to a push button, and a failed match is only logged. Any
        /// access other than open makes the field read-only.
        /// </summary>
        void IPDFXFAFormField.Initialize()
        {
            if (_parentForm == null)
            {
                throw new InvalidOperationException();
            }
            if (_xfaPushButton == null && _xfaImageEdit == null)
            {
                IXFAContent xfaObj = _parentForm.XFAForm.GetCorrespondingXFAFormField(this.NameFull);
                if (xfaObj is IXFAImageEditField)
                {
                    _xfaImageEdit = xfaObj as IXFAImageEditField;
                }
                else if (xfaObj is IXFAPushButtonField)
                {
                    _xfaPushButton = xfaObj as IXFAPushButtonField;
                }
                else
                {
                    PDFUtil.Report.Debug(String.Format("XFA Correspondence failed for button {0}", NameFull));
                }
            }

            if (_xfaPushButton != null)
            {
                if (_xfaPushButton.FieldAccess != Access.open)
                {
                    ReadOnly = true;
                }

                if (!_xfaPushButton.IsNull)
                {
                    // Pushes the push button's current display value back through SetValue unless
                    // XFA reports it as null.
                    this.SetValue(_xfaPushButton.DisplayValue);
                }
            }

            else if (_xfaImageEdit != null)
            {
                if (_xfaImageEdit.FieldAccess != Access.open)
                {
                    ReadOnly = true;
                }

                byte[] buffer = null;
                string stringUri = string.Empty;
                // Same order as OnUnderlyingValueChanged: embedded base64 data first, then the
                // href file.
                if (!String.IsNullOrEmpty(_xfaImageEdit.DisplayValue))
                {
                    buffer = Convert.FromBase64String(_xfaImageEdit.DisplayValue);
                }

                if (buffer == null && _xfaImageEdit.HRef != null)
                {
                    stringUri = _xfaImageEdit.HRef.ToString();
                    buffer = LoadImageFile(_xfaImageEdit.HRef, false);
                }

                if (buffer != null && buffer.Length > 0)
                {
                    // Both flags are false: only _pdfBitmap is filled, since XFA already holds the
                    // value and the widget is not rebuilt here.
                    this.SetImageValue(stringUri, buffer, false, false);
                }

                // Unsubscribed first, so calling Initialize more than once attaches the handler
                // only once.
                _xfaImageEdit.ValueChanged -= OnUnderlyingValueChanged;
                _xfaImageEdit.ValueChanged += OnUnderlyingValueChanged;
            }
        }

        /// <summary>
        /// Sends the event to the bound XFA object, push button first; with none bound the event is
        /// dropped.
        /// </summary>
        public void TriggerFormFieldEvent(EventActivity pActivity)
        {
            if (_xfaPushButton != null)
            {
                _xfaPushButton.Event(pActivity);
            }
            else if (_xfaImageEdit != null)
            {
                _xfaImageEdit.Event(pActivity);
            }
        }

        Boolean IPDFXFAFormField.IsSigned
        {
            get { return false; }
        }
    }
}
