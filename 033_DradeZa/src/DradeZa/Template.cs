using System;
using System.Collections.Generic;
using System.IO;
using DradeZa.PDFTypes;
using DradeZa.Util;
using DradeZa.Annotations;
using System.Drawing;
using System.Drawing.Drawing2D;
using DradeZa.Forms;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Cleanse;

namespace DradeZa
{
    /// <summary>
    /// Wraps a Template stored in the PDF Document. Can Find and open a Template then append the dictionary to the pDocument.
    /// </summary>
    class Template
    {
        //Fields
        private Document mDocument;
        private PDFDictionary mDictionary;
        private string mName;
        private bool mHidden;

        //Constructors
        /// <summary>
        /// Instantiate with the pDocument object, reference as name, and the object will search for and build the correct
        /// Template Object for use when working with the pDocument.
        /// </summary>
        /// <param name="pDoc">pDocument Object : the pDocument</param>
        /// <param name="pName">String : the reference to search for as a name string (e.g. "CurrPage")</param>
        public Template(Document pDoc, string pName)
        {
            mDocument = pDoc;
            mName = pName;
            mHidden = true;
            mDictionary = mDocument.Resolve(mDocument.DocCatalog.FindNamedObject("Templates", mName)) as PDFDictionary;
            if (mDictionary == null)
            {
                mHidden = false;
                mDictionary = mDocument.Resolve(mDocument.DocCatalog.FindNamedObject("Pages", mName)) as PDFDictionary;
            }
        }
        /// <summary>
        /// Instantiate with the pDocument object, reference as index, and the object will search for and build the correct
        /// Template Object for use when working with the pDocument.
        /// </summary>
        /// <param name="pDoc">pDocument Object : the pDocument</param>
        /// <param name="pIndex">Integer : the reference to search for as an index (e.g. 0)</param>
        public Template(Document pDoc, int pIndex)
        {
            mDocument = pDoc;
            mHidden = true;
            mName = mDocument.DocCatalog.GetTemplateName(pIndex);
            mDictionary = mDocument.Resolve(mDocument.DocCatalog.FindNamedObject("Templates", mName)) as PDFDictionary;
            if (mDictionary == null)
            {
                mHidden = false;
                mDictionary = mDocument.Resolve(mDocument.DocCatalog.FindNamedObject("Pages", mName)) as PDFDictionary;
            }
        }

        //Properties
        /// <summary>
        /// A reference to the Name of the Template
        /// </summary>
        public string Name
        {
            get { return mName; }
        }
        /// <summary>
        /// Flag if the Template is Hidden or not. Hidden if found in the Templates Node, visible if found in the Pages Node.
        /// </summary>
        public bool Hidden
        {
            get { return mHidden; }
            set { mHidden = value; }
        }

        //Methods
        /// <summary>
        /// Adds the Template to a given Page, either as an overlay on the Page or as an inserted page.
        /// </summary>
        /// <param name="pPageIndex">Integer : 0-based index reference to the par to have the Template applied</param>
        /// <param name="pRename">Boolean : change the name of the spawned Template fields to be unique for the page</param>
        /// <param name="pOverlay">Boolean : apply the Spawned Template on the associated Page (precidence if Page >= Count)</param>
        /// <param name="pXObject">Object : unused</param>
        /// <returns></returns>
        public bool Spawn(int pPageIndex, bool pRename, bool pOverlay, object pXObject)
        {
            Pages pages = mDocument.DocCatalog.Pages;
            // An out-of-range index, negative or past the end, becomes an append, and overlay is
            // turned off because there is no page to lay it over.
            if (pPageIndex < 0 || pPageIndex >= pages.Count)
            {
                pPageIndex = pages.Count;
                pOverlay = false;
            }

            PDFXRefPtr pfp = null;
            // pfp receives the reference of the template's form XObject stream, which the overlay
            // branch wraps as a FormObject.
            Pages npages = BuildPages(pPageIndex, pRename, pXObject, out pfp);
            if (npages != null)
            {
                if (pOverlay)
                {
                    Page opage = npages[0];
                    FormObject xpage = new FormObject(mDocument, opage, mDocument.ResolvePointer(pfp) as PDFStream);

                    RectangleF prc = opage.CropBox;
                    // Converts the spawned page's content into a form sized to its crop box, so it
                    // can be drawn onto the target page as one XObject.
                    PDFContentCleansePageToForm ccpf = new PDFContentCleansePageToForm(mDocument,
                        xpage, prc, null, prc, Color.Transparent, true, opage.UserUnit, -1);

                    if (ccpf.RunProcess(true))
                    {
                        Page dpage = mDocument.DocCatalog.Pages[pPageIndex];
                        // The target page is unloaded before its dictionary is edited and reloaded
                        // afterwards, so cached content and annotations are rebuilt from the
                        // changed Annots and Contents.
                        dpage.UnloadPage(true);
                        dpage.UnloadAnnotations();

                        PDFArray oannots = mDocument.Resolve(opage.GetDictionary()["Annots"]) as PDFArray;
                        if (oannots != null)
                        {
                            PDFArray dannots = mDocument.Resolve(dpage.GetDictionary()["Annots"]) as PDFArray;
                            // Marked modified before the add so the existing annotation array is
                            // written out with the template's widgets appended.
                            if (dannots == null)
                            {
                                dannots = new PDFArray();
                                mDocument.MarkModified(dpage.GetDictionary().PDFXRefPtrRoot);
                                dpage.GetDictionary()["Annots"] = dannots;
                            }
                            else
                                mDocument.MarkModified(dannots.PDFXRefPtrRoot);
                            foreach (PDFXRefPtr oannot in oannots)
                            {
                                dannots.Add(oannot);
                            }
                        }
                        PDFStream ocontent = mDocument.Resolve(opage.GetDictionary()["Contents"]) as PDFStream;
                        if (ocontent != null)
                        {
                            PDFObject dcontent = mDocument.Resolve(dpage.GetDictionary()["Contents"]);
                            // Contents may be an array of streams or a single stream; a single
                            // stream is wrapped in a new array so the template's content is drawn
                            // after the page's own.
                            if (dcontent is PDFArray)
                            {
                                mDocument.MarkModified((dcontent as PDFArray).PDFXRefPtrRoot);
                                (dcontent as PDFArray).Add(ocontent.GetReference());
                            }
                            else if (dcontent is PDFStream)
                            {
                                PDFStream sstream = dcontent as PDFStream;
                                PDFArray sarray = new PDFArray();
                                sarray.Add(sstream.GetReference());
                                sarray.Add(ocontent.GetReference());
                                // The page dictionary itself is marked here because its Contents
                                // entry is replaced, whereas the array branch only changes the
                                // array.
                                mDocument.MarkModified(dpage.GetDictionary().PDFXRefPtrRoot);
                                dpage.GetDictionary()["Contents"] = sarray;
                            }
                            // The form is registered under the template name so the appended
                            // content, which invokes that name, can find it in the page resources.
                            dpage.AddResource("XObject", mName, xpage.GetReference());
                        }

                        dpage.Invalidate(-1);
                        dpage.LoadAnnotations(false);
                        // Fields are registered only after annotations are loaded again, and only
                        // when the conversion succeeded; on failure the method falls through and
                        // returns false.
                        RegisterFields(dpage.GetDictionary());
                        return true;
                    }
                }
                else
                {
                    //added pdf page to the end of the around
                    pages.InsertPages(pPageIndex, npages);
                    // Tells the catalog that one page now sits at this index so page-based
                    // bookkeeping is shifted.
                    mDocument.DocCatalog.PagesInserted(pPageIndex, 1);

                    npages[0].LoadAnnotations(false);
                    RegisterFields(npages[0].GetDictionary());
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Makes a deep copy of the template page and every object it reaches, except the excluded
        /// ones, then turns the copy into a page that draws one form XObject holding the original
        /// content. Returns null, and reports the error, if anything fails.
        /// </summary>
        private Pages BuildPages(int a, bool b, object c, out PDFXRefPtr d)
        {
            d = null;
            try
            {
                if (mDictionary != null)
                {
                    //Re-Map Dictionary
                    Dictionary<PDFXRefPtr, PDFObject> refs = new Dictionary<PDFXRefPtr, PDFObject>();
                    refs.Add(mDictionary.GetReference(), mDictionary);
                    // Excluded references are not copied, so those objects stay shared with the
                    // original template instead of being duplicated.
                    PDFObject.CollectReferences(mDocument, mDictionary, refs, true, GetExcludedReferences(b));
                    //Update Ptr Cross References
                    var keys = new List<PDFXRefPtr>(refs.Keys);
                    foreach (PDFXRefPtr key in keys)
                    {
                        PDFObject obj = refs[key];
                        // Every collected object gets a new object number; a missing target is
                        // kept as a null object so the pointers to it still resolve after
                        // remapping.
                        if (obj != null)
                            obj = obj.Clone();
                        else
                            obj = PDFNull.PDF_NULL;

                        PDFXRef xref = mDocument.AddObject(obj);
                        refs[key] = xref;
                    }
                    //Remap Pointers
                    foreach (PDFXRef val in refs.Values)
                    {
                        // Pointers are remapped only after all copies exist, so every old
                        // reference in the copies can be redirected to its new object.
                        PDFObject.RemapPointers(refs, val.GetObject(), false);
                    }

                    //Fix Up the Dictionary
                    PDFXRef xpage = refs[mDictionary.GetReference()] as PDFXRef;
                    PDFDictionary page = mDocument.ResolveXRef(xpage) as PDFDictionary;
                    PDFObject contents = mDocument.Resolve(page["Contents"]);
                    PDFStream content = null;
                    if (contents is PDFArray)
                    {
                        PDFArray acontent = contents as PDFArray;
                        // A one-element array is used directly; two or more streams are
                        // decompressed and joined into one, since a form XObject holds a single
                        // stream.
                        if (acontent.Length == 1)
                        {
                            content = mDocument.Resolve(acontent[0]) as PDFStream;
                        }
                        else
                        {
                            //Compress Content into one Stream
                            int len = 0;
                            byte[] data = new byte[4096];
                            MemoryStream ms = new MemoryStream();
                            for (int loop = 0; loop < acontent.Length; loop++)
                            {
                                content = mDocument.Resolve(acontent[loop]) as PDFStream;
                                var ts = content.DeCompress(mDocument);
                                while ((len = ts.Read(data, 0x0, 4096)) > 0)
                                {
                                    ms.Write(data, 0x0, len);
                                }
                                // A space is written between streams so the last token of one
                                // cannot merge with the first token of the next.
                                ms.WriteByte(0x20);
                            }
                            content = new PDFStream(new PDFBlock(ms.ToArray()));//use default of compressed
                            mDocument.AddObject(content);
                        }
                    }
                    else if (contents is PDFStream)
                    {
                        content = contents as PDFStream;
                    }
                    // A page with no usable content still gets an empty stream, so the rest of the
                    // build always has a form to fill in.
                    if (content == null)
                    {
                        //This template is totally worthless, but we will let them have it anyway.
                        content = new PDFStream(new PDFBlock(""));//use default of compressed
                        mDocument.AddObject(content);
                    }

                    // Contents and Resources move from the page to the form stream; the page then
                    // keeps only a resource dictionary naming that form.
                    page.Remove("Contents");
                    content["Name"] = new PDFName(mName, false);
                    // The form's bounding box copies the page MediaBox, so the MediaBox entry must
                    // exist or this line throws and the build returns null.
                    content["BBox"] = page["MediaBox"].Clone();
                    content["Type"] = new PDFName("XObject", false);
                    content["FormType"] = new PDFNumber(1);
                    content["Subtype"] = new PDFName("Form", false);
                    if (page.ContainsKey("Resources"))
                    {
                        content["Resources"] = page["Resources"];
                    }
                    page.Remove("Resources");
                    // An identity matrix places the form in page space unchanged.
                    content["Matrix"] = PDFArray.FromMatrix(new Matrix());

                    PDFDictionary resources = new PDFDictionary();
                    PDFDictionary xobjects = new PDFDictionary();
                    xobjects[mName] = content.GetReference();
                    resources["XObject"] = xobjects;
                    page["Resources"] = resources;

                    page["Type"] = new PDFName("Page", false);
                    // Marks the spawned page with the template name it came from.
                    page[TEMPLATE_INSTANTIATED] = new PDFName(mName, false);

                    // The new page content is only a saved state, the form drawn by template name,
                    // and a restored state.
                    PDFContentBuilder cb = new PDFContentBuilder();
                    cb.Push();
                    cb.Do(mName);
                    cb.Pop();
                    PDFStream ncontent = new PDFStream();
                    ncontent.Compress(mDocument, cb);
                    mDocument.AddObject(ncontent);
                    page["Contents"] = ncontent.GetReference();

                    // Renaming gives each spawned copy unique field names; otherwise the widgets
                    // are tied to fields already in the document.
                    if (b)
                    {
                        this.RenameFields(page, a);
                    }
                    else
                    {
                        this.AssociateFields(page);
                    }

                    //Store the Spawned Items in a Sub Document
                    Pages pages = new Pages(mDocument, mDocument.DocCatalog);
                    // The page is wrapped in its own Pages collection so the caller can insert it
                    // or use it as an overlay source.
                    Page npage = new Page(mDocument, pages, page, -1);
                    pages.AddPage(npage);

                    //Returned Build XRef
                    d = content.GetReference();
                    return pages;
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
            return null;
        }

        /// <summary>
        /// pull any PDFObjects that don't need renaming
        /// </summary>
        /// <param name="a">pull Forms</param>
        /// <returns></returns>
        private List<PDFXRefPtr> GetExcludedReferences(bool a)
        {
            List<PDFXRefPtr> objects = new List<PDFXRefPtr>();
            PDFArray annots = mDocument.Resolve(mDictionary["Annots"]) as PDFArray;
            if (annots != null)
            {
                if (a)
                {
                    foreach (PDFXRefPtr pfp in annots)
                    {
                        PDFDictionary annot = mDocument.ResolvePointer(pfp) as PDFDictionary;
                        if (annot != null
                            && (annot["Subtype"] as PDFName).Value == "Widget"
                            && annot["Parent"] != null)
                        {
                            PDFDictionary afpage = AcroFormField.FindFieldRoot(mDocument, annot);
                            if (afpage != null)
                            {
                                AcroFormField.CollectFieldReferences(mDocument, afpage, mDictionary.GetReference(), objects);
                            }
                        }
                    }
                }
                else
                {
                    foreach (PDFXRefPtr pfp in annots)
                    {
                        PDFDictionary annot = mDocument.ResolvePointer(pfp) as PDFDictionary;
                        if (annot != null && (annot["Subtype"] as PDFName).Value == "Widget")
                        {
                            objects.Add(annot.GetReference());
                        }
                    }
                }
            }
            return objects;
        }
        /// <summary>
        /// rename the template fields
        /// </summary>
        /// <param name="a">field dictionary</param>
        /// <param name="b">imprint unique page index</param>
        private void RenameFields(PDFDictionary a, int b)
        {
            // Each field is pointed at the new page before renaming; the new names are built from
            // "P" plus the page index and the template name, e.g. page 2 of template T gives P2
            // and T.
            List<PDFDictionary> fields = AcroFormField.GetFields(mDocument, a);
            if (fields != null && fields.Count > 0)
            {
                foreach (PDFDictionary afp in fields)
                {
                    AcroFormField.SetFieldPage(mDocument, afp, a.GetReference());
                }
                AcroFormField.RenameFields(mDocument, fields, new string[] { "P" + b.ToString(), mName });
            }
        }
        /// <summary>
        /// associate template fields
        /// </summary>
        /// <param name="a">page dictionary</param>
        private void AssociateFields(PDFDictionary a)
        {
            PDFArray annots = mDocument.Resolve(a["Annots"]) as PDFArray;
            if (annots != null)
            {
                foreach (PDFXRefPtr pfp in annots)
                {
                    PDFDictionary annot = mDocument.ResolvePointer(pfp) as PDFDictionary;
                    if (annot != null && (annot["Subtype"] as PDFName).Value == "Widget")
                    {
                        AcroFormField.AssociateWidget(mDocument, a, annot);
                    }
                }
            }
        }
        /// <summary>
        /// register all of the fields in the template
        /// </summary>
        /// <param name="a">page dictionary</param>
        private void RegisterFields(PDFDictionary a)
        {
            List<PDFDictionary> fields = AcroFormField.GetFields(mDocument, a);
            if (fields != null && fields.Count > 0)
            {
                bool b = false;
                foreach (PDFDictionary afp in fields)
                {
                    // The combined result is collected but not used.
                    b |= AcroFormField.RegisterField(mDocument, afp);
                }
            }
        }

        //Fields
        private static string TEMPLATE_INSTANTIATED = "TemplateInstantiated";
    }
}
