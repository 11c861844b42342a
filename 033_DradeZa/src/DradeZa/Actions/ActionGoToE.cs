/*
 * Resolves and builds an embedded go-to action. Its F entry names a source PDF file, its T entry
 * is a chain of target dictionaries that climb (R = P) to a parent package document or descend (R
 * = C) into an attachment, and its D entry holds the destination. Execute opens the source through
 * the shared document collection, then SetTarget follows the T chain one level per recursive call
 * and leaves the result in m_TargetDocument. TargetDestination, IsBroken and TextDescription read
 * that result. The Edit methods work the other way: SetTargetChain rewrites F and T from the
 * package ancestry of source and target, then D and NewWindow are set.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Mirilix.JavaScript;
using DradeZa.Annotations;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;
using Mirilix.Utilities;

namespace DradeZa.Actions
{
    public class ActionGoToE : AAction
    {
        internal ActionGoToE(Document pDoc, PDFDictionary pDict)
            : base(pDoc, pDict)
        {
        }

        internal ActionGoToE(Document pDoc) : base(pDoc, "GoToE")
        {
        }

        public override string TextType
        {
            get { return Properties.Resources.MsgPageInDoc; }
        }

        public override string TextDescription
        {
            get
            {
                Destination pDestn = TargetDestination;
                // The raw D object is passed along with the resolved destination, which stays null
                // until Execute has found a target document.
                PDFObject pD = m_oDoc.ovo(m_pDict["D"]);
                return ACTION_getTextDescription(pDestn, pD, null);
            }
        }

        public override bool IsBroken
        {
            get
            {
                Destination pDest = TargetDestination;
                // An unresolved target yields a null destination and so counts as not broken; only
                // a destination that exists and reports itself broken marks the action broken.
                return pDest != null && pDest.IsBroken;
            }
        }

        /// <summary>
        /// Walks one level of the T chain from pSourceDoc. R = P moves to the package document
        /// containing pSourceDoc; R = C moves into a child found by embedded-file name N, or by
        /// page P and annotation A. A nested T recurses with the document just reached, and a null
        /// source ends the walk.
        /// </summary>
        private void SetTarget(Document pSourceDoc, PDFDictionary pTarget)
        {
            if (pSourceDoc == null) return;
            try
            {
                PDFDictionary pNext = null;
                // A missing or non-name R throws here and is reported by the catch below, leaving
                // whatever target the earlier levels set.
                switch (((PDFName)m_oDoc.ovo(pTarget["R"])).Value)
                {
                    case "P":
                        m_TargetDocument = pSourceDoc.ParentPackageDocument.PackageDoc;
                        pNext = m_oDoc.ovo(pTarget["T"]) as PDFDictionary;
                        if (pNext != null) SetTarget(m_TargetDocument, pNext);
                        break;
                    case "C":
                        // Cleared first so that a child which cannot be found or opened leaves no
                        // target; the recursive call below then gets null and returns at once.
                        m_TargetDocument = null;
                        var pN = m_oDoc.ovo(pTarget["N"]) as PDFString;
                        if (pN != null)
                        {
                            string sName = new PDFTextString(pN).Value;
                            FileAttachment pfa = null;
                            // The first attachment whose name equals N is used; it only becomes a
                            // target if OpenFile succeeds, after which its temp-file name is the
                            // key into the shared document collection.
                            foreach (FileAttachment f in pSourceDoc.DocCatalog.FileAttachments)
                            {
                                if (f.Name != sName) continue;
                                pfa = f;
                                break;
                            }
                            if (pfa != null)
                            {
                                if (pfa.OpenFile())
                                {
                                    m_TargetDocument = pSourceDoc.Documents[pfa.GetTempFileName()];
                                }
                            }
                        }
                        else
                        {
                            Page pPage = null;
                            AnnotationFileAttachment pAF = null;
                            // Without N the child is a file attachment annotation, located by P as
                            // either a page index or a named destination whose page is taken.
                            PDFObject oP = m_oDoc.ovo(pTarget["P"]);
                            if (oP is PDFNumber)
                            {
                                pPage = pSourceDoc.DocCatalog.Pages[((PDFNumber)oP).ValueInt];
                            }
                            else if (oP is PDFString)
                            {
                                Destination d = Destination.CreateFromPDFObject(pSourceDoc, oP);
                                if (d.Page != null) pPage = d.Page;
                            }
                            if (pPage != null)
                            {
                                oP = m_oDoc.ovo(pTarget["A"]);
                                // A is then either an index into the page's annotations or a name
                                // passed to FindAnnotation; an annotation that is not a file
                                // attachment gives null and no target.
                                if (oP is PDFNumber)
                                {
                                    pAF = pPage.Annotations[((PDFNumber)oP).ValueInt] as AnnotationFileAttachment;
                                }
                                else if (oP is PDFString)
                                {
                                    pAF = pPage.FindAnnotation(((PDFString)oP).Value) as AnnotationFileAttachment;
                                }
                            }
                            if (pAF != null && pAF.FileAttachment != null && pAF.FileAttachment.OpenFile()) {
                                m_TargetDocument = pSourceDoc.Documents[pAF.FileAttachment.GetTempFileName()];
                            }
                        }
                        // The nested T is followed even when no child was found, in which case
                        // SetTarget receives a null document and stops.
                        pNext = m_oDoc.ovo(pTarget["T"]) as PDFDictionary;
                        if (pNext != null) SetTarget(m_TargetDocument, pNext);
                        break;
                    default:
                        return;
                }
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
            }
        }

        /// <summary>
        /// Reuses an already open document for the source path or opens it; on a format error the
        /// failure is reported and pDoc stays null. The result tells whether m_TargetDocument holds
        /// a document after resolution.
        /// </summary>
        public override bool Execute(JavaScriptEvent pEvent, bool pIsOpenAction)
        {
            string sSource = SourceFileName;
            // Null here means F could not be resolved to an existing file with a .pdf extension.
            if (sSource == null) return false;
            Document pDoc = m_oDoc.Documents[sSource];
            if (pDoc == null)
            {
                Documents.DocumentOpenResultEnu result;
                try
                {
                    pDoc = m_oDoc.Documents.Open(sSource, out result);
                }
                catch (PDFFileFormateException e)
                {
                    PDFUtil.Report.Err(e);
                    m_oDoc.Documents.DoDocError(m_oDoc, e.Message);
                }
            }
            // With no T chain the source file itself is the target.
            var pDict = m_oDoc.ovo(m_pDict["T"]) as PDFDictionary;
            if (pDict != null)
            {
                SetTarget(pDoc, pDict);
            }
            else
            {
                m_TargetDocument = pDoc;
            }
            return m_TargetDocument != null;
        }

        /// <summary>
        /// Without F the action points at its own file, so the document's local path is returned.
        /// With F the path is tried as written, then resolved by Win32Util.GetFullPath against the
        /// folder of the outermost package document; if neither exists, null is returned.
        /// </summary>
        public string SourceFileName
        {
            get
            {
                PDFObject o = m_oDoc.ovo(m_pDict["F"]);
                if (o != null)
                {
                    var f = new PDFFileSpec(m_oDoc, o);
                    string sPath = f.Value;
                    if (!File.Exists(sPath))
                    {
                        Document doc = m_oDoc;
                        // Climbs ParentPackageDocument until a document is not a package
                        // attachment, so relative paths use the folder of the file actually on
                        // disk.
                        while (doc.IsPackageAttachment)
                        {
                            doc = doc.ParentPackageDocument.PackageDoc;
                        }
                        sPath = Win32Util.GetFullPath(Path.GetDirectoryName(doc.LocalFileName), sPath);
                        if (!File.Exists(sPath))
                        {
                            return null;
                        }
                    }

                    // The extension check ignores case, so .PDF and .pdf are both accepted; any
                    // other extension makes the source null and Execute fail.
                    if (Path.GetExtension(sPath).ToLower() != ".pdf")
                    {
                        return null;
                    }
                    return sPath;
                }
                return m_oDoc.LocalFileName;
            }
        }

        public Document TargetDocument
        {
            get { return m_TargetDocument; }
        }

        public Destination TargetDestination
        {
            get
            {
                // A D name or array can only be interpreted against the document it points into,
                // so nothing is returned until Execute has set a target document.
                PDFObject oDest = m_oDoc.ovo(m_pDict["D"]);
                if (oDest == null || m_TargetDocument == null) return null;
                return Destination.CreateFromPDFObject(m_TargetDocument, oDest);
            }
        }

        /// <summary>
        /// Written by Execute and SetTarget, reset by Clear, and read through TargetDestination by
        /// IsBroken and TextDescription.
        /// </summary>
        private Document m_TargetDocument;

        public void Clear()
        {
            m_TargetDocument = null;
        }

        /// <summary>
        /// Stores value as the F file specification. With pRelative it is first made relative to
        /// the outermost package document's folder, or to the current directory when FileName has
        /// no directory part. If that conversion throws, the absolute value is kept.
        /// </summary>
        private void EditFileSpec(string value, bool pRelative)
        {
            if(pRelative)
            {
                Document doc = m_oDoc;
                while (doc.IsPackageAttachment)
                {
                    doc = doc.ParentPackageDocument.PackageDoc;
                }
                var workingDocDir = Path.GetDirectoryName(doc.FileName);
                if (string.IsNullOrEmpty(workingDocDir))
                {
                    workingDocDir = Directory.GetCurrentDirectory();
                }
                try
                {
                    value = Utilities.Win32Util.GetRelativePath(workingDocDir, value);
                }
                catch
                {
                    //ignored
                }
            }
            // An existing F dictionary is edited in place; an F that is absent or not a dictionary
            // is replaced by a new file specification.
            var pFPDFS = m_oDoc.ovo(m_pDict["F"]) as PDFDictionary;
            if (pFPDFS != null)
            {
                PDFFileSpec pfs = new PDFFileSpec(m_oDoc, pFPDFS);
                pfs.Edit(value);
            }
            else
            {
                PDFFileSpec pfs = new PDFFileSpec(m_oDoc, value, true, false);
                m_pDict["F"] = pfs.PDFXrefPtr;
            }
        }

        //pSourcedoc: source document that refers to the target document
        //pTargetdoc: target document that is targeted by the source document
        private void SetTargetChain(Document pSourceDoc, Document pTargetDoc, bool pRelative)
        {
            // A target without a PackageDocument leaves F and T unchanged; the caller still sets D
            // and NewWindow.
            var pkDoc = pTargetDoc.PackageDocument;
            if (pkDoc == null)
            {
                return;
            }

            // With F and T removed, Execute falls back to the action's own file as both source and
            // target.
            if (pTargetDoc == pSourceDoc)
            {
                //Doc self - None
                //no GoTo Target
                m_pDict.Remove("F");
                m_pDict.Remove("T");
                return;
            }

            // docPchainToRoot lists the source and each package above it, nearest first. The
            // target's ancestors are then climbed until one appears in that list. The list is cut
            // just after that common ancestor, and the target-side ancestors seen before it are
            // kept. Example: source S in P1 in root R, and target T in P2 in R. The source chain
            // is [S, P1, R] and the target side is [P2], so the path becomes [S, P1, R, P2, T] and
            // F is removed.
            bool bSkipCurrDir = false;
            var docPchainToRoot = new List<Document>();
            Document d = pSourceDoc;
            docPchainToRoot.Add(d);

            //get package chain from the source doc to root 
            while (d.IsPackageAttachment)
            {
                d = d.ParentPackageDocument.PackageDoc;
                docPchainToRoot.Add(d);
            }

            //check common path
            var docTPacks = new List<Document>();
            d = pTargetDoc;
            while (d.IsPackageAttachment)
            {
                d = d.ParentPackageDocument.PackageDoc;
                int idx = docPchainToRoot.IndexOf(d);
                if (idx >= 0)
                {
                    bSkipCurrDir = true;
                    docPchainToRoot.RemoveRange(idx + 1, docPchainToRoot.Count - (idx+1));
                    break;
                }
                docTPacks.Add(d);
            }
            // Reversed so the target-side packages run from the top down, the order in which the T
            // chain descends.
            docTPacks.Reverse();

            //special case, target doc is a root of the source doc, no need to apply the common path
            if (!pTargetDoc.IsPackageAttachment && docPchainToRoot.IndexOf(pTargetDoc) >= 0)
            {
                bSkipCurrDir = true;
            }
            else
            {
                docTPacks.Add(pTargetDoc);
            }

            //Setup Doc Path
            var docP = new List<Document>();
            if (bSkipCurrDir)
            {
                docP.AddRange(docPchainToRoot);
                docP.AddRange(docTPacks);
                m_pDict.Remove("F");
            }
            else
            {
                // With no shared ancestor the path starts at a file outside the source's package
                // tree, and F names that file. Example: target T attached in an unrelated root Q
                // gives docP = [Q, T], F = Q's file and one R = C step.
                docP = docTPacks;
                if (docP.Count > 0)
                {
                    EditFileSpec(docP[0].FileName, pRelative);
                }
            }

            // Each consecutive pair becomes one T dictionary nested under the previous one. R = P
            // steps to the parent package, and R = C steps into a child. The child is named by
            // attachment name N for document-level attachments, or else by page index P and
            // annotation index A, which are the forms SetTarget reads back.
            PDFDictionary pT = m_pDict;
            for (int i = 1; i < docP.Count; i++)
            {
                var tpDic = new PDFDictionary();
                Document dPre = docP[i - 1], dCur = docP[i];
                if (dPre.ParentPackageDocument != null && dPre.ParentPackageDocument.PackageDoc == dCur)
                {
                    tpDic["R"] = new PDFName("P", false);
                }
                else if (dCur.ParentPackageDocument != null && dCur.ParentPackageDocument.PackageDoc == dPre)
                {
                    tpDic["R"] = new PDFName("C", false);
                    FileAttachment fa = dPre.PackageDocument.FindAttachment(dCur);
                    if (fa.IsDocFileAttachment)
                    {
                        tpDic["N"] = new PDFTextString(fa.Name, true).Encode(PDFStringEncodeEnum.Unicode);
                    }
                    else
                    {
                        tpDic["P"] = new PDFNumber(fa.AnnotationFileAttactment.Page.Index);
                        tpDic["A"] = new PDFNumber(fa.AnnotationFileAttactment.Page.IndexOfAnnotation(fa.AnnotationFileAttactment));
                    }
                }
                pT["T"] = tpDic;
                pT = tpDic;
            }
        }
        
        /// <summary>
        /// Every Edit overload keeps this order. When already added, m_oDoc.ᐁ is called with
        /// m_pDict.ᐂ() first. Then F and T are rewritten, D and NewWindow are set, and m_oDoc.ᐂ
        /// receives the dictionary only on the first edit, recorded by m_bAdded.
        /// </summary>
        public void EditFit(Document pSourceDoc, Document pTargetDoc, Page pPage, bool pRelative)
        {
            if (m_bAdded)
            {
                m_oDoc.ᐁ(m_pDict.ᐂ());
            }
            SetTargetChain(pSourceDoc, pTargetDoc, pRelative);
            m_pDict["D"] = Destination.CreateFit(m_oDoc, pPage);
            SetNewWindow();
            if (!m_bAdded)
            {
                m_oDoc.ᐂ(m_pDict);
                m_bAdded = true;
            }
        }

        /// <summary>
        /// Same sequence, with the fit destination built from a page index instead of a Page.
        /// </summary>
        public void EditFit(Document pSourceDoc, Document pTargetDoc, int pPageIndex, bool pRelative)
        {
            if (m_bAdded)
            {
                m_oDoc.ᐁ(m_pDict.ᐂ());
            }
            SetTargetChain(pSourceDoc, pTargetDoc, pRelative);
            m_pDict["D"] = Destination.CreateFit(m_oDoc, pPageIndex);
            SetNewWindow();
            if (!m_bAdded)
            {
                m_oDoc.ᐂ(m_pDict);
                m_bAdded = true;
            }
        }

        public void EditXYZ(Document pSourceDoc, Document pTargetDoc, Page pPage, PointF pPoint, float pZoom, bool pRelative)
        {
            if (m_bAdded)
            {
                m_oDoc.ᐁ(m_pDict.ᐂ());
            }
            SetTargetChain(pSourceDoc, pTargetDoc, pRelative);
            m_pDict["D"] = Destination.CreateXYZ(m_oDoc, pPage, pPoint.X, pPoint.Y, pZoom);
            SetNewWindow();
            if (!m_bAdded)
            {
                m_oDoc.ᐂ(m_pDict);
                m_bAdded = true;
            }
        }

        public void EditFitH(Document pSourceDoc, Document pTargetDoc, Page pPage, float pTop, bool pRelative)
        {
            if (m_bAdded)
            {
                m_oDoc.ᐁ(m_pDict.ᐂ());
            }
            SetTargetChain(pSourceDoc, pTargetDoc, pRelative);
            m_pDict["D"] = Destination.CreateFitH(m_oDoc, pPage, pTop);
            SetNewWindow();
            if (!m_bAdded)
            {
                m_oDoc.ᐂ(m_pDict);
                m_bAdded = true;
            }
        }

        public void EditFitV(Document pSourceDoc, Document pTargetDoc, Page pPage, float pLeft, bool pRelative)
        {
            if (m_bAdded)
            {
                m_oDoc.ᐁ(m_pDict.ᐂ());
            }
            SetTargetChain(pSourceDoc, pTargetDoc, pRelative);
            m_pDict["D"] = Destination.CreateFitV(m_oDoc, pPage, pLeft);
            SetNewWindow();
            if (!m_bAdded)
            {
                m_oDoc.ᐂ(m_pDict);
                m_bAdded = true;
            }
        }

        public void EditFitR(Document pSourceDoc, Document pTargetDoc, Page pPage, RectangleF pRect, bool pRelative)
        {
            if (m_bAdded)
            {
                m_oDoc.ᐁ(m_pDict.ᐂ());
            }
            SetTargetChain(pSourceDoc, pTargetDoc, pRelative);
            m_pDict["D"] = Destination.CreateFitR(m_oDoc, pPage, pRect);
            SetNewWindow();
            if (!m_bAdded)
            {
                m_oDoc.ᐂ(m_pDict);
                m_bAdded = true;
            }
        }

        /// <summary>
        /// D is stored as an encoded text string, so TargetDestination interprets it as a named
        /// destination in the target document.
        /// </summary>
        public void EditString(Document pSourceDoc, Document pTargetDoc, string pDestination, bool pRelative)
        {
            if (m_bAdded)
            {
                m_oDoc.ᐁ(m_pDict.ᐂ());
            }
            SetTargetChain(pSourceDoc, pTargetDoc, pRelative);
            m_pDict["D"] = new PDFTextString(pDestination).Encode();
            SetNewWindow();
            if (!m_bAdded)
            {
                m_oDoc.ᐂ(m_pDict);
                m_bAdded = true;
            }
        }

        /// <summary>
        /// Read from the preference at edit time; only the actions edited afterwards pick up a
        /// changed setting.
        /// </summary>
        private void SetNewWindow()
        {
            if (PreferenceKeg.ActionSetNewWindow)
            {
                m_pDict["NewWindow"] = new PDFBool(true);
            }
            else
            {
                m_pDict.Remove("NewWindow");
            }
        }
    }
}
