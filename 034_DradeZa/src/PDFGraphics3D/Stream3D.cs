/*
 * Wraps a PDF 3D stream that holds U3D or PRC data, together with its list of views, its default
 * view and its animation style. It is built either from a stream already in a document, which
 * Parse then reads once, or from raw file bytes, which are compressed and added to the document as
 * a new stream. The list of views is kept next to the stream's VA array. The edit methods change
 * both at the same index, and they mark the stream or the array as edited in the document before
 * changing it. GetU3DFile, GetPRCFile and ApplyChanges decompress the stream data to read it or
 * rewrite it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using DradeZa.PDFTypes;
using DradeZa.PDFGraphics;
using System.Security.Cryptography;
using DradeZa.Util;
using DradeZa.Annotations;
using Mirilix.Core.NORTEVEX.U3D;
using Mirilix.Core.NORTEVEX.PRC;
using Mirilix.Core.Utilities.Dependencies;


namespace DradeZa.PDFGraphics3D
{
    public class Stream3D
    {
        private const string KEY_TYPE = "Type";
        private const string KEY_SUBTYPE = "Subtype";
        private const string KEY_VA = "VA";
        private const string KEY_DV = "DV";
        private const string KEY_RESOURCES = "Resources";
        private const string KEY_ONINSTANTIATE = "OnInstantiate";
        private const string KEY_AN = "AN";

        public const string SUBTYPE_U3D = "U3D";
        public const string SUBTYPE_PRC = "PRC";

        /// <summary>
        /// Stays null for a stream taken from a document until Parse reads its Subtype entry.
        /// </summary>
        private string m_sSubType;
        private Annotation3D m_oAnnotation3D;
        private AnimationStyle3D m_oAnimationStyle3D;
        private List<View3D> m_oView3DList;
        private PDFStream m_oPDFStream;
        /// <summary>
        /// Either one of the views in m_oView3DList or, when DV holds an inline dictionary, a
        /// separate view that is not in the list.
        /// </summary>
        private View3D m_oDefaultView3D;
        /// <summary>
        /// Set before the document check in Parse, so Parse runs its body at most once per
        /// instance, even when the document is null.
        /// </summary>
        private bool m_bParsed;
        /// <summary>
        /// True only when the default view comes from an inline DV dictionary. CovertViewToPtr then
        /// skips that view, and CovertViewToPtrDefault handles it instead.
        /// </summary>
        private bool m_bHasHiddenDefaultView;
        /// <summary>
        /// Holds the hex encoding of the data block's ID, which GetMD5 returns.
        /// </summary>
        private string m_sMD5;

        public string SubType
        {
            get { return m_sSubType; }
        }

        public List<View3D> View3DList
        {
            get { return m_oView3DList; }
        }

        private Stream3D(Annotation3D pAnnotation3D)
        {
            m_bParsed = false;
            m_oAnnotation3D = pAnnotation3D;
            m_oAnimationStyle3D = null;
            m_oDefaultView3D = null;
            m_oView3DList = new List<View3D>();
            m_bHasHiddenDefaultView = false;
        }

        /// <summary>
        /// Wraps a stream that already exists. Subtype, views and default view stay unset until
        /// Parse is called.
        /// </summary>
        internal Stream3D(Annotation3D pAnnotation3D, PDFStream pPDFStream) : this(pAnnotation3D)
	    {
            if (pPDFStream != null)
            {
                //build the stream
                m_oPDFStream = pPDFStream;
                PDFString pr = new PDFString(m_oPDFStream.DataBlock.GetID(), PDFStringEncodeEnum.NORMAL);
                m_sMD5 = pr.EncodeHexValue;
            }
	    }

	    /// <summary>
	    /// Reads the whole input into memory, compresses it with Flate, tags it as a 3D stream and
	    /// adds it to the annotation's document.
	    /// </summary>
	    internal Stream3D(Annotation3D pAnnotation3D, Stream pU3DFileStream) : this(pAnnotation3D)
	    {
		    byte[] b = PDFUtil.StreamToBuffer(pU3DFileStream);

            m_oPDFStream = new PDFStream(new PDFBlockStream(b));
            m_oPDFStream.SetFilter(PDFStream.FilterEnum.FLATE_FULLNAME, null); //always compress
            m_oPDFStream.Compress(m_oAnnotation3D.Document); 
		
            // Uses the first three bytes as the subtype, so data that starts with the bytes "PRC"
            // gets subtype PRC. Input of three bytes or fewer falls back to U3D.
            if (b.Length > 3)
            {
                m_sSubType = System.Text.Encoding.UTF8.GetString(b, 0, 3);
            }
            else
            {
                m_sSubType = SUBTYPE_U3D;
            }
		
            m_oPDFStream[KEY_TYPE] = new PDFName("3D",false);
            m_oPDFStream[KEY_SUBTYPE] = new PDFName(m_sSubType,false);

            pAnnotation3D.Document.Add(m_oPDFStream);

            // The ID is taken only after Compress and Document.Add have run on the stream.
            PDFString pr = new PDFString(m_oPDFStream.DataBlock.GetID(), PDFStringEncodeEnum.NORMAL);
            m_sMD5 = pr.EncodeHexValue;
        }

	    internal PDFStream PDFStream
	    {
		    get { return m_oPDFStream; }
	    }

        internal void Parse()
        {
            if (m_oPDFStream != null && !m_bParsed)
            {
                m_bParsed = true;
                Document doc = m_oAnnotation3D.Document;
                if (doc == null)
                    return;
                
                {
                    PDFName name = doc.GetXRefItem(m_oPDFStream[KEY_SUBTYPE]) as PDFName;
                    if (name != null)
                    {
                        m_sSubType = name.Value;
                    }
                }

                m_oAnnotation3D.Document.Documents.DoDebug("3D Subtype", m_sSubType);
                // An unknown subtype is reported, but parsing goes on.
                if (m_sSubType != SUBTYPE_U3D && m_sSubType != SUBTYPE_PRC)
                {
                    PDFUtil.Report.Err("Invalid 3D Stream");
                }

                {
                    // Each VA entry is resolved through the document. Entries that do not resolve
                    // to a dictionary are skipped and are not added to the list.
                    PDFArray a = doc.GetXRefItem(m_oPDFStream[KEY_VA]) as PDFArray;
                    if (a != null)
                    {
                        foreach (PDFObject view in a)
                        {
                            PDFDictionary pview3d = doc.GetXRefItem(view) as PDFDictionary;
                            if (pview3d != null)
                            {
                                m_oView3DList.Add(new View3D(m_oAnnotation3D, pview3d));
                            }

                        }

                    }
                }

                {

                    m_bHasHiddenDefaultView = false;
                    // DV must be read after VA, because the number, string and name forms look up
                    // views in m_oView3DList.
                    PDFObject o = doc.GetXRefItem(m_oPDFStream[KEY_DV]);
                    if (o is PDFDictionary)
                    {
                        m_oDefaultView3D = new View3D(m_oAnnotation3D, o as PDFDictionary);
                        m_bHasHiddenDefaultView = true;
                    }
                    else if (o is PDFNumber)
                    {
                        m_oDefaultView3D = this.GetView3D((o as PDFNumber).ValueInt);
                    }
                    else if (o is PDFString)
                    {
                        m_oDefaultView3D = this.GetView3D((o as PDFString).Value);
                    }
                    else if (o is PDFName)
                    {
                        m_oDefaultView3D = this.GetView3D((o as PDFName).Value);
                    }
                    else
                    {
                        // A DV entry that is missing or of another type falls back to the first
                        // view, or to null when there are no views.
                        m_oDefaultView3D = this.GetView3D(0);
                    }
                }

                {
                    PDFObject r = doc.GetXRefItem(m_oPDFStream[KEY_RESOURCES]);
                }

                {
                    PDFStream r = doc.GetXRefItem(m_oPDFStream[KEY_ONINSTANTIATE]) as PDFStream;
                }

                {
                    PDFDictionary d = doc.GetXRefItem(m_oPDFStream[KEY_AN]) as PDFDictionary;
                    if (d != null)
                    {
                        m_oAnimationStyle3D = new AnimationStyle3D(m_oAnnotation3D, d);
                    }
                }
            }
        }

        /// <summary>
        /// Clamps the index instead of failing. With three views, index 7 returns view 2 and index
        /// -5 returns view 0. Returns null only when the list is empty.
        /// </summary>
        internal View3D GetView3D(int pIndex)
        {

            if (m_oView3DList.Count == 0)
            {
                return null;
            }
            else
            {
                if (m_oView3DList.Count <= pIndex)
                {
                    pIndex = m_oView3DList.Count - 1;
                }

                if (pIndex < 0)
                {
                    pIndex = 0;
                }

                return m_oView3DList[pIndex];
            }
        }

        /// <summary>
        /// "F" and "L" pick the first and last view. Any other name is matched against
        /// ExternalName. An unmatched name falls back to the first view, and an empty list gives
        /// null.
        /// </summary>
        internal View3D GetView3D(string pName)
        {
            switch (pName)
            {
                case "F":
                    if (m_oView3DList.Count > 0)
                    {
                        return m_oView3DList[0]; // return first
                    }
                    return null;
                case "L":   
                    if (m_oView3DList.Count > 0)
                    {
                        return m_oView3DList[m_oView3DList.Count - 1]; // return last
                    }
                    return null;
                default:
                    foreach (View3D v in m_oView3DList)
                    {
                        if (v.ExternalName == pName)
                        {
                            return v;
                        }
                    }
                    break;
            }

            return m_oView3DList.Count > 0 ? m_oView3DList[0] : null;
        }

        /// <summary>
        /// Unlike GetView3D, this returns -1 when no view matches or the list is empty. It does not
        /// fall back to a view.
        /// </summary>
        internal int GetView3DIndex(string pName)
        {
            switch (pName)
            {
                case "F":
                    if (m_oView3DList.Count > 0)
                    {
                        return 0; // return first
                    }
                    break;
                case "L":
                    if (m_oView3DList.Count > 0)
                    {
                        return m_oView3DList.Count - 1; // return last
                    }
                    break;
                default:
                    for (int i = 0; i < m_oView3DList.Count; i++)
                    {
                        if (m_oView3DList[i].ExternalName == pName)
                        {
                            return i;
                        }
                    }
                    break;
            }

            return -1;
        }

        public View3D DefaultView
        {
            get { return m_oDefaultView3D; }
        }

        public List<View3D> Views
        {
            get { return m_oView3DList; }
        }

        public bool ContainsCompressedTessellation { get; set; }
        public bool ContainsUncompressedTessellation { get; set; }
        public bool ContainsTessellationLines { get; set; }
        public bool ContainsCompressedCYRARIA { get; set; }
        public bool ContainsUncompressedCYRARIA { get; set; }
        public bool ContainsMarkups { get; set; }


        public U3DFile GetU3DFile(ref bool pLoadCanceled)
        {
            return new U3DFile(m_oPDFStream.DeCompress(m_oAnnotation3D.Document), ref pLoadCanceled);
        }
        public PRCFile GetPRCFile(ref bool pLoadCanceled)
        {
            // Decompression runs under the stream's SyncRoot lock, so it does not overlap other
            // code that takes the same lock.
            lock (m_oPDFStream.SyncRoot)
            {
                return new PRCFile(m_oPDFStream.DeCompress(m_oAnnotation3D.Document), ref pLoadCanceled);
            }
        }
        /// <summary>
        /// Expects a view whose dictionary is already built. It registers that dictionary with the
        /// document and appends a reference to it both to VA and to m_oView3DList. Returns false
        /// when the dictionary is null, or when the document is remote and 3D markup views are
        /// disabled.
        /// </summary>
        internal bool AddBuiltView3D(View3D pView3D)
        {
            PDFDictionary viewDict = pView3D.Dict;
            if (viewDict != null)
            {
                Document doc = m_oAnnotation3D.Document;

                PDFXRefPtr xrefview = null;

                if (doc.IsRemote)
                {
                    if (doc.RemoteDocument.Enable3DMarkupViews)
                    {
                        xrefview = pView3D.PDFXRefPtr;
                    } else
                    {
                        return false;
                    }
                }

                doc.AddRemote(viewDict);

                xrefview = viewDict.PDFXRefPtr;
                
                PDFArray a = doc.GetXRefItem(m_oPDFStream[KEY_VA]) as PDFArray;
                // With no VA array yet, a new array is stored inline in the stream dictionary.
                if (a == null)
                {
                    doc.EditRemote(m_oPDFStream);
                    a = new PDFArray();
                    a.Add(xrefview);
                    m_oPDFStream[KEY_VA] = a;
                }
                else
                {
                    // An inline VA array is turned into an indirect object, and the stream then
                    // points to it. An array that is already indirect is only marked as edited.
                    if (a.PDFXRefPtr == null)
                    {
                        doc.AddRemote(a);
                        doc.EditRemote(m_oPDFStream);
                        m_oPDFStream[KEY_VA] = a.PDFXRefPtr;
                    }
                    else
                    {
                        doc.EditRemote(a.PDFXRefPtr);
                    }
                        
                    a.Add(xrefview);
                }

                m_oView3DList.Add(pView3D);

                return true;
            }

            return false;
        }

	    internal bool AddView3D(View3D pView3D, bool pAddOnBuild = true)
        {
            pView3D.Build(pAddOnBuild);
            return AddBuiltView3D(pView3D);
        }

        /// <summary>
        /// Rebuilds the replacement view without adding it, then clears the existing dictionary and
        /// merges the new content into it. The VA array keeps its reference at pIndex, while the
        /// list gets a new View3D around the edited dictionary.
        /// </summary>
        internal bool EditView3D(int pIndex, View3D pView3DReplace)
        {
            Document doc = m_oAnnotation3D.Document;
            PDFArray a = doc.GetXRefItem(m_oPDFStream[KEY_VA]) as PDFArray;
            if (a != null && pIndex >= 0 && pIndex < a.Length)
            {
                PDFDictionary viewDict = pView3DReplace.Build(false);
                if (viewDict != null)
                {
                    PDFDictionary dict = doc.GetXRefItem(a[pIndex]) as PDFDictionary;
                    doc.Edit(dict);
                    dict.Clear();
                    dict.Merge(viewDict, true);
                    m_oView3DList.RemoveAt(pIndex);
                    m_oView3DList.Insert(pIndex, new View3D(m_oAnnotation3D, dict));
                    return true;
                }

            }

            return false;
        }

        internal bool EditView3DName(int pIndex)
        {
            Document doc = m_oAnnotation3D.Document;
            PDFArray a = doc.GetXRefItem(m_oPDFStream[KEY_VA]) as PDFArray;
            if (a != null && pIndex >= 0 && pIndex < a.Length)
            {
                // The list and the VA array are indexed with the same pIndex.
                View3D view3d = Views[pIndex];
                if( view3d.BuildName())
                {
                    // The array entry is rewritten only when it no longer points to the view's
                    // dictionary. A dictionary with no reference yet is first added to the
                    // document so that it gets one.
                    if (a[pIndex] != view3d.Dict.PDFXRefPtr)
                    {
                        doc.Edit(a.PDFXRefPtrRoot);
                        a.RemoveAt(pIndex);
                        if (view3d.Dict.PDFXRefPtr == null)
                        {
                            doc.Add(view3d.Dict);
                        }
                        a.Insert(pIndex, view3d.Dict.PDFXRefPtr);
                    }
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Finds the view's list position and removes that position from both VA and the list.
        /// Returns false when the view is not in the list or the position is outside the array.
        /// </summary>
        internal bool DeleteView3D(View3D pView3d)
        {
            PDFArray a = m_oAnnotation3D.Document.GetXRefItem(m_oPDFStream[KEY_VA]) as PDFArray;
            if (a != null)
            {
                int pIndex = m_oView3DList.IndexOf(pView3d);
                if (pIndex >=0 && pIndex < a.Length)
                {
                    m_oAnnotation3D.Document.Edit(a.PDFXRefPtrRoot);
                    a.RemoveAt(pIndex);
                    m_oView3DList.RemoveAt(pIndex);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Moves a view so that it ends up before the item that was at pDestIndex. From [A,B,C,D],
        /// moving B to 3 removes B, lowers the index to 2 and gives [A,C,B,D]. Moving B to 4
        /// appends it, which gives [A,C,D,B].
        /// </summary>
        internal bool EditView3DOrder(View3D pSrcView, int pDestIndex)
        {
            PDFArray a = m_oAnnotation3D.Document.GetXRefItem(m_oPDFStream[KEY_VA]) as PDFArray;
            if (a != null)
            {
                int pIndex = m_oView3DList.FindIndex(0, m_oView3DList.Count, x => x == pSrcView);
                if (pIndex >= 0 && pIndex < a.Length && pDestIndex >= 0)
                {
                    m_oAnnotation3D.Document.Edit(a.PDFXRefPtrRoot);
                    View3D v = m_oView3DList[pIndex];
                    a.RemoveAt(pIndex);
                    m_oView3DList.RemoveAt(pIndex);
                    // Removing the source first shifts every later item down by one, so a
                    // destination after the source must be lowered by one.
                    if (pIndex < pDestIndex)
                    {
                        pDestIndex--;
                    }

                    if (v.Dict.PDFXRefPtr == null)
                    {
                        m_oAnnotation3D.Document.Add(v.Dict);
                    }


                    if (pDestIndex >= a.Length)
                    {
                        a.Add(v.Dict.PDFXRefPtr);
                        m_oView3DList.Add(v);
                    }
                    else
                    {
                        a.Insert(pDestIndex, v.Dict.PDFXRefPtr);
                        m_oView3DList.Insert(pDestIndex, v);
                    }
                        return true;
                    
                }
            }
            return false;

        }

        /// <summary>
        /// Finds the view by InternalName and replaces its VA entry with the reference that the
        /// view's own CovertViewToPtr produces. An inline VA array is made indirect first. Returns
        /// false for the hidden default view, or when no name matches.
        /// </summary>
        internal bool CovertViewToPtr(View3D pView3D)
        {


            if (pView3D != m_oDefaultView3D || !m_bHasHiddenDefaultView)
            {
                int pIndex = 0;
                foreach (View3D v in m_oView3DList)
                {
                    
                    {
                        if (v.InternalName == pView3D.InternalName)
                        {
                            Document doc = m_oAnnotation3D.Document;

                            pView3D.CovertViewToPtr();

                            PDFArray a = doc.GetXRefItem(m_oPDFStream[KEY_VA]) as PDFArray;
                            if (a.PDFXRefPtr == null)
                            {
                                doc.Add(a);
                                doc.Edit(m_oPDFStream);
                                m_oPDFStream[KEY_VA] = a.PDFXRefPtr;
                            }
                            doc.Edit(a);
                            a[pIndex] = pView3D.PDFXRefPtr;

                            return true;
                        }

                        pIndex++;
                    }



                }
            }


            return false;
        }

        /// <summary>
        /// Acts only when the DV entry is held as a dictionary. It then stores in DV the reference
        /// that the view returns.
        /// </summary>
        internal bool CovertViewToPtrDefault(View3D pView3D)
        {

            if (m_oPDFStream[KEY_DV] is PDFDictionary)
            {

                m_oAnnotation3D.Document.Edit(m_oPDFStream);
                m_oPDFStream[KEY_DV] = pView3D.CovertViewToPtr();


                return true;
            }

            return false;
        }

        internal string GetMD5()
        {
            return m_sMD5;
        }

        /// <summary>
        /// With pReplaceViews, VA and the list are cleared first, so the first AddView3D creates a
        /// fresh VA array. Otherwise the new views are appended after the existing ones.
        /// </summary>
        internal void SetViews(bool pReplaceViews, List<View3D> pNewViews)
        {
            if (pReplaceViews)
            {
                m_oAnnotation3D.Document.Edit(m_oPDFStream);
                m_oPDFStream.Remove(KEY_VA);
                m_oView3DList.Clear();
            }

            foreach (View3D view3d in pNewViews)
            {
                this.AddView3D(view3d);
            }

        }

        /// <summary>
        /// Builds a new VA array in the order of pViews. Views with no reference yet go through
        /// AddView3D. Views that have one are rebuilt in place.
        /// </summary>
        internal void UpdateViewList(List<View3D> pViews)
        {
            PDFArray a = new PDFArray();
            foreach (View3D view3d in pViews)
            {
                if (view3d.Dict.PDFXRefPtr == null)
                {
                    this.AddView3D(view3d);
                } else
                {
                    view3d.Build(false);
                }
                a.Add(view3d.Dict.PDFXRefPtr);
            }

            m_oAnnotation3D.Document.Edit(m_oPDFStream);
            m_oPDFStream[KEY_VA] = a;

            // The caller's list object itself becomes the stored list, so later changes made
            // through either reference are seen by both.
            m_oView3DList = pViews;
        }

        /// <summary>
        /// Uses the U3DFileSkeleton object to update the U3DFile stream and
        /// then sets it to the Annotion3D
        /// </summary>
        public  void ApplyChanges(U3DFileSkeleton skeleton)
        {
            // Decompresses the current U3D data and writes the changed version into memory. Only
            // then does it start a document transaction, mark the stream as edited and recompress
            // it from the new data.
            using (Stream streamIn = m_oPDFStream.DeCompress(m_oAnnotation3D.Document))
            {


                using (MemoryStream streamOut = new MemoryStream())
                {
                    U3DFile u3DFile = new U3DFile(UtilitiesFactory.Worker.CreateFileSourceFactory(), skeleton);
                    u3DFile.WriteExtraFace = false;
                    u3DFile.ApplyChanges(streamIn, streamOut);

                    m_oAnnotation3D.Document.TransactionStart("*");

                    // TransactionEnd runs in the finally block, so the transaction is closed even
                    // when Edit or Compress throws.
                    try
                    {
                        m_oAnnotation3D.Document.Edit(m_oPDFStream);

                        m_oPDFStream.Compress(m_oAnnotation3D.Document, streamOut);

                    }
                    finally
                    {
                        m_oAnnotation3D.Document.TransactionEnd();
                    }
                }
            }
        }

    }
}
