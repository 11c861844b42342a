using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.IO;
using System.Text;

namespace DradeZa.PDFTypes
{
    /// <summary>
    /// The PDFArray class is used to held, parse, and write arrays in pdf data.
    /// </summary>
    internal class PDFArray : PDFObject, IEnumerable<PDFObject>, IEnumerable
    {
        #region STATIC

        /// <summary>
        /// Given some PDF array data and a position marker, this function will return an array object.
        /// When parsing a PDF array data, the caller should provide a marker with the value of the
        /// start of the array. After this operation, the marker will now return the next element 
        /// in pdf data past the array.
        /// </summary>
        /// <param name="pData">String with PDF data.</param>
        /// <param name="pMarker">Position holder for where PDFArray should start parsing.</param>
        /// <returns>Array object for the caller.</returns>
        public static PDFArray ParseData(PDFBlock pData, ref int pMarker)
        {
            // Parsing starts at the first '[' at or after the marker and leaves the marker just
            // past the closing ']'.
            PDFArray pArr = new PDFArray();
            pArr.Parse(pData, ref pMarker);
            return pArr;
        }

        public static PDFArray FromMatrix(Matrix pMatrix)
        {
            // The six elements follow the matrix's affine order, which matches the PDF form [a b c
            // d e f].
            float[] a = pMatrix.Elements;
            return new PDFArray { a[0], a[1], a[2], a[3], a[4], a[5] };
        }

        #endregion
        #region CONSTRUCTORS
        /// <summary>
        /// Constructor without any given elements
        /// </summary>
        public PDFArray()
        {
            work_list = new List<PDFObject>();
        }
        /// <summary>
        /// Parsing constructor.
        /// </summary>
        /// <param name="pData"></param>
        public PDFArray(PDFBlock pData)
        {
            work_list = new List<PDFObject>();
            int marker = 0;
            Parse(pData, ref marker);
        }

        /// <summary>
        /// Constructor for filling an array with an array of objects
        /// </summary>
        /// <param name="pData"></param>
        public PDFArray(PDFObject[] pData)
        {
            // The list copies the given references, so the items are shared with the caller and
            // are re-parented to this array.
            work_list = new List<PDFObject>(pData);
            foreach (PDFObject item in work_list)
            {
                if (item != null)
                    item.PDFParentObj = this;
            }
        }

        #endregion
        #region PROPERTIES

        internal PDFObject mozParent;
        internal override PDFObject PDFParentObj
        {
            get { return mozParent; }
            set { mozParent = value; }
        }

        /// <summary>
        /// For parent tracking
        /// </summary>
        internal override bool SupportsParentTracking
        {
            get { return true; }
        }

        #endregion
        #region METHODS

        #region PDFObject Members

        /// <summary>
        /// Makes a deep copy of this object.
        /// </summary>
        /// <returns></returns>
        public override PDFObject Clone()
        {
            PDFArray pNew = new PDFArray();
            foreach (PDFObject item in this)
            {
                // Every item is cloned and attached to the new array, so the copy shares no
                // element objects with the source.
                PDFObject pNewVal = item.Clone();
                pNew.Add(pNewVal);
                pNewVal.PDFParentObj = pNew;
            }
            return pNew;
        }

        #endregion
        #region IPDFAssignable Members

        /// <summary>
        /// Adds an object to the existing array.
        /// </summary>
        /// <param name="pData">Input to be added.</param>
        public void Add(PDFObject pData)
        {
            work_list.Add(pData);
            // Parent tracking relies on each inserted element pointing back to this array, so
            // every add path also sets the parent.
            pData.PDFParentObj = this;
        }

        /// <summary>
        /// Adds a new Num object with integer data to the array.
        /// </summary>
        /// <param name="pData">Data input to be added.</param>
        public void Add(int pData)
        {
            PDFNumber nObj = new PDFNumber(pData);
            work_list.Add(nObj);
            nObj.PDFParentObj = this;
        }

        /// <summary>
        /// Add a new Num object with float data to the array.
        /// </summary>
        /// <param name="pData">Data input to be added.</param>
        public void Add(float pData)
        {
            PDFNumber nObj = new PDFNumber(pData);
            work_list.Add(nObj);
            nObj.PDFParentObj = this;
        }

        /// <summary>
        /// Add a new String object to the array.
        /// </summary>
        /// <param name="pData">Data input to be added.</param>
        public void Add(string pData)
        {
            PDFString sObj = new PDFString(pData, PDFStringEncodeEnum.None);
            work_list.Add(sObj);
            sObj.PDFParentObj = this;
        }

        /// <summary>
        /// Add a new Boolean object to the array.
        /// </summary>
        /// <param name="pData"></param>
        public void Add(bool pData)
        {
            PDFBool bObj = new PDFBool(pData);
            work_list.Add(bObj);
            bObj.PDFParentObj = this;
        }

        private List<PDFObject> work_list;

        public int Length { get { return work_list.Count; } }

        public PDFObject this[int pIndex]
        {
            get
            {
                return work_list[pIndex];
            }
            set
            {
                work_list[pIndex] = value;
                if (value != null)
                    value.PDFParentObj = this;
            }
        }

        /// <summary>
        /// Parses header for the object type, and then the Data value.
        /// </summary>
        /// <param name="pData">PDF data stream.</param>
        /// <param name="pMarker">Current position marker.</param>
        public void Parse(PDFBlock pData, ref int pMarker)
        {
            int markerTemp = -1;
            int ArrayEnd = -1;

            // The closing bracket is searched first from the start of the contents; a nested
            // array, dictionary or string may contain its own ']', so the end is searched again
            // after each such element.
            markerTemp = pData.IndexOf((byte)'[', pMarker);
            pMarker = markerTemp + 1;

            ArrayEnd = pData.IndexOf((byte)']', pMarker);

            while (true)
            {
                // Whitespace is skipped before the end check so that a marker resting on spaces
                // before ']' still ends the loop.
                if (char.IsWhiteSpace((char)pData.ᐁ(pMarker)))
                {
                    pMarker++;
                    continue;
                }
                // The loop stops once the marker reaches the current closing bracket; anything
                // parsed past it is never examined.
                if (ArrayEnd <= pMarker)
                    break;

                PDFObject objParsed = PDFObject.ParseData(pData, ref pMarker);
                if (objParsed is PDFDictionary ||
                    objParsed is PDFArray ||
                    objParsed is PDFString)
                {
                    ArrayEnd = pData.IndexOf((byte)']', pMarker);
                }
                work_list.Add(objParsed);
                objParsed.PDFParentObj = this;
            }

            // After the loop the marker is moved past the closing bracket so that the caller
            // resumes parsing after the array.
            ArrayEnd = pData.IndexOf((byte)']', pMarker);
            pMarker = ArrayEnd + 1;
        }
        /// <summary>
        /// Formats the current array into a nice string.
        /// </summary>
        /// <param name="pIndent">Number of spaces to indent.</param>
        /// <returns>Well formatted string</returns>
        public override string ToFormatedPDFString(int pIndent, bool pShowPointerHints)
        {
            StringBuilder pStr = new StringBuilder();
            pStr.Append('[');
            bool firstrun = true;
            foreach (PDFObject item in work_list)
            {
                if (!firstrun)
                {
                    // No space is written before dictionaries, arrays, names or strings because
                    // their opening delimiter already separates them from the previous token;
                    // numbers and other bare tokens need one.
                    if (!(item is PDFDictionary || item is PDFArray ||
                       item is PDFName || item is PDFString)) pStr.Append(' ');
                }
                else firstrun = false;
                pStr.Append(item.ToFormatedPDFString(0, pShowPointerHints));
            }
            pStr.Append(']');
            return pStr.ToString();
        }

        public override string ToPDFString()
        {
            StringBuilder pStr = new StringBuilder();
            pStr.Append('[');
            bool firstrun = true;
            foreach (PDFObject item in work_list)
            {
                if (!firstrun)
                {
                    if (!(item is PDFDictionary || item is PDFArray ||
                       item is PDFName || item is PDFString)) pStr.Append(' ');
                }
                else firstrun = false;
                pStr.Append(item.ToPDFString());
            }
            pStr.Append(']');
            return pStr.ToString();
        }

        /// <summary>
        /// Writes the same layout as ToPDFString directly to the stream, so the separator rules of
        /// both must stay in step.
        /// </summary>
        public override void ToPDFStream(Document pDoc, Stream pStream)
        {
            pStream.WriteByte((byte)'[');
            bool firstrun = true;
            foreach (PDFObject item in work_list)
            {
                if (!firstrun)
                {
                    if (!(item is PDFDictionary || item is PDFArray ||
                       item is PDFName || item is PDFString)) pStream.WriteByte((byte)' ');
                }
                else firstrun = false;
                item.ToPDFStream(pDoc, pStream);
            }
            pStream.WriteByte((byte)']');
        }

        #endregion
        #region IEnumerable Members

        /// <summary>
        /// Iterates by index over the live list, so changes made during enumeration are not
        /// detected.
        /// </summary>
        public IEnumerator<PDFObject> GetEnumerator()
        {
            for (int i = 0; i < work_list.Count; i++)
            {
                yield return work_list[i];
            }
        }

        System.Collections.IEnumerator
           System.Collections.IEnumerable.GetEnumerator()
        {
            for (int i = 0; i < work_list.Count; i++)
            {
                yield return work_list[i];
            }
        }


        #endregion

        internal void RemoveAt(int pIndex)
        {
            work_list.RemoveAt(pIndex);
        }

        internal bool Remove(PDFObject item)
        {
            return work_list.Remove(item);
        }

        /// <summary>
        /// Arrays are equal only when they have the same length and every element compares equal in
        /// order, item by item through each element's own CompareData.
        /// </summary>
        public override bool CompareData(PDFObject pData)
        {
            PDFArray other = pData as PDFArray;
            if (other == null) return false;

            int promiseLen = Length;
            //If the array lengths aren't the same then don't bother,
            //they must not be the same
            if (other.Length != promiseLen) return false;

            for (int i = 0; i < promiseLen; i++)
            {
                if (!work_list[i].CompareData(other.work_list[i])) return false;
            }
            return true;
        }

        public override string ToString()
        {
            return ToFormatedPDFString(0, true);
        }

        internal bool Contains(PDFObject a)
        {
            return work_list.Contains(a);
        }

        internal int IndexOf(PDFObject a)
        {
            return work_list.IndexOf(a);
        }

        internal void Insert(int a, PDFObject b)
        {
            work_list.Insert(a, b);
            if (b != null)
                b.PDFParentObj = this;
        }

        /// <summary>
        /// Only the first occurrence of the old object is replaced; when it is not found the array
        /// is left unchanged.
        /// </summary>
        public void Replace(PDFObject pPDFObjOld, PDFObject pPDFObjNew)
        {
            int index = work_list.IndexOf(pPDFObjOld);
            if (index > -1)
            {
                work_list.RemoveAt(index);
                work_list.Insert(index, pPDFObjNew);

                if (pPDFObjNew != null)
                    pPDFObjNew.PDFParentObj = this;
            }
        }

        internal void Clear()
        {
            work_list.Clear();
        }

        internal void Reverse()
        {
            work_list.Reverse();
        }

        internal void AddClones(PDFArray pSourceArr)
        {
            // A null or empty source adds nothing.
            if (pSourceArr == null || pSourceArr.Length <= 0) return;
            foreach (PDFObject item in pSourceArr)
            {
                PDFObject nObj = item.Clone();
                work_list.Add(nObj);
                nObj.PDFParentObj = this;
            }
        }

        internal static PDFObject DeepCopy(Document arg, PDFArray arg2)
        {
            PDFArray newArray = new PDFArray();
            foreach (PDFObject item in arg2)
            {
                // Each element is resolved through the document before copying, so indirect
                // references are replaced by copies of their targets.
                PDFObject obj = arg.ovo(item);
                PDFObject clone = null;
                if (obj is PDFStream)
                {
                    // Any stream element causes the whole copy to return null instead of a partial
                    // array.
                    return null;
                }
                else if (obj is PDFDictionary)
                {
                    clone = PDFDictionary.ᐁ(arg, obj as PDFDictionary);
                }
                else if (obj is PDFArray)
                {
                    clone = PDFArray.DeepCopy(arg, obj as PDFArray);
                    if (clone == null)
                        return null;
                }
                else if (obj != null)
                {
                    clone = obj.Clone();
                }
                // Elements that resolve to null are dropped, so the copy can be shorter than the
                // source.
                if (clone != null)
                {
                    newArray.work_list.Add(clone);
                    clone.PDFParentObj = newArray;
                }
            }
            return newArray;
        }
        #endregion
    }
}
