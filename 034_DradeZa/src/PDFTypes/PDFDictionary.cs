/*
 * Stores PDF dictionary entries as a map from key to object, and parses, writes, compares, merges,
 * diffs and copies them. Parsing scans for "/" names between "<<" and ">>" and hands each value to
 * PDFObject.ParseData. Every value stored by the add, set and parse paths gets this dictionary as
 * its parent through SetPDFParentObj, which PDFKeyObject.Key later uses to build paths.
 * ToPDFString and both ToPDFStream overloads skip null values and put a space after a name only
 * when the value lacks its own opening delimiter. The two CopyFlatten methods build standalone
 * copies with references resolved.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using DradeZa.FDF;
using DradeZa.PDFTypes;
using DradeZa.Util;

namespace DradeZa.PDFTypes
{
    /// <summary>
    /// A PDF NameValue Type Dictonary Object
    /// <p>
    /// This class implements the PDF data type PDFDictonary.
    /// </p> 
    /// </summary>
    public class PDFDictionary : PDFKeyObject
    {
        /// <summary>
        /// The string forms of the delimiters build text output, and the byte forms drive parsing
        /// and stream output.
        /// </summary>
        internal const string BEGIN_MARK_STRING = "<<";
        internal const string END_MARK_STRING = ">>";

        private static byte[] BEGIN_MARK = PDFUtil.StrToByte(BEGIN_MARK_STRING);
        private static byte[] END_MARK = PDFUtil.StrToByte(END_MARK_STRING);
        
        /// <summary>
        /// The indexer can store null values; the writers below skip or report them rather than
        /// write them.
        /// </summary>
        protected Dictionary<string, PDFObject> m_oData;

        /******
        * Factory method
        *****/
        public static PDFDictionary ParseData( PDFBlockStream pData,
            ref int pMarker )
        {
            var mObj = new PDFDictionary();
            // Returns null when no closing ">>" is found, with pMarker already moved by Parse.
            if ( mObj.Parse( pData, ref pMarker ) )
                return mObj;
            return null;
        }

        /****
        * default ctor
        ****/
        public PDFDictionary()
        {
            m_oData = new Dictionary<string, PDFObject>();
        }

        /*****
        * Ctor from data stream
        *****/
        public PDFDictionary( PDFBlockStream pData )
        {
            m_oData = new Dictionary<string, PDFObject>();
            // Parses from offset 0 of the block; entries read before a missing ">>" are kept.
            int marker = 0;
            Parse( pData, ref marker );
        }

        public override PDFObject Clone()
        {
            var mObj = new PDFDictionary();
            CloneData( mObj );
            return mObj;
        }

        /// <summary>
        /// Makes a deep copy: each non-null value is cloned and reparented to the copy, and null
        /// entries stay null so the key set matches.
        /// </summary>
        protected void CloneData( PDFDictionary pClone )
        {
            foreach ( string key in m_oData.Keys )
            {
                PDFObject mVal = m_oData[key];

                if ( mVal != null )
                {
                    var subclone = mVal.Clone();
                    pClone.m_oData.Add( key, subclone );
                    subclone.SetPDFParentObj( pClone );
                }
                else
                {
                    pClone.m_oData.Add( key, null );
                }
            }
        }

        public PDFObject this[string key]
        {
            get
            {
                PDFObject mVal;
                // A missing key and a key stored with null both give null; use ContainsKey to tell
                // them apart.
                m_oData.TryGetValue(key, out mVal);
                return mVal;
            }

            set
            {
                // Replaces any existing entry; a null value is stored without a parent link.
                m_oData[key] = value;
                value?.SetPDFParentObj(this);
            }
        }

        /// <summary>
        /// The Add overloads wrap a primitive in the matching PDF type and throw ArgumentException
        /// if the key already exists, while the Set overloads below replace the entry instead. Both
        /// set the parent link so Key can locate the value later.
        /// </summary>
        public void Add( string pKey, int pData )
        {
            var mNum = new PDFNumberInt( pData );
            m_oData.Add( pKey, mNum );
            mNum.SetPDFParentObj( this );
        }

        public void Add( string pKey, float pData )
        {
            var mNum = new PDFNumberFloat( pData );
            m_oData.Add( pKey, mNum );
            mNum.SetPDFParentObj( this );
        }

        public void Add( string pKey, string pData )
        {
            var mString = new PDFString( pData );
            m_oData.Add( pKey, mString );
            mString.SetPDFParentObj( this );
        }

        public void Add( string pKey, bool pData )
        {
            var mBool = new PDFBool( pData );
            m_oData.Add( pKey, mBool );
            mBool.SetPDFParentObj( this );
        }

        public void Add( string pKey, PDFObject pData )
        {
            m_oData.Add( pKey, pData );
            // pData must not be null, because its parent link is set.
            pData.SetPDFParentObj( this );
        }

        public void Set( string pKey, int pData )
        {
            var mNum = new PDFNumberInt( pData );
            m_oData[pKey] = mNum;
            mNum.SetPDFParentObj( this );
        }

        public void Set( string pKey, float pData )
        {
            var mNum = new PDFNumberFloat( pData );
            m_oData[pKey] = mNum;
            mNum.SetPDFParentObj( this );
        }

        public void Set( string pKey, string pData )
        {
            var mString = new PDFString( pData );
            m_oData[pKey] = mString;
            mString.SetPDFParentObj( this );
        }

        public void Set( string pKey, bool pData )
        {
            var mBool = new PDFBool( pData );
            m_oData[pKey] = mBool;
            mBool.SetPDFParentObj( this );
        }

        public void Set( string pKey, PDFObject pData )
        {
            m_oData[pKey] = pData;
            // As with Add, pData must not be null here.
            pData.SetPDFParentObj( this );
        }

        public void Remove(string key)
        {
            m_oData.Remove( key );
        }

        public void Clear()
        {
            m_oData.Clear();
        }

        /// <summary>
        /// Indicates if the dictionary is empty.
        /// </summary>
        public bool IsEmpty => m_oData.Count == 0;

        /// <summary>
        /// Returns the live key collection, so changing the dictionary while enumerating it throws
        /// InvalidOperationException.
        /// </summary>
        public ICollection<string> GetKeys()
        {
            return m_oData.Keys;
        }

        /// <summary>
        /// The number of entries in the dictionary.
        /// </summary>
        internal int Count => m_oData.Count;

        /*
        * parse the dictionary;
        */
        public bool Parse( PDFBlockStream pData, ref int pMarker )
        {
            int myBegin;
            int myEnd;
            int nameBegin;

            //skip beginning "<<"  
            myBegin = pData.IndexOf( BEGIN_MARK, pMarker );
            // Parsing continues just past the opening "<<".
            pMarker = myBegin + BEGIN_MARK.Length;
            myEnd = -1;

            // This is the first ">>" after the opening. With nested dictionaries it belongs to the
            // innermost one, and it is moved forward below once a value consumes it.
            myEnd = pData.IndexOf( END_MARK, pMarker );

            //figure out the key/value pairs
            while ( true )
            {
                // A name counts as an entry only when its "/" lies before the current end mark; a
                // "/" after that mark, or no "/" at all, ends the loop.
                nameBegin = pData.IndexOf( (byte)'/', pMarker );

                //see if the next name is  before the end of the dictionary
                if ( ( myEnd > nameBegin ) && ( nameBegin > -1 ) )
                {
                    //next identified name is in the Dictionary
                    pMarker = nameBegin;

                    //get the Name Obj.
                    var name = PDFName.ParseData( pData, ref pMarker );

                    //now get the Value obj.
                    var value = PDFObject.ParseData( pData, ref pMarker );

                    // Example: in "<< /A << /B 1 >> /C 2 >>" the first end mark found is the inner
                    // one. Parsing the value of /A consumes it and carries pMarker past myEnd. The
                    // search then restarts from pMarker, finds the outer ">>", and /C is still
                    // read.
                    if ( pMarker > myEnd )
                    {
                        //Bad parse....happens to PDFRefPtr objects with a space between the number and the characters R
                        //Fixes bad parse, includes object end character ">>"
                        myEnd = pData.IndexOf( END_MARK, pMarker );
                    }

                    // Values that parse to null are dropped, and a repeated key keeps the last
                    // value read.
                    if ( value != null )
                    {
                        m_oData[name.Value] = value;
                        value.SetPDFParentObj( this );
                    }
                    continue;
                }

                //no more name/value pairs, bounce out
                myEnd = pData.IndexOf( END_MARK, pMarker );
                // Returns false when no ">>" remains after the last entry.
                if ( myEnd > -1 )
                {
                    pMarker = myEnd + END_MARK.Length;
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Matches by reference, not by CompareData, and returns the first key in enumeration order
        /// that holds this exact object, or null if none does.
        /// </summary>
        internal string FindKeyForValue( PDFObject pPDFObject )
        {
            foreach ( string key in m_oData.Keys )
            {
                if( ReferenceEquals( m_oData[key], pPDFObject ))
                    return key;
            }
            return null;
        }

        /// <summary>
        /// For dictionary bodies without "&lt;&lt;" "&gt;&gt;", for example inline data. Every "/"
        /// starts a key until none remain. A value that parses to null is left out.
        /// </summary>
        public void ParseInLine( PDFBlockStream pDictData )
        {
            int nameBegin;

            int mpos = 0;

            //figure out the key/value pairs
            while ( true )
            {
                nameBegin = pDictData.IndexOf( (byte)'/', mpos );

                //see if the next name is  before the end of the dictionary
                if ( nameBegin <= -1 )
                {
                    break;
                }

                //next identified name is in the Dictionary
                mpos = nameBegin;

                //get the Name Obj.
                var name = PDFName.ParseData( pDictData, ref mpos );

                //now get the Value obj.
                var value = PDFObject.ParseData( pDictData, ref mpos );
                if ( value == null )
                    continue;

                // A repeated key keeps the last value read.
                m_oData[name.Value] = value;
                value.SetPDFParentObj( this );
            }
        }

        public override string ToPDFString()
        {
            StringBuilder output = new StringBuilder();

            output.Append( BEGIN_MARK_STRING );

            foreach ( string key in m_oData.Keys )
            {
                // Null values are skipped silently here, while the two-argument ToPDFStream
                // reports them.
                if ( m_oData[key] == null )
                {
                    continue;
                }

                //write the name tag
                var name = new PDFName( key, false );
                // A separating space follows the name only when the value does not begin with its
                // own delimiter: arrays, dictionaries, names and strings, which in PDF syntax open
                // with "[", "<<", "/" and "(" or "<". For example the output is /Type/Page but
                // /Count 3.
                output.Append( name.ToPDFString() );

                //write the item tag
                PDFObject item = m_oData[key];

#pragma warning disable 252,253

                // no space needed after these objs 
                if ( !( item is PDFArray ) &&
                    !( item is PDFDictionary ) &&
                    !( item is PDFName ) &&
                    !( item is PDFString ) )
                {
                    // readability space
                    output.Append( ' ' );
                }

#pragma warning restore 252,253

                //write new item value
                output.Append( item.ToPDFString() );
            }

            output.Append( END_MARK_STRING );

            return output.ToString();
        }

        public override void ToPDFStream( Document pDoc, Stream pStream )
        {
            // Writes the same text as ToPDFString, but as bytes.
            pStream.Write( BEGIN_MARK, 0, BEGIN_MARK.Length );
            foreach ( string key in m_oData.Keys )
            {
                var name = new PDFName( key, false );
                PDFObject value = m_oData[key];

                if ( value != null )
                {
#pragma warning disable 252,253


                    name.ToPDFStream( pDoc, pStream );

                    // no space needed after these objs 
                    if ( !( value is PDFArray ) &&
                        !( value is PDFDictionary ) &&
                        !( value is PDFName ) &&
                        !( value is PDFString ) )
                    {
                        // Byte 32 is the ASCII space between a name and a value that needs one.
                        pStream.WriteByte( 32 );
                    }

                    value.ToPDFStream( pDoc, pStream );

#pragma warning restore 252,253
                }
                else
                {
                    // A null value is reported and its key is left out of the output.
                    PDFUtil.Report.Msg( "PDFDictionary", "Error Saving PDFDictionary, Key:" + key + " is null." );
                }
            }

            pStream.Write( END_MARK, 0, END_MARK.Length );
        }

        /// <summary>
        /// With pInDictTags false only the body is written, with no "&lt;&lt;" "&gt;&gt;". Null
        /// values are left out.
        /// </summary>
        public void ToPDFStream( Document pDoc, Stream pStream, bool pInDictTags )
        {
            if ( pInDictTags )
            {
                pStream.Write( BEGIN_MARK, 0, BEGIN_MARK.Length );
            }

            foreach ( string key in m_oData.Keys )
            {
                // The spacing rule matches ToPDFString; unlike the two-argument overload, null
                // entries are skipped without a report.
                if ( m_oData[key] == null )
                {
                    continue;
                }

                var name = new PDFName( key, false );

                name.ToPDFStream( pDoc, pStream );

                PDFObject value = m_oData[key];
#pragma warning disable 252,253

                // no space needed after these objs 
                if ( !( value is PDFArray ) &&
                    !( value is PDFDictionary ) &&
                    !( value is PDFName ) &&
                    !( value is PDFString ) )
                {
                    pStream.WriteByte( 32 );
                }

                value.ToPDFStream( pDoc, pStream );

#pragma warning restore 252,253
            }

            if ( pInDictTags )
            {
                pStream.Write( END_MARK, 0, END_MARK.Length );
            }
        }

        //Formated this way so you can save and read it
        //this is just for easier debugging
        public override string ToFormatedPDFString( int pIndent,
            bool pShowPointerHints )
        {
            // Output begins with CRLF and pIndent spaces before "<<". Entries sit two spaces
            // deeper, and ">>" returns to pIndent with no trailing newline. Example: with pIndent
            // 0, entries start at column 2, and a nested dictionary opens at column 2 with its own
            // entries at column 4.
            int curIndent = pIndent;
            StringBuilder output = new StringBuilder();

            output.Append( "\r\n" );
            output.Append( ' ', curIndent );
            output.Append( BEGIN_MARK_STRING );
            output.Append( "\r\n" );

            curIndent += 2;

            foreach ( string key in m_oData.Keys )
            {
                if ( m_oData[key] == null )
                {
                    continue;
                }

                //write the name tag
                var name = new PDFName( key, false );

                output.Append( name.ToFormatedPDFString( curIndent, pShowPointerHints ) );

                //write the item tag
                PDFObject item = m_oData[key];
                // Nested dictionaries get the deeper indent; every other value is passed an indent
                // of 1.
                if ( item is PDFDictionary )
                {
                    output.Append( item.ToFormatedPDFString( curIndent, pShowPointerHints ) );
                }
                else
                {
                    output.Append( item.ToFormatedPDFString( 1, pShowPointerHints ) );
                }

                //write new item value
                output.Append( "\r\n" );
            }

            curIndent -= 2;
            output.Append( ' ', curIndent );
            output.Append( END_MARK_STRING );

            return output.ToString();
        }

        public override bool CompareData( PDFObject pData )
        {
            if ( !( pData is PDFDictionary pOtherDictionary ) )
                return false;

            // Unequal counts fail early, so once the loop passes, every key on each side has been
            // matched.
            if ( this.m_oData.Count != pOtherDictionary.m_oData.Count )
            {
                return false;
            }

            foreach ( string key in m_oData.Keys )
            {
                if ( !pOtherDictionary.m_oData.ContainsKey( key ) )
                    return false;

                PDFObject val0 = m_oData[key];
                PDFObject val1 = pOtherDictionary.m_oData[key];

                // Keys are compared by lookup, so entry order does not matter. A null value equals
                // only a null value.
                if ( val0 == null ? val1 != null : !val0.CompareData( val1 ) )
                    return false;
            }

            return true;
        }

        public override bool DeepCompareData( Document pDoc, PDFObject pData, HashSet<Tuple<PDFXRefPtr, PDFXRefPtr>> pComparisons )
        {
            if ( !( pData is PDFDictionary pOtherDictionary ) )
                return false;

            if ( this.m_oData.Count != pOtherDictionary.m_oData.Count )
            {
                return false;
            }

            foreach ( string key in m_oData.Keys )
            {
                if ( !pOtherDictionary.m_oData.ContainsKey( key ) )
                    return false;

                // Each value's DeepCompareData gets the same document and pComparisons set, so any
                // pointer pairs it records are shared across the whole comparison.
                if ( !m_oData[key].DeepCompareData( pDoc, pOtherDictionary.m_oData[key], pComparisons ) )
                    return false;
            }

            return true;
        }

        public override string ToString()
        {
            // Debug text is the formatted output with pointer hints.
            return ToFormatedPDFString( 0, true );
        }

        /// <summary>
        /// Copies clones of the source's non-null values over this dictionary, replacing matching
        /// keys. Keys found only here remain, and null source values are skipped.
        /// </summary>
        protected void SetDictionary( PDFDictionary pPDFDictionary )
        {
            Dictionary<string, PDFObject> dictionary = pPDFDictionary.m_oData;
            foreach ( string key in dictionary.Keys )
            {
                PDFObject value = dictionary[key];
                if ( value != null )
                {
                    value = value.Clone();
                    m_oData[key] = value;
                    value.SetPDFParentObj( this );
                }
            }
        }

        protected PDFObject GetValue( string pKey1, string pKey2 )
        {
            // pKey2 is tried only when pKey1 is absent; a pKey1 stored with null returns null
            // without looking at pKey2.
            if (!m_oData.TryGetValue(pKey1, out PDFObject mVal))
            {
                m_oData.TryGetValue(pKey2, out mVal);
            }

            return mVal;
        }

        public bool ContainsKey( string pKey )
        {
            return m_oData.ContainsKey( pKey );
        }

        /// <summary>
        /// When pNewDataPriority is true, each non-null incoming value replaces the current one;
        /// when it is false, only keys missing here are added. Incoming values are cloned, so the
        /// source keeps its own objects, and null incoming values never overwrite.
        /// </summary>
        internal void Merge(PDFDictionary pMergeDict, bool pNewDataPriority)
        {
            foreach ( string mKey in pMergeDict.m_oData.Keys )
            {
                if ( pNewDataPriority || !this.m_oData.ContainsKey( mKey ) )
                {
                    PDFObject mVal = pMergeDict.m_oData[mKey];
                    if ( mVal != null )
                    {
                        //clone the data, need a stream copy
                        mVal = mVal.Clone();

                        this[mKey] = mVal;

                        mVal.SetPDFParentObj(this);
                    }
                }
            }
        }

        /// <summary>
        /// Builds a dictionary of differences. Keys whose values differ and keys found only here
        /// take this dictionary's value; keys found only in pDiffDict take its value; every value
        /// is cloned. Example: {A:1, B:2} against {A:1, B:3, C:4} gives {B:2, C:4}.
        /// </summary>
        internal PDFDictionary Diff( PDFDictionary pDiffDict )
        {
            var diff = new PDFDictionary();
            foreach ( string mKey in this.m_oData.Keys )
            {
                if ( pDiffDict.ContainsKey( mKey ) )
                {
                    // A null in pDiffDict matches only a null here; otherwise CompareData decides,
                    // so numbers within its tolerance count as equal.
                    if ( pDiffDict[mKey] == null ? m_oData[mKey] != null : !pDiffDict[mKey].CompareData( m_oData[mKey] ) )
                    {
                        diff[mKey] = m_oData[mKey]?.Clone();
                    }
                }
                else
                {
                    diff[mKey] = m_oData[mKey]?.Clone();
                }
            }

            //check to seee if there are extra values
            foreach ( string mKey in pDiffDict.m_oData.Keys )
            {
                if ( !this.m_oData.ContainsKey( mKey ) )
                {
                    // The indexer stores null as it is, so a null found only in pDiffDict still
                    // appears in the diff as a null entry.
                    diff[mKey] = pDiffDict[mKey]?.Clone();
                }
            }

            return diff;
        }

        /// <summary>
        /// Each value is first passed through pDocument.GetXRefItem, and the result is copied,
        /// recursing into dictionaries and arrays.
        /// </summary>
        internal static PDFDictionary CopyFlatten(Document pDocument, PDFDictionary pDict)
        {
            PDFDictionary mCopy = new PDFDictionary();

            foreach ( string mkey in pDict.m_oData.Keys )
            {
                PDFObject mVal = pDocument.GetXRefItem( pDict.m_oData[mkey] );
                PDFObject mSubDict = null;

                // Any stream value makes this whole copy return null. A nested dictionary that
                // returns null this way is simply left out of its parent rather than aborting the
                // parent too.
                if (mVal is PDFStream)
                {
                    // break out, do not attempt to copy this
                    return null;
                }
                else if ( mVal is PDFDictionary )
                {
                    mSubDict = CopyFlatten( pDocument, mVal as PDFDictionary );
                }
                else if ( mVal is PDFArray )
                {
                    mSubDict = PDFArray.CopyFlatten( pDocument, mVal as PDFArray );
                }
                else if ( mVal != null )
                {
                    mSubDict = mVal.Clone();
                }

                // Values that come back null are left out of the copy.
                if ( mSubDict != null )
                {
                    mCopy.m_oData.Add( mkey, mSubDict );
                    mSubDict.SetPDFParentObj(mCopy);
                }
            }

            return mCopy;
        }
        /// <summary>
        /// Works like the two-argument form, but pObjHash records each pointer that is followed. A
        /// pointer already in the set is skipped, and its key is left out. This breaks reference
        /// loops, and it also drops later occurrences of a shared object. Values that are not
        /// pointers are never recorded.
        /// </summary>
        internal static PDFDictionary CopyFlatten(Document pDocument, PDFDictionary pDict, HashSet<PDFXRefPtr> pObjHash, bool pIncludePage = false )
        {
            PDFDictionary mCopy = new PDFDictionary();

            foreach ( string mkey in pDict.m_oData.Keys )
            {
                PDFObject mVal = pDict.m_oData[mkey];

                if (mVal is PDFXRefPtr)
                {
                    var refPtr = mVal as PDFXRefPtr;
                    if (pObjHash.Contains(refPtr))
                    {
                        continue;
                    }
                    pObjHash.Add(refPtr);
                    mVal = pDocument.GetXRefItem( refPtr );
                }

                PDFObject mSubDict = null;

                // A stream is flattened through its dictionary entries, and its data is added in
                // hex form under "BBStreamData". Add throws if the stream's dictionary already
                // holds that key.
                if (mVal is PDFStream)
                {
                    mSubDict = CopyFlatten( pDocument, mVal as PDFDictionary, pObjHash, pIncludePage );
                    var stream = mVal as PDFStream;

                    var mSubDictDict = mSubDict as PDFDictionary;

                    mSubDictDict.Add( "BBStreamData", stream.DataBlock.ToPDFStringHex() );
                }
                else if ( mVal is PDFDictionary )
                {
                    // Dictionaries whose KEY_TYPE entry is the name "Page" are skipped unless
                    // pIncludePage is true. Streams are handled above and never reach this check.
                    if ( !pIncludePage && (mVal as PDFDictionary)[KEY_TYPE] is PDFName pName && pName.Value == "Page" )
                        continue;

                    mSubDict = CopyFlatten( pDocument, mVal as PDFDictionary, pObjHash, pIncludePage );
                }
                else if ( mVal is PDFArray )
                {
                    // The same pObjHash set is passed into arrays, so a pointer seen in either
                    // place is followed only once.
                    mSubDict = PDFArray.CopyFlatten( pDocument, mVal as PDFArray, pObjHash, pIncludePage );
                }
                else if ( mVal != null )
                {
                    mSubDict = mVal.Clone();
                }

                if ( mSubDict != null )
                {
                    mCopy.m_oData.Add( mkey, mSubDict );
                    mSubDict.SetPDFParentObj(mCopy);
                }
            }

            return mCopy;
        }
    }
}
