#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic; // Required for Dictionary
using System.IO;
using System.Text;
using DradeZa.Util;

#endregion

namespace DradeZa.PDFTypes
{
   /// <summary>
   ///  A PDF Boolean object
   /// </summary>
    internal class PDFBool : PDFObject
   {
      #region Constructor

      
      /// <summary>
      /// Create a PDF bool with a value 
      /// </summary>
      /// <param name="pVal">
      /// The string value to set the bool to
      /// </param>
      public PDFBool( string pVal ) 
      {
         // Lower-casing first lets "TRUE" or "True" parse as well as "true".
         try
         {
            m_bValue = Boolean.Parse( pVal.ToLower() );
         }
         catch( System.Exception e )
         {
            // A null or unparsable string is reported here and never reaches the caller as an
            // exception.
            PDFUtil.Report.Err(@"PDFBool\Format", "Invalid Bool Format : " + pVal, e, false);

            // Any bad input falls back to false.
            m_bValue = false;
         }
      }
 
      /// <summary>
      /// Create a PDF boolean with a value
      /// </summary>
      /// <param name="pVal">
      /// The value to set the PDF bool to
      /// </param>
      public PDFBool( Boolean pVal )
      {
         m_bValue = pVal;
      }

      /// <summary>
      /// Blank constructor
      /// </summary>
      public PDFBool()
      {
         m_bValue = false;
      }

      #endregion

      //-----------------------------------

      #region String Constants

      /// <summary>
      /// The value of True in text.
      /// </summary>
      public const string TRUE_STRING = "true";

      /// <summary>
      /// The value of False in text.
      /// </summary>
      public const string FALSE_STRING = "false";
      
      /// <summary>
      /// These constants are used for optimizations sake to
      /// speed up writting. Are the byte[] of "true" or "false"
      /// </summary>
      public static byte[] TRUE  = PDFUtil.StrToByte("true" );
      public static byte[] FALSE = PDFUtil.StrToByte("false");

      #endregion

      #region Static Parser
      
      /// <summary>
      /// Parse the PDF Bool according to PDF format.
      /// </summary>
      /// <param name="pData">
      /// PDFRef to the PDFData for parsing
      /// </param>
      /// <param name="pMarker">
      /// Index to start parsing from, and then return where last parsed.
      /// </param>
      /// <returns>
      /// A new PDF Bool containing the value. If a boolean value was not
      /// found returns a PDF Bool with value defualt at false
      /// </returns>
      public static PDFBool ParseData( PDFBlock pData, ref int pMarker )
      {
         PDFBool returnBool;

         // The value ends at the next delimiter, or at the end of the block when none follows.
         int end = pData.IndexOfAny( PDFObject.ENDDELIM, pMarker );

         if( end == -1 )
            end = pData.Count;

         // Only a "true" that starts exactly at the marker counts; anything else, including "True"
         // or an empty token, yields false.
         if( pData.IndexOf( TRUE, pMarker, end - pMarker ) == pMarker )
            returnBool = PDF_TRUE;
         else
            returnBool = PDF_FALSE;

         // The marker always moves to the delimiter, so the caller resumes there whichever value
         // was found.
         pMarker = end;

         return returnBool;
      }
      #endregion

      #region Class Members
      
      /// <summary>
      /// Clone from PDFObject
      /// </summary>
      /// <returns>
      /// A clone of this object
      /// </returns>
      public override PDFObject Clone()
      {
         // The value cannot change after construction, so one instance can be shared instead of
         // copied.
         return this;
      }

      /// <summary>
      /// Value the bool object encapslates a boolean
      /// </summary>
      public Boolean Value
      {
         get
         {
            return m_bValue;
         }
      }

      /// <summary>
      /// To Pdfstring
      /// </summary>
      /// <returns>
      /// A Pdf representation of this object
      /// </returns>
      public override string ToPDFString()
      {
         if( !m_bValue ) return FALSE_STRING ;

         return TRUE_STRING ;
      }

      /// <summary>
      /// Write pdf representation to stream
      /// </summary>
      /// <param name="pDoc">
      /// Document
      /// </param>
      /// <param name="pStream">
      /// Stream
      /// </param>
      public override void ToPDFStream(Document pDoc, Stream pStream)
      {
         // The cached byte arrays avoid converting the text again on every write.
         if( m_bValue )
            pStream.Write(TRUE, 0, TRUE.Length);
         else
            pStream.Write(FALSE, 0, FALSE.Length);
      }
      #endregion

      //-----------------------------------

      #region Compare

      /// <summary>
      /// Contents equality
      /// </summary>
      public override bool CompareData( PDFObject pData )
      {
         PDFBool checkBool = pData as PDFBool ;

         if( checkBool == null )
            return false ;

         // Equal values compare equal even when the instances differ.
         return ( m_bValue == checkBool.m_bValue );
      }

      #endregion

      #region Overridden from Object

      /// <summary>
      /// To string
      /// </summary>
      /// <returns>
      /// A string representation of the object
      /// </returns>
      public override string ToString()
      {
         return m_bValue.ToString();
      }
      #endregion

      //-----------------------------------

      #region Private Members
      
      
      /// <summary>
      /// Internal boolean value
      /// </summary>
      private Boolean m_bValue;

      /// <summary>
      /// Static PDF True
      /// </summary>
      private static PDFBool PDF_TRUE = new PDFBool(true);

      /// <summary>
      /// Static PDF False
      /// </summary>
      private static PDFBool PDF_FALSE = new PDFBool(false);      
      #endregion
   }

   /// <summary>
   /// PDF Dictionary object
   /// </summary>
   public class PDFDictionary : PDFObject
   {
      #region Constructors

      /// <summary>
      /// Initializes a new instance of the PDFDictionary class.
      /// </summary>
      public PDFDictionary()
      {
         m_oData = new Dictionary<string, PDFObject>();
      }


      /// <summary>
      /// Constructor a dictionary from a buffer
      /// </summary>
      /// <param name="pData">
      /// PDFBlock of the dictionary string
      /// </param>
      public PDFDictionary(PDFBlock pData)
      {
         m_oData = new Dictionary<string, PDFObject>();

         int marker = 0;
         // The whole block is taken as one dictionary, starting from its first byte.
         Parse(pData, ref marker);
      }
      #endregion

      //-----------------------------------

      #region Static Parse
      /// <summary>
      /// Parse the PDF Dictionary according to PDF format.
      /// </summary>
      /// <param name="pData">
      /// PDFRef to the PDFData for parsing
      /// </param>
      /// <param name="pMarker">
      /// Index to start parsing from, and then return where last parsed.
      /// </param>
      /// <returns>
      /// A new PDF Dictionary containing the value. If a dictionary was not
      /// found returns <code>null</code>
      /// </returns>
      public static PDFDictionary ParseData( PDFBlock pData, ref int pMarker )
      {
         // A dictionary is returned only when its closing ">>" is found; otherwise null, and the
         // marker may already have moved.
         PDFDictionary dict = new PDFDictionary();
         if (dict.Parse(pData, ref pMarker))
         {
             return dict;
         }
         return null;
      }

      #endregion

      //-----------------------------------

      #region Class Members

      internal override PDFObject PDFParentObj
      {
          get { return m_PDFParentObj; }
          set { m_PDFParentObj = value; }
      }

      internal override bool SupportsParentTracking
      {
          get { return true; }
      }

      /// <summary>
      /// Clone from PDFObject
      /// </summary>
      /// <returns>
      /// A deep clone of this object
      /// </returns>
      public override PDFObject Clone()
      {
         PDFDictionary pClone = new PDFDictionary();
         CloneData( pClone );

         return pClone ;
      }


      /// <summary>
      /// Performs a data clone, optimized for derived classes that
      /// want to clone the dictionary data, but change the object they
      /// return
      /// </summary>
      /// <param name="pClone">
      /// The PDFDictionary that will get the clone of the current data
      /// </param>
      protected void CloneData(PDFDictionary pClone)
      {
         PDFObject oData, clone;
         // Null values are copied as null; every other value is cloned and given the clone as its
         // parent.
         foreach (string key in m_oData.Keys)
         {
            oData = m_oData[key];

            if (oData != null)
            {
               clone = oData.Clone();
               pClone.m_oData.Add(key, clone);
               clone.SetParent(pClone);
            }
            else
               pClone.m_oData.Add(key, null);
         }
      }
      #endregion

      //-----------------------------------

      #region Add/Retrieve Operations

      /// <summary>
      /// Get or set an object from the dictionary
      /// </summary>
      public PDFObject this[string key]
      {
         get
         {
            PDFObject val = null;
            // A missing key gives null instead of throwing.
            m_oData.TryGetValue(key, out val);
            return val;
         }
         set
         {
            // Setting an existing key replaces its value; assigning null stores a null entry.
            m_oData[key] = value;
            if (value != null)
            {
               value.SetParent(this);
            }
         }
      }

      /// <summary>
      /// Add an integer to the dictionary
      /// </summary>
      /// <param name="pKey">
      /// Key to assign
      /// </param>
      /// <param name="pData">
      /// Data to assign
      /// </param>
      public void Add(string pKey, int pData)
      {
         PDFNumber pdfNum = new PDFNumber(pData);
         // Dictionary.Add throws ArgumentException when the key is already present; use the
         // indexer to replace a value.
         m_oData.Add(pKey, pdfNum);
         pdfNum.SetParent(this);
      }


      /// <summary>
      /// Add a float to the dictionary
      /// </summary>
      /// <param name="pKey">
      /// Key to assign
      /// </param>
      /// <param name="pData">
      /// Data to assign
      /// </param>
      public void Add(string pKey, float pData)
      {
         PDFNumber pdfNum = new PDFNumber(pData);
         m_oData.Add(pKey, pdfNum);
         pdfNum.SetParent(this);
      }


      /// <summary>
      /// Add a string to the dictionary
      /// </summary>
      /// <param name="pKey">
      /// Key to assign
      /// </param>
      /// <param name="pData">
      /// Data to assign
      /// </param>
      public void Add(string pKey, string pData)
      {
         // Strings are stored with the MIN_SIZE encoding.
         PDFString pdfStr = new PDFString(pData, PDFStringEncodeEnum.MIN_SIZE);
         m_oData.Add(pKey, pdfStr);
         pdfStr.SetParent(this);
      }


      /// <summary>
      /// Add a boolean to the dictionary
      /// </summary>
      /// <param name="pKey">
      /// Key to assign
      /// </param>
      /// <param name="pData">
      /// Data to assign
      /// </param>
      public void Add(string pKey, bool pData)
      {
         PDFBool pdfBool = new PDFBool(pData);
         m_oData.Add(pKey, pdfBool);
         pdfBool.SetParent(this);
      }

      /// <summary>
      /// Add a PDFObject to the dictionary
      /// </summary>
      /// <param name="pKey">
      /// Key
      /// </param>
      /// <param name="pData">
      /// PDFObject to add.
      /// </param>
      public void Add(string pKey, PDFObject pData)
      {
         m_oData.Add(pKey, pData);
         pData.SetParent(this);
      }



      /// <summary>
      /// remove the data at the key
      /// </summary>
      /// <param name="key"></param>
      public void Remove(string key)
      {
         m_oData.Remove(key);
      }

      /// <summary>
      /// Remove all keys, clear out the dictionary.
      /// </summary>
      public void Clear()
      {
         m_oData.Clear();
      }



      /// <summary>
      /// Returns whether or not this dictionary is empty or not.
      /// </summary>
      public bool IsEmpty 
      {
          get 
          {
              return m_oData.Count == 0;
          }
      }


      /// <summary>
      /// Get all the keys in the internal data structure
      /// </summary>
      /// <returns>keys themselves</returns>
      public ICollection<string> GetKeys()
      {
         // The collection is a live view of the keys; changing the dictionary while enumerating it
         // throws.
         return m_oData.Keys;
      }
      #endregion

      //-----------------------------------

      #region Operations

      /// <summary>
      /// Internal count property
      /// </summary>
      internal int Cnt
      {
         get
         {
            return m_oData.Count ;
         }
      }



      /// <summary>
      /// Parse the Dictionary, note, for base classes that override
      /// the parse, this method will not get called.
      /// </summary>
      /// <param name="pData">
      /// PDFRef to the PDFData for parsing
      /// </param>
      /// <param name="pMarker">
      /// Index to start parsing from, and then return where last parsed.
      /// </param>
      public bool Parse(PDFBlock pData, ref int pMarker)
      {
         int endIndex   = -1;
         int dictEnd    = -1;
         int curNameIndex = -1;


         // Parsing starts at the first "<<" at or after the marker, so text before it is skipped.
         endIndex = pData.IndexOf(BEGIN, pMarker);

         // The marker moves past the two opening bytes.
         pMarker = endIndex + BEGIN.Length;

         // This first ">>" is only provisional; a nested value can contain its own ">>".
         dictEnd = pData.IndexOf(END, pMarker);



         // Each pass reads one "/Name value" pair and stops at the first '/' found at or beyond
         // the current closing ">>".
         while (true)
         {
            // Find the next name
            curNameIndex = pData.IndexOf((byte)'/', pMarker);

            // I don't know why this would happen
            // As with all code callous enough to
            // use exceptions, we should check this
            if (dictEnd <= curNameIndex || curNameIndex <= -1)
               break;


            // Move up pMarker (last index parsed) to the start
            // of this name value
            pMarker = curNameIndex;
            
            // Parse the name
            PDFName curName = PDFName.ParseData(pData, ref pMarker);

            // Obtain the object
            PDFObject curObj = PDFObject.ParseData(pData, ref pMarker);


            // Unfortunately the PDFObject.ParseData() method will 
            // ignore a '>' char's in they dictionary. For example
            // it will get confused in it runs into a nested dictionary
            // or a string (which are both seperated by >>)
            if (curObj is PDFDictionary || curObj is PDFArray || curObj is PDFString)
               dictEnd = pData.IndexOf(END, pMarker);

            // A duplicate key replaces the earlier entry
            if ( curObj != null )
            {
                // Values that came back null are dropped, and a repeated key keeps the last value
                // read.
                m_oData[curName.Value] = curObj;
                curObj.SetParent(this);
            }

         }

         // The closing ">>" is searched again from where the last value ended.
         dictEnd = pData.IndexOf(END, pMarker);

         if ( dictEnd > -1 )
         {
            // The marker moves past the two bytes of ">>", so the caller resumes just after the
            // dictionary.
            pMarker = dictEnd + 2;

            return true; 
         }


         // No closing ">>" was found; entries read so far stay in the dictionary.
         return false;


      }

      /// <summary>
      /// Parse dictionary entries that are not enclosed in &lt;&lt; &gt;&gt; tags.
      /// </summary>
      public void ParseInLine(PDFBlock pDictData)
      {
          // Unlike Parse, no "<<" or ">>" bounds the entries; every '/' up to the end of the block
          // starts a key.
          int val = -1;
          int index = 0;
          while (true)
          {
              // Find the next name
              val = pDictData.IndexOf((byte)'/', index);

              if (val <= -1)
                  break;


              // Move up index (last index parsed) to the start
              // of this name value
              index = val;

              // Parse the name
              PDFName curName = PDFName.ParseData(pDictData, ref index);

              // Obtain the object
              PDFObject curObj = PDFObject.ParseData(pDictData, ref index);
              if (curObj == null)
                  continue;

              // A repeated key keeps the last value read.
              m_oData[curName.Value] = curObj;
              curObj.SetParent(this);
          }

      }

      #endregion

      //-----------------------------------

      #region Write  Pdfized

      /// <summary>
      /// To PDFString
      /// </summary>
      /// <returns>
      /// A string representation of the object.
      /// </returns>
      public override string ToPDFString()
      {
         StringBuilder pStr = new StringBuilder();

         pStr.Append("<<");

         PDFName key;
         PDFObject oData;
         foreach (string key_string in m_oData.Keys)
         {
            if (m_oData[key_string] == null)
               continue;

            // Keys are held decoded and are escaped again on output.
            key = new PDFName(key_string, false);

            pStr.Append(key.ToPDFString());

            oData = m_oData[key_string];

            // Separate key from value with a space
            // this is recommended for our guaruntee of
            // 16 char buffer for ToString reps of PDFObjects
            // fails for any case but int.  
            // PDFArray, PDFDictionary, PDFName and PDFString
            // are all exceptions to this, however, since they know
            // their own termination char.
            if ( !( oData is PDFArray || 
                    oData is PDFDictionary ||
                    oData is PDFName ||
                    oData is PDFString )  )
               pStr.Append( ' ' );

            pStr.Append(oData.ToPDFString());
         }

         pStr.Append(">>");

         return pStr.ToString();
      }


      /// <summary>
      /// Write a dictionary to a string.
      /// </summary>
      /// <param name="pDoc">
      /// Document
      /// </param>
      /// <param name="pStream">
      /// The stream to write to.
      /// </param>
      public override void ToPDFStream(Document pDoc, Stream pStream)
      {
         pStream.Write(BEGIN, 0, BEGIN.Length);

         PDFName key;
         PDFObject oData;
         foreach (string key_string in m_oData.Keys)
         {
            key = new PDFName(key_string, false);

            oData = m_oData[key_string];

            // A null value is reported and skipped, so the key is left out of the output rather
            // than written without a value.
            if (oData != null)
            {
               key.ToPDFStream(pDoc, pStream);

               // Separate key from value with a space
               // this is recommended for our guaruntee of
               // 16 char buffer for ToString reps of PDFObjects
               // fails for any case but int.  
               // PDFArray, PDFDictionary, PDFName and PDFString
               // are all exceptions to this, however, since they know
               // their own termination char.
               if ( !( oData is PDFArray || 
                       oData is PDFDictionary ||
                       oData is PDFName ||
                       oData is PDFString )  )
                  pStream.WriteByte((byte)' ');

               oData.ToPDFStream(pDoc, pStream);
            }
            else
               PDFUtil.Report.MsgSilent("PDFDictionary", "Error Saving PDFDictionary, Key:" + key_string + " is null.");
            
         }

         pStream.Write(END, 0, END.Length);
      }


      /// <summary>
      /// Write a dictionary to a stream.
      /// </summary>
      /// <param name="pDoc">
      /// Document
      /// </param>
      /// <param name="pStream">
      /// The stream to write to.
      /// </param>
      /// <param name="pInDictTags">
      /// True if the dictionary should be written with the << >> notation.
      /// </param>
      public void ToPDFStream(Document pDoc, Stream pStream, bool pInDictTags)
      {
          // Without the tags only the "/Key value" pairs are written, in the form ParseInLine
          // reads back.
          if (pInDictTags)
              pStream.Write(BEGIN, 0, BEGIN.Length);

          PDFName key;
          PDFObject oData;
          foreach (string key_string in m_oData.Keys)
          {
              if (m_oData[key_string] == null)
                  continue;

              key = new PDFName(key_string, false);
              key.ToPDFStream(pDoc, pStream);

              oData = m_oData[key_string];

              // Separate key from value with a space
              // this is recommended for our guaruntee of
              // 16 char buffer for ToString reps of PDFObjects
              // fails for any case but int.  
              // PDFArray, PDFDictionary, PDFName and PDFString
              // are all exceptions to this, however, since they know
              // their own termination char.
              if (!(oData is PDFArray ||
                      oData is PDFDictionary ||
                      oData is PDFName ||
                      oData is PDFString))
                  pStream.WriteByte((byte)' ');
              
              oData.ToPDFStream(pDoc, pStream);
          }
          
          if (pInDictTags)
            pStream.Write(END, 0, END.Length);
      }

      /// <summary>
      /// To Formatted pdf string output
      /// </summary>
      /// <param name="pIndent">
      /// Indenting in spaces
      /// </param>
      /// <param name="pShowPointerHints">
      /// True if pointer hints should be shown, false otherwise.
      /// This value is true for debugging, false for actual prints.
      /// </param>
      /// <returns>
      /// Formatted string
      /// </returns>
      public override string ToFormatedPDFString(int pIndent, bool pShowPointerHints)
      {
         int indent = pIndent;

         StringBuilder pStr = new StringBuilder();

         pStr.Append("\r\n");

         pStr.Append(' ', indent);
         pStr.Append("<<");
         pStr.Append("\r\n");

         // Entries are indented two spaces more than the brackets around them.
         indent += 2;

         PDFName key;
         PDFObject val;

         foreach (string key_string in m_oData.Keys)
         {
            if (m_oData[key_string] == null)
               continue;

            key = new PDFName(key_string, false);
            pStr.Append(key.ToFormatedPDFString(indent, pShowPointerHints));

            val = m_oData[key_string];

            // Nested dictionaries keep the running indent, while other values are padded by a
            // single space after the key.
            if (val is PDFDictionary)
               pStr.Append(val.ToFormatedPDFString(indent, pShowPointerHints));
            else
               pStr.Append(val.ToFormatedPDFString(1, pShowPointerHints));

            pStr.Append("\r\n");
         }

         indent -= 2;

         pStr.Append(' ', indent);
         pStr.Append(">>");     

         return pStr.ToString();
      }


      #endregion

      //-----------------------------------

      #region Compare

      /// <summary>
      /// Contents equality
      /// </summary>
      public override bool CompareData( PDFObject pData )
      {
         PDFDictionary checkDict = pData as PDFDictionary ;

         if( checkDict == null )
            return false ;

         // Equal counts together with every key of this dictionary being found in the other means
         // the key sets match, so key order does not matter.
         if (m_oData.Count != checkDict.m_oData.Count)
            return false;

         PDFObject oData1, oData2;

         foreach (string key in m_oData.Keys)
         {
            if( ! checkDict.m_oData.ContainsKey( key ) )
               return false;

            oData1 = m_oData[key];

            oData2 = checkDict.m_oData[key];

            // Values are compared with CompareData, so nested dictionaries are compared by
            // content.
            if( oData1 == null ? oData2 != null : !oData1.CompareData( oData2 ) )
               return false;
         }

         return true;
      }

      #endregion

      #region Overridden from Object

      /// <summary>
      /// To string
      /// </summary>
      /// <returns>
      /// A string representation of the object
      /// </returns>
      public override string ToString()
      {
         // Pointer hints are on here, so this output is meant for debugging, not for writing to a
         // file.
         return ToFormatedPDFString(0, true);
      }
      #endregion

      //-----------------------------------

      #region Protected Members

      /// <summary>
      /// Set only derived from PDFDictionary
      /// </summary>
      /// <param name="pPDFDictionary">
      /// Dictionary to set internal dictionary to
      /// </param>
      protected void SetDictionary( PDFDictionary pPDFDictionary )
      {
         // Keys already present are overwritten and other existing keys are kept; null values in
         // the source are skipped.
         Dictionary<string, PDFObject> pData = pPDFDictionary.m_oData;

         // Deep copy to insure we are not sharing data
         foreach (string key in pData.Keys)
         {
             PDFObject cloneObject = pData[key];

             if (cloneObject != null)
             {
                 cloneObject = cloneObject.Clone();
                 m_oData[key] = cloneObject;
                 cloneObject.SetParent(this);
             }
         } 
      }


      /// <summary>
      /// Make an internal object lookup according to two keys.
      /// </summary>
      /// <param name="pKey1">
      /// Key 1
      /// </param>
      /// <param name="pKey2">
      /// Key 2
      /// </param>
      /// <returns>
      /// Checks to see if pKey1 exists in the table, if not it returns
      /// any data under pKey2.  It returns <code>null</code> if 
      /// there is nothing at pKey1 or pKey2
      /// </returns>
      protected PDFObject GetValue( string pKey1, string pKey2 )
      {   
         PDFObject pValue;

         // pKey2 is used only when pKey1 is absent; a null value stored under pKey1 is returned as
         // it is, without checking pKey2.
         if (!m_oData.TryGetValue(pKey1, out pValue))
            m_oData.TryGetValue(pKey2,out pValue);

         return pValue;
      }

      #endregion
      #region Internal Members

      internal bool MemberOf(string pKey)
      {
          return m_oData.ContainsKey(pKey);
      }

      /// <summary>
      /// This merges pDict into this dictionary; when pOverWrite is false, existing keys keep their
      /// values.
      /// </summary>
      internal void Add( 
         PDFDictionary pDict, 
         bool          pOverWrite 
         )
      {
         PDFObject pCurrentData, pCopyData;

         foreach (string key in pDict.m_oData.Keys )
            if (pOverWrite || !m_oData.ContainsKey(key))
            {
               pCurrentData = pDict.m_oData[key];

               // Null source values are skipped, and each copied value is a clone, so the two
               // dictionaries share no objects.
               if (pCurrentData != null)
               {
                  pCopyData = pCurrentData.Clone();
                  this[key] = pCopyData;
                  pCopyData.SetParent(this);
               }
            }
      }

      /// <summary>
      /// Gives the keys that differ in both directions: keys in only one dictionary and keys whose
      /// values differ. When a key is in both, this dictionary's value is taken.
      /// </summary>
      internal PDFDictionary Sub(PDFDictionary pDict)
      {
          PDFDictionary difference = new PDFDictionary();
          PDFObject otherVal;

          // All keys unique to this, put in difference.
          foreach (string key in m_oData.Keys)
          {
              if (pDict.MemberOf(key))
              {
                  otherVal = pDict[key];

                  if (otherVal == null ? m_oData[key] != null : !otherVal.CompareData(m_oData[key]))
                      difference[key] = m_oData[key] == null ? null : m_oData[key].Clone();
              }
              else
                  difference[key] = m_oData[key] == null ? null : m_oData[key].Clone();
          }

          // all keys unique to the input, put in difference.
          foreach (string key in pDict.m_oData.Keys)
          {
              if (!m_oData.ContainsKey(key))
              {
                  difference[key] = pDict[key] == null ? null : pDict[key].Clone();
              }
          }

          return difference;
      }


      /// <summary>
      /// References are resolved through pDoc, so the copy holds the objects themselves rather than
      /// references to them.
      /// </summary>
      internal static PDFDictionary DeepCopy(Document pDoc, PDFDictionary pData)
      {
         PDFDictionary dictClone = new PDFDictionary();

         // Deep Copy (clone dictionary internals)
         PDFObject obj;
         PDFObject clone;

         foreach (string key in pData.m_oData.Keys)
         {
            obj      = pDoc.Resolve(pData.m_oData[key]);
            clone    = null;

            // Compound Types - preform deep cloning
            if (obj is PDFStream)
               return null;
            else if (obj is PDFDictionary)
            {
               clone = DeepCopy(pDoc, obj as PDFDictionary);
            }
            else if (obj is PDFArray)
            {
               clone = PDFArray.DeepCopy(pDoc, obj as PDFArray);
            }
            // Default to clone (PDFName, PDFNull, PDFNumber, etc.
            else if (obj != null)
               clone = obj.Clone();

            // Values that resolve to null are left out of the copy.
            if (clone != null)
            {
               dictClone.m_oData.Add(key, clone);
               clone.SetParent(dictClone);
            }
         }

         return dictClone;
      }

      #endregion

      #region Private Members

      private static byte[]      BEGIN = PDFUtil.StrToByte("<<");
      private static byte[]        END = PDFUtil.StrToByte(">>");

      protected Dictionary<string, PDFObject> m_oData;

      /// <summary>
      /// The object that holds this dictionary.
      /// </summary>
      internal PDFObject m_PDFParentObj;
      #endregion
           
   }

   /// <summary>
   /// A Pdf name object.
   /// </summary>
   internal class PDFName : PDFObject
   {
      #region Constructor

      /// <summary>
      /// Create a PDFName
      /// </summary>
      /// <param name="pVal">
      /// Data Buffer to set this name to
      /// </param>
      /// <param name="pEncoded">
      /// indicates whether the value is given in encoded form
      /// </param>
      public PDFName( string pVal, bool pEncoded )
      {
          // An encoded value has its escapes decoded first; m_val always holds the decoded form.
          if (pEncoded)
              EncodeValue = pVal;
          else
              m_val = pVal;
      }


      /// <summary>
      /// Blank default construcor
      /// </summary>
      public PDFName()
      {
         m_val = string.Empty ;
      }
      #endregion

      //-----------------------------------

      #region Static Parser
      /// <summary>
      /// Parse the PDF Name according to PDF format.
      /// </summary>
      /// <param name="pData">
      /// PDFRef to the PDFData for parsing
      /// </param>
      /// <param name="pMarker">
      /// Index to start parsing from, and then return where last parsed.
      /// </param>
      /// <returns>
      /// A new PDF Name containing the parsed value.
      /// </returns>
      public static PDFName ParseData(PDFBlock pData, ref int pMarker)
      {
          PDFName name = new PDFName();
          // The two-argument form always uses the custom encoded parser.
          name.m_val = name.ParseCustomEncoded(pData, ref pMarker);
          return name;
      }

      public static PDFName ParseData(PDFBlock pData, ref int pMarker, bool pEncoded)
      {
         PDFName name = new PDFName();
         if (pEncoded)
            name.m_val = name.ParseCustomEncoded(pData, ref pMarker);
         else
            name.m_val = name.ParseDefault(pData, ref pMarker);
         return name;
      }
      #endregion

      //-----------------------------------

      #region Clone
      /// <summary>
      /// Clone from PDFObject
      /// </summary>
      /// <returns>
      /// A clone of this object
      /// </returns>
      public override PDFObject Clone()
      {
          return new PDFName(m_val, false);
      }

      #endregion

      #region Private Members

      private string ParseDefault(PDFBlock pData, ref int pMarker)
      {
          // Iterate over delimiters, find next delim-wsc
          // we need to take this big buffer and cut of the name
          // since we cannot be sure what comes after
          int end = pData.IndexOfAny(PDFObject.ENDDELIM, pMarker + 1);

          PDFBlock pBufe;

          if (end > -1)
          {
              // The name runs up to the delimiter, or to the end of the block when none follows,
              // and the marker is left there.
              pBufe = pData.SubBlock(pMarker, end - pMarker);
              pMarker = end;
          }
          else
          {
              pBufe = pData.SubBlock(pMarker);
              pMarker = pData.Count;
          }

          return pBufe.ToString();
      }

      private string ParseCustomEncoded(PDFBlock pData, ref int pMarker)
      {
          return pData.GetStringWithEnding(ref pMarker);
      }

      private string DefaultEncoded(string pVal)
      {
          StringBuilder pStr = new StringBuilder();

          pStr.Append('/');

          char current;
          string val;

          for (int i = 0; i < pVal.Length; i++)
          {
              current = pVal[i];

              // Printable ASCII is kept as it is, except for '#' and the PDF delimiter characters,
              // which must be escaped.
              if (current > ((byte)0x20 /* space */)
                    && current < ((byte)0x7F /* last char */)
                    && current != '#'
                    && current != '%'
                    && current != '<'
                    && current != '>'
                    && current != '('
                    && current != ')'
                    && current != '{'
                    && current != '}'
                    && current != '['
                    && current != ']'
                    && current != '/'
                    )
                  pStr.Append(current);
              else if (current > 0xFF)
              {
                  int n = char.IsHighSurrogate(current) && i + 1 < pVal.Length && char.IsLowSurrogate(pVal[i + 1]) ? 2 : 1;
                  foreach (byte b in Encoding.UTF8.GetBytes(pVal.Substring(i, n)))
                      pStr.Append('#').Append(b.ToString("x2"));
                  i += n - 1;
              }
              else
              {
                  // Escapes use lower-case hex padded to two digits; for example a space gives
                  // "#20", 0x05 gives "#05" and 'é' (0xE9) gives "#e9".
                  val = Convert.ToString((int)current, 16);
                  pStr.Append('#');
                  pStr.Append(val.PadLeft(2, '0'));
              }
          }

          return pStr.ToString();
      }
      #endregion

      #region Class Members

      /// <summary>
      /// Represents the decoded value of this PDF Name.
      /// </summary>
      public string Value
      {
          get
          {
              return m_val;
          }
      }

      public string EncodeValue
      {
         get
         {
            // Encoding runs on every read, including the leading '/'.
            return DefaultEncoded(m_val);
         }

         set
         {
            int val = 0;
            // The assigned text is parsed from its first character.
            m_val = ParseCustomEncoded(new PDFBlock(value), ref val);
         }
      }


      /// <summary>
      /// To Pdfstring
      /// </summary>
      /// <returns>
      /// A Pdf representation of this object
      /// </returns>
      public override string ToPDFString()
      {
         return EncodeValue;
      }




      /// <summary>
      /// Write pdf representation to stream
      /// </summary>
      /// <param name="pDoc">
      /// Document
      /// </param>
      /// <param name="pStream">
      /// Stream
      /// </param>
      public override void ToPDFStream(Document pDoc, Stream pStream)
      {
          PDFObject.WriteToStream(pStream, EncodeValue);

      }
      #endregion

      //-----------------------------------

      #region Hash Code

      /// <summary>
      /// Returns the HashCode of the string rep of the internal data
      /// </summary>
      /// <returns>
      /// The HashCode of the string rep of the internal data
      /// </returns>
      public override int GetHashCode()
      {
          // The hash uses the same decoded value that CompareData compares, so equal names hash
          // alike.
          if (m_val != null)
              return m_val.GetHashCode();

          return (string.Empty).GetHashCode();
      }
      #endregion
      #region Compare

      /// <summary>
      /// Contents equality
      /// </summary>
      public override bool CompareData( PDFObject pData )
      {
         PDFName checkName = pData as PDFName ;

         if( checkName == null )
            return false ;

         return (m_val == checkName.m_val );
      }

      #endregion

      #region Overridden from Object

      /// <summary>
      /// To string
      /// </summary>
      /// <returns>
      /// A string representation of the object
      /// </returns>
      public override string ToString()
      {
         return EncodeValue;
      }
      #endregion

      //-----------------------------------

      #region Private Members
      /// <summary>
      /// Internal representation of the value
      /// stored in this Name.  Stored in decoded
      /// format.
      /// </summary>
      private string m_val;
      #endregion
   }

   /// <summary>
   /// Class encapsulating a pdf null type.
   /// </summary>
   internal class PDFNull : PDFObject
   {
      #region Value Members

      /// <summary>
      /// A single instance of a PDF null type.
      /// </summary>
      public static PDFNull PDF_NULL = new PDFNull();

      #endregion

      #region PDF Strings

      /// <summary>
      /// A pdf null string byte array
      /// </summary>
      private static byte[] PDF_NULL_STRING = new byte[] { Convert.ToByte('n'),
                                                            Convert.ToByte('u'),
                                                            Convert.ToByte('l'),
                                                            Convert.ToByte('l') };

      #endregion

      #region Parsing

      /// <summary>
      /// Static method to parse PDF data
      /// </summary>
      /// <param name="pData">
      /// PDF Data object holding a pointer to the data being parsed
      /// </param>
      /// <param name="pMarker">
      /// Index into the pdf data
      /// </param>
      /// <returns>
      /// An instance of a pdf null type
      /// </returns>
      public static PDFNull ParseData(PDFBlock pData, ref int pMarker)
      {
          // The search covers only the four bytes at the marker, so a match can only start there;
          // the marker moves past "null" only when it is found.
          if (pData.IndexOf(PDF_NULL_STRING, pMarker, "null".Length) > -1)
              pMarker = pMarker + "null".Length;

          // The shared instance is returned even when "null" was not found.
          return PDFNull.PDF_NULL;
      }

      #endregion
      #region Constructor
      /// <summary>
      /// Private constructor as we will only create one instance
      /// </summary>
      private PDFNull()
      {

      }
      #endregion


      #region Clone

      /// <summary>
      /// Clone from PDFObject
      /// </summary>
      /// <returns>
      /// A clone of this object
      /// </returns>
      public override PDFObject Clone()
      {
         // The single instance is returned in place of a copy.
         return PDFNull.PDF_NULL ;
      }

      #endregion

      #region ToPDFString
      /// <summary>
      /// To Pdfstring
      /// </summary>
      /// <returns>
      /// A Pdf representation of this object
      /// </returns>
      public override string ToPDFString()
      {
         return "null";
      }
      #endregion
      #region ToPDFStream
      /// <summary>
      /// Write pdf representation to stream
      /// </summary>
      /// <param name="pDoc">
      /// Document
      /// </param>
      /// <param name="pStream">
      /// Stream
      /// </param>
      public override void ToPDFStream(Document pDoc, Stream pStream)
      {
         pStream.Write( PDF_NULL_STRING , 0, PDF_NULL_STRING.Length);
      }

      #endregion
      #region Compare
      /// <summary>
      /// Contents equality
      /// </summary>
      public override bool CompareData( PDFObject pData )
      {
         PDFNull nullObject = pData as PDFNull ;

         if( nullObject == null )
            return false ;

         // With one instance, reference equality here always holds for any PDFNull.
         return ( (object)nullObject == (object)this );
      }
      #endregion

      #region Overridden from Object

      /// <summary>
      /// To string
      /// </summary>
      /// <returns>
      /// A string representation of the object
      /// </returns>
      public override string ToString()
      {
         return "null";
      }

      #endregion
   }     
}
