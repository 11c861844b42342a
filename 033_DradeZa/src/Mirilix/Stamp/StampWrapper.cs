using System;
using System.Collections.Generic;
using System.IO;
using DradeZa;
using DradeZa.PDFTypes;
using DradeZa.Util;
using Mirilix.Utilities;
using Mirilix.Utilities.Stamp;
using Mirilix.Utilities.Redline;
using System.Drawing;

namespace Mirilix.Stamp
{
    /// <summary>
    /// Utility class for applying and painting with BMK and BRX stamps.  Manages opening PDFs and obtaining
    /// BRX custom fields.
    /// </summary>
    public class StampWrapper
    {
        //Constructors
        /// <summary>
        /// Initializes the StampWrapper for the given file.
        /// </summary>
        /// <param name="pFileName"></param>
        public StampWrapper(string pFileName)
        {
            mFileName = pFileName;

            // The extension decides the type case-insensitively; any other extension is Unknown
            // and is checked by content in Open.
            switch (Path.GetExtension(pFileName).ToLower())
            {
                case ".brx":
                    mStampType = StampTypeEnum.BRX;
                    break;
                case ".pdf":
                    mStampType = StampTypeEnum.PDF;
                    break;
                default:
                    mStampType = StampTypeEnum.Unknown;
                    break;
            }

            mDocuments = new Documents();
            mDocument = null;
            mAuthor = string.Empty;
            mStampName = string.Empty;
            mBlendMode = BlendModeEnum.Normal;
            mPageKey = string.Empty;
            mWidth = 0.0f;
            mHeight = 0.0f;
            mOpacity = 1.0f;
            mRotation = 0.0f;
        }

        //Opetations
        /// <summary>
        /// Opens the file for use
        /// </summary>
        /// <returns></returns>
        public bool Open()
        {
            // Opens with no dynamic field values and an empty custom field set.
            return this.Open(string.Empty, string.Empty, string.Empty, new Dictionary<string, string>());
        }
        /// <summary>
        /// Opens the file for use, dynamic fields will only update if the TextBlock is not of a RichText object type.
        /// </summary>
        /// <param name="pFileNameField">String: example "Doc.pdf"</param>
        /// <param name="pPathNameField">String: example "C:\Folder\Doc.x".</param>
        /// <param name="pUserNameField">String: who will appear as the source of a username dynamic field</param>
        /// <param name="pCustomFields"></param>
        /// <returns></returns>
        public bool Open(string pFileNameField, string pPathNameField, string pUserNameField,
            Dictionary<string, string> pCustomFields)
        {
            // Opening twice does nothing and returns true while a document is already open.
            if (mDocument == null)
            {
                //Covert BRX to PDF
                string fname = mFileName;
                bool brxconvert = mStampType == StampTypeEnum.BRX;
                if (mStampType == StampTypeEnum.Unknown)
                {
                    // An unknown extension is converted from BRX unless the file looks like a PDF.
                    brxconvert = !Document.IsProbablyPDF(mFileName);
                }
                if (brxconvert)
                {
                    // The converted copy goes to a temporary PDF under a new GUID name, removed by
                    // Close. Dynamic fields are passed to the migration, so they are not
                    // translated again below.
                    fname = PDFUtil.GetTempFile(Guid.NewGuid().ToString(), ".pdf");
                    mTempFile = fname;
                    StampUtil.MigrateBRXToPDF(mFileName, fname, pFileNameField, pPathNameField, pUserNameField, pCustomFields);
                }
                Documents.DocumentOpenResultEnu rslt;
                mDocument = mDocuments.Open(fname, false, out rslt, true, null);
                if (rslt == Documents.DocumentOpenResultEnu.Normal)
                {
                    foreach (Page page in mDocument.DocCatalog.Pages)
                    {
                        //change to whole page measurement
                        page.UpdatePageSetup(page.MediaBox, page.ArtBox, page.TrimBox, page.BleedBox, page.ArtBox, 1f, 0f, PointF.Empty, false);
                        page.LoadAnnotations(false);
                    }

                    // Only the first page is used for size, dynamic text and the stamp name; a
                    // document with no pages fails here.
                    Page p0 = mDocument.DocCatalog.Pages[0];
                    mWidth = p0.Width;
                    mHeight = p0.Height;

                    if (!brxconvert)
                    {
                        try
                        {
                            // The translator holds the custom fields and user override statically,
                            // so they are cleared in finally even if a translation throws.
                            DynamicTextTranslater.SetCustomFields(pCustomFields);
                            DynamicTextTranslater.SetUserOverride(pUserNameField);

                            foreach (PDF.Annotations.Annotation annot in p0.Annotations)
                            {
                                PDF.Annotations.AnnotationFreeText ft = annot as PDF.Annotations.AnnotationFreeText;
                                if (ft != null)
                                {
                                    string txt = ft.Contents;
                                    if (!string.IsNullOrEmpty(txt))
                                    {
                                        // Rich text is translated in place and the plain contents
                                        // rebuilt from it; plain text is edited only when the
                                        // translated string differs.
                                        if (ft.RichText != null)
                                        {
                                            if (DynamicTextTranslater.Translate(pFileNameField, pPathNameField, ft.RichText))
                                            {
                                                ft.Edit();
                                                ft.Contents = ft.RichText.GetFlatText();
                                                ft.Rebuild();
                                            }
                                        }
                                        else
                                        {
                                            string ntxt = DynamicTextTranslater.Translate(txt, pFileNameField, pPathNameField);
                                            if (ntxt != txt)
                                            {
                                                ft.Edit();
                                                ft.Contents = ntxt;
                                                ft.Rebuild();
                                            }
                                        }
                                    }

                                }
                            }
                        }
                        finally
                        {
                            DynamicTextTranslater.ClearCustomFields();
                            DynamicTextTranslater.ClearUserOverride();
                        }
                    }



                    Dictionary<string, string> markups = mDocument.DocumentInfo.GetBuiltAllInInfo();
                    string val;
                    if (markups.TryGetValue("Author", out val))
                    {
                        mAuthor = val;
                    }
                    if (markups.TryGetValue("Title", out val))
                    {
                        mStampName = val;
                    }
                    if (markups.TryGetValue("BlendMode", out val))
                    {
                        try
                        {
                            // A blend mode name that does not parse leaves Normal in place.
                            mBlendMode = (BlendModeEnum)Enum.Parse(typeof(BlendModeEnum), val);
                        }
                        catch { }
                    }
                    float flt;
                    // Numbers are parsed with the library's number format, so a file reads the
                    // same whatever the machine's culture.
                    if (markups.TryGetValue("Opacity", out val) && float.TryParse(val,
                        System.Globalization.NumberStyles.Float, PDFUtil.NFI, out flt))
                    {
                        mOpacity = flt;
                    }
                    if (markups.TryGetValue("Rotation", out val) && float.TryParse(val,
                        System.Globalization.NumberStyles.Float, PDFUtil.NFI, out flt))
                    {
                        mRotation = flt;
                    }
                    Dictionary<string, PDFObject> pages = mDocument.DocCatalog.GetNameTree("Pages");
                    if (pages != null)
                    {
                        foreach (string key in pages.Keys)
                        {
                            PDFXRefPtr pfp = pages[key] as PDFXRefPtr;
                            // Name tree keys for the first page have the form key=name; the part
                            // after '=' overrides the Title as the stamp name. A key without
                            // exactly one '=' stops the search and leaves both values as they
                            // were.
                            if (pfp != null && p0.GetDictionary().Equals(pfp))
                            {
                                string[] arr = key.Split(new char[] { '=' });
                                if (arr.Length != 2)
                                {
                                    break;
                                }
                                mPageKey = arr[0];
                                mStampName = arr[1];
                                break;
                            }
                        }
                    }

                    return true;
                }
                return false;
            }
            return true;
        }

        //Static Methods
        /// <summary>
        /// Updates the input page title and template information so that the Mirilix Stamping Framework will
        /// see it as a Stamp (Placeable Template).
        /// </summary>
        /// <param name="pName">String: the name of the Stamp</param>
        /// <param name="pPage">object: the input DradeZa.Page object</param>
        public static void EmbedStampName(string pName, Page pPage)
        {
            // Sets the Title and the page name tree entry key=name so the page is found as a
            // stamp.
            pPage.Document.DocumentInfo.SetInfo(DocumentInfo.DocumentInfoStandardEnu.Title, pName);
            string key = null;
            string skey = null;
            Dictionary<string, PDFObject> pageObjects = pPage.Document.DocCatalog.GetNameTree("Pages");
            if (pageObjects != null)
            {
                foreach (string pkey in pageObjects.Keys)
                {
                    PDFXRefPtr pfp = pageObjects[pkey] as PDFXRefPtr;
                    if (pfp != null && pPage.GetDictionary().Equals(pfp))
                    {
                        string[] arr = pkey.Split(new char[] { '=' });
                        if (arr.Length == 2)
                        {
                            key = arr[0];
                        }
                        skey = pkey;
                        break;
                    }
                }
                // An existing entry for this page is replaced, keeping its key part; a key without
                // '=' yields an empty key part before the '='.
                if (!string.IsNullOrEmpty(skey))
                {
                    pPage.Document.DocCatalog.RemoveNamedObject("Pages", skey);
                    skey = key + "=" + pName;
                    pPage.Document.DocCatalog.AddNamedObject("Pages", skey, pPage.GetDictionary());
                    return;
                }
            }
            // With no existing entry a new unique key starting with '#' is built and also stored
            // in the document info as ID.
            key = "#" + DradeZa.Util.PDFUtil.BuildUniqueID().ToString();
            skey = key + "=" + pName;
            pPage.Document.DocCatalog.AddNamedObject("Pages", skey, pPage.GetDictionary());
            pPage.Document.DocumentInfo.SetInfo("ID", key);
        }

        //Properties
        /// <summary>
        /// Gets the Filename for the Stamp
        /// </summary>
        public string FileName
        {
            get { return mFileName; }
        }
        /// <summary>
        /// Gets the Documents Object containing all the coresponding documents
        /// </summary>
        public Documents Documents
        {
            get { return mDocuments; }
        }
        /// <summary>
        /// Gets the Document Object itself
        /// </summary>
        public Document Document
        {
            get { return mDocument; }
        }
        /// <summary>
        /// Gets the Default Blend Mode if there is one, otherwise, Normal
        /// </summary>
        public BlendModeEnum DefaultBlendMode
        {
            get { return mBlendMode; }
        }
        /// <summary>
        /// Gets the Default Opacity Value, 1.0f by default
        /// </summary>
        public float DefaultOpacity
        {
            get { return mOpacity; }
        }
        /// <summary>
        /// Gets the Default Rotaiton Value, 0.0f by default
        /// </summary>
        public float DefaultRotation
        {
            get { return mRotation; }
        }
        /// <summary>
        /// Gets the Bitmap Width of the first Page of the embedded Page (Stamp)
        /// </summary>
        public float StampWidth
        {
            get { return mWidth; }
        }
        /// <summary>
        /// Gets the Bitmap Height of the first Page of the embedded Page (Stamp)
        /// </summary>
        public float StampHeight
        {
            get { return mHeight; }
        }
        /// <summary>
        /// Gets the Page Title (Template Name)
        /// </summary>
        public string StampName
        {
            get { return mStampName; }
        }
        /// <summary>
        /// Gets the Page Author
        /// </summary>
        public string StampAuthor
        {
            get { return mAuthor; }
        }

        //Methods
        /// <summary>
        /// Returns a Bitmap representing the whole Stamp
        /// </summary>
        /// <param name="pWidth">Double: return Bitmap width</param>
        /// <param name="pHeight">Double: return Bitmap Height</param>
        /// <param name="pRotation">Double: expected rotation value to be applied (in degrees)</param>
        /// <param name="pDrawBackground">Boolean: set the Background Transparent or not</param>
        /// <returns></returns>
        public Bitmap GetBitmap(int pWidth, int pHeight, double pRotation, bool pDrawBackground)
        {
            // Returns a blank transparent bitmap when no document is open.
            Bitmap bm = new Bitmap(pWidth, pHeight, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            bm.SetResolution(96.0f, 96.0f);

            if (mDocument != null)
            {
                Page page = mDocument.DocCatalog.Pages[0];
                float width = page.Width;
                float height = page.Height;

                // Only one turn is added, so angles below -360 stay negative.
                if (pRotation < 0.0) pRotation += 360.0;

                // The page rectangle is rotated and its bounding box fitted inside the target with
                // the smaller scale, keeping the aspect ratio and centring. A 100x50 page at 90
                // degrees gives a 50x100 box; in 200x200 the ratio is 2 and x is 50.
                RectangleF bounds = new RectangleF(0.0f, 0.0f, width, height);
                PointF[] points = GraphicUtil.RectangleFToPointFArray(bounds);
                var matrix = new System.Drawing.Drawing2D.Matrix();
                matrix.Rotate((float)pRotation);
                matrix.TransformPoints(points);
                matrix.Dispose();
                RectangleF final = GraphicUtil.FindBoundingBoxPoints(points);
                float ratiow = (float)pWidth / final.Width;
                float ratioh = (float)pHeight / final.Height;
                float ratio = (ratiow < ratioh) ? ratiow : ratioh;
                float w = ratio * final.Width;
                float h = ratio * final.Height;
                float x = (pWidth - w) / 2.0f;
                float y = (pHeight - h) / 2.0f;

                using (var g = DradeZa.PDFGraphics.Rendering.APDFGraphics.FromImage(bm, DradeZa.PDFGraphics.Rendering.APDFGraphicsType.Thumbnail))
                {
                    try
                    {
                        g.Clear(Color.Transparent);
                        if (pDrawBackground)
                            mDocument.DrawPageBackgroundsTransparent = false;
                        else mDocument.DrawPageBackgroundsTransparent = true;
                        // The order matters: centre, scale, move the rotated box to the origin,
                        // then rotate, so the rotated page lands inside the fitted box.
                        g.TranslateTransform(x, y);
                        g.ScaleTransform(ratio, ratio);
                        g.TranslateTransform(-final.X, -final.Y);
                        g.RotateTransform((float)pRotation);
                        page.Draw(g, page.CropBox, -1, 1f, 1f, true, false);
                    }
                    finally
                    {
                        // The transparent-background flag is set on the shared document, so it is
                        // reset after drawing, even on error.
                        mDocument.DrawPageBackgroundsTransparent = false;
                    }
                }
            }
            return bm;
        }
        /// <summary>
        /// Paints with the Embedded Page
        /// </summary>
        /// <param name="pGraphics">System.Drawing.Graphics: graphics object to paint to</param>
        /// <param name="pWidth">Float: width of the returned render</param>
        /// <param name="pHeight">Float: height of the returned render</param>
        /// <param name="pRotation">Double: expected rotation value to be applied (in degrees)</param>
        public void Paint(Graphics pGraphics, float pWidth, float pHeight, double pRotation)
        {
            if (mDocument == null)
            {
                return;
            }
            // Uses the same fitting and transform order as GetBitmap, but draws on the caller's
            // graphics.
            var g = DradeZa.PDFGraphics.Rendering.APDFGraphics.FromGraphics(pGraphics, DradeZa.PDFGraphics.Rendering.APDFGraphicsType.Thumbnail);
            Page page = mDocument.DocCatalog.Pages[0];
            float width = page.Width;
            float height = page.Height;

            if (pRotation < 0.0) pRotation += 360.0;

            RectangleF bounds = new RectangleF(0.0f, 0.0f, width, height);
            PointF[] points = GraphicUtil.RectangleFToPointFArray(bounds);
            var matrix = new System.Drawing.Drawing2D.Matrix();
            matrix.Rotate((float)pRotation);
            matrix.TransformPoints(points);
            matrix.Dispose();
            RectangleF final = GraphicUtil.FindBoundingBoxPoints(points);
            float ratiow = (float)pWidth / final.Width;
            float ratioh = (float)pHeight / final.Height;
            float ratio = (ratiow < ratioh) ? ratiow : ratioh;
            float w = ratio * final.Width;
            float h = ratio * final.Height;
            float x = (pWidth - w) / 2.0f;
            float y = (pHeight - h) / 2.0f;

            g.TranslateTransform(x, y);
            g.ScaleTransform(ratio, ratio);
            g.TranslateTransform(-final.X, -final.Y);
            g.RotateTransform((float)pRotation);
            page.Draw(g, page.CropBox, -1, 1f, 1f, true, false);
        }
        /// <summary>
        /// Close the embedded document and cleans up after hisself.
        /// </summary>
        public void Close()
        {
            if (mDocument != null)
            {
                // The temporary file is deleted only after the document is closed; delete failures
                // are ignored.
                mDocuments.Close(mDocument, false);
                mDocument = null;
            }

            //Remove the temporary converted pdf
            try
            {
                if (!string.IsNullOrEmpty(mTempFile) && File.Exists(mTempFile))
                {
                    File.Delete(mTempFile);
                }
            }
            catch { }
        }
        /// <summary>
        /// Runs the Embedded Documents JavaScript on the input pDocument
        /// </summary>
        /// <param name="pTarget">DradeZa.Document: pDocument to apply the Stamps JavaScript on</param>
        public void RunJavaScript(DradeZa.Document pTarget)
        {
            // JavaScript is never run on temporary target documents; the stamp's form scripts run
            // with the stamp's page key.
            if (pTarget.IsTemp)
            {
                return;
            }
            if (mDocument.DocCatalog.AcroForm != null)
            {
                mDocument.DocCatalog.AcroForm.RunJavaScript(true, mPageKey, pTarget);
            }
        }

        internal void FlattenMarkups(Document pTarget)
        {
            // Flattens form fields and signatures in the stamp document itself; the target only
            // supplies its Documents collection.
            MeltMarkupOptions meltMarkupOptions = new MeltMarkupOptions(pTarget.Documents, false);
            meltMarkupOptions.FlattenFormFields = true;
            meltMarkupOptions.FlattenSignatures = true;
            meltMarkupOptions.FlattenFlag = true;
            mDocument.MeltMarkups(meltMarkupOptions, -1, false, null);
        }

        //Fields
        private enum StampTypeEnum : int
        {
            PDF = 0,
            BRX = 1,
            Unknown = 2
        }

        private Documents mDocuments;
        private StampTypeEnum mStampType;
        private string mTempFile;
        private string mFileName;
        private Document mDocument;
        private string mAuthor;
        private string mStampName;
        private BlendModeEnum mBlendMode;
        private string mPageKey;
        private float mWidth;
        private float mHeight;
        private float mOpacity;
        private float mRotation;
    }
}
