using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics.Cleanse.ParseCommandItems;
using DradeZa.PDFTypes;
using System.Collections.Generic;

namespace DradeZa.PDFGraphics.Cleanse
{
    /// <summary>
    /// Performs PDF clean data and clean drawing based on the Unflatten Annotations Option (if enabled) SS-80
    /// </summary>
    internal class PDFContentCleanseUnflattenAnnotations : PDFContentCleanseBase
    {
        /// <summary>
        /// Holds the xref pointers of form XObjects that are flattened annotations. A Do command
        /// whose form's pointer is in this set gets dropped from the content.
        /// </summary>
        private HashSet<PDFXRefPtr> m_oAnnotStreamPtrs; // XRef of Annot Forms that should be mirilixized. Should only contain the form xref, because flatten annotation means original annot is deleted.

        /// <summary>
        /// The empty rectangle and null last argument are passed because this cleanse targets
        /// annotation forms, not an area of the page.
        /// </summary>
        internal PDFContentCleanseUnflattenAnnotations(DocObject pDocObject, List<PDFStream> pPDFStreamList, HashSet<PDFXRefPtr> pAnnotStreamPtrs, int pProgressID) :
            base(pDocObject, pPDFStreamList, BBRectangleF.Empty, pProgressID, null)
        {
            m_oAnnotStreamPtrs = pAnnotStreamPtrs;
        }

        protected override PDFContentCleanseBase GetFormCleanse(FormObject formObject)
        {
            // Nested forms get the same annotation pointer set and progress ID, so flattened
            // annotations are found at every depth.
            PDFContentCleanseUnflattenAnnotations pCleanseProc = new PDFContentCleanseUnflattenAnnotations(formObject, formObject.StreamList, m_oAnnotStreamPtrs, m_iProgressID);
            // The resource pointer manager is shared with nested cleanses so deletions are decided
            // once, across all levels, rather than per form.
            pCleanseProc.SetResourcePtrManager(m_oResourcePtrManager);

            return pCleanseProc;
        }

        /// <summary>
        /// Data and Drawing cleanse process
        /// </summary>
        /// <param name="pDoUnload">Whether to unload document or not</param>
        /// <returns>Whether process is complete or not</returns>
        public override bool RunProcess(bool pDoUnload = true)
        {
            // Counters are reset before the base run and reset again after it. A counter left from
            // an earlier run would change which resources count as unused.
            ParseCommandItemImage.ResetResourceCounter(true);
            ParseCommandItemFormObject.ResetResourceCounter(true);
            ParseCommandItems.Text.ParseCommandItemTextFont.ResetResourceCounter(true);

            bool bResult = base.RunProcess(pDoUnload);

            // A reload needs the document marked as changed. Setting Redacted is how that is
            // recorded.
            if (m_bRequiresPageReload)
            {
                m_oDoc.Redacted = true; 
            }

            ParseCommandItemImage.ResetResourceCounter(false);
            ParseCommandItemFormObject.ResetResourceCounter(false);
            ParseCommandItems.Text.ParseCommandItemTextFont.ResetResourceCounter(false);

            return bResult;
        }

        /// <summary>
        /// Performs data cleanse process.
        /// </summary>
        /// <returns></returns>
        protected internal override bool CleanseData()
        {
            // An empty options object is enough because annotations are not treated as colors.
            var oRedactionOptions = new RedactionOptions(); //Empty one is Fine, because Annotations are not considered Colors.


            int icCmds = m_oParseCmdItemList.Count;
            var oDeletedNames = new HashSet<string>();
            for (int icmd = 0; icmd < icCmds; icmd++)
            {
                var cmd = m_oParseCmdItemList[icmd];
                switch (cmd.Command)
                {
                    case OpCommands.x_Do:
                        PDFName xobjName = new PDFName(cmd.GetParameter(0).ToString(), true);
                        var resXObject = m_oDocObject.GetResource(ResTypes.XObject, xobjName.Value);
                        // Only XObjects that resolve to a stream are checked. A missing resource
                        // or a non-stream is left as it is.
                        if (resXObject is PDFStream)
                        {
                            var PDFStream = resXObject as PDFStream;
                            // The cast assumes Subtype is a name. If it is absent or another type,
                            // reading Value throws.
                            var subType = (PDFStream["Subtype"] as PDFName).Value;
                            switch (subType)
                            {
                                case "Form":
                                    // Only forms listed in the annotation set are removed. Other
                                    // forms, and images, keep their Do command and resource.
                                    if (m_oAnnotStreamPtrs.Contains(PDFStream.PDFXRefPtr))
                                    {
                                        //This is a flattened annotation
                                        cmd.Droppable = true;
                                        // The resource is deleted after the loop as well as
                                        // dropping the command, so the flattened form leaves no
                                        // entry in the resource dictionary.
                                        oDeletedNames.Add(xobjName.Value);
                                    }
                                    break;
                                default:
                                    break;
                            }
                        }
                        break;
                    default:
                        break;
                }
            }

            foreach (string sName in oDeletedNames)
            {
                m_oDocObject.DeleteResource(ResTypes.XObject, sName);
            }

            // The text and graphics-state cleanups run after the drops, so they work on the
            // content with the annotation calls already marked droppable.
            CleanseDataTextCleanup();
            CleanseDataGeneralGSCleanup();
            CleanseDataGSCorrection();

            return true;
        }

        /// <summary>
        /// For Unflatten Annotations we only need to reattach the annotation
        /// Drawing/Data cleanse Stream savepostprocess, writes back sub-streams and does BBChar calculation
        /// </summary>
        /// <param name="pPDFStream"></param>
        /// <param name="pDataStreamList"></param>
        /// <returns></returns>
        internal override PDFObject DataStreamSavePostProcess(PDFStream pPDFStream, List<PDFStream> pDataStreamList)
        {
            // This collects annotation pointers saved on the sub-streams. They are merged into the
            // page's Annots below.
            PDFArray annots = new PDFArray(); //make one and reattach the dropped ones

            foreach (var substream in pDataStreamList)
            {
                if (substream != null)
                {
                    // Only sub-streams marked with BBType are searched for saved annotations.
                    // Other streams, such as Type 3 font streams, are skipped.
                    if (substream.ContainsKey("BBType")) // could be the font type3's font stream - this one does not have to keep these strange streams
                    {
                        if (substream.ContainsKey("Annots")) //Annots are saved in this 
                        {
                            var objAnnots = m_oDoc.GetXRefItem(substream["Annots"]) as PDFArray;

                            // If Annots does not resolve to an array, objAnnots is null and this
                            // loop throws.
                            foreach (var item in objAnnots)
                            {
                                var annot = m_oDoc.GetXRefItem(item) as PDFDictionary;
                                if (annot != null)
                                    annots.Add(annot.PDFXRefPtr.Clone());
                            }
                        }
                    }
                }
            }

            // annots is never null here, so only the length decides this branch.
            if (annots != null && annots.Length > 0)
            {
                if (!pPDFStream.ContainsKey("Annots"))
                {
                    pPDFStream["Annots"] = annots.Clone();
                }
                else
                {
                    (pPDFStream["Annots"] as PDFArray).Append(annots);
                }

                if (!pPDFStream.ContainsKey("BBType"))
                {
                    // The BBType marker is set only when absent, so an existing value is not
                    // overwritten.
                    pPDFStream["BBType"] = new PDFName("Melted", false);
                }

                // When annotations were reattached, the base result is wrapped in a one-element
                // array.
                return new PDFArray() { base.DataStreamSavePostProcess(pPDFStream, pDataStreamList) };
            }
            else
            {
                return base.DataStreamSavePostProcess(pPDFStream, pDataStreamList);
            }
        }
    }
}
