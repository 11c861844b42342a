/*
 * Wraps a single PDF file, given by path, for a post-processing pass. Open loads the file into a
 * Documents container and keeps the result in _doc. Later calls change that shared document in
 * place: they add attachments and stamps, set encryption, resize pages, cleanse content,
 * recompress images, convert colors, and repair links and outline titles. Close writes the
 * document at the chosen PDF version, can re-save it as PDF/A-1b through the AsposeDoc library,
 * and then clears both fields. A caller therefore has to call Open, then the edits, then Close,
 * and call Open again before any further use.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Mirilix.Core.Graphics;
using Mirilix.Core.SharedUtilities;
using DradeZa;
using DradeZa.Actions;
using DradeZa.Annotations;
using DradeZa.Outlines;
using DradeZa.PDFGraphics.Cleanse;
using DradeZa.PDFGraphics.ColorSpace;
using DradeZa.PDFGraphics.Cleanse.ReduceFileSize;
using DradeZa.Security;
using DradeZa.Stamp;
using Mirilix.Types.Core.Enums;
using DradeZa.Util;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;

using AsposeDoc = Aspose.Pdf;
using SelviDex;
using Mirilix.Core.SharedUtilities.IO;

namespace Mirilix.Distillery
{
    public class PdfHelper
    {
        #region Public Methods

        /// <summary>
        /// Creates a new Documents container on every call. Returns true only when a document came
        /// back and the status is StatusOpenedOK, so a non-null document with any other status
        /// still counts as a failure.
        /// </summary>
        public bool Open(string password = "")
        {
            _docs = new Documents();

            Documents.DocumentOpenResultEnu openResult;
            _doc = _docs.Open(_pathPdf, password, true, out openResult);
            return _doc != null && openResult == Documents.DocumentOpenResultEnu.StatusOpenedOK;
        }

        /// <summary>
        /// The page index is zero-based, and an index out of range returns false before anything is
        /// added. x and y are measured from the top-left of the page.
        /// </summary>
        public bool AddFileAttachment(int page, float x, float y, string filename, bool hidden)
        {
            if (page < 0 || page >= _doc.DocCatalog.Pages.Count())
                return false;

            var pg = _doc.DocCatalog.Pages[page];

            AnnotationFileAttachment att = pg.Annotations.Add(AnnotationTypeEnu.FileAttachment, null) as AnnotationFileAttachment;
            if (att.AttachFile(filename))
            {
                att.Icon = FileAttachmentIconEnum.Paperclip;
                att.ShowFileName = true;

                // The first Rebuild runs before the position is computed, so that att.Rect carries
                // the icon's real height for the flip below.
                att.Rebuild();

                // After Edit, the position is set and a second Rebuild applies it to the
                // annotation.
                att.Edit();
                // put attachment at the top left corner, accounting for the vertical orientation of the PDF origin
                att.PointF = FlipVerticalOrientation(pg, att.Rect.Height, new BBPointF(x, y));
                att.Rebuild();
            }
            else
            {
                // If the file cannot be attached, CancelAdd is called on the annotation that Add
                // created, and then the method returns false.
                att.CancelAdd();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Places a stamp file on a zero-based page, with its top-left anchored at (x, y). Returns
        /// false for a page out of range, a missing file, or a stamp that fails to open.
        /// </summary>
        public bool AddStamp(string filename, int pageIndex, float x, float y, float opacity, int blendMode, float rotation, float scale)
        {
            if (pageIndex < 0 || pageIndex >= _doc.DocCatalog.Pages.Count())
                return false;

            if (!File.Exists(filename))
                return false;

            // The stamp is opened only to read its width and height. It is closed at once, and
            // ApplyStamp later takes the file by name.
            var stamp = new StampWrapper(filename);
            if (!stamp.Open())
                return false;

            var size = new BBSizeF(stamp.StampWidth, stamp.StampHeight);
            stamp.Close();

            var page = _doc.DocCatalog.Pages[pageIndex];

            // A rotation is made around the centre of the scaled box, so the corners of the
            // rotated bounding box move away from the origin. x and y are shifted by that
            // difference. For example, a 100x50 box at scale 1 rotated by 90 degrees turns about
            // (50,25), and its bounds span X 25..75 and Y -25..75. This gives deltaX = -25 and
            // deltaY = 25.
            if (rotation != 0.0f)
            {
                rotation = -rotation; // positive should be CW

                // first find the translation to account for the rotation
                var box = new BBRectangleF(0, 0, size.Width * scale, size.Height * scale);
                var points = GraphicUtil.RectangleFToPointFArray(box);

                var matrix = BBMatrix.Identity;
                matrix.RotateAt(rotation, GraphicUtil.FindCenter(box));
                matrix.TransformPoints(points);

                var bbox = GraphicUtil.FindBoundingBoxPoints(points);
                float deltaX = box.X - bbox.X;
                float deltaY = box.Y - bbox.Y;

                x = x + deltaX; // adjust by the delta, which should be negative
                y = y + deltaY; // ditto
            }

            // The page annotations are loaded before the stamp is applied. The blendMode integer
            // is cast straight to GraphicsUtil.BlendModeEnum, so it must match one of that enum's
            // values.
            page.Annotations.Load(false, true);
            var appearance = new AnnotationBRXStamp.StampAppearance(size, x, y, rotation, scale, opacity, AnchorPosition.TopLeft, (GraphicsUtil.BlendModeEnum)blendMode);
            AnnotationBRXStamp.ApplyStamp(page, filename, appearance, false);

            return true;
        }

        /// <summary>
        /// Returns true without encrypting when neither owner nor permission protection is enabled.
        /// Whenever either is enabled, the document is set to AES-128 with the permissions password
        /// and the owner password from settings.
        /// </summary>
        public bool Encrypt(ConversionSettings settings)
        {
            if (!settings.HasOwnerEnable && !settings.HasPermissionsEnable)
                return true;

            bool result = false;
            // With only the owner option enabled, the flags stay NonSecuredPrivilege, and only the
            // passwords are applied.
            PrivilegesFlags permissions = PrivilegesFlags.NonSecuredPrivilege;
            if (settings.HasPermissionsEnable)
            {
                // Permission mode starts from the three reserved flags. Each granted permission is
                // then added by OR, so any permission left unset stays denied.
                permissions = PrivilegesFlags.ReservedFlag4 | PrivilegesFlags.ReservedFlag3 | PrivilegesFlags.ReservedFlag2;
                if (settings.HasEnablePrintingPermission)
                    permissions = permissions | PrivilegesFlags.PrintPrivilege;
                if (settings.HasPrintQualityPermission)
                    permissions = permissions | PrivilegesFlags.PrintDiffFormatPrivilege;

                if (settings.HasCopyPermission)
                    permissions = permissions | PrivilegesFlags.CopyPrivilege;
                if (settings.HasCopyForAccessPermission)
                    permissions = permissions | PrivilegesFlags.CopyForAccessPrivilege;
                if (settings.HasSignPermission)
                    permissions = permissions | PrivilegesFlags.SignPrivilege;

                if (settings.HasInsertPermission)
                    permissions = permissions | PrivilegesFlags.InsertPrivilege;
                if (settings.HasAnnotationsPermission)
                    permissions = permissions | PrivilegesFlags.AnnotatePrivilege;
                if (settings.HasModifyPermission)
                    permissions = permissions | PrivilegesFlags.ModifyPrivilege;
            }

            _doc.SetSecurityPrivilegeFlags(EncryptionLevelEnum.EncryptionAES_128, settings.PermissionsPassword, settings.OwnerPassword, permissions);
            result = true;
            return result;
        }

        /// <summary>
        /// Pages are resized only when PaperScaleType is 0. Any other value leaves every page
        /// untouched.
        /// </summary>
        public void ResizePages(APageSetup pageSetup, int orientation)
        {
            int type = pageSetup.GetInt("PaperScaleType");
            if (type == 0)
            {
                var pages = _doc.DocCatalog.Pages;
                foreach (var page in pages)
                {
                    ResizePageAndScaleContent(page, pageSetup, orientation);
                }
            }
        }

        /// <summary>
        /// Each tuple is written as a custom info entry, with Item1 as the key and Item2 as the
        /// value, in list order.
        /// </summary>
        public void TransferCustomProperties(List<Tuple<string, string>> props)
        {
            foreach (var p in props)
            {
                _doc.DocumentInfo.SetCustomInfo(p.Item1, p.Item2);
            }
        }

        /// <summary>
        /// Does nothing unless settings.PostProcess is set. Otherwise it copies the six cleanse
        /// switches from settings, runs the cleanse over the document's pages, and then rebuilds
        /// the document.
        /// </summary>
        public void Cleanse(ConversionSettings settings)
        {
            if (!settings.PostProcess)
                return;

            var options = new PDFContentCleanseOptions();
            options.ProcessMasks = settings.ProcessMasks;
            options.FixStripedImageTransparency = settings.FixStripedImageTransparency;
            options.CombineStripedImages = settings.CombineStripedImages;
            options.OptimizeSolidColorImages = settings.OptimizeSolidColorImages;
            options.RemoveTextClipping = settings.RemoveTextClipping;
            options.ReduceClippingComplexity = settings.ReduceClippingComplexity;

            _doc.Pages.CleansContent(options, null, -1);

            _doc.Rebuild();
        }

        /// <summary>
        /// Runs up to two passes: first an optional grayscale color conversion, then a file-size
        /// reduction that recompresses images and caps their resolution.
        /// </summary>
        public void ConvertImages(ConversionSettings settings, bool grayscale)
        {
            // for grayscale conversion, need to use the color converter
            // as well for reduce file size so that background images don't turn black
            if (grayscale || settings.ColorDepth == ConverterColorDepth.Force1Bit || settings.ColorDepth == ConverterColorDepth.Force8BitGrayscale)
            {
                ConvertToGrayscale();
            }

            // skip if our options are min, and images 300dpi jpg75... otherwise it'll become heavier
            if (settings.ColorDepth == ConverterColorDepth.Preserve && settings.ImageCompression == ConverterImageCompression.Jpeg75 &&
                settings.JpegQuality >= 75 && settings.ImageResolution >= 300)
            {
                return;
            }

            bool passwordProtected = false;
            int maxThreadsReduceFileSize = 0;

            // Every reduction feature is switched off explicitly here, so only the image settings
            // chosen below take effect.
            var options = new ReduceFileSizeOptions();
            options.ReduceOnly = false;
            options.QualityFullColor = ImageQualityLevel.None;

            options.CropToCropBox = false;
            options.FontsConsolidate = false;
            options.FontsDropEmbedded = false;
            options.AutoReduceBitDepth = false;
            options.RemoveICCProfiles = false;
            options.CombineIndexedColorspaces = false;
            options.DropMetaData = false;
            options.DropEmbeddedThumbnails = false;
            options.DropPrivateData = false;
            options.CompressAllStreams = false;

            options.Convert8BitColorFlag = false;
            options.ConvertFullColorFlag = false;
            options.ConvertGrayscaleFlag = false;
            options.ConvertMonochromeFlag = false;

            options.Convert8BitColor = ReduceImageFormat.Default;
            options.ConvertFullColor = ReduceImageFormat.Default;
            options.ConvertGrayscale = ReduceImageFormat.Default;
            options.ConvertMonochrome = ReduceImageFormat.Default;

            options.ColorDepthFullColor = ReduceColorDepthEnum.Default;
            options.ColorDepth8BitColor = ReduceColorDepthEnum.Default;
            options.ColorDepthGrayscale = ReduceColorDepthEnum.Default;

            // Grayscale output forces full-color and 8-bit color images to 8 bits. The compression
            // switch below may then also set their formats.
            if (grayscale) // for prepare for print as an 8 bit image
            {
                options.Convert8BitColorFlag = true;
                options.ConvertFullColorFlag = true;
                options.ColorDepthFullColor = ReduceColorDepthEnum.Force8Bit;
                options.ColorDepth8BitColor = ReduceColorDepthEnum.Force8Bit;
            }

            // Preserve re-encodes every image class with Flate, and Jpeg75 re-encodes every class
            // with DCT. Any other compression value leaves all four format flags off unless
            // grayscale turned on the two color ones.
            switch (settings.ImageCompression)
            {
                case ConverterImageCompression.Preserve:
                    options.Convert8BitColorFlag = true;
                    options.ConvertFullColorFlag = true;
                    options.ConvertGrayscaleFlag = true;
                    options.ConvertMonochromeFlag = true;
                    options.Convert8BitColor = ReduceImageFormat.FlateEncode;
                    options.ConvertFullColor = ReduceImageFormat.FlateEncode;
                    options.ConvertGrayscale = ReduceImageFormat.FlateEncode;
                    options.ConvertMonochrome = ReduceImageFormat.FlateEncode;
                    break;
                case ConverterImageCompression.Jpeg75:
                    options.Convert8BitColorFlag = true;
                    options.ConvertFullColorFlag = true;
                    options.ConvertGrayscaleFlag = true;
                    options.ConvertMonochromeFlag = true;
                    options.Convert8BitColor = ReduceImageFormat.DCTEncode;
                    options.ConvertFullColor = ReduceImageFormat.DCTEncode;
                    options.ConvertGrayscale = ReduceImageFormat.DCTEncode;
                    options.ConvertMonochrome = ReduceImageFormat.DCTEncode;
                    break;
            }

            // One resolution cap is applied to all four image classes. For example, an
            // ImageResolution of 150 caps color, 8-bit, gray and mono images alike at 150 DPI.
            options.MaxFullColorDPI = settings.ImageResolution;
            options.Max8BitColorDPI = settings.ImageResolution;
            options.MaxGrayscaleDPI = settings.ImageResolution;
            options.MaxMonochromeDPI = settings.ImageResolution;

            var data = new ReduceFileSizeData(_doc, options);
            // Init and Apply share the passwordProtected flag by reference, with a thread count of
            // 0.
            data.Init(ref passwordProtected, maxThreadsReduceFileSize);
            data.Apply(ref passwordProtected, maxThreadsReduceFileSize);
        }

        /// <summary>
        /// On each page, every color in the page's color dictionary and every image is mapped onto
        /// a scale between black and white, and RunProcess then commits that page.
        /// </summary>
        public void ConvertToGrayscale()
        {
            var foregroundColor = BBColor.Black;
            var backgroundColor = BBColor.White;

            var pages = _doc.DocCatalog.Pages;
            foreach (var page in pages)
            {
                var b = page.ProcessColorBegin();
                var interpolation = new ColorInterpolation(foregroundColor, backgroundColor);

                foreach (var kvp in b.ColorDictionary)
                {
                    var item = kvp.Value;
                    item.SetColorScale(interpolation);
                }

                b.SetColorScaleImage(interpolation);
                b.RunProcess();
            }
        }

        /// <summary>
        /// Unlike the grayscale pass, each dictionary color is tested against black's ARGB value
        /// through SetNewColorWhiteCheck, and images are processed with the extra true flag.
        /// </summary>
        public void ConvertToBlackAndWhite()
        {
            var foregroundColor = BBColor.Black;
            var backgroundColor = BBColor.White;

            var pages = _doc.DocCatalog.Pages;
            foreach (var page in pages)
            {
                var b = page.ProcessColorBegin();
                var interpolation = new ColorInterpolation(foregroundColor, backgroundColor);
                int mask = foregroundColor.ToArgb();

                foreach (var kvp in b.ColorDictionary)
                {
                    var item = kvp.Value;
                    item.SetNewColorWhiteCheck(mask);
                }

                b.SetColorScaleImage(interpolation, true);
                b.RunProcess();
            }
        }

        public void FixRelativePathHyperlinks()
        {
            if (_doc == null || _doc.DocCatalog == null)
                return;

            var pages = _doc.DocCatalog.Pages;
            foreach (var page in pages)
            {
                page.Annotations.Load(true, true);

                foreach (Annotation annotation in page.Annotations)
                {
                    if (annotation.TYPE == AnnotationTypeEnu.Link)
                    {
                        var action = annotation.ActionClick as ActionURI;
                        // Only %20 is decoded. For example, "My%20Notes.pdf" becomes "My
                        // Notes.pdf", while other percent escapes stay as they are.
                        if (action != null && action.URI != null && !WebUtil.IsUrl(action.URI) && !action.URI.StartsWith("file://"))
                        {
                            // while we're at it, fix any %20 encodings for spaces
                            action.Edit(action.URI.Replace("%20", " "));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns quietly when no document or catalog is loaded, and otherwise removes every link
        /// annotation on every page.
        /// </summary>
        public void ClearHyperlinks()
        {
            if (_doc == null || _doc.DocCatalog == null)
                return;

            var pages = _doc.DocCatalog.Pages;
            foreach (var page in pages)
            {
                page.Annotations.Load(true, true);

                // The annotations are copied to a list first, so that deleting from
                // page.Annotations does not change the collection the loop is reading.
                var links = page.Annotations.ToList();
                foreach (Annotation annotation in links)
                {
                    if (annotation.TYPE == AnnotationTypeEnu.Link)
                    {
                        page.Annotations.Delete(annotation);
                    }
                }
            }
        }

        /// <summary>
        /// Returns quietly when there is no document, catalog or outline. Otherwise it cleans every
        /// outline title, starting from the first top-level item.
        /// </summary>
        public void FixOutlineTitles()
        {
            if (_doc == null || _doc.DocCatalog == null || _doc.DocCatalog.Outline == null)
                return;

            var outline = _doc.DocCatalog.Outline.First;
            CleanOutlineTitles(outline);
        }

        /// <summary>
        /// Walks the siblings in a loop and recurses into each item's children before cleaning that
        /// item, so every level of the tree is covered. For example, "Intro\r\n\tPart" becomes
        /// "Intro Part": CR, LF, form feed and vertical tab are removed, and tab becomes a space.
        /// </summary>
        private void CleanOutlineTitles(OutlineItem outline)
        {
            for (; outline != null; outline = outline.Next)
            {
                CleanOutlineTitles(outline.First);

                string title = outline.Title;
                title = title.Replace("\r", "").Replace("\n", "").Replace("\f", "").Replace("\t", " ").Replace("\v", "");
                outline.Title = title;
            }
        }

        /// <summary>
        /// Does nothing for a null or empty list, or when the document has no outline. Each tuple
        /// becomes a bookmark, with Item1 as its title and Item2 as its URI.
        /// </summary>
        public void AddHyperlinksAsBookmarks(List<Tuple<string, string>> links)
        {
            if (links != null && links.Count > 0 && _doc.DocCatalog.Outline != null)
            {
                int blue = System.Drawing.Color.Blue.ToArgb();

                OutlineItem hyperlinks = null;
                var outline = _doc.DocCatalog.Outline.First;
                // Only top-level items are searched for a "Hyperlinks" entry. A match found deeper
                // in the tree is not reused, and a new top-level entry is created when none
                // matches.
                for (; outline != null; outline = outline.Next)
                {
                    if (outline.Title == "Hyperlinks")
                    {
                        hyperlinks = outline;
                        break;
                    }
                }
                if (hyperlinks == null)
                    hyperlinks = _doc.DocCatalog.Outline.AddChild("Hyperlinks", null);

                // New bookmarks are appended after any that already exist, so calling this twice
                // with the same list gives duplicate entries.
                foreach (var link in links)
                {
                    var action = AAction.CreateAction(_doc, AAction.ActionTypeEnu.URI);
                    ((ActionURI)action).Edit(link.Item2);

                    outline = hyperlinks.AddChild(link.Item1, action);
                    // Every added bookmark is colored with the ARGB value of
                    // System.Drawing.Color.Blue.
                    outline.Color = new BBColor((uint)blue);
                }
            }
        }

        /// <summary>
        /// Saves at the requested version, closes the document, and optionally converts the file to
        /// PDF/A-1b. The finally block clears both fields even when a save or conversion throws, so
        /// Open is needed again afterwards.
        /// </summary>
        public void Close(PDFVersion version)
        {
            try
            {
                if (_docs == null || _doc == null)
                    return;

                Document.SaveTypeEnum type = Document.SaveTypeEnum.ForceStore1_4;
                switch (version)
                {
                    case PDFVersion.v1_4:
                        type = Document.SaveTypeEnum.ForceStore1_4;
                        break;
                    case PDFVersion.v1_5:
                        type = Document.SaveTypeEnum.ForceStore1_5;
                        break;
                    // PDF/A-1b is first stored as 1.4 and converted afterwards. Any version not
                    // listed also falls back to 1.4.
                    case PDFVersion.vA_1b:
                        type = Document.SaveTypeEnum.ForceStore1_4;
                        break;
                    case PDFVersion.v1_6:
                        type = Document.SaveTypeEnum.ForceStore1_6;
                        break;
                    case PDFVersion.v1_7:
                        type = Document.SaveTypeEnum.ForceStore1_7;
                        break;
                    default:
                        type = Document.SaveTypeEnum.ForceStore1_4;
                        break;
                }

                _doc.Save(type);
                _docs.Close(_doc);

                // convert to PDF/A 1b with separate library
                if (version == PDFVersion.vA_1b)
                {
                    string filename = _doc.FullFileName;

                    // A file that exists on disk is converted by path. Otherwise it is opened
                    // read-write through the file source factory, and nothing is done if that
                    // yields no stream.
                    if (File.Exists(filename))//no adapter
                    {
                        var doc = new AsposeDoc.Document(filename);
                        Stream stream = new MemoryStream();
                        // The MemoryStream passed to Convert is not read afterwards. A failed
                        // conversion throws a DistilleryException with CannotCreatePDFA, and the
                        // finally block still runs.
                        if (!doc.Convert(stream, AsposeDoc.PdfFormat.PDF_A_1B, AsposeDoc.ConvertErrorAction.Delete))
                            throw new DistilleryException(DistilleryResult.CannotCreatePDFA);

                        doc.Save(filename);
                    }
                    else
                    {
                        var fileSource = UtilitiesFactory.Worker.CreateFileSourceFactory().Create(filename, false);
                        using (var fileStream = fileSource?.OpenFile(BBFileMode.ReadWrite))
                        if (fileStream != null)
                        {
                            var doc = new AsposeDoc.Document(fileStream);
                            var stream = new MemoryStream();
                            if (!doc.Convert(stream, AsposeDoc.PdfFormat.PDF_A_1B, AsposeDoc.ConvertErrorAction.Delete))
                                throw new DistilleryException(DistilleryResult.CannotCreatePDFA);

                            doc.Save(fileStream);
                        }
                    }
                }
            }
            finally
            {
                    _docs = null;
                _doc = null;
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Only stores the path. Open must succeed before the page, security, image and bookmark
        /// methods, which use _doc without checking for null.
        /// </summary>
        public PdfHelper(string pathPdf)
        {
            _doc = null;
            _docs = null;
            _pathPdf = pathPdf;
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// PDF coordinates grow upward from the bottom-left, so a top-left point is converted using
        /// the page height. For example, on a page 792 high, y = 10 with a height of 20 gives 792 -
        /// 30 = 762.
        /// </summary>
        private static BBPointF FlipVerticalOrientation(Page page, float height, BBPointF pt)
        {
            return new BBPointF(pt.X, page.Height - (pt.Y + height));
        }

        /// <summary>
        /// Sets the page to the target paper size, scales its content to fit, and centres it. A
        /// width or height of 0 in the page setup returns early.
        /// </summary>
        private void ResizePageAndScaleContent(Page page, APageSetup pageSetup, int orientation)
        {
            var mediaBox = page.MediaBox;
            var cropBox = page.CropBox;
            var trimBox = page.TrimBox;
            var bleedBox = page.BleedBox;
            var artBox = page.ArtBox;
            float scale = 1.0f;

            var offset = page.PageOffset;

            float w = (float)pageSetup.GetDouble("PaperWidth");
            float h = (float)pageSetup.GetDouble("PaperHeight");

            if (w == 0 || h == 0)
                return;

            // landscape pages are wide, portrait pages are tall
            if (orientation == 0)
            {
                // portrait, make sure height is larger
                if (w > h)
                {
                    float temp = w;
                    w = h;
                    h = temp;
                }
            }
            else
            {
                // landscape, make sure width is larger
                if (h > w)
                {
                    float temp = h;
                    h = w;
                    w = temp;
                }
            }

            // Leaves a page that already has exactly the target size untouched, so no scale or
            // offset is applied.
            if (w == mediaBox.Width && h == mediaBox.Height)
                return;

            var widthScale = w / (mediaBox.Width - (float)pageSetup.GetDouble("PaperMarginLeft") - (float)pageSetup.GetDouble("PaperMarginRight"));
            var heightScale = h / (mediaBox.Height - (float)pageSetup.GetDouble("PaperMarginLeft") - (float)pageSetup.GetDouble("PaperMarginRight"));
            // The smaller of the two ratios is used, so the content fits in both directions. For
            // example, a 612 x 792 page going to 595 x 842 with zero margins gives widthScale
            // 0.972 and heightScale 1.063, so the scale is 0.972.
            if (heightScale < widthScale)
                scale = heightScale;
            else
                scale = widthScale;

            // center the content
            offset.X = Math.Max(0, offset.X + (float)((w - mediaBox.Width * scale) / 2.0));
            offset.Y = Math.Max(0, offset.Y + (float)((h - mediaBox.Height * scale) / 2.0));

            mediaBox.Width = w;
            mediaBox.Height = h;

            // The crop, bleed, trim and art boxes are all set to the new media box before the page
            // is updated.
            var rc = new BBRectangleF(mediaBox.X, mediaBox.Y, mediaBox.Width, mediaBox.Height);
            cropBox = rc;
            bleedBox = rc;
            trimBox = rc;
            artBox = rc;

            page.UpdatePageSetup(mediaBox, cropBox, trimBox, bleedBox, artBox, scale, 0f, offset);
        }

        #endregion

        #region Private Member Variables

        /// <summary>
        /// Null before Open and after Close, and shared by every edit method.
        /// </summary>
        private Document _doc;
        private Documents _docs;
        private string _pathPdf;

        #endregion
    }
}
