/*
 * Manages PDF object streams, which pack many non-stream objects into one compressed stream, both
 * by parsing an existing stream into its objects and by gathering objects for writing a new one.
 * Each instance keeps a map from object number to cross-reference entry. Once a stream is no
 * longer dirty, new objects go to a child stream created on demand, and a full stream passes them
 * on the same way, which forms a chain linked by Parent and Child. Close(bool) turns the collected
 * objects into the stream's header and body and registers it with the document, and until then the
 * stream carries a negative placeholder number.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace DradeZa.PDFTypes.Extended
{
    // THIS IS AN INTERNAL CLASS, DO NOT MODIFY
    /// <summary>
    /// Represents a PDF Object Stream Dictionary and all of the objects store in it
    /// </summary>
    internal class PDFObjectStream
    {
        /// <summary>
        /// Shared by all documents and decremented once per new stream, so unsaved streams get -1,
        /// -2, -3 and never collide with real object numbers, which are positive.
        /// </summary>
        private static int _sObjNumSeed = -1; // Start at -1 and count backwards

        private Document _Document;
        private PDFStream _Stream;
        /// <summary>
        /// True while the stream is still collecting objects and has not been written; a clean
        /// stream sends every new object to its child.
        /// </summary>
        private bool _Dirty;
        private PDFXRefPtr _XRefPtr;
        private int _ObjNum;
        private PDFObjectStream _Parent;
        private PDFObjectStream _Child;
        /// <summary>
        /// Keyed by object number, so adding the same number twice replaces the entry instead of
        /// adding another.
        /// </summary>
        private Dictionary<int, PDFXRef> _Objects;

        /// <summary>
        /// Wraps a stream that already exists in the document, so it starts clean and keeps the
        /// real object number from its pointer.
        /// </summary>
        internal PDFObjectStream(Document pDoc, PDFStream pStream, PDFXRefPtr pXRefPtr)
        {
            _Document = pDoc;
            _Stream = pStream;
            _XRefPtr = pXRefPtr;
            _ObjNum = _XRefPtr.Index;
            _Parent = null;
            _Child = null;
            _Objects = new Dictionary<int, PDFXRef>();
            _Dirty = false;
        }

        /// <summary>
        /// Creates an empty stream that will follow pParent in the chain.
        /// </summary>
        internal PDFObjectStream(Document pDoc, PDFObjectStream pParent)
        {
            _Document = pDoc;
            _Stream = new PDFStream();
            _Stream["Type"] = new PDFName("ObjStm", false);
            _XRefPtr = null;
            _ObjNum = _sObjNumSeed--;
            _Parent = pParent;
            if (_Parent != null)
            {
                // Extends is written only when the parent already has a real cross-reference
                // pointer, that is, after the parent has been closed.
                if (_Parent._XRefPtr != null)
                {
                    _Stream["Extends"] = _Parent._XRefPtr;
                }
            }
            _Child = null;
            _Objects = new Dictionary<int, PDFXRef>();
            _Dirty = true;
        }

        /// <summary>
        /// Creates an empty, dirty stream with no parent and a new placeholder number.
        /// </summary>
        internal PDFObjectStream(Document pDoc)
        {
            _Document = pDoc;
            _Stream = new PDFStream();
            _Stream["Type"] = new PDFName("ObjStm", false);
            _XRefPtr = null;
            _ObjNum = _sObjNumSeed--;
            _Parent = null;
            _Child = null;
            _Objects = new Dictionary<int, PDFXRef>();
            _Dirty = true;
        }

        internal int ObjNum
        {
            get
            {
                return _ObjNum;
            }
        }

        /// <summary>
        /// Looks the entry up by pXRef.Index, so a number not held here throws KeyNotFoundException
        /// from the dictionary indexer.
        /// </summary>
        internal PDFObject GetObject(PDFXRef pXRef)
        {
            PDFXRef innerXRef = _Objects[pXRef.Index];
            return innerXRef.GetObject(_Document);
        }

        /// <summary>
        /// Applies the same tests as AddObject but changes nothing, so callers can ask before
        /// moving an object.
        /// </summary>
        internal static bool AllowCompression(Document pDoc, PDFXRef pXref)
        {
            if (pXref == null)
            {
                return false;
            }

            if (!pXref.AllowCompression)
            {
                return false;
            }

            if (pXref.ItemType == 'n' && pXref.Generation != 0)
            {
                return false;
            }

            // PDF 1.6 Specification:
            // 7.5.7 Object Streams: Any object in a compressed object stream may not have a generation number other 
            // than zero, nor may it be a stream object or the encryption dictionary

            PDFObject obj = pXref.GetObject(pDoc);
            if (obj == null)
            {
                return false;
            }

            // Numbers are refused here along with streams.
            if (obj is PDFStream || obj is PDFNumber)
            {
                return false;
            }

            return true;
        }

        internal bool AddObject(PDFXRef pXRef)
        {
            if (pXRef == null)
            {
                return false;
            }

            PDFObject obj = pXRef.GetObject(_Document);
            if (obj == null)
            {
                return false;
            }

            // PDF 1.6 Specification:
            // 7.5.7 Object Streams: Any object in a compressed object stream may not have a generation number other 
            // than zero, nor may it be a stream object or the encryption dictionary
            if (!pXRef.AllowCompression || (pXRef.ItemType == 'n' && pXRef.Generation != 0) || (obj is PDFStream || obj is PDFNumber))
            {
                // Caução: Now we check if the object is appropriate for compression, if not change the ItemType to 'n' so when we save
                // we don't try to move this object into an object stream.
                pXRef.UnAssign();
                return false;
            }

            // Only objects that pass every test above reach the real insert, and refused ones have
            // been unassigned so they are saved outside any object stream.
            return _AddObject(pXRef);
        }

        /// <summary>
        /// The child is made once and also registered in the document's list of object streams, so
        /// it is closed and written along with the others.
        /// </summary>
        private bool AddObjectToChild(PDFXRef pXRef)
        {
            if (_Child == null)
            {
                _Child = new PDFObjectStream(_Document, this);
                _Document.docClass.objstms.Add(_Child);
            }

            return _Child._AddObject(pXRef);
        }

        private bool _AddObject(PDFXRef pXRef)
        {
            // A clean stream has already been written, so anything new must go into the child.
            if (!_Dirty)
            {
                return AddObjectToChild(pXRef);
            }

            // A replacement does not count toward the limit, so a full stream can still update an
            // object it holds.
            if (_Objects.ContainsKey(pXRef.Index))
            {
                _Objects[pXRef.Index] = pXRef;
                return true;
            }

            // The PDF specification recommends no more than 100 objects per object stream.
            if (_Objects.Count >= 100)
            {
                // A full child passes the object to its own child in the same way, so the chain
                // grows one stream per 100 objects.
                return AddObjectToChild(pXRef);
            }

            // On a new stream _ObjNum is still the negative placeholder, and Close later sets each
            // entry to the real number.
            pXRef.SetObjStmXRefPtr((long)_ObjNum);

            _Objects[pXRef.Index] = pXRef;

            return true;
        }

        internal void RemoveObject(PDFXRef pXRefInner)
        {
            if (pXRefInner == null)
            {
                return;
            }

            if (_Objects.ContainsKey(pXRefInner.Index))
            {
                _Objects.Remove(pXRefInner.Index);
                pXRefInner.UnAssign();
            }
        }

        /// <summary>
        /// Parses an ObjStm stream into 'z' entries and returns false for any other stream. The
        /// header holds N pairs of numbers, read here with the first of each pair stored in offset
        /// and the second in index. objOffsetMap is keyed by index, and _Objects by offset.
        /// </summary>
        internal bool UncompressObjectStream()
        {
            if (_Stream != null && _Stream.ContainsKey("Type") && (_Stream["Type"] as PDFName).Value == "ObjStm")
            {
                int offset;
                int index;
                int n = (_Stream["N"] as PDFNumber).ValueInt;
                int first = (_Stream["First"] as PDFNumber).ValueInt;

                Stream pStream = _Stream.DeCompress(_Document);

                // Reads exactly First bytes, the header, so later reads start at the first
                // object's data.
                string s = PDFObject.ReadBlock(pStream, first).ToString();
                string[] objNumList = s.Split(PDFObject.dnc, System.StringSplitOptions.RemoveEmptyEntries);

                // N is clamped to between 0 and the number of whole pairs in the header. For
                // example, N=5 with a header of "10 0 11 25" gives n=2.
                if (n < 0)
                {
                    n = 0;
                }
                if (n > objNumList.Length / 2)
                {
                    n = objNumList.Length / 2;
                }

                Dictionary<int, int> objOffsetMap = new Dictionary<int, int>();
                for (int i = 0; i < n; ++i)
                {
                    offset = int.Parse(objNumList[i * 2]);
                    index = int.Parse(objNumList[i * 2 + 1]);

                    objOffsetMap[index] = offset;
                }

                List<int> indexes = new List<int>(objOffsetMap.Keys);
                indexes.Sort();
                if (indexes.Count == 0)
                {
                    return true;
                }
                // Skips any bytes before the object at the lowest index.
                if (indexes[0] > 0)
                {
                    PDFObject.ReadBlock(pStream, indexes[0]);
                }
                for (int i = 0; i < indexes.Count - 1; ++i)
                {
                    // Each object's length is the gap to the next index in sorted order. For
                    // example, with indexes 0 and 25, the first object is 25 bytes and the last
                    // one is read to the end of the stream.
                    int length = indexes[i + 1] - indexes[i];
                    PDFBlock block = PDFObject.ReadBlock(pStream, length);
                    PDFObject obj = PDFObject.ParseData(block);
                    offset = objOffsetMap[indexes[i]];

                    PDFXRef xref = new PDFXRef(offset, 'z', obj);
                    _Objects[offset] = xref;
                }

                PDFBlock lastBlock = PDFObject.ReadBlock(pStream);
                PDFObject lastObj = PDFObject.ParseData(lastBlock);
                offset = objOffsetMap[indexes[indexes.Count - 1]];
                PDFXRef lastXRef = new PDFXRef(offset, 'z', lastObj);
                _Objects[offset] = lastXRef;

                return true;
            }
            return false;
        }

        /// <summary>
        /// Writes this stream if it is dirty or pForce is set, and otherwise hands the call to the
        /// child. It returns true only when this stream was actually written.
        /// </summary>
        internal bool Close(bool pForce)
        {
            if (!_Dirty && !pForce)
            {
                if (_Child != null)
                {
                    return _Child.Close(pForce);
                }

                return false;
            }

            // This object stream file must have at least one object to compress
            if (_Objects.Count == 0)
            {
                // An empty stream is not written and stays dirty.
                return false;
            }

            // Adding the stream to the document replaces the negative placeholder with a real
            // object number.
            _XRefPtr = _Document._AddObject(_Stream, false).GetXRefPtr();
            _ObjNum = _XRefPtr.Index;

            StringBuilder index = new StringBuilder();
            MemoryStream stream = new MemoryStream();

            List<int> xrefNums = new List<int>(_Objects.Keys);
            xrefNums.Sort();

            // Objects are written in ascending object number, and generation counts up from 0, so
            // each entry records its position in the stream.
            ushort generation = 0;
            foreach (int i in xrefNums)
            {
                PDFXRef xref = _Document.FindAndSetXRef(_Objects[i].GetXRefPtr());
                xref.SetObjStmXRefPtr(_ObjNum);
                index.Append(xref.Index);
                index.Append(' ');
                index.Append(stream.Length);
                index.Append(' ');
                xref.SetGeneration(generation++);

                PDFObject obj = xref.GetObject(_Document);
                obj.ToPDFStream(_Document, stream);
                stream.WriteByte((byte)' ');
            }
            
            _Stream["Type"] = new PDFName("ObjStm", false);
            _Stream["N"] = new PDFNumber(_Objects.Count);
            // The header holds only digits and spaces, so its character count equals its byte
            // length, which gives the offset of the first object.
            _Stream["First"] = new PDFNumber(index.Length);

            MemoryStream cmpStream = new MemoryStream();
            PDFObject.WriteData(cmpStream, index.ToString());
            stream.WriteTo(cmpStream);

            _Stream.SetFilter(PDFStream.FilterEnum.FLATE_FULLNAME, null);
            _Stream.Compress(_Document, cmpStream);

            // Clearing the flag makes later AddObject calls create or use a child instead of
            // changing written data.
            _Dirty = false;
            return true;
        }

        /// <summary>
        /// Only a dirty stream that holds the old number drops it and asks every ancestor to switch
        /// to the new entry. A clean stream hands the call down the chain.
        /// </summary>
        internal bool ReassignXRef(PDFXRef pOldXRef, PDFXRef pNewXRef)
        {
            if (_Dirty)
            {
                if (_Objects.ContainsKey(pOldXRef.Index))
                {
                    _Objects.Remove(pOldXRef.Index);
                    if (_Parent != null)
                    {
                        _Parent.DoReassign(pOldXRef, pNewXRef);
                    }
                    return true;
                }
            }
            else if (_Child != null)
            {
                return _Child.ReassignXRef(pOldXRef, pNewXRef);
            }

            return false;
        }

        /// <summary>
        /// Recurses to the topmost ancestor first, then replaces the entry in each stream that
        /// holds the old number on the way back.
        /// </summary>
        private bool DoReassign(PDFXRef pOldXRef, PDFXRef pNewXRef)
        {
            if (_Parent != null)
            {
                _Parent.DoReassign(pOldXRef, pNewXRef);
            }

            if (_Objects.ContainsKey(pOldXRef.Index))
            {
                _Objects[pOldXRef.Index] = pNewXRef;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Discards an unwritten stream that is last in the chain, unlinks it from its parent and
        /// clears its references. It returns false for a clean stream or one that has a child.
        /// </summary>
        internal bool Close()
        {
            if (_Dirty)
            {
                if (_Child != null)
                {
                    return false;
                }

                if (_Parent != null)
                {
                    _Parent._Child = null;
                }

                _Parent = null;
                _Document = null;
                _Stream = null;
                _Dirty = false;
                _XRefPtr = null;
                _ObjNum = 0;
                _Child = null;

                return true;
            }

            return false;
        }
    }
}
