/*
 * Opens a PDF from a fixed path, edits it in place and then saves or discards it. Open must run
 * first, because it creates the document collection and sets Doc and Pages, which every other
 * public method reads. After Open, callers can add attachments, signature fields, stamps and form
 * fields, rebuild outlines from marker bookmarks, encrypt, resize pages, change colours and
 * images, and fix links and titles. Close saves back to the same path and releases the document.
 * Release closes it without saving and deletes the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mirilix.Core.Graphics;
using Mirilix.DistilleryMS.Word;
using DradeZa;
using DradeZa.Actions;
using DradeZa.Annotations;
using DradeZa.ArchiveFormats;
using DradeZa.Dependencies;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.Forms;
using DradeZa.Outlines;
using DradeZa.PDFGraphics.Cleanse;
using DradeZa.PDFGraphics.Cleanse.ReduceFileSize;
using DradeZa.PDFGraphics.ColorSpace;
using DradeZa.Security;
using DradeZa.Stamp;
using DradeZa.Util;
using Mirilix.Types.Core.Enums;
using Document = DradeZa.Document;
using Color = System.Drawing.Color;
using Mirilix.Core.Utilities;
using Annotation = DradeZa.Annotations.Annotation;

namespace Mirilix.DistilleryMS
{
    public partial class PdfHelper
    {
        /// <summary>
        /// Source and default save target; Close writes back here and Release deletes this file.
        /// </summary>
        private readonly string _pathPdf;
        /// <summary>
        /// Created by each Open call and used to close Doc; Close sets it back to null, Release
        /// leaves it.
        /// </summary>
        private Documents _docs;
        public Document Doc { get; private set; }
        /// <summary>
        /// Set by Open from the catalog's page list, or null when opening fails.
        /// </summary>
        public IEnumerable<Page> Pages { get; set; }

        /// <summary>
        /// Only records the path; nothing is read until Open is called.
        /// </summary>
        public PdfHelper(string pathPdf)
        {
            Doc = null;
            _docs = null;
            _pathPdf = pathPdf;
        }

        /// <summary>
        /// Returns true only when a document object came back and the open result code is 0; a null
        /// document also leaves Pages null.
        /// </summary>
        public bool Open(string password = "")
        {
            _docs = new Documents();
            Documents.DocumentOpenResultEnu result;
            Doc = _docs.Open(_pathPdf, true, out result, password, default, false, false);
            Pages = Doc?.DocCatalog.Pages;

            return Doc != null && result == 0;
        }

        /// <summary>
        /// Turns a top-measured Y into the library's bottom-measured Y for a box of the given
        /// height, e.g. page height 792, y 100, height 20 gives 792 - (100 + 20) = 672.
        /// </summary>
        private static BBPointF FlipVerticalOrientation(Page page, float height, BBPointF pt)
        {
            return new BBPointF(pt.X, page.Height - (pt.Y + height));
        }

        /// <summary>
        /// A page index outside 0..count-1 returns false without touching the document.
        /// </summary>
        public bool AddFileAttachment(int page, float x, float y, string filename, bool hidden)
        {
            bool added = false;
            if (page >= 0 && page < Doc.DocCatalog.Pages.Count())
            {
                Page aPage = Doc.DocCatalog.Pages[page];

                // The annotation is added before the file is attached, so a failed attach must be
                // undone with CancelAdd below.
                AnnotationFileAttachment fileAnnot =
                    aPage.Annotations.Add(AnnotationTypeEnu.FileAttachment, null) as AnnotationFileAttachment;

                if (fileAnnot.AttachFile(filename))
                {
                    fileAnnot.Icon = FileAttachmentIconEnum.Paperclip;
                    fileAnnot.ShowFileName = true;
                    // This Rebuild comes before Rect.Height is read for the vertical flip, and the
                    // second Rebuild applies the new position.
                    fileAnnot.Rebuild();
                    fileAnnot.Edit();
                    fileAnnot.PointF = FlipVerticalOrientation(aPage, fileAnnot.Rect.Height, new BBPointF(x, y));
                    fileAnnot.Rebuild();
                    added = true;
                }
                else
                {
                    fileAnnot.CancelAdd();
                }
            }

            return added;
        }

        /// <summary>
        /// An empty signature field on the zero-based page; the corners count Y from the page top,
        /// like the file attachment's position. An empty name keeps the generated field name.
        /// </summary>
        public bool AddDigSig(int page, float x1, float y1, float x2, float y2, string name, string description)
        {
            // Out-of-range page indexes return false before any form is created.
            if (page < 0 || page >= Doc.DocCatalog.Pages.Count()) { return false; }

            Page aPage = Doc.DocCatalog.Pages[page];
            var field = Doc.DocCatalog.CreateAcroForm().AddField(FormFieldTypeEnu.Signature, aPage) as AcroFormFieldSignature;
            if (field == null) { return false; }

            if (!string.IsNullOrEmpty(name))
            {
                field.NameFull = name;
                field.NamePartial = name;
            }
            field.NameAlternate = description;
            field.Rebuild();

            // The corners may come in any order: the lower X and Y and the absolute spans are
            // used. E.g. y1 150, y2 100 on a 792-high page gives height 50 and a bottom Y of 792 -
            // 150 = 642.
            float height = Math.Abs(y2 - y1);
            BBPointF pt = FlipVerticalOrientation(aPage, height, new BBPointF(Math.Min(x1, x2), Math.Min(y1, y2)));
            AnnotationWidget widget = field.Widget;
            widget.Edit();
            widget.RectangleF = new BBRectangleF(pt.X, pt.Y, Math.Abs(x2 - x1), height);
            widget.Rebuild();
            return true;
        }

        /// <summary>
        /// Returns false for an out-of-range page, a missing stamp file or a stamp that cannot be
        /// opened; otherwise applies the stamp and returns true. blendMode is cast straight to the
        /// blend-mode enum.
        /// </summary>
        public bool AddStamp(string filename, int pageIndex, float x, float y, float opacity, int blendMode,
            float rotation, float scale)
        {
            if (pageIndex >= 0 && pageIndex < Doc.DocCatalog.Pages.Count())
            {
                if (!File.Exists(filename)) { return false; }
                StampWrapper sw = new StampWrapper(filename);

                // Need stamp size
                if (!sw.Open()) { return false; }
                BBSizeF stampSize = new BBSizeF(sw.StampWidth, sw.StampHeight);
                sw.Close();

                Page page = Doc.DocCatalog.Pages[pageIndex];
                float pageWidth = page.Width;
                float pageHeight = page.Height;

                // Rotating around the centre moves the box, so x and y are shifted by how far the
                // rotated bounding box's corner lies from the unrotated one. E.g. a 100x50 stamp
                // at scale 1 turned 90 degrees has a box from (25,-25) to (75,75), so x gains -25
                // and y gains +25.
                if (rotation != 0.0f)
                {
                    // The sign is flipped before both the bounding-box math and the value passed
                    // to the stamp appearance.
                    rotation = -rotation;
                    BBRectangleF rect = new BBRectangleF(0, 0, stampSize.Width * scale, stampSize.Height * scale);
                    BBPointF[] pt = GraphicUtil.RectangleFToPointFArray(rect);
                    BBMatrix m = BBMatrix.Identity;
                    m.RotateAt(rotation, GraphicUtil.FindCenter(rect));
                    m.TransformPoints(pt);

                    BBRectangleF newRect = GraphicUtil.FindBoundingBoxPoints(pt);

                    float differenceX = rect.X - newRect.X;
                    float differenceY = rect.Y - newRect.Y;
                    x += differenceX;
                    y += differenceY;
                }

                // Annotations are loaded before the stamp is applied to the page.
                page.Annotations.Load(false, true);

                AnnotationBRXStamp.StampAppearance sa = new AnnotationBRXStamp.StampAppearance(
                    stampSize, x, y,
                    rotation, scale, opacity, 0,
                    (Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum)blendMode);

                AnnotationBRXStamp.ApplyStamp(page, filename, sa, false, null);

                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Walks the whole top-level outline once, using AddFormField as the step that returns the
        /// next item. Returns false only for an empty list or no outline; true does not mean any
        /// field was placed.
        /// </summary>
        public bool AddFormFields(List<FormFieldInfo> formFieldInfos)
        {
            if (formFieldInfos.Count == 0) { return false; }

            Outline outline = Doc.DocCatalog.Outline;
            if (outline == null) { return false; }

            for (OutlineItem outlineItem = outline.First; outlineItem != null; outlineItem = AddFormField(outlineItem, formFieldInfos)) ;

            return true;
        }

        private OutlineItem AddFormField(OutlineItem outlineItem, List<FormFieldInfo> formFieldInfos)
        {
            // Next is read first because the current item may be deleted below, after which it
            // cannot be followed.
            OutlineItem nextOutlineItem = outlineItem.Next;

            // Only bookmarks titled with these prefixes mark field positions, and the whole title
            // must equal a FormFieldInfo Id; unmatched markers stay in the outline.
            if (outlineItem.Title.StartsWith("cc__") ||
                outlineItem.Title.StartsWith("lf__"))
            {
                FormFieldInfo formFieldInfo = formFieldInfos.FirstOrDefault(ffi => ffi.Id == outlineItem.Title);
                if (formFieldInfo == null) { return nextOutlineItem; }

                // The bookmark destination's first two parameters are used as the left and top of
                // the field, offset by Indent; the box reaches down by the field height and across
                // by EraseWidth.
                BBRectangleF rect = new BBRectangleF(
                    outlineItem.Destination.Params[0] + formFieldInfo.Indent,
                    outlineItem.Destination.Params[1] - formFieldInfo.RangeSize.Height,
                    formFieldInfo.EraseWidth,
                    formFieldInfo.RangeSize.Height);

                // The marker bookmark is removed before the page's existing content under the box
                // is erased, so the new field replaces what was drawn there.
                outlineItem.Delete();

                Page page = Doc.DocCatalog.Pages[formFieldInfo.PDFPage];
                page.EraseContent(BBRectangle.Round(rect), -1);

                AcroFormField field = Doc.DocCatalog.CreateAcroForm().AddField(formFieldInfo.Type, page);

                AnnotationWidget widget = field.Widget;
                widget.Edit();
                // The widget keeps the erase box's corner but takes RangeSize as its size, so it
                // may be narrower or wider than the erased area.
                widget.RectangleF = new BBRectangleF(rect.Location, formFieldInfo.RangeSize);

                field.NameFull = formFieldInfo.Title;
                field.NamePartial = formFieldInfo.Title;
                // The value is set before ReadOnly and format, and field and widget are both
                // rebuilt last so all settings show in the appearance.
                SetFormFieldValue(field, formFieldInfo);
                field.ReadOnly = formFieldInfo.ReadOnly;
                SetFormFieldFormat(field, formFieldInfo);

                field.Rebuild();
                widget.Rebuild();
            }

            return nextOutlineItem;
        }

        /// <summary>
        /// Value must match the field kind: a string for text, a list of options for a choice, a
        /// bool for a checkbox; other field types are left unset.
        /// </summary>
        private static void SetFormFieldValue(AcroFormField field, FormFieldInfo formFieldInfo)
        {
            switch (field)
            {
                case AcroFormFieldText text:
                    text.Multiline = formFieldInfo.MultiLine;
                    text.Justification = formFieldInfo.HorizontalAlignment;
                    text.SetValue(formFieldInfo.Value as string);
                    break;
                case AcroFormFieldChoice choice:
                    var items = (List<AcroFormFieldChoice.ChoiceOptionItem>)formFieldInfo.Value;
                    // The last item carries the selected index, not an option.
                    choice.Options = items.Take(items.Count - 1).ToList();
                    choice.SelectedIndex = int.Parse(items[items.Count - 1].Option);
                    break;
                case AcroFormFieldButtonCheckBox checkBox:
                    checkBox.Style = formFieldInfo.CheckStyle;
                    checkBox.Checked = (bool)formFieldInfo.Value;
                    break;
            }
        }

        private static void SetFormFieldFormat(AcroFormField field, FormFieldInfo formFieldInfo)
        {
            // The text colour is set on every field type, before the checkbox early return.
            FieldFormat fieldFormat = formFieldInfo.Format;
            field.Widget.SetTextColor(fieldFormat.Color, false);
            if (formFieldInfo.Type == FormFieldTypeEnu.Checkbox) { return; }

            try
            {
                // Any failure while finding or embedding the font is ignored, so the field keeps
                // its default font but still gets the font size below.
                AFontItem fontItem = GetFontItem(fieldFormat.FontName, fieldFormat.Bold, fieldFormat.Italic);
                // TextBox Fix for SystemFonts
                if (formFieldInfo.Type == FormFieldTypeEnu.Text) { fontItem.PostscriptName = fontItem.FamilyName; }

                field.Widget.FontItem = (AFontItem)field.Widget.EmbedFont(fontItem);
                // AcroFormField - checkboxes should not have font... They get FT opeartator(type) - no Text -> no font needed (BBPDF rules)
            }
            catch
            {
            }

            field.Widget.SetFontSizeRaw(fieldFormat.FontSize, false);
        }

        /// <summary>
        /// Lookup order: family with matching bold and italic, then family alone, then the standard
        /// 14 fonts by exact name, then the same search for Arial. If Arial is also not found,
        /// Helvetica from the cache is returned, which ends the recursion.
        /// </summary>
        private static AFontItem GetFontItem(string fontName, bool bold, bool italic)
        {
            AFontItem afi = null;
            var fontCache = PDFFactory.Worker.GetFontCache();
            afi = fontCache.AllSystemFonts.FirstOrDefault(f => f.FamilyName == fontName && f.Bold == bold && f.Italic == italic);

            if (afi == null)
            {
                // May be a core font - Arial, Verdana & Generic (sans-serif)
                afi = fontCache.AllSystemFonts.FirstOrDefault(f => f.FamilyName == fontName);

                if (afi == null)
                {
                    fontCache.Standard14Fonts.TryGetValue(fontName, out StandardFontItem core14Font);
                    afi = core14Font;
                }
            }

            if (afi == null)
            {
                if (fontName == "Arial")
                {
                    return fontCache.Helvetica;
                }

                return GetFontItem("Arial", bold, italic);
            }

            return afi;
        }

        /// <summary>
        /// Renames hh__ marker bookmarks to heading titles and nests them by heading level. Marker
        /// items are only ever moved under an earlier one; items without the prefix or a matching
        /// heading are skipped and left as they are.
        /// </summary>
        public void AddOutlinesForHeadings(List<HeadingOutlineInfo> headings)
        {
            Outline outline = Doc.DocCatalog.Outline;
            if (outline == null) { return; }

            // outlines holds the last bookmark seen at each level, so Level must be 0 to 8.
            const int MaxLevel = 9;
            OutlineItem[] outlines = new OutlineItem[MaxLevel];
            OutlineItem outlineItem = outline.First;

            while (outlineItem != null)
            {
                // Next is captured before AddChild moves the item, so the walk continues along the
                // original top-level chain.
                OutlineItem newOutlineItem = outlineItem.Next;
                if (!outlineItem.Title.StartsWith("hh__")) { outlineItem = newOutlineItem; continue; }

                // The text after the four-character prefix is the numeric Id; if parsing fails, id
                // stays 0.
                int.TryParse(outlineItem.Title.Substring(4), out int id);
                HeadingOutlineInfo headingOutlineInfo = headings.FirstOrDefault(h => h.Id == id);
                if (headingOutlineInfo == null) { outlineItem = newOutlineItem; continue; }

                int level = headingOutlineInfo.Level;

                outlineItem.Title = headingOutlineInfo.Title;

                // Setting a level forgets all deeper ones, so a later deep heading cannot attach
                // to a parent from an earlier section. E.g. levels 0, 1, 0, 1 put the second
                // level-1 item under the second level-0 item.
                outlines[level] = outlineItem;
                for (int i = level + 1; i < MaxLevel; i++) { outlines[i] = null; }

                // A level-0 item, or one whose parent level is empty, stays at the top level.
                if (level > 0 && outlines[level - 1] != null) { outlines[level - 1].AddChild(outlineItem, false); }

                outlineItem = newOutlineItem;
            }
        }

        /// <summary>
        /// Returns true without changes when neither owner nor permission settings are on;
        /// otherwise it always applies security and returns true.
        /// </summary>
        public bool Encrypt(ConversionSettings settings)
        {
            if (!settings.HasOwnerEnable && !settings.HasPermissionsEnable) { return true; }

            // Base rights when only an owner password is set.
            PrivilegesFlags pflags = PrivilegesFlags.CopyFromWAccess |
                                     PrivilegesFlags.AssembleDoc;

            if (settings.HasPermissionsEnable)
            {
                // With permissions enabled the base set is replaced, and each setting can only add
                // rights on top of it; none removes one.
                pflags = PrivilegesFlags.CopyFromWAccess | PrivilegesFlags.ChangesNotAllowed |
                         PrivilegesFlags.AssembleDoc | PrivilegesFlags.FillFormFields;
                // can fill form fields
                if (settings.HasEnablePrintingPermission) { pflags |= PrivilegesFlags.PrintDoc; }

                if (settings.HasPrintQualityPermission) { pflags |= PrivilegesFlags.PrintDocHigh; }

                if (settings.HasCopyPermission) { pflags |= PrivilegesFlags.CopyFrom; }

                if (settings.HasCopyForAccessPermission) { pflags |= PrivilegesFlags.CopyFromWAccess; }

                if (settings.HasSignPermission) { pflags |= PrivilegesFlags.FillFormFields; }

                if (settings.HasInsertPermission) { pflags |= PrivilegesFlags.AssembleDoc; }

                if (settings.HasAnnotationsPermission) { pflags |= PrivilegesFlags.Commenting; }

                if (settings.HasModifyPermission) { pflags |= PrivilegesFlags.ModifyDoc; }
            }

            Doc.SetSecurityPrivilegeFlags(
                (EncryptionLevelEnum)2,
                settings.PermissionsPassword,
                settings.OwnerPassword,
                pflags);

            return true;
        }

        /// <summary>
        /// Each entry picks a paper by Id from the Excel paper list and resizes pages StartPage up
        /// to StartPage + Count - 1. Unknown Ids or units are skipped.
        /// </summary>
        public void ResizePages(List<PageSize> pageSizes)
        {
            int pointToInchesFactor = 72;
            double mmToInchesFactor = 2.83464567;

            foreach (var pageSize in pageSizes)
            {
                SelviDex.Media paperSize =
                    OfficePageSettings.ExcelPaperSizes.FirstOrDefault(m => m.ID == pageSize.Id);

                if (paperSize == null || paperSize.Units == SelviDex.MediaUnits.Unknown) { continue; }

                try
                {
                    // Millimetres are multiplied by 2.83464567 (210 mm gives about 595.28), all
                    // other known units by 72 (8.5 gives 612).
                    double pageFactor = paperSize.Units == SelviDex.MediaUnits.Millimeters ? mmToInchesFactor : pointToInchesFactor;
                    float paperWidth = (float)(paperSize.Width * pageFactor);
                    float paperHeight = (float)(paperSize.Height * pageFactor);

                    // The end is capped at the page count, e.g. StartPage 2, Count 5 on a 4-page
                    // document resizes pages 2 and 3.
                    int numberOfPages = Math.Min(pageSize.StartPage + pageSize.Count, Doc.DocCatalog.Pages.Count);
                    for (int pageNum = pageSize.StartPage; pageNum < numberOfPages; ++pageNum)
                    {
                        // The first page that is already the right size or gets a zero size stops
                        // this entry's range; an exception is swallowed and skips only the rest of
                        // this entry.
                        if (!ResizePageAndScaleContent(Doc.DocCatalog.Pages[pageNum], paperWidth, paperHeight, pageSize.Orientation)) { break; }
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Does nothing unless PaperScaleType is 0; otherwise every page gets the same width and
        /// height, and each page's result is ignored.
        /// </summary>
        public void ResizePages(SelviDex.APageSetup pageSetup, int orientation)
        {
            if (pageSetup.GetInt("PaperScaleType") != 0) { return; }

            foreach (Page page in Doc.DocCatalog.Pages)
            {
                float width = (float)pageSetup.GetDouble("PaperWidth");
                float height = (float)pageSetup.GetDouble("PaperHeight");
                ResizePageAndScaleContent(page, width, height, orientation);
            }
        }

        /// <summary>
        /// Returns false without changes for a zero width or height, or when the target rounds to
        /// the current MediaBox size; otherwise it scales the content to fit, centres it and sets
        /// all five page boxes to the new size.
        /// </summary>
        private static bool ResizePageAndScaleContent(Page page, float pageWidth, float pageHeight, int orientation)
        {
            BBRectangleF mediaBox = page.MediaBox;
            BBRectangleF cropBox = page.CropBox;
            BBRectangleF trimBox = page.TrimBox;
            BBRectangleF bleedBox = page.BleedBox;
            BBRectangleF artBox = page.ArtBox;
            float contentScale = 1f;
            BBPointF bbpointf = page.PageOffset;

            if (pageWidth == 0 || pageHeight == 0) { return false; }

            // 0 is portrait / 1 is landscape
            // using excel dims for previous excel version matching 
            if (orientation == 0) // PORTRAIT
            {
                if (pageWidth > pageHeight)
                {
                    // swap to force portrait
                    float tempWidth = pageWidth;
                    pageWidth = pageHeight;
                    pageHeight = tempWidth;
                }
            }
            else // LANDSCAPE
            {
                if (pageHeight > pageWidth)
                {
                    // swap to force landscape
                    float tempheight = pageHeight;
                    pageHeight = pageWidth;
                    pageWidth = tempheight;
                }
            }

            // The comparison runs after the orientation swap, on sizes rounded to whole units, so
            // differences under half a unit count as the same size.
            if (Math.Round(pageWidth, 0, MidpointRounding.AwayFromZero) == Math.Round(mediaBox.Width, 0, MidpointRounding.AwayFromZero) &&
                Math.Round(pageHeight, 0, MidpointRounding.AwayFromZero) == Math.Round(mediaBox.Height, 0, MidpointRounding.AwayFromZero))
            {
                // same size - so no resize needed...
                return false;
            }

            // scaleY holds the width ratio and scaleX the height ratio. The smaller ratio wins so
            // the content fits both ways, with a floor of 0.1.
            float scaleY = pageWidth / mediaBox.Width;
            float scaleX = pageHeight / mediaBox.Height;

            if (scaleX < scaleY) { contentScale = scaleX; }
            else { contentScale = scaleY; }

            if (contentScale < 0.1f) { contentScale = 0.1f; }

            // Half the free space is added to the offset to centre the content, and the result is
            // never below 0. E.g. 612x792 into 595x842 gives scale about 0.972, X offset +0 and Y
            // offset about +36.
            bbpointf.X = Math.Max(0, bbpointf.X + (pageWidth - mediaBox.Width * contentScale) / 2);
            bbpointf.Y = Math.Max(0, bbpointf.Y + (pageHeight - mediaBox.Height * contentScale) / 2);

            mediaBox.Width = pageWidth;
            mediaBox.Height = pageHeight;

            // All boxes take the new MediaBox, so any separate crop, trim, bleed or art areas are
            // lost.
            artBox = trimBox = bleedBox = cropBox = mediaBox;

            page.UpdatePageSetup(mediaBox, cropBox, trimBox, bleedBox, artBox, contentScale, 0, bbpointf, false);
            return true;
        }

        /// <summary>
        /// Item1 is the key and Item2 the value for each custom property.
        /// </summary>
        public void TransferCustomProperties(List<Tuple<string, string>> props)
        {
            foreach (Tuple<string, string> p in props)
            {
                Doc.DocumentInfo.SetCustomInfo(p.Item1, p.Item2);
            }
        }

        /// <summary>
        /// Same pairing as the custom properties, but written as standard document info entries.
        /// </summary>
        public void TransferDocumentProperties(List<Tuple<string, string>> props)
        {
            foreach (Tuple<string, string> p in props)
            {
                Doc.DocumentInfo.SetInfo(p.Item1, p.Item2);
            }
        }

        /// <summary>
        /// Runs only when PostProcess is set; cleanses all pages with six copied flags, then
        /// rebuilds the document.
        /// </summary>
        public void Cleanse(ConversionSettings settings)
        {
            if (!settings.PostProcess) { return; }

            var options = new PDFContentCleanseOptions();
            options.ProcessMasks = settings.ProcessMasks;
            options.FixStripedImageTransparency = settings.FixStripedImageTransparency;
            options.CombineStripedImages = settings.CombineStripedImages;
            options.OptimizeSolidColorImages = settings.OptimizeSolidColorImages;
            options.RemoveTextClipping = settings.RemoveTextClipping;
            options.ReduceClippingComplexity = settings.ReduceClippingComplexity;
            Doc.Pages.CleansContent(options, null, -1);
            Doc.Rebuild();
        }

        /// <summary>
        /// Grayscale conversion runs first, so it happens even when the image step below returns
        /// early.
        /// </summary>
        public void ConvertImages(ConversionSettings settings, bool grayscale)
        {
            if (grayscale ||
                settings.ColorDepth == ConverterColorDepth.cGrayScale ||
                settings.ColorDepth == ConverterColorDepth.cMonochrome)
            {
                ConvertToGrayscale();
            }

            // For further processing filters need to be used...
            // --> CompJpegFilter, CompRunlenFilter, CompCCITTFax4Filter (depends on color depth 8bit, 32bit, 1bit) 
            if (settings.ColorDepth == ConverterColorDepth.c24BitColor &&
                settings.JpegQuality >= 75 &&
                settings.ImageResolution >= 200)
            {
                // in case PDF in color with these setting dont process the image further
                return;
            }

            bool aborted = false;
            int aborttime = 0;
            // Every option is first set to off or -1, so only the grayscale branch, the
            // compression switch and the DPI caps below turn anything on.
            var opts = new ReduceFileSizeOptions();
            opts.ReduceOnly = false;
            opts.QualityFullColor = (ImageQualityLevel)(-1);
            opts.FontsConsolidate = false;
            opts.FontsDropEmbedded = false;
            opts.AutoReduceBitDepth = false;
            opts.RemoveICCProfiles = false;
            opts.CombineIndexedColorspaces = false;
            opts.DropMetaData = false;
            opts.DropEmbeddedThumbnails = false;
            opts.DropPrivateData = false;
            opts.CompressAllStreams = false;
            opts.CropToCropBox = false;
            opts.Convert8BitColorFlag = false;
            opts.ConvertFullColorFlag = false;
            opts.ConvertGrayscaleFlag = false;
            opts.ConvertMonochromeFlag = false;
            opts.Convert8BitColor = (ReduceImageFormat)(-1);
            opts.ConvertFullColor = (ReduceImageFormat)(-1);
            opts.ConvertGrayscale = (ReduceImageFormat)(-1);
            opts.ConvertMonochrome = (ReduceImageFormat)(-1);
            opts.ColorDepthFullColor = (ReduceColorDepthEnum)(-1);
            opts.ColorDepth8BitColor = (ReduceColorDepthEnum)(-1);
            opts.ColorDepthGrayscale = (ReduceColorDepthEnum)(-1);

            // Grayscale mode maps full-colour and 8-bit images to grayscale depth; the compression
            // switch may then also set their output format.
            if (grayscale)
            {
                opts.Convert8BitColorFlag = true;
                opts.ConvertFullColorFlag = true;
                opts.ColorDepthFullColor = ReduceColorDepthEnum.Grayscale;
                opts.ColorDepth8BitColor = ReduceColorDepthEnum.Grayscale;
            }

            // Compression values other than JPEG and Flate leave the formats unset, so only the
            // depth and DPI settings apply.
            switch (settings.ImageCompression)
            {
                case ConverterImageCompression.JPEG:
                    opts.Convert8BitColorFlag = true;
                    opts.ConvertFullColorFlag = true;
                    opts.ConvertGrayscaleFlag = true;
                    opts.ConvertMonochromeFlag = true;
                    opts.Convert8BitColor = ReduceImageFormat.JPEG;
                    opts.ConvertFullColor = ReduceImageFormat.JPEG;
                    opts.ConvertGrayscale = ReduceImageFormat.JPEG;
                    opts.ConvertMonochrome = ReduceImageFormat.JPEG;
                    break;
                case ConverterImageCompression.Flate:
                    opts.Convert8BitColorFlag = true;
                    opts.ConvertFullColorFlag = true;
                    opts.ConvertGrayscaleFlag = true;
                    opts.ConvertMonochromeFlag = true;
                    opts.Convert8BitColor = ReduceImageFormat.PNG;
                    opts.ConvertFullColor = ReduceImageFormat.PNG;
                    opts.ConvertGrayscale = ReduceImageFormat.PNG;
                    opts.ConvertMonochrome = ReduceImageFormat.PNG;
                    break;
            }

            opts.MaxFullColorDPI = settings.ImageResolution;
            opts.Max8BitColorDPI = settings.ImageResolution;
            opts.MaxGrayscaleDPI = settings.ImageResolution;
            opts.MaxMonochromeDPI = settings.ImageResolution;

            // Init and Apply share the same abort flag and time, and Init must run before Apply.
            var reduceFileData = new ReduceFileSizeData(Doc, opts);
            reduceFileData.Init(ref aborted, aborttime);
            reduceFileData.Apply(ref aborted, aborttime);
        }

        /// <summary>
        /// Maps every colour item and the images on each page onto a black-to-white scale; each
        /// page's change is committed by RunProcess.
        /// </summary>
        public void ConvertToGrayscale()
        {
            BBColor text = BBColor.Black;
            BBColor bg = BBColor.White;

            foreach (Page page in Doc.DocCatalog.Pages)
            {
                PDFCleanseColorProcess colorProcess = page.ProcessColorBegin(-1);

                ColorInterpolation ci = new ColorInterpolation(text, bg);

                foreach (CleanseColorItem cleanseColorItem in colorProcess.ColorDictionary.Values)
                {
                    cleanseColorItem.SetColorScale(ci);
                }

                colorProcess.SetColorScaleImage(ci, false);
                colorProcess.RunProcess();
            }
        }

        /// <summary>
        /// Like grayscale, but colours go through SetNewColorWhiteCheck with black, and images are
        /// scaled with the true flag.
        /// </summary>
        public void ConvertToBlackAndWhite()
        {
            BBColor text = BBColor.Black;
            BBColor bg = BBColor.White;

            foreach (Page page in Doc.DocCatalog.Pages)
            {
                PDFCleanseColorProcess colorProcess = page.ProcessColorBegin(-1);
                ColorInterpolation ci = new ColorInterpolation(text, bg);
                int textColor = text.ToArgb();

                foreach (CleanseColorItem cleanseColorItem in colorProcess.ColorDictionary.Values)
                {
                    cleanseColorItem.SetNewColorWhiteCheck(textColor);
                }

                colorProcess.SetColorScaleImage(ci, true);
                colorProcess.RunProcess();
            }
        }

        public void FixRelativePathHyperlinks()
        {
            if (Doc == null || Doc.DocCatalog == null) { return; }

            foreach (Page page in Doc.DocCatalog.Pages)
            {
                page.Annotations.Load(true, true);
                foreach (Annotation annotation in page.Annotations)
                {
                    if (annotation.TYPE == AnnotationTypeEnu.Link)
                    {
                        var actionUri = annotation.ActionClick as ActionURI;
                        if (actionUri != null && actionUri.URI != null && !WebUtil.IsUrl(actionUri.URI) && !actionUri.URI.StartsWith("file://"))
                        {
                            actionUri.Edit(actionUri.URI.Replace("%20", " "));
                        }
                    }
                }
            }
        }

        public void ClearHyperlinks()
        {
            if (Doc == null || Doc.DocCatalog == null) { return; }

            foreach (Page page in Doc.DocCatalog.Pages)
            {
                page.Annotations.Load(true, true);
                // The list is copied so that annotations can be deleted while it is walked.
                foreach (Annotation annotation in page.Annotations.ToList())
                {
                    if (annotation.TYPE == AnnotationTypeEnu.Link)
                    {
                        page.Annotations.Delete(annotation, false);
                    }
                }
            }
        }

        public void FixOutlineTitles()
        {
            if (Doc == null || Doc.DocCatalog == null || Doc.DocCatalog.Outline == null) { return; }

            OutlineItem outline = Doc.DocCatalog.Outline.First;
            CleanOutlineTitles(outline);
        }

        /// <summary>
        /// Depth-first: children are cleaned before their parent, then the walk moves on to the
        /// next sibling.
        /// </summary>
        private void CleanOutlineTitles(OutlineItem outline)
        {
            while (outline != null)
            {
                CleanOutlineTitles(outline.First);

                // CR, LF, form feed and vertical tab are removed; a tab becomes a space.
                string sCleanLine = outline.Title.Replace("\r", "").Replace("\n", "").Replace("\x0C", "").Replace("\t", " ").Replace("\v", "");
                outline.Title = sCleanLine;

                outline = outline.Next;
            }
        }

        /// <summary>
        /// Puts each link under a top-level bookmark titled outlineText, creating the outline or
        /// that bookmark if needed. Only top-level items are searched for the title.
        /// </summary>
        public void AddBookmarksForLinks(List<Tuple<string, string>> links, string outlineText)
        {
            if (links == null || links.Count == 0) { return; }

            Outline outline = Doc.DocCatalog.Outline;
            if (outline == null) { outline = Doc.DocCatalog.CreateOutline(); }

            OutlineItem parentOutlineItem = null;
            OutlineItem outlineItem = outline.First;
            while (outlineItem != null)
            {
                if (outlineItem.Title == outlineText)
                {
                    parentOutlineItem = outlineItem;
                    break;
                }

                outlineItem = outlineItem.Next;
            }

            if (parentOutlineItem == null) { parentOutlineItem = outline.AddChild(outlineText, null); }

            foreach (Tuple<string, string> link in links)
            {
                // Item2 is tried first as an internal page link; if no page is found, it is used
                // as a URI.
                Page page  = Util.GetPdfPageFromPseudoLink(link.Item2, Doc);
                if (page != null)
                {
                    AAction actionGotoXyz = AAction.CreateAction(Doc, AAction.ActionTypeEnu.Goto);
                    ((ActionGoTo)actionGotoXyz).EditXYZ(page);
                    parentOutlineItem.AddChild(link.Item1, actionGotoXyz);
                }
                else
                {
                    AAction actionURL = AAction.CreateAction(Doc, AAction.ActionTypeEnu.URI);
                    ((ActionURI)actionURL).Edit(link.Item2);
                    // Only URI bookmarks are coloured blue; page jumps keep the default colour.
                    outlineItem = parentOutlineItem.AddChild(link.Item1, actionURL);

                    int blueARGB = Color.Blue.ToArgb();
                    outlineItem.Color = new BBColor((uint)blueARGB);
                }
            }
        }

        /// <summary>
        /// Versions 1.5 to 1.7 save compressed; 1.4, PDF/A-1b and any other value use the plain
        /// Publish type.
        /// </summary>
        public void Save(PDFVersion version, string pathPdf)
        {
            Document.SaveTypeEnum saveType;
            switch (version)
            {
                case PDFVersion.v1_5:
                    saveType = Document.SaveTypeEnum.PublishCompressed_1_5;
                    break;
                case PDFVersion.v1_6:
                    saveType = Document.SaveTypeEnum.PublishCompressed_1_6;
                    break;
                case PDFVersion.v1_7:
                    saveType = Document.SaveTypeEnum.PublishCompressed_1_7;
                    break;
                case PDFVersion.v1_4:
                case PDFVersion.vA_1b:
                default:
                    saveType = Document.SaveTypeEnum.Publish;
                    break;
            }

            // This cannot be moved inside the switch, since vA_1b is also set as 1.4 version with SaveTypeEnum.V14
            if (version == PDFVersion.vA_1b)
            {
                bool isError = false;
                // The PDF/A formatter runs first; if any returned message reports an error, the
                // file is saved as a normal PDF rather than PDF/A.
                List<IMessageItem> list = new FormatterPDFA1b(Doc).Format();
                if (list != null)
                {
                    foreach (IMessageItem errorMessage in list)
                    {
                        isError |= errorMessage.CheckForErrors();
                    }
                }

                if (isError)
                {
                    Doc.SaveAs(pathPdf, saveType, -1);
                }
                else
                {
                    Doc.SaveAsPDFA(pathPdf, saveType, -1);
                }
            }
            else
            {
                Doc.SaveAs(pathPdf, saveType, -1);
            }
        }

        /// <summary>
        /// Closes without saving and deletes the file at the source path; Doc is cleared even if
        /// closing or deleting throws, but the collection is not.
        /// </summary>
        public void Release()
        {
            try
            {
                if (_docs == null || Doc == null) { return; }

                _docs.Close(Doc);
                Util.Delete(_pathPdf);
            }
            finally
            {
                Doc = null;
            }
        }

        /// <summary>
        /// Saves back to the source path; the document is closed even if saving throws, and both
        /// references are cleared in every case, including when nothing was open.
        /// </summary>
        public void Close(PDFVersion version)
        {
            try
            {
                if (_docs == null || Doc == null) { return; }

                try
                {
                    Save(version, _pathPdf);
                }
                finally
                {
                    _docs.Close(Doc);
                }
            }
            finally
            {
                _docs = null;
                Doc = null;
            }
        }
    }
}
