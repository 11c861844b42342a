#region using

using System;
using System.IO;
using System.Text;
using Mirilix.Drawing;
using DradeZa.types;
using DradeZa.Types;
using DradeZa.Util;
using Mirilix.Framework.Support.Undo.Recovery;
	
#endregion

namespace DradeZa.PDFTypes
{

	/// <summary>
	/// <b>PDFXRef</b> represents a PDF reference containing all the appropriate information
	/// about an object. It contains a reference as an index, a pointer to a potential 
	/// object, the position on disk, whether it should be compressed or encrypted, etc.
	/// </summary>
	internal class PDFXRef : PDFObject
	{
		#region static variables references

		/// <summary>
		/// Identifies a normal cross reference entry
		/// </summary>
		public const char TYPE_NORMAL = 'n';
		
		/// <summary>
		/// Identifies a zipped cross reference entry
		/// </summary>
		public const char TYPE_ZIPPED = 'z';
		
		/// <summary>
		/// Identifies a free cross refernce entry
		/// </summary>
		public const char TYPE_FREE = 'f';

		#endregion data references

		#region data variables
			
		//Index of this cross reference
		private int index;
		
		//If normal type, the offset of the object
		private long position;
		
		//If type normal, the last position the object ended at
		private long endPosition;
		
		//If normal type, the generation of this type
		private ushort generation;

		//'n'ormal of 'z'ipped of 'f'ree
		//If type zipped, this is the position in the stream
		private char itemType;

		//Is this part of a un-zippable object
		private bool internalRef;

		//Should this be encrypted or compressed
		//(Always false if the part of a zipped object)
		private bool allowCompression;

		//Does the encryptor need to be reset
		private bool dataModified;

		//The parsed data of this object
		private PDFObject theData;

		internal bool dirtyXRef;

		#endregion data variables

		#region constructors

		/// <summary>
		/// Creates a pdfXRef object
		/// </summary>
		/// <param name="pIndex">Index of this doc structure within the document reference table</param>
		/// <param name="pPosition">Absolute position on disk</param>
		/// <param name="pGeneration">Generation of this object</param>
		/// <param name="pID">What type of object this is.</param>
		public PDFXRef (int pIndex, long pPosition, ushort pGeneration, char pID)
		{
			allowCompression = true;
			internalRef = false;
			index = pIndex;
			position = pPosition;
			endPosition = 0;
			generation = pGeneration;
			itemType = pID;
			dataModified = false;
			dirtyXRef = false;
		}

		/// <summary>
		/// Creates a new pdf cross reference of zipped or free type.
		/// </summary>
		/// <param name="pIndex">Index of this object</param>
		/// <param name="pID">Type of doc structure this is
		/// (may only be of type free or zipped)</param>
		/// <param name="pObj">Object to attach.</param>
		public PDFXRef (int pIndex, char pID, PDFObject pObj)
		{
			allowCompression = true;
			internalRef = false;
			index = pIndex;
			position = -1;
			endPosition = -1;
			generation = 0;
			itemType = pID;
			theData = pObj;
			dataModified = false;
			
			if (theData != null) {
				theData.ParentObject = this;
			}
			dirtyXRef = false;
		}

		/// <summary>
		/// Creates a PDFXRef from the stream
		/// </summary>
		/// <param name="pBR">Stream to read data from</param>
		public PDFXRef (BinaryReader pBR)
		{
			allowCompression = true;
			internalRef = false;
			index = -1;
			position = -1;
			endPosition = -1;
			generation = 0;
			itemType = 'f';
			theData = null;
			dataModified = false;
			dirtyXRef = false;
			ParseData(pBR);
			
			if (theData != null) {
				theData.ParentObject = this;
			}
		}

		#endregion constructors

		#region clone

		/// <summary>
		/// Creates a true clone of the object
		/// </summary>
		/// <returns></returns>
		public override PDFObject Clone ()
		{
			PDFObject tData = (theData != null) ? theData.Clone() : null;

			PDFXRef subjRef = new PDFXRef (index, itemType, tData);
			
			subjRef.generation = generation;
			subjRef.internalRef = internalRef;
			subjRef.position = position;
			subjRef.endPosition = endPosition;
			subjRef.allowCompression = allowCompression;
			subjRef.dataModified = dataModified;
			return subjRef;
		}

		/// <summary>
		/// Creates a true clone of the object
		/// Crawls through the cross reference table and clones all
		/// of the documents data items, including all child data
		/// items
		/// </summary>
		/// <returns></returns>
		public override PDFObject CloneFull ()
		{
			PDFObject tData = (theData != null) ? theData.CloneFull() : null;

			PDFXRef subjRef = new PDFXRef (index, itemType, tData);

			subjRef.generation = generation;
			subjRef.internalRef = internalRef;
			subjRef.position = position;
			subjRef.endPosition = endPosition;
			subjRef.allowCompression = allowCompression;
			subjRef.dataModified = dataModified;
			return subjRef;
		}

		/// <summary>
		/// Creates a clone of the object without its data
		/// </summary>
		/// <returns></returns>
		public PDFXRef CloneNoData ()
		{
			PDFXRef subjRef = new PDFXRef (index, itemType, null);

			subjRef.generation = generation;
			subjRef.internalRef = internalRef;
			subjRef.position = position;
			subjRef.endPosition = endPosition;
			subjRef.allowCompression = allowCompression;

			return subjRef;
		}

		internal PDFXRef CloneItem (Document pDoc)
		{
			if (theData == null) //Must be loaded before cloning
				GetObject (pDoc); //Load inmemory

			return Clone() as PDFXRef;
		}

		#endregion clone

		#region properties

		/// <summary>
		/// Returns the index for this item. (Usually object number)
		/// </summary>
		public int Index {
			get { return index; }
		}

		/// <summary>
		/// Returns the current file position of this dcoument
		/// </summary>
		public long Position {
			get { return position; }
		}

		/// <summary>
		/// Returns end position of this object in the xref
		/// </summary>
		public long EndPosition {
			get { return endPosition; }

			set {
				// Only end positions past the start are kept; smaller values are ignored.
				if (value > position)
					endPosition = value;
			}
		}

		/// <summary>
		/// Returns current revision number for this object
		/// </summary>
		public ushort Generation {
			get { return generation; }
		}

		/// <summary>
		/// Returns the item type of the cross reference
		/// 'n' - normal
		/// 'z' - zipped
		/// 'f' - free
		/// </summary>
		public char ItemType {
			get { return itemType; }
		}

		/// <summary>
		/// Returns true if cross reference is free
		/// </summary>
		public bool ItemFree {
			get { return (itemType == TYPE_FREE); }
		}

		internal bool InnerDataRead {
			// True for entries that are internal or not normal.
			get { return internalRef || (itemType != TYPE_NORMAL); }

			set { internalRef = value; }
		}

		/// <summary>
		/// Set to allow for compression and encryption of the cross reference
		/// </summary>
		public bool AllowCompression {
			get { return allowCompression; }

			set { allowCompression = value; }
		}

		//Access to the data modified flag
		public bool DataModified {
			get { return dataModified; }

			set { dataModified = value; }
		}

		#endregion

		#region conversions

		/// <summary>
		/// Returns a list item of doc type free.  This is the header item for a PDFXRefList
		/// </summary>
		/// <returns>A Free PDFXRef</returns>
		public static PDFXRef GetFreeXRef ()
		{
			PDFXRef tRef = new PDFXRef (0, TYPE_FREE, null);
			tRef.SetToFreeXRef();
			return tRef;
		}

		internal void SetToFreeXRef ()
		{
			itemType = TYPE_FREE;
			generation = 65535;
			position = 0;
			endPosition = -1;
		}

		/// <summary>
		/// Creates an XRefPtr from this XRef object
		/// </summary>
		/// <returns></returns>
		public PDFXRefPtr GetXRefPtr ()
		{
			// Zipped entries always point with generation 0.
			if (itemType == TYPE_ZIPPED)
				return new PDFXRefPtr (index, 0);
			else
				return new PDFXRefPtr (index, generation);
		}

		#endregion conversions
		
   	#region PDFObject data access
		
		/// <summary>
		/// Returns the data parsed by the cross reference
		/// </summary>
		public PDFObject GetObject ()
		{
			return GetObject((Document)null);
		}

		/// <summary>
		/// Returns the data parsed by the cross reference
		/// </summary>
		public PDFObject GetObject(Document pDoc)
		{
			if (itemType == TYPE_FREE)
				return null;

			if (theData != null)
				return theData;

			if( position > 0 && pDoc != null && pDoc.GetStream() != null && pDoc.GetStream().CanRead ) {
				long tCurPos = pDoc.GetStream().Position;
				try
				{
					PDFBlock data = PDFObject.GetObject(pDoc.GetStream(), position, index, generation, endPosition);
					theData = PDFObject.ParseData(data);
					if(theData != null) {
						theData.ParentObject = this;
					}
				}
				catch(IOException)
				{
					pDoc.DisableOutput(false, 3);
					PDFBlock data = PDFObject.GetObject(pDoc.GetStream(), position, index, generation, endPosition);
					theData = PDFObject.ParseData(data);
					if(theData != null) {
						theData.ParentObject = this;
					}
				}
				// The stream position is put back only while saving incrementally, so the save
				// keeps writing where it left off.
				if( pDoc.IsSavingIncremental )
					pDoc.GetStream().Position = tCurPos;
				return theData;
			}
			else {
				return null;
			}
		}

		/// <summary>
		/// Returns the data parsed by the cross reference
		/// </summary>
		public PDFObject GetObject (System.IO.Stream pStream)
		{
			if (itemType == TYPE_FREE)
				return null;

			if (theData != null)
				return theData;

			if (position > 0 && pStream != null && pStream.CanRead) {
				try {
					PDFBlock data = PDFObject.GetObject (pStream, position, index, generation, endPosition);
					theData = PDFObject.ParseData (data);

					if (theData != null) {
						theData.ParentObject = this;
					}
				}
				catch (Exception ex) {
					PDFUtil.Report.Err (ex);
				}
				return theData;
			}
			else {
				return null;
			}
		}

		//Sometimes (on deleted entries) we should not hold on to pdfobjects for unmodified data, when
		//there is no way to update them later on save.  We can't get them on save, since the object may
		//no longer exist, since it was deleted.  In those cases we set the internalRef, and can then release
		//the PDFObject data used. 
		//Only apply for clean objects, no modified objects
		internal void FlushData ()
		{
			if (itemType != TYPE_NORMAL || dataModified)
				return;

			if (position < 0) //only for deleted items, that need the this memory.
				return;

			if (theData != null) {
				theData = null;
				internalRef = false;
			}
		}

		/// <summary>
		/// Checks to see if the object is equal to the data contained
		/// this does not test references to itself, like in null return objects.
		/// </summary>
		/// <param name="pObj">Object to compare with</param>
		/// <returns>If the the pObj is equal in reference and type to theData</returns>
		public bool CompareObj (PDFObject pObj)
		{
			if (theData == null) //Object null, return false
				return false;
			else
				return theData == pObj; //Object not null, return true if equivelent
		}

		#endregion
		
		#region data type access
		
		/// <summary>
		/// Parses the object found at the given position of the stream.
		/// </summary>
		/// <param name="pStream"></param>
		/// <param name="pPos"></param>
		/// <returns>PDFObject parsed from the data found, or null.</returns>
		public static PDFObject GetObject (System.IO.Stream pStream, int pPos)
		{
			if (pPos > 0 && pStream != null && pStream.CanRead) {
				PDFBlock data = PDFObject.GetObject (pStream, pPos, -1, 0, -1);
				return PDFObject.ParseData (data);
			}
			else {
				return null;
			}
		}
		
		#endregion
		
		#region PDFObject Serialization
		
		/// <summary>
		/// Never call this.  It makes no sense except for debugging purposes
		/// </summary>
		/// <returns>Simply "Nothing"</returns>
		public override string ToPDFString()
		{
			return "Nothing";
		}

		/// <summary>
		/// Sets the this cross reference data
		/// </summary>
		/// <param name="pData"></param>
		internal void SetData (PDFObject pData)
		{
			theData = pData;

			if (theData != null) {
				theData.ParentObject = this;
			}

			internalRef = true;
		}

		/// <summary>
		/// Used for compressing items into the specified string.  This is used
		/// primarily when compressing the document.
		/// </summary>
		/// <param name="pDoc">Document used from decryption</param>
		/// <param name="pSubj">Stream to write data to</param> 
		/// <param name="pTrans">Transaction to use for encryption (if any)</param>
		/// <param name="pReverse"></param>
		/// <param name="pUseLin"></param>
		internal void SaveItem (Document pDoc, Stream pSubj,
							   DocSecurityHandler pTrans,
							   DocSecurityHandler pReverse,
							   bool pUseLin)
		{
			if (itemType != TYPE_NORMAL) return;
			
			PDFObject loaded = GetObject (pDoc);

			// An entry read from the file (internalRef false) passes through pTrans; otherwise it
			// is marked internal so the reverse transform below applies to it.
			if (pTrans != null && !internalRef) {
				pTrans.Transform (this, loaded);
			}
			else
				internalRef = true; //Make sure to set this so encryption and decryption work correctly

			if (loaded != null) {
				// When pUseLin is set, every object is written with generation 0.
				if (pUseLin) { //Zero out generation number
					generation = 0;
				}

				position = pSubj.Position;
				endPosition = -1;
				
				// The reverse transform runs only on internal data, and the flag is cleared again
				// so the entry counts as file data from here on.
				if (pReverse != null && internalRef) {
					pReverse.Transform (this, loaded);
					internalRef = false; //Set it back to false after the reverse
				}

				//Write the data
				PDFObject.WriteString (pSubj, index.ToString());
				pSubj.WriteByte ((byte)' ');
				PDFObject.WriteString (pSubj, generation.ToString());
				pSubj.WriteByte ((byte)' ');
				pSubj.Write (PDFObject.OBJ_START, 0, PDFObject.OBJ_START.Length);

				// Dictionaries, arrays, names and strings follow "obj" on the same line unless the
				// document is optimized; all other objects start on a new line.
				if (!(loaded is PDFDictionary || loaded is PDFArray || loaded is PDFName || loaded is PDFString) || (pDoc != null && pDoc.Optimized))
					pSubj.WriteByte (C.EOL);

				loaded.ToPDFStream (pDoc, pSubj);

				pSubj.WriteByte (C.EOL);
				pSubj.Write (PDFObject.OBJ_END, 0, PDFObject.OBJ_END.Length);
				pSubj.WriteByte (C.EOL);
			}

			//Reset data modified when it is transformed into a normal PDF type object.
			//this is expected in case it should be encrypted.
			dataModified = false;
		}

		/// <summary>
		/// Saves the xref object in old style PDF block
		/// </summary>
		/// <param name="pOutStream">Stream to save the object to</param>
		public void SaveXRefTable (Stream pOutStream)
		{
			switch (itemType) {
				// A zipped entry is written as free with generation 65535, and its index takes the
				// offset field.
				case TYPE_ZIPPED: {
					//We can't rely on position, in case there is gaps
					PDFObject.WriteString (pOutStream, index.ToString().PadLeft(10, '0'));
					pOutStream.WriteByte ((byte)' ');
					PDFObject.WriteString (pOutStream, (65535).ToString().PadLeft(5, '0'));
					pOutStream.WriteByte ((byte)' ');
					pOutStream.WriteByte ((byte)C.f);
					pOutStream.WriteByte ((byte)' ');
					break;
				}
				default: {
					long tPos;

					// Negative positions mark entries with no known offset and are written as
					// offset 0.
					if( position >= 0 )
						tPos = position;
					else
						tPos = 0;

					PDFObject.WriteString (pOutStream, tPos.ToString().PadLeft(10, '0'));
					pOutStream.WriteByte ((byte)' ');
					PDFObject.WriteString (pOutStream, generation.ToString().PadLeft(5, '0'));
					pOutStream.WriteByte ((byte)' ');
					pOutStream.WriteByte ((byte)itemType);
					pOutStream.WriteByte ((byte)' ');
					break;
				}
			}
			pOutStream.WriteByte ((byte)C.EOL);
		}

		/// <summary>
		/// Writes the fixed head line "0000000000 65535 f ", for object 0 as the start of the free
		/// list.
		/// </summary>
		internal static void SaveXRefTableHead (Stream pOutStream)
		{
			//We can't rely on position, in case there is gaps
			//Start out with basically an empty file
			PDFObject.WriteString (pOutStream, "0".PadLeft (10, '0'));
			pOutStream.WriteByte ((byte)' ');
			PDFObject.WriteString (pOutStream, (65535).ToString().PadLeft(5, '0'));
			pOutStream.WriteByte ((byte)' ');
			pOutStream.WriteByte ((byte)C.f);
			pOutStream.WriteByte ((byte)' ');
			pOutStream.WriteByte ((byte)C.EOL);
		}

		#endregion 
		
		#region support functions

		internal void SetPosition (long pPosition)
		{
			position = pPosition;
			endPosition = -1;
		}

		/// <summary>
		/// Generates a string to describe all of the values in the cross reference collection
		/// </summary>
		/// <returns>A string to describe all of the values in the collection</returns>
		public override string ToString()
		{
			StringBuilder resultBuilder = new StringBuilder();
			resultBuilder.Append(index);
			resultBuilder.Append(' ');
			resultBuilder.Append(generation);
			resultBuilder.Append(' ');
			resultBuilder.Append(itemType);
			resultBuilder.Append(' ');
			resultBuilder.Append(position);

			return resultBuilder.ToString();
		}

		/// <summary>
		/// Resets a free or zipped entry to an empty normal entry
		/// </summary>
		internal void ClearItem ()
		{
			if (itemType != TYPE_NORMAL) {
				generation = 0;
				position = -1;
				endPosition = -1;
				itemType = TYPE_NORMAL;
			}
		}

		/// <summary>
		/// Position here holds the place inside the containing stream, not a file offset.
		/// </summary>
		internal void SetToZippedPtr (long pStreamPos)
		{
			itemType = TYPE_ZIPPED;
			position = pStreamPos;
			endPosition = -1;
			generation = 0;
		}

		/// <summary>
		/// Used to adjust the generation of the attached object when
		/// it is saved to a new stream
		/// </summary>
		/// <param name="pNewGen">New generation number</param>
		internal void SetGeneration( ushort pNewGen)
		{
			// Only zipped entries take the new generation; others keep theirs.
			if (itemType == TYPE_ZIPPED) {
				generation = pNewGen;
			}
		}

		/// <summary>
		/// Used to compare the file location for indexing the document
		/// </summary>
		public long HashCode {
			get {
				// Generation in the high 32 bits, index in the low; e.g. gen 1, index 5 gives
				// 4294967301. Two entries with equal keys share the same index and generation.
				return (((long)Generation) << 32) + Index;
			}
		}
		
		#endregion helper functions

		#region IData Write/Parse functions

		/// <summary>
		/// Manages parsing the data that we stored
		/// </summary>
		/// <param name="pBR"></param>
		private void ParseData (BinaryReader pBR)
		{
			if (pBR != null) {
				index = pBR.ReadInt32();
				generation = pBR.ReadUInt16();
				itemType = pBR.ReadChar();
				allowCompression = pBR.ReadBoolean();
				internalRef = pBR.ReadBoolean();
				string tDat = pBR.ReadString();
				theData = PDFObject.ParseData (tDat);
			}
		}
		
		/// <summary>
		/// Writes the the data to a stream
		/// </summary>
		/// <param name="pBW">Stream use for writing data</param>
		public override void WriteData (TransactionWriter pBW)
		{
			if (pBW != null) {
				pBW.Write(index);
				pBW.Write(generation);
				pBW.Write(itemType);
				pBW.Write(allowCompression);
				pBW.Write(internalRef);

				if (theData != null) {
					theData.WriteData (pBW);
				}
				else {
					// With no data a null object is written, so the reader always finds a string
					// in that place.
					pBW.Write (PDFNull.PDF_NULL.ToPDFString());
				}
			}
		}

		#endregion

		// Use this to set the data of a free object.
		internal bool SetData_ZippedFree (PDFObject pData)
		{
			if (position == -1) {
				if (theData != null)
					theData.ParentObject = null;
				
				theData = pData;

				if (theData != null) {
					theData.ParentObject = this;
				}

				return true; // done
			}
			else
				return false;
		}

		/// <summary>
		/// Changing the index drops the loaded data, because it belongs to the old object number.
		/// </summary>
		internal void SetIndex (int pVal)
		{
			index = pVal;
			theData = null;
		}

		internal void InheritMembers (PDFXRef pXRef)
		{
			allowCompression = pXRef.allowCompression;
			internalRef = pXRef.internalRef;
		}

	}
}
