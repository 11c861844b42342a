using Mirilix.Core.Graphics;
using DradeZa.Forms;
using DradeZa.PDFGraphics;
using DradeZa.PDFTypes;
using DradeZa.PDFGraphics.Cleanse;
using DradeZa.Util;
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;

namespace DradeZa
{
    /// <summary>
    /// XObject form dictionary wrapper representation.
    /// </summary>
    internal class Template
    {
        /// <summary>
        /// Dictionary key to template instantiated name.
        /// </summary>
        private static string KEY_TEMPLATE_INSTANTIATED = "TemplateInstantiated";

        /// <summary>
        /// Document helper for template.
        /// </summary>
        private Document m_oDoc;

        /// <summary>
        /// XObject form dictionary.
        /// </summary>
        private PDFDictionary m_oDict;

        /// <summary>
        /// Template name.
        /// </summary>
        private string m_sName;

        /// <summary>
        /// Hidden or Page template flag.
        /// </summary>
        private bool m_bHidden;

        /// <summary>
        /// Parse pName into a template object.
        /// </summary>
        /// <param name="pDoc">Document that the object belongs to.</param>
        /// <param name="pName">String name of the template.</param>
        public Template(Document pDoc, string pName)
        {
            m_oDoc = pDoc;
            m_sName = pName;
            m_bHidden = true;
            // Hidden templates are looked up first; a name found there wins over a page template
            // of the same name.
            m_oDict = m_oDoc.GetXRefItem(m_oDoc.DocCatalog.NameDictionaryLookup("Templates", m_sName)) as PDFDictionary;
            if (m_oDict == null)
            {
                m_bHidden = false;
                // If neither name tree has the entry, the dictionary stays null and SpawnPages
                // later returns null.
                m_oDict = m_oDoc.GetXRefItem(m_oDoc.DocCatalog.NameDictionaryLookup("Pages", m_sName)) as PDFDictionary;
            }
        }

        /// <summary>
        /// Parse pIndex into a template object.
        /// </summary>
        /// <param name="pDoc">Document that the object belongs to.</param>
        /// <param name="pIndex">Index of the template (internal list used for enumeration).</param>
        public Template(Document pDoc, int pIndex)
        {
            m_oDoc = pDoc;
            m_bHidden = true;
            // The name comes from enumeration order, then it is resolved with the same
            // hidden-first rule as the name constructor.
            m_sName = m_oDoc.DocCatalog.GetNthTemplateName(pIndex);
            m_oDict = m_oDoc.GetXRefItem(m_oDoc.DocCatalog.NameDictionaryLookup("Templates", m_sName)) as PDFDictionary;
            if (m_oDict == null)
            {
                m_bHidden = false;
                m_oDict = m_oDoc.GetXRefItem(m_oDoc.DocCatalog.NameDictionaryLookup("Pages", m_sName)) as PDFDictionary;
            }
        }

        /// <summary>
        /// Name property getter.
        /// </summary>
        public string Name
        {
            get { return m_sName; }
        }

        /// <summary>
        /// Hidden property getter/setter.
        /// </summary>
        public bool Hidden
        {
            get { return m_bHidden; }
            set { m_bHidden = value; }
        }

        /// <summary>
        /// Spawn object off the wrapped template dictionary, the wrapped template dictionary is modified in-place as a reference to the instantiated object.
        /// </summary>
        /// <param name="pPageIndex">Page index used for import.</param>
        /// <param name="pRename">Rename the import toplevel parent fields?</param>
        /// <param name="pOverlay">Invert the overlay perspective?</param>
        /// <param name="pXObject">Not used.</param>
        public bool Spawn(int pPageIndex, bool pRename, bool pOverlay, object pXObject) 
        {
            var pdfPages = m_oDoc.DocCatalog.Pages.PDFPagesRoot;
            // An out-of-range index means append at the end, and overlaying is then impossible
            // because no page exists there.
            if (pPageIndex < 0 || pPageIndex >= pdfPages.Count)
            {
                pPageIndex = pdfPages.Count;
                pOverlay = false;
            }

            PDFXRefPtr formObjectRef = null;
            // On success, formObjectRef points at the form XObject stream built from the template
            // content.
            PDFPages importPdfPages = this.SpawnPages(pPageIndex, pRename, pXObject, out formObjectRef);
            if (importPdfPages != null)
            {
                if (pOverlay)
                {
                    var importedPage = importPdfPages[0];
                    // The imported page's content is converted into a form drawn over the
                    // destination, clipped to the imported crop box.
                    var contentCleanser = new FormObject(importedPage, m_oDoc.GetXRefItem(formObjectRef) as PDFStream);
                    var cropBox = importedPage.CropBox;
                    var transformProcess = new PDFContentCleansePageToForm(contentCleanser, cropBox, null, cropBox, BBColor.Transparent, true, importedPage.UserUnit, -1);
                    if (transformProcess.RunProcess())
                    {
                        var destinationPage = m_oDoc.DocCatalog.Pages[pPageIndex];
                        // The page and its annotations are unloaded before their dictionaries are
                        // changed, then loaded again at the end.
                        destinationPage.UnloadPage(true);
                        destinationPage.Annotations.Unload(false);

                        var importedAnnotsArray = m_oDoc.GetXRefItem(importedPage.Dict["Annots"]) as PDFArray;
                        if (importedAnnotsArray != null)
                        {
                            var destinationAnnotsArray = m_oDoc.GetXRefItem(destinationPage.Dict["Annots"]) as PDFArray;
                            // Edit marks the array's owning object as changed before the
                            // annotation references are appended.
                            if (destinationAnnotsArray == null)
                            {
                                destinationAnnotsArray = new PDFArray();
                                m_oDoc.Edit(destinationPage.Dict.PDFXRefPtrRoot);
                                destinationPage.Dict["Annots"] = destinationAnnotsArray;
                            }
                            else
                                m_oDoc.Edit(destinationAnnotsArray.PDFXRefPtrRoot);
                            foreach (PDFXRefPtr ptr in importedAnnotsArray)
                            {
                                destinationAnnotsArray.Add(ptr);
                            }
                        }

                        var importedContentStream = m_oDoc.GetXRefItem(importedPage.Dict["Contents"]) as PDFStream;
                        if (importedContentStream != null)
                        {
                            var destinationContentObject = m_oDoc.GetXRefItem(destinationPage.Dict["Contents"]);
                            // Contents may be an array or a single stream; a single stream is
                            // wrapped so both streams draw in order, imported content last and
                            // therefore on top.
                            if (destinationContentObject is PDFArray)
                            {
                                m_oDoc.Edit((destinationContentObject as PDFArray).PDFXRefPtrRoot);
                                (destinationContentObject as PDFArray).Add(importedContentStream.PDFXRefPtr);
                            }
                            else if (destinationContentObject is PDFStream)
                            {
                                var destinationContentStream = destinationContentObject as PDFStream;
                                var destinationContentArray = new PDFArray();
                                destinationContentArray.Add(destinationContentStream.PDFXRefPtr);
                                destinationContentArray.Add(importedContentStream.PDFXRefPtr);

                                // The page dictionary is marked as edited because its Contents
                                // entry is replaced instead of changed in place.
                                m_oDoc.Edit(destinationPage.Dict.PDFXRefPtrRoot);
                                destinationPage.Dict["Contents"] = destinationContentArray;
                            }

                            // The template name becomes the XObject resource name, matching the
                            // name written into the form stream.
                            destinationPage.AddResource("XObject", m_sName, contentCleanser.PDFStream);
                        }

                        destinationPage.LoadPage(-1);
                        destinationPage.Annotations.Load(false);
                        // Calculated fields from the overlay are queued so they get recalculated.
                        this.UpdateCalculateList(destinationPage.Dict);
                        destinationPage.OnReloadRequired();

                        return true;
                    }
                }
                else
                {
                    // In non-overlay mode the page is inserted and a page label is made for its
                    // position.
                    pdfPages.InsertPages(pPageIndex, importPdfPages);
                    m_oDoc.DocCatalog.InsertPageLabel(pPageIndex, importPdfPages.Count);
                    importPdfPages[0].Annotations.Load(false);
                    this.UpdateCalculateList(importPdfPages[0].Dict);
                    return true;
                }
            }

            // Also reached when the overlay conversion fails; nothing is inserted in that case.
            return false;
        }

        /// <summary>
        /// Spawn a copy of this template's dictionary.
        /// </summary>
        /// <param name="pPageIndex">Page index used for import.</param>
        /// <param name="pRename">Rename the import toplevel parent fields?</param>
        /// <param name="pXObject">Not used.</param>
        /// <param name="pFormObjPtr">Out param for the form object reference.</param>
        /// <returns>PDFPages that contain the spawned page, or null.</returns>
        private PDFPages SpawnPages(int pPageIndex, bool pRename, object pXObject, out PDFXRefPtr pFormObjPtr)
        {
            pFormObjPtr = null;
            // Any failure during copying is reported and turned into a null result.
            try
            {
                if (m_oDict != null)
                {
                    // First build a hashtable <PDFXrefPtr, PDFObject>, and populate it with all known objects
                    // that belong to this template.
                    var allPointers = new Dictionary<PDFXRefPtr, PDFObject>();
                    // The template dictionary itself is seeded so the walk starts from it and it
                    // is copied along with the rest.
                    allPointers.Add(m_oDict.PDFXRefPtr, m_oDict);

                    // Walk through the entire xref table, find all objects that have an xref
                    // in this table and add those to the allPointers hashtable.
                    PDFObject.GetPtrBasedObjects(m_oDoc, m_oDict, allPointers, true, BuildExcludeList(pRename));

                    // We have now built a table of all referenced objects, add empty xrefs for them in
                    // the document and store a reference in the dictionary.
                    foreach (var key in allPointers.Keys.ToList())
                    {
                        PDFObject obj = allPointers[key];
                        if (obj != null)
                        {
                            // Objects are cloned so the copy never shares data with the original
                            // template objects.
                            obj = obj.Clone();
                        }
                        else
                        {
                            // A missing object still gets a null placeholder, so every pointer
                            // keeps a matching new xref.
                            obj = PDFNull.PDF_NULL;
                        }

                        PDFXRef xref = m_oDoc.Add(obj);
                        // After this loop the map goes from old pointer to new xref, which
                        // RemapPointers uses to point copies at copies.
                        allPointers[key] = xref;
                    }
                    // Walk through the dictionary again, and every time we find a PDFXRefPtr we look up the xref mapping and replace
                    // the xref pointer with the xref, so it will get included the next time we run GetPtrBasedObjects. This will run
                    // endlessly if there is a cyclic structure in the form, so the mapping is used to avoid mapping.
                    foreach (PDFXRef xref in allPointers.Values)
                    {
                        PDFObject.RemapPointers(allPointers, xref.GetObject());
                    }

                    PDFXRef dictXref = allPointers[m_oDict.PDFXRefPtr] as PDFXRef;

                    // We now have the dictionary copied into the main document, now all that remains is to
                    // adjust and add all the extra mappings necessary for a form object.
                    var xrefDict = m_oDoc.GetXRefItem(dictXref) as PDFDictionary;
                    var xrefContentsObject = m_oDoc.GetXRefItem(xrefDict["Contents"]);
                    PDFStream xrefContentsStream = null;
                    if (xrefContentsObject is PDFArray)
                    {
                        var xrefContentsArray = xrefContentsObject as PDFArray;
                        // A single stream is used directly; two or more are joined into one new
                        // stream.
                        if (xrefContentsArray.Length == 1)
                        {
                            xrefContentsStream = m_oDoc.GetXRefItem(xrefContentsArray[0]) as PDFStream;
                        }
                        else
                        {
                            int size = 0;
                            byte[] buffer = new byte[4096];
                            var contents = new MemoryStream();
                            for (int i = 0, n = xrefContentsArray.Length; i < n; i++)
                            {
                                xrefContentsStream = m_oDoc.GetXRefItem(xrefContentsArray[i]) as PDFStream;
                                // Each part is decompressed before joining, so the merged stream
                                // holds plain content.
                                Stream s = xrefContentsStream.DeCompress(m_oDoc);
                                while ((size = s.Read(buffer, 0, 4096)) > 0)
                                {
                                    contents.Write(buffer, 0, size);
                                }
                                // add a space between the streams
                                contents.WriteByte((byte)' ');
                            }
                            xrefContentsStream = new PDFStream(new PDFBlockStream(contents.ToArray()));
                            m_oDoc.Add(xrefContentsStream);
                        }
                    }
                    else if (xrefContentsObject is PDFStream)
                    {
                        xrefContentsStream = xrefContentsObject as PDFStream;
                    }

                    if (xrefContentsStream == null)
                    {
                        // A page without usable content still gets an empty form stream, so the
                        // XObject reference below always resolves.
                        xrefContentsStream = new PDFStream(new PDFBlockStream(""));
                        m_oDoc.Add(xrefContentsStream);
                    }

                    // Contents moves from the page to the form stream; the page is given a new one
                    // that only draws the form.
                    xrefDict.Remove("Contents");
                    xrefContentsStream["Name"] = new PDFName(m_sName);
                    // The form bounding box is the page MediaBox, so the page must have one or
                    // this line throws.
                    xrefContentsStream["BBox"] = xrefDict["MediaBox"].Clone();
                    xrefContentsStream["Type"] = new PDFName("XObject");
                    xrefContentsStream["FormType"] = new PDFNumberInt(1);
                    xrefContentsStream["Subtype"] = new PDFName("Form");
                    if (xrefDict.ContainsKey("Resources"))
                    {
                        xrefContentsStream["Resources"] = xrefDict["Resources"];
                    }
                    // Resources are moved to the form and replaced with a dictionary that holds
                    // only the form XObject.
                    xrefDict.Remove("Resources");
                    xrefContentsStream["Matrix"] = PDFArray.FromMatrix(BBMatrix.Identity);
                    var resources = new PDFDictionary();
                    var xobject = new PDFDictionary();
                    xobject[m_sName] = xrefContentsStream.PDFXRefPtr;
                    resources["XObject"] = xobject;
                    xrefDict["Resources"] = resources;
                    xrefDict["Type"] = new PDFName("Page");
                    // Tags the page with the template name it was created from.
                    xrefDict[KEY_TEMPLATE_INSTANTIATED] = new PDFName(m_sName);
                    var contentBuilder = new PDFContentBuilder();
                    // The form is drawn between save and restore, so its graphics state does not
                    // leak into later content.
                    contentBuilder.Push();
                    contentBuilder.Do(m_sName);
                    contentBuilder.Pop();
                    var pageContents = new PDFStream();
                    pageContents.Compress(m_oDoc, contentBuilder);
                    m_oDoc.Add(pageContents);
                    xrefDict["Contents"] = pageContents.PDFXRefPtr;

                    // Rename all the toplevel parents that have page labels, so that they don't blow away an existing entity.
                    if (pRename)
                    {
                        // Renaming puts fields under new parents so they do not merge with fields
                        // of the same name already in the document.
                        this.RenameFormFields(xrefDict, pPageIndex);
                    }
                    else
                    {
                        this.SplitFormFields(xrefDict);
                    }

                    // The spawned page is held in its own page tree; Spawn either inserts it or
                    // overlays it.
                    var importLogicalDoc = new PDFPages(m_oDoc.DocCatalog);
                    var page = new Page(importLogicalDoc, xrefDict);
                    importLogicalDoc.AddPage(page);

                    pFormObjPtr = xrefContentsStream.PDFXRefPtr;
                    return importLogicalDoc;
                }
            }
            catch (System.Exception pException)
            {
                PDFUtil.Report.Err(pException);
            }
            return null;
        }

        /// <summary>
        /// Build a list of sub-ordinate widget annotation references that do not need to be copied to the page.
        /// </summary>
        /// <param name="pRename">If true, all annotations that belong to toplevel parents that have a page label associated must be copied.</param>
        /// <returns>List of widget annotation xref ptrs to exclude from the copy scope.</returns>
        private List<PDFXRefPtr> BuildExcludeList(bool pRename)
        {
            var excludeList = new List<PDFXRefPtr>();
            var annots = m_oDoc.GetXRefItem(m_oDict["Annots"]) as PDFArray;
            if (annots != null)
            {
                if (pRename)
                {
                    // For 12.9, in order to 'split' the imported pdf, we only copy the toplevel parents that have a pagelabel (which are the
                    // ones generated by our product).  For any toplevel parents that are found to have no Parent key, the pagelabel is examined
                    // for the associated page number.

                    // We need a pass here to determine if there is any toplevel parent fields or any widget annotations at
                    // all. For example, 12.8 optical readers simply produce a long list of widget annotations, with no Parent
                    // root defined anywhere. There has to be some way to determine exactly what KIDs to copy over.
                    foreach (PDFXRefPtr annotXref in annots)
                    {
                        PDFDictionary annot = m_oDoc.GetXRefItem(annotXref) as PDFDictionary;
                        // A Subtype that is missing or not a name makes this line throw.
                        if (annot != null && (annot["Subtype"] as PDFName).Value == "Widget" && annot["Parent"] != null)
                        {
                            // This widget has a toplevel parent field.  Regardless of what page labels exist in the document,
                            // the parent can be given a unique pagelabel and then made to merge with item at the indirect
                            // object level.
                            PDFDictionary topParent = AcroFormField.GetTopParent(m_oDoc, annot);
                            if (topParent != null)
                            {
                                AcroFormField.BuildPageExcludeList(m_oDoc, topParent, m_oDict.PDFXRefPtr, excludeList);
                            }
                        }
                    }
                }
                else
                {
                    foreach (PDFXRefPtr annotXref in annots)
                    {
                        PDFDictionary annot = m_oDoc.GetXRefItem(annotXref) as PDFDictionary;
                        // Without renaming, every widget is excluded, and SplitFormFields then
                        // copies them one by one.
                        if (annot != null && (annot["Subtype"] as PDFName).Value == "Widget")
                        {
                            excludeList.Add(annot.PDFXRefPtr);
                        }
                    }
                }
            }
            return excludeList;
        }

        /// <summary>
        /// Put all toplevel parents behind new parents named after the page index and the template name.
        /// </summary>
        private void RenameFormFields(PDFDictionary pPageDict, int pPageIndex)
        {
            List<PDFDictionary> topLevelParents = AcroFormField.GetToplevelParents(m_oDoc, pPageDict);
            if (topLevelParents != null && topLevelParents.Count > 0)
            {
                // We need to remove all annotation references from the ExcludeKids entries in the pagelabel because
                // the mapping is about to be adjusted.
                foreach (PDFDictionary toplevelParent in topLevelParents)
                {
                    // Old page excludes are removed before CreateParents builds the new mapping.
                    AcroFormField.RemovePageExclude(m_oDoc, toplevelParent, pPageDict.PDFXRefPtr);
                }

                // This will create a pagelabel and add all toplevel parents into the new parent as well.
                AcroFormField.CreateParents(m_oDoc, topLevelParents, new string[] { "P" + pPageIndex.ToString(), m_sName });
            }
        }

        private void SplitFormFields(PDFDictionary pPageDict)
        {
            var annots = m_oDoc.GetXRefItem(pPageDict["Annots"]) as PDFArray;
            if (annots != null)
            {
                foreach (PDFXRefPtr annotXref in annots)
                {
                    PDFDictionary annot = m_oDoc.GetXRefItem(annotXref) as PDFDictionary;
                    // Each widget is split copied for this page.
                    if (annot != null && (annot["Subtype"] as PDFName).Value == "Widget")
                    {
                        AcroFormField.SplitCopy(m_oDoc, pPageDict, annot);
                    }
                }
            }
        }

        /// <summary>
        /// Recursively walk all toplevel form parents and control any that are Calculation, marking them dirty in the calculation list which
        /// will trigger the calculate event on open.
        /// </summary>
        /// <param name="pPageDict">The dictionary that contains the toplevel parents and their kids.</param>
        private void UpdateCalculateList(PDFDictionary pPageDict)
        {
            var toplevelParents = AcroFormField.GetToplevelParents(m_oDoc, pPageDict);
            if (toplevelParents != null && toplevelParents.Count > 0)
            {
                var found = false;
                foreach (var toplevelParent in toplevelParents)
                {
                    // The result is collected but never read; UpdateCalculateOrder still runs for
                    // every parent because |= does not short-circuit.
                    found |= AcroFormField.UpdateCalculateOrder(m_oDoc, toplevelParent);
                }
            }
        }
    }
}
