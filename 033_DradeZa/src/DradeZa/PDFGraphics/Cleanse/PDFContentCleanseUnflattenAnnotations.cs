/*
 * Removes painted form XObjects whose indirect references are in a given set from a content
 * stream, then merges annotation references back into the saved stream. CleanseData marks each
 * matching Do command as droppable and deletes the matching XObject resource entries. It then runs
 * the base class's text, graphics-state cleanup and correction passes. Nested forms get a cleanser
 * of the same type that shares the reference set and resource pointer manager. On save, annotation
 * references gathered from data streams that carry both BBType and Annots keys are appended to the
 * saved stream's Annots array.
 */
using System.Collections.Generic;
using System.Drawing;
using DradeZa.PDFGraphics.Cleanse.ParseCommandItems;
using DradeZa.PDFGraphics.Cleanse.ParseCommandItems.Text;
using DradeZa.PDFTypes;

namespace DradeZa.PDFGraphics.Cleanse
{
    internal class PDFContentCleanseUnflattenAnnotations : PDFContentCleanseBase
    {
        /// <summary>
        /// Indirect references of the form streams to strip. GetFormCleanse hands the same set
        /// object to every nested cleanser, so each level matches against the same references.
        /// </summary>
        private HashSet<PDFXRefPtr> m_oAnnotStreamPtrs;

        /// <summary>
        /// The base gets an empty rectangle because this class picks what to remove by reference
        /// set, not by area.
        /// </summary>
        internal PDFContentCleanseUnflattenAnnotations(Document pDoc, DocObject pDocObject, List<PDFStream> pPDFStreamList, HashSet<PDFXRefPtr> pAnnotStreamPtrs, int pProgressID)
            : base (pDoc, pDocObject, pPDFStreamList, RectangleF.Empty, pProgressID)
        {
            m_oAnnotStreamPtrs = pAnnotStreamPtrs;
        }

        /// <summary>
        /// Gives each nested form a cleanser of this same type, so forms inside forms are stripped
        /// by the same rule. Passing on the resource pointer manager lets parent and child share
        /// it.
        /// </summary>
        protected override PDFContentCleanseBase GetFormCleanse(FormObject formObject)
        {
            var formCleanse = (PDFContentCleanseBase)new PDFContentCleanseUnflattenAnnotations(this.m_oDoc, formObject, formObject.PDFStreamList, m_oAnnotStreamPtrs, m_iProgressID);
            formCleanse.SetPDFResourcePtrManager(this.m_oResourcePtrManager);
            return formCleanse;
        }

        public override bool RunProcess(bool pDoUnload = true)
        {
            // The ignore-mask flags are static, so they affect every parse in the process until
            // they are reset below. The reset runs even if the base run throws.
            ParseCommandItemImage.SetIgnoreMask(true);
            ParseCommandItemFormObject.SetIgnoreMask(true);
            ParseCommandItemTextFont.SetIgnoreMask(true);

            try
            {
                var res = base.RunProcess(pDoUnload);

                // The reload uses a flag the base run sets. It happens before the finally block
                // clears the ignore masks.
                if (m_bRequiresPageReload)
                    m_oDoc.ReloadPage(true);

                return res;
            }
            finally
            {
                ParseCommandItemImage.SetIgnoreMask(false);
                ParseCommandItemFormObject.SetIgnoreMask(false);
                ParseCommandItemTextFont.SetIgnoreMask(false);
            }
        }

        protected internal override bool CleanseData()
        {
            var redactionOptions = new RedactionOptions();

            int count = this.m_oParseCmdItemList.Count;
            // Names go into a set so that a form painted several times is removed from the
            // resources only once. Removal waits until every Do has been checked, so all Do
            // commands with the same name still resolve to the stream during the loop.
            var removedXObjectNames = new HashSet<string>();

            for (int index = 0; index < count; ++index)
            {
                var commandItem = this.m_oParseCmdItemList[index];
                if (commandItem.Command == CMD_DO)
                {
                    // The Do operand becomes a PDF name, and its Value is the key used to look up
                    // the XObject resource.
                    var XObjectName = new PDFName(commandItem.GetArgument(0).ToString(), true);
                    var XObject = this.m_oDocObject.GetDataObject("XObject", XObjectName.Value);
                    // Names that do not resolve to a stream are skipped and left in the content.
                    if (XObject is PDFStream)
                    {
                        var xObjectStream = XObject as PDFStream;
                        var subtype = ((PDFName)xObjectStream[CMD_DO_SUBTYPE]).Value;
                        switch(subtype)
                        {
                            // Image XObjects are never dropped, and subtypes other than Image and
                            // Form fall through the switch unchanged.
                            case "Image":
                                break;
                            case "Form":
                                // Only forms whose indirect reference is in the annotation set are
                                // dropped. The resource entry is removed after the loop, so the name
                                // no longer resolves.
                                if (m_oAnnotStreamPtrs.Contains(xObjectStream.GetPDFXRefPtr()))
                                {
                                    commandItem.Droppable = true;
                                    removedXObjectNames.Add(XObjectName.Value);
                                }
                                break;
                        }
                    }
                }
            }

            foreach (var removedName in removedXObjectNames)
                m_oDocObject.RemoveDataObject("XObject", removedName);

            // The base cleanup passes run only after the dropped commands are marked and the
            // resource entries removed.
            CleanseDataTextCleanup();
            CleanseDataGeneralGSCleanup();

            CleanseDataGSCorrection();
            
            return true;
        }

        protected override PDFObject DataStreamSavePostProcess(PDFStream pPDFStream, List<PDFStream> pDataStreamList)
        {
            //need to merge the datastream back into the page/annot
            var mergeAnnots = new PDFArray();
            foreach (var dataStream in pDataStreamList)
            {
                // Only data streams that carry both BBType and Annots add annotations, and null
                // entries in the list are skipped.
                if (dataStream != null && dataStream.ContainsKey("BBType") && dataStream.ContainsKey("Annots"))
                {
                    var annotKids = m_oDoc.ResolvePDFObject(dataStream["Annots"]) as PDFArray;
                    foreach (var childAnnot in annotKids)
                    {
                        var childDictionary = m_oDoc.ResolvePDFObject(childAnnot) as PDFDictionary;
                        if (childDictionary != null)
                        {
                            // A clone of each annotation's indirect reference is added, so the
                            // merged array holds references rather than the dictionaries
                            // themselves.
                            mergeAnnots.Add(childDictionary.GetPDFXRefPtr().Clone());
                        }
                    }
                }
            }
            // With nothing collected, the base result is returned unchanged. Otherwise the stream
            // is updated first, and the base result is wrapped in a one-element array.
            if (mergeAnnots != null && mergeAnnots.Length > 0)
            {
                // A missing Annots array is created from a clone of the collected references. An
                // existing one has them merged in.
                if (!pPDFStream.ContainsKey("Annots"))
                    pPDFStream["Annots"] = mergeAnnots.Clone();
                else
                    ((PDFArray)pPDFStream["Annots"]).Merge(mergeAnnots);

                // BBType is set only when absent, so a value already on the stream is kept.
                if (!pPDFStream.ContainsKey("BBType"))
                    pPDFStream["BBType"] = new PDFName("Melted", false);
                return new PDFArray { base.DataStreamSavePostProcess(pPDFStream, pDataStreamList) };
            }
            return base.DataStreamSavePostProcess(pPDFStream, pDataStreamList);
        }
    }
}
