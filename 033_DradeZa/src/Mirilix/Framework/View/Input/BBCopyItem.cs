/*
 * Collects a set of annotations as BBCopyItemItem entries, together with a source offset and a
 * snapshot of the global resource data they use, so they can be stored, redrawn and pasted again.
 * Entries come from AddItem or from the XmlNode constructor, and SaveCopyItem writes the layout
 * that constructor reads back: resources, name, source offset, the first entry inline, then each
 * further entry as a Child element. PasteItem recreates every entry on a target page, normally
 * inside one batch transaction, and can then select the new annotations. Draw renders every entry,
 * and CreateThumbnail and CreateEMF use it to build a bitmap or a metafile stream. A static
 * document collection set by SetDocuments chooses which global resource store all instances read
 * and write.
 */
namespace Mirilix.Framework.View.Input {
    using DradeZa;
    using DradeZa.Annotations;
    using DradeZa.PDFGraphics.Rendering;
    using DradeZa.Util;
    using Mirilix.Properties;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;
    using System.Xml;

    /// <summary>
    /// Holds an ordered list of entries, and the list order decides which entry is saved inline,
    /// which are saved as children, and the drawing order.
    /// </summary>
    [Serializable]
    public class BBCopyItem {
        /// <summary>
        /// These element names are shared by SaveCopyItem and the XmlNode constructor, so renaming
        /// one makes earlier saved data unreadable.
        /// </summary>
        internal const string KEY_NAME = "Name";
        internal const string KEY_TYPE = "Type";
        internal const string KEY_RAW = "Raw";
        internal const string KEY_CHILD = "Child";
        internal const string KEY_RESOURCES = "Resources";
        internal const string KEY_ID = "ID";
        internal const string KEY_DATA = "Data";
        internal const string KEY_INDEX = "Index";
        internal const string KEY_SOURCE_X = "SourceX";
        internal const string KEY_SOURCE_Y = "SourceY";
        public const string NAME = "Mirilix.Framework.View.Input.BBCopyItem";
        /// <summary>
        /// Index 0 is saved as the top-level entry and the rest as Child elements; the XmlNode
        /// constructor and SortAnnotations order the list by each entry's Index.
        /// </summary>
        private List<BBCopyItemItem> m_oCIIList;
        private string m_sName;
        /// <summary>
        /// Maps resource IDs to their data, filled by StoreGlobalResources; PasteItem writes it
        /// back into the global store, and ComputeSize counts it.
        /// </summary>
        private Dictionary<string, string> m_oGlobalResourceData;
        /// <summary>
        /// Empty means there is no source position, and SaveCopyItem then leaves out SourceX and
        /// SourceY.
        /// </summary>
        private PointF m_oOffset;
        /// <summary>
        /// Static, so every instance uses the same collection.
        /// </summary>
        private static Documents s_oDocuments;

        /// <summary>
        /// Call before resources are read or written, so that GetGlobalResources uses this
        /// collection instead of the fallback.
        /// </summary>
        internal static void SetDocuments(PDF.Documents pDocuments) {
            s_oDocuments = pDocuments;
            BBCopyItemItem.ᐁ(s_oDocuments);
        }

        /// <summary>
        /// Until SetDocuments has been called with a non-null value, this uses
        /// Redline.Core.Documents.
        /// </summary>
        private static GlobalPDFRes GetGlobalResources() {
            if (s_oDocuments != null) {
                return s_oDocuments.GlobalPDFRes;
            }
            return Redline.Core.Documents.GlobalPDFRes;
        }

        /// <summary>
        /// A null page makes the offset empty.
        /// </summary>
        public BBCopyItem() : this(null, RectangleF.Empty) {
        }

        public BBCopyItem(DradeZa.Page pPage, RectangleF pBoundingBox) {
            this.m_oCIIList = new List<BBCopyItemItem>();
            this.m_sName = "CopyItem";
            this.m_oGlobalResourceData = new Dictionary<string, string>();
            this.m_oOffset = this.ComputeOffset(pPage, pBoundingBox);
        }

        /// <summary>
        /// Each entry is passed through item.ᐁ with the new copy as argument, and the result is
        /// stored; the resource dictionary is copied into a new instance, so later
        /// StoreGlobalResources calls on either object do not reach the other.
        /// </summary>
        private BBCopyItem(BBCopyItem pItem) {
            this.m_oCIIList = new List<BBCopyItemItem>();
            this.m_sName = pItem.Name;
            this.m_oOffset = pItem.m_oOffset;
            foreach (BBCopyItemItem item in pItem.m_oCIIList) {
                this.m_oCIIList.Add(item.ᐁ(this));
            }
            if (pItem.m_oGlobalResourceData == null) {
                this.m_oGlobalResourceData = new Dictionary<string, string>();
            } else {
                this.m_oGlobalResourceData = new Dictionary<string, string>(pItem.m_oGlobalResourceData);
            }
        }

        public BBCopyItem Clone() {
            return new BBCopyItem(this);
        }

        /// <summary>
        /// Maps the bounding box to an anchor point based on the page rotation; for rotation 0 on a
        /// page 792 high, a box at X=100, Y=50 gives (100, 742).
        /// </summary>
        private PointF ComputeOffset(DradeZa.Page pPage, RectangleF pBoundingBox) {
            PointF location;
            SizeF size;
            if (pPage == null) {
                return PointF.Empty;
            }
            location = pBoundingBox.Location;
            size = pBoundingBox.Size;
            // Only a box whose location and size are both empty is treated as absent; a box at the
            // origin with a non-zero size still produces an offset.
            if (location.IsEmpty && size.IsEmpty) {
                return PointF.Empty;
            }
            // C# keeps the sign of %, so a rotation of -90 gives -90 here and takes the rotation 0
            // fallback below, as do all values that are not multiples of 90.
            switch ((pPage.Rotate % 360)) {
                case 0:
                    return new PointF(pBoundingBox.X, ((float) pPage.Height) - pBoundingBox.Y);

                case 90:
                    return new PointF(pBoundingBox.Y, pBoundingBox.X + pBoundingBox.Width);

                case 180:
                    return new PointF(pPage.Width - pBoundingBox.X - pBoundingBox.Width, pBoundingBox.Y + pBoundingBox.Height);

                case 270:
                    return new PointF(pPage.Width - pBoundingBox.Y - pBoundingBox.Height, ((float) pPage.Height) - pBoundingBox.X);
            }
            return new PointF(pBoundingBox.X, ((float) pPage.Height) - pBoundingBox.Y);
        }

        /// <summary>
        /// Uses the target page's size and rotation, and pPage must not be null; for rotation 0
        /// this undoes ComputeOffset, so (100, 742) on a page 792 high gives (100, 50) again.
        /// </summary>
        public PointF GetOffset(DradeZa.Page pPage) {
            switch ((pPage.Rotate % 360)) {
                case 0:
                    return new PointF(this.m_oOffset.X, ((float) pPage.Height) - this.m_oOffset.Y);

                case 90:
                    // Unlike rotation 0, the 90 and 180 cases do not return the box's original
                    // location: for 90 the result is (X + Width, Y) of the box passed to
                    // ComputeOffset.
                    return new PointF(this.m_oOffset.Y, this.m_oOffset.X);

                case 180:
                    return new PointF(((float) pPage.Width) - this.m_oOffset.X, this.m_oOffset.Y);

                case 270:
                    return new PointF(((float) pPage.Height) - this.m_oOffset.Y, ((float) pPage.Width) - this.m_oOffset.X);
            }
            return new PointF(this.m_oOffset.X, ((float) pPage.Height) - this.m_oOffset.Y);
        }

        /// <summary>
        /// Reads the layout that SaveCopyItem writes, with pNode as the enclosing element; a
        /// missing or empty Name gives a null name.
        /// </summary>
        public BBCopyItem(XmlNode pNode) {
            this.m_oCIIList = new List<BBCopyItemItem>();
            this.m_oGlobalResourceData = new Dictionary<string, string>();
            XmlNode node = pNode.SelectSingleNode(KEY_NAME);
            this.m_sName = (node != null) ? ((node.FirstChild != null) ? node.FirstChild.Value : null) : null;
            node = pNode.SelectSingleNode(KEY_SOURCE_X);
            // A missing SourceX or SourceY counts as 0, and a pair of 0 values is the empty offset
            // that SaveCopyItem skips, so saving and loading keep the same result.
            float x = (node != null) ? float.Parse(node.FirstChild.Value, PDFUtil.NFI) : 0f;
            node = pNode.SelectSingleNode(KEY_SOURCE_Y);
            float y = (node != null) ? float.Parse(node.FirstChild.Value, PDFUtil.NFI) : 0f;
            this.m_oOffset = new PointF(x, y);
            // Decoded resources go straight into the global store and not into
            // m_oGlobalResourceData; a failing entry is reported and skipped, and the rest still
            // load.
            XmlNodeList list = pNode.SelectNodes(KEY_RESOURCES);
            if (list != null) {
                foreach (XmlNode node2 in list) {
                    try {
                        string str = PDFUtil.ZippedHexStringToString(node2.SelectSingleNode(KEY_ID).FirstChild.Value);
                        string str2 = PDFUtil.ZippedHexStringToString(node2.SelectSingleNode(KEY_DATA).FirstChild.Value);
                        GetGlobalResources().Set(str, str2);
                    } catch (Exception exception) {
                        PDFUtil.Report.Err(exception);
                    }
                }
            }
            // The first entry is built from pNode itself because SaveCopyItem writes that entry's
            // data directly into the enclosing element.
            this.m_oCIIList.Add(new BBCopyItemItem(this, pNode));
            XmlNodeList list2 = pNode.SelectNodes(KEY_CHILD);
            if (list2 != null) {
                foreach (XmlNode node3 in list2) {
                    this.m_oCIIList.Add(new BBCopyItemItem(this, node3));
                }
            }
            // Sorting after loading makes the list follow each entry's Index instead of the XML
            // order.
            this.SortAnnotations();
        }

        public string Name {
            get { return this.m_sName; }
            set { this.m_sName = value; }
        }

        /// <summary>
        /// Write-only: sets the flag on every entry's annotation.
        /// </summary>
        public bool Editable {
            set {
                foreach (BBCopyItemItem item in this.m_oCIIList) {
                    item.Annotation.Editable = value;
                }
            }
        }

        /// <summary>
        /// For each ID from GlobalResList, copies the current data from the global store,
        /// overwriting older values; IDs missing from the store are skipped, and nothing already
        /// stored is removed.
        /// </summary>
        public void StoreGlobalResources() {
            List<string> globalResList = this.GlobalResList;
            foreach (string str in globalResList) {
                string str0 = null;
                if (GetGlobalResources().Get(str, out str0)) {
                    this.m_oGlobalResourceData[str] = str0;
                }
            }
        }

        /// <summary>
        /// Returns the first grouped-parent annotation, else the first entry's annotation, and null
        /// when there are no entries.
        /// </summary>
        public DradeZa.Annotations.Annotation PrimaryAnnotation {
            get {
                foreach (BBCopyItemItem item in this.m_oCIIList) {
                    if (item.Annotation.IsGroupedParent) {
                        return item.Annotation;
                    }
                }
                if (this.m_oCIIList.Count > 0) {
                    return this.m_oCIIList[0].Annotation;
                }
                return null;
            }
        }

        /// <summary>
        /// Moves grouped-parent markups to the front, each inserted at 0, so with entries [A, P1,
        /// B, P2] the result is [P2, P1, A, B].
        /// </summary>
        public List<DradeZa.Annotations.Annotation> Annotations {
            get {
                List<DradeZa.Annotations.Annotation> list = new List<DradeZa.Annotations.Annotation>();
                foreach (BBCopyItemItem item in this.m_oCIIList) {
                    AnnotationMarkup annotation = item.Annotation as AnnotationMarkup;
                    if ((annotation != null) && annotation.IsGroupedParent) {
                        list.Insert(0, annotation);
                    } else {
                        list.Add(item.Annotation);
                    }
                }
                return list;
            }
        }

        /// <summary>
        /// Calls pbq on every entry in list order.
        /// </summary>
        public void Delete() {
            foreach (BBCopyItemItem item in this.m_oCIIList) {
                item.pbq();
            }
        }

        /// <summary>
        /// Writes nothing when there are no entries; the caller opens and closes the enclosing
        /// element. Resources are read from the live global store here, not from
        /// m_oGlobalResourceData.
        /// </summary>
        public void SaveCopyItem(XmlTextWriter pXmlTextWriter) {
            if (this.m_oCIIList.Count > 0) {
                List<string> globalResList = this.GlobalResList;
                if (globalResList != null) {
                    foreach (string str in globalResList) {
                        string str0 = null;
                        if (GetGlobalResources().Get(str, out str0)) {
                            pXmlTextWriter.WriteStartElement(KEY_RESOURCES);
                            pXmlTextWriter.WriteElementString(KEY_ID, PDFUtil.StringToZippedHexString(str));
                            pXmlTextWriter.WriteElementString(KEY_DATA, PDFUtil.StringToZippedHexString(str0));
                            pXmlTextWriter.WriteEndElement();
                        }
                    }
                }
                // The first entry is written without a wrapper, and every later one is written
                // inside its own Child element.
                BBCopyItemItem item = this.m_oCIIList[0];
                pXmlTextWriter.WriteElementString(KEY_NAME, this.m_sName);
                if (!this.m_oOffset.IsEmpty) {
                    pXmlTextWriter.WriteElementString(KEY_SOURCE_X, this.m_oOffset.X.ToString(PDFUtil.NFI));
                    pXmlTextWriter.WriteElementString(KEY_SOURCE_Y, this.m_oOffset.Y.ToString(PDFUtil.NFI));
                }
                item.Save(pXmlTextWriter);
                for (int i = 1; i < this.m_oCIIList.Count; i++) {
                    pXmlTextWriter.WriteStartElement(KEY_CHILD);
                    BBCopyItemItem item2 = this.m_oCIIList[i];
                    item2.Save(pXmlTextWriter);
                    pXmlTextWriter.WriteEndElement();
                }
            }
        }

        /// <summary>
        /// Joins the lists of all entries without removing duplicates, so an ID used by two entries
        /// appears twice and SaveCopyItem writes its Resources element twice.
        /// </summary>
        public List<string> GlobalResList {
            get {
                List<string> list = new List<string>();
                foreach (BBCopyItemItem item in this.m_oCIIList) {
                    list.AddRange(item.GlobalResList);
                }
                return list;
            }
        }

        /// <summary>
        /// Starting from the first entry's box and then joining it with every box, including
        /// itself, gives the union; boxes (0,0,10,10) and (5,5,10,10) give (0,0,15,15).
        /// </summary>
        public RectangleF BBox {
            get {
                if (this.m_oCIIList.Count == 0) {
                    return RectangleF.Empty;
                }
                RectangleF a = this.m_oCIIList[0].BBox;
                foreach (BBCopyItemItem item in this.m_oCIIList) {
                    a = RectangleF.Union(a, item.BBox);
                }
                return a;
            }
        }

        /// <summary>
        /// A null annotation is ignored; new entries are added at the end, and their order only
        /// changes when SortAnnotations runs.
        /// </summary>
        public void AddItem(DradeZa.Annotations.Annotation pAnnotation, RectangleF pBoundingBox) {
            if (pAnnotation != null) {
                this.m_oCIIList.Add(new BBCopyItemItem(this, pAnnotation, pBoundingBox));
            }
        }

        public void AddItem(DradeZa.Annotations.Annotation pAnnotation, RectangleF pBoundingBox, GetDataFlgs pGetDataFlgs) {
            if (pAnnotation != null) {
                this.m_oCIIList.Add(new BBCopyItemItem(this, pAnnotation, pBoundingBox, pGetDataFlgs));
            }
        }

        public void AddItem(AnnotationWidget pAnnotation, RectangleF pBoundingBox) {
            if (pAnnotation != null) {
                this.m_oCIIList.Add(new BBCopyItemItem(this, pAnnotation, pBoundingBox));
            }
        }

        /// <summary>
        /// Sorts in ascending Index order.
        /// </summary>
        public void SortAnnotations() {
            if (this.m_oCIIList.Count > 1) {
                this.m_oCIIList.Sort(new Comparison<BBCopyItemItem>(this.CompareByIndex));
            }
        }

        private int CompareByIndex(BBCopyItemItem pFirst, BBCopyItemItem pSecond) {
            if ((pFirst == null) || (pSecond == null)) {
                return -1;
            }
            return (pFirst.Index.CompareTo(pSecond.Index));
        }

        /// <summary>
        /// Runs inside a transaction labelled Resources.StrPaste, with no image and no extra
        /// processor.
        /// </summary>
        public bool PasteItem(DradeZa.Page pPage, DocumentContext pDocumentContext, PointF pPoint, bool pSelect, bool pSilent, out List<DradeZa.Annotations.Annotation> pNewAnnots) {
            return this.PasteItem(pPage, pDocumentContext, pPoint, true, Resources.StrPaste, null, pSelect, pSilent, null, out pNewAnnots);
        }

        /// <summary>
        /// Returns false only for a null page or no entries, and true otherwise, even when no
        /// annotation was created; pNewAnnots is never null.
        /// </summary>
        public bool PasteItem(DradeZa.Page pPage, DocumentContext pDocumentContext, PointF pPoint, bool pTransaction, string pTransactionText, Image pTransactionImage, bool pSelect, bool pSilent, HandlerAnnotationList pSupplementalProcessor, out List<DradeZa.Annotations.Annotation> pNewAnnots) {
            pNewAnnots = new List<DradeZa.Annotations.Annotation>();
            if ((pPage == null) || (this.m_oCIIList.Count == 0)) {
                return false;
            }
            Document document = pPage.Document;
            bool flag = false;
            // When selection is wanted but the current interaction does not allow annotation
            // selection, switches to the default interaction; flag makes the code simulate a mouse
            // move at the end.
            if (pSelect && !Redline.Core.InputManager.CurrentInteraction.AllowAnnotationSelection) {
                Redline.Core.InputManager.SetDefaultInteraction();
                flag = true;
            }
            try {
                // The page position is taken once and used for the first Begin and for any Begin
                // that restarts the batch after a cancel.
                DocumentContext.PagePosition position = (pDocumentContext != null) ? pDocumentContext.GetPagePosition() : null;
                if (pTransaction) {
                    Redline.Core.BatchAnnotationManager.Begin(document, pTransactionText, pSilent, position);
                }
                // Restores the stored resources before any entry is pasted, but only when the
                // first entry has no annotation.
                if (this.m_oCIIList[0].Annotation == null) {
                    List<string> list = new List<string>(this.m_oGlobalResourceData.Keys);
                    foreach (string str in list) {
                        GetGlobalResources().Set(str, this.m_oGlobalResourceData[str]);
                    }
                }
                foreach (BBCopyItemItem item in this.m_oCIIList) {
                    DradeZa.Annotations.Annotation annotation = item.Paste(pPage, pPoint);
                    bool flag2 = false;
                    // When the remote document has 3D markup views turned off, a pasted annotation
                    // whose Rect overlaps a 3D annotation is deleted and left out of pNewAnnots;
                    // ToList takes a copy because DeleteAnnotation changes the page's collection.
                    if ((annotation != null) && (pPage.Document.RemoteDocument != null) && !pPage.Document.RemoteDocument.Enable3DMarkupViews) {
                        foreach (DradeZa.Annotations.Annotation annotation2 in pPage.AnnotationsWithRemote.ToList<DradeZa.Annotations.Annotation>()) {
                            if ((annotation2 is Annotation3D) && annotation2.Rect.IntersectsWith(annotation.Rect)) {
                                // In a transaction the batch is cancelled and a new one begun with
                                // the same text and position, so the remaining entries are still
                                // pasted inside a batch; only the first overlapping 3D annotation
                                // is handled.
                                if (pTransaction) {
                                    Redline.Core.BatchAnnotationManager.Cancel(document);
                                }
                                flag2 = true;
                                pPage.DeleteAnnotation(annotation);
                                if (!pTransaction) {
                                    break;
                                }
                                Redline.Core.BatchAnnotationManager.Begin(document, pTransactionText, pSilent, position);
                                break;
                            }
                        }
                    }
                    if (!flag2 && (annotation != null)) {
                        pNewAnnots.Add(annotation);
                    }
                }
                // Group links are built once all entries are pasted and before the extra processor
                // sees the list.
                AnnotationMarkup.BuildGroupStructure(pNewAnnots);
                if (pSupplementalProcessor != null) {
                    pSupplementalProcessor(pNewAnnots);
                }
                if (pDocumentContext != null) {
                    pDocumentContext.ActiveAnnotation = null;
                }
                foreach (DradeZa.Annotations.Annotation annotation3 in pNewAnnots) {
                    AnnotationMarkup markup = annotation3 as AnnotationMarkup;
                    // Grouped children are skipped, and the rest are selected only when pSelect is
                    // set and there is a context.
                    if (((markup == null) || !markup.IsGroupedChild) && (pSelect && (pDocumentContext != null))) {
                        pDocumentContext.ProcessMultiSelectAnnotation(annotation3);
                    }
                }
            } finally {
                // The finally block ends the batch even when pasting throws, so every Begin has a
                // matching End; without selection, TempStickyInteractionMode is forced to true for
                // End and then restored.
                if (pTransaction) {
                    bool sticky = Redline.Core.InputManager.TempStickyInteractionMode;
                    if (!pSelect) {
                        Redline.Core.InputManager.TempStickyInteractionMode = true;
                    }
                    if (pTransactionImage != null) {
                        Redline.Core.BatchAnnotationManager.End(document, pTransactionText, pTransactionImage);
                    } else {
                        Redline.Core.BatchAnnotationManager.End(document);
                    }
                    if (!pSelect) {
                        Redline.Core.InputManager.TempStickyInteractionMode = sticky;
                    }
                }
            }
            // Compares references, so only the currently active context passes the new annotations
            // to Documents.ᐁ.
            if ((object) pDocumentContext == (object) Redline.Core.ActiveDocumentContext) {
                Redline.Core.Documents.ᐁ(pNewAnnots);
            }
            if (flag) {
                Redline.Core.InputManager.SimulateMouseMove();
            }
            return true;
        }

        /// <summary>
        /// Returns the live list, so changes to it affect saving, pasting, sorting and drawing.
        /// </summary>
        public List<BBCopyItemItem> CopyItemItems {
            get { return this.m_oCIIList; }
        }

        /// <summary>
        /// Entries are drawn in list order, so later ones paint over earlier ones.
        /// </summary>
        public void Draw(APDFGraphics pGraphics, float pScale, float pBaseScale) {
            foreach (BBCopyItemItem item in this.m_oCIIList) {
                item.ᐁ(pGraphics, pScale, pBaseScale);
            }
        }

        /// <summary>
        /// Zero sizes are replaced by 1 to avoid dividing by zero, and the smaller of the two
        /// scales keeps the aspect ratio. For a 100×50 image, offset 10 and a box 180×40, the
        /// scales are 0.5 and 1, so 0.5 is used and the 90×20 drawing is centered at (5, 15). The
        /// caller owns the bitmap.
        /// </summary>
        public Bitmap CreateThumbnail(Size pSize, Color pBackColor, float pOffset) {
            RectangleF bBox = this.BBox;
            float width = bBox.Width;
            float height = bBox.Height;
            if (width == 0f) {
                width = 1f;
            }
            if (height == 0f) {
                height = 1f;
            }
            float num3 = (pSize.Width - pOffset) / width;
            float num4 = (pSize.Height - pOffset) / height;
            float pScale = (num3 > num4) ? num4 : num3;
            float num6 = width * pScale;
            float num7 = height * pScale;
            Bitmap image = new Bitmap(pSize.Width, pSize.Height, PixelFormat.Format32bppArgb);
            APDFGraphics graphics = APDFGraphics.FromImage(image, APDFGraphicsType.Normal);
            graphics.Clear(pBackColor);
            graphics.SmoothingMode = SmoothingMode.HighQuality;
            graphics.ResetClip();
            graphics.TranslateTransform((pSize.Width - num6) / 2f, (pSize.Height - num7) / 2f);
            // The negative Y scale turns the PDF's upward y axis into the image's downward one,
            // and the next translation puts the top edge of the box, y = bBox.Y + height, at the
            // top of the centered area.
            graphics.ScaleTransform(pScale, -pScale);
            graphics.TranslateTransform(-bBox.X, -height - bBox.Y);
            this.Draw(graphics, pScale, Redline.BaseScaleX);
            graphics.Dispose();
            return image;
        }

        /// <summary>
        /// True when the counts match and each entry here matches at least one entry there via ᐁ.
        /// The pairing is not one-to-one, so two entries here may both match the same entry there.
        /// </summary>
        public bool CompareData(BBCopyItem bBCopyItem) {
            if (this.m_oCIIList.Count != bBCopyItem.m_oCIIList.Count) {
                return false;
            }
            for (int i = 0; i < this.m_oCIIList.Count; i++) {
                bool flag = false;
                for (int j = 0; j < bBCopyItem.m_oCIIList.Count; j++) {
                    if (this.m_oCIIList[i].ᐁ(bBCopyItem.m_oCIIList[j])) {
                        flag = true;
                    }
                }
                if (!flag) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Uses the same matching rule as CompareData, with ᐂ as the test.
        /// </summary>
        public bool CompareDataProperties(BBCopyItem bBCopyItem) {
            if (this.m_oCIIList.Count != bBCopyItem.m_oCIIList.Count) {
                return false;
            }
            for (int i = 0; i < this.m_oCIIList.Count; i++) {
                bool flag = false;
                for (int j = 0; j < bBCopyItem.m_oCIIList.Count; j++) {
                    if (this.m_oCIIList[i].ᐂ(bBCopyItem.m_oCIIList[j])) {
                        flag = true;
                    }
                }
                if (!flag) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns the first entry whose annotation has this NameID, compared as exact,
        /// case-sensitive strings, or null if there is none.
        /// </summary>
        internal DradeZa.Annotations.Annotation FindAnnotationByNameID(string pNameID) {
            foreach (BBCopyItemItem item in this.m_oCIIList) {
                if (item.Annotation.NameID == pNameID) {
                    return item.Annotation;
                }
            }
            return null;
        }

        /// <summary>
        /// Uses the control's device context as the metafile reference, with scale 1 and the same y
        /// flip as CreateThumbnail but no centering. The HDC is released in finally, and the
        /// metafile and its graphics are disposed before the stream is rewound, so the recording is
        /// complete. The caller owns the stream.
        /// </summary>
        public MemoryStream CreateEMF(Control pControl) {
            RectangleF bBox = this.BBox;
            MemoryStream emfStream = new MemoryStream();
            using (Graphics graphics = pControl.CreateGraphics()) {
                IntPtr hdc = graphics.GetHdc();
                try {
                    using (Metafile image = new Metafile(emfStream, hdc))
                    using (Graphics graphics2 = Graphics.FromImage(image)) {
                        APDFGraphics agraphics = APDFGraphics.FromGraphics(graphics2, APDFGraphicsType.Normal);
                        agraphics.ScaleTransform(1f, -1f);
                        agraphics.TranslateTransform(-bBox.X, -bBox.Height - bBox.Y);
                        this.Draw(agraphics, 1f, Redline.BaseScaleX);
                    }
                } finally {
                    graphics.ReleaseHdc();
                }
            }
            emfStream.Position = 0L;
            return emfStream;
        }

        /// <summary>
        /// When no resource data is stored, every entry gets true from ᐁ; stored resource data
        /// counts by string length in characters.
        /// </summary>
        public long ComputeSize() {
            int weight = (this.m_oGlobalResourceData != null) ? this.m_oGlobalResourceData.Count : 0;
            long size = 0L;
            foreach (BBCopyItemItem item in this.m_oCIIList) {
                size += item.ᐁ(weight == 0);
            }
            if (weight > 0) {
                foreach (string str in this.m_oGlobalResourceData.Keys) {
                    size += this.m_oGlobalResourceData[str].Length;
                }
            }
            return size;
        }
    }
}
