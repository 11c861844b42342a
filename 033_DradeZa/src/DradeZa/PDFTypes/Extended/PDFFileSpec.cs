#region -- Imports --

using System;
using System.Runtime.InteropServices;
using System.IO;
using System.Text;
using Microsoft.Win32;

using DradeZa;
using DradeZa.FDF;
using Mirilix.Fonts;
using DradeZa.XML;
using DradeZa.XFA;
using System.Security.Cryptography;

using DradeZa.Util;
using DradeZa.Enums;
using DradeZa.Directory;
using DradeZa.Directory.Extended;
using ICSharpCode.SharpZipLib.GZip;

#endregion -- Imports --

#pragma warning disable 1591

namespace DradeZa.PDFTypes.Extended
{
	/// <summary>
	/// FileSpec is a class that describes a PDF file object.
	/// 
	/// There are two types of file specificiations.  The most simplistic is the 
	/// string file specification.  This is...
	/// 
	/// (c:\test.pdf)
	/// 
	/// or in its more compliant version...
	/// 
	/// (/c/test.pdf)
	/// 
	/// The other format is much more complex, allows for multiple file types.
	/// It is a clsss called a FileDictionary.
	/// 
	/// Actual File Stream and Platform Specfication comments:
	/// 
	/// There are several options for specifying a platform-dependent file. In the 
	/// file specification dictionary, these options are supplied by entries DOS, 
	/// Mac, and Unix. The value of each entry is a string or a stream containing 
	/// the checksum. Exactly one of the entries, which may be F, DOS, Mac, or Unix, 
	/// must be present. 
	/// </summary>
	internal class PDFFileSpec
	{
		#region -- Windows Imports --

		/// <summary>
		/// Runs Windows API's to determine the MIME type based on the
		/// file byte streams.
		/// </summary>
		[DllImport(@"urlmon.dll", CharSet = CharSet.Auto)]
        private extern static System.UInt32 FindMimeFromData(
            System.UInt32 pBC, 
            string pwzUrl,
            [MarshalAs(UnmanagedType.LPArray)] 
              byte[] pBuffer,
            uint cbSize,
            string pwzMimeProposed,
            uint dwMimeFlags,
            out System.IntPtr ppwzMimeOut, 
            uint dwReserverd);
		#endregion -- Windows Imports --

		#region -- Data Members --
		private Document			_Document				= null;
		private string				_Value					= null;
		private string				_Description			= null;
		private string				_MIMEType				= null;
		private int					_FileSize				= -1;
		private DateTime			_CreateDate;
		private DateTime			_ModDate;
		private bool				_IsURI					= false;
        private PDFStream			_EmbeddedStream			= null;
		private PDFObject			_PDFXRef;
        private string              _FilePath               = null;
		#endregion -- Data Members --

		/// <summary>
		/// This is a helper function that creates a simple file specification in a PDF dictionary.
		/// </summary>
		internal static PDFDictionary CreateURLFileSpec(string pURL)
		{
			PDFDictionary file_spec = new PDFDictionary();
			file_spec["FS"]			= new PDFName("URL");
			file_spec["F"]			= new PDFString(pURL);
            file_spec["UF"] = new PDFTextString(pURL).Encode();

            return file_spec;
		}

		#region -- Constructors --

		/// <summary>
		/// Constructs a new PDFFileSpec using the passed object and its containing document
		/// </summary>
		public PDFFileSpec(Document pDoc, PDFObject pObj)
		{
			_Document		= pDoc;
			_PDFXRef		= pObj;
            _FilePath = System.IO.Path.GetDirectoryName(_Document.LocalFileName);
			SetupValues();
		}

        public PDFFileSpec(FDFDocument pDoc, PDFObject pObj)
        {
            _PDFXRef = pObj;
            _FilePath = System.IO.Path.GetDirectoryName(pDoc.FileName);
            SetupValues();
        }

		/// <summary>
		/// Constructs a PDF file spec based on embedding a file.
		/// </summary>
		public PDFFileSpec(Document pDoc, string pFileName, bool pFullPath,
			bool pEmbeddedFile)
		{
			_Document = pDoc;
            _FilePath = System.IO.Path.GetDirectoryName(_Document.LocalFileName);
			_IsURI			= false;

			if (pFullPath)
			{
				_Value = pFileName;
			}
			else
			{
				_Value = Path.GetFileName(pFileName);
			}

			_ModDate		= DateTime.MinValue;
			
			PrivDoFile(pFileName, pEmbeddedFile);
		}

		/// <summary>
		/// Constructs a PDF file spec based on embedding a file.
		/// </summary>
		public PDFFileSpec(Document pDoc, string pFileName, Stream pFileStream)
		{
			_Document = pDoc;
            _FilePath = System.IO.Path.GetDirectoryName(_Document.LocalFileName);
			_IsURI = false;
			_Value = Path.GetFileName(pFileName);
			_ModDate = DateTime.MinValue;
			_CreateDate = DateTime.MinValue;

			PrivDoFile(pFileStream);
		}

		/// <summary>
		/// Constructs a PDF file spec based on embedding a file.
		/// </summary>
		public PDFFileSpec(Document pDoc, string pFileName, bool pFullPath,
			bool pEmbeddedFile, bool pIsURL)
		{
			_Document = pDoc;
            _FilePath = System.IO.Path.GetDirectoryName(_Document.LocalFileName);
			_IsURI = pIsURL;

			if (pFullPath)
			{
				_Value = pFileName;
			}
			else
			{
				_Value = Path.GetFileName(pFileName);
			}

			_ModDate = DateTime.MinValue;
			_CreateDate = DateTime.MinValue;

			PrivDoFile(pFileName, pEmbeddedFile);
		}
		#endregion -- Constructors --

		private string PrivReadLineFromDocument(string pFilePath, string pToken)
		{
			string retVal = String.Empty;
			string nextLine;
			using (System.IO.StreamReader inFile = new System.IO.StreamReader(pFilePath))
			{
				nextLine = inFile.ReadToEnd();
			}

			// The value runs from just after the token to the next ')'. An escaped parenthesis
			// inside the value therefore cuts it short. If the token or the closing ')' is
			// missing, the result is empty.
			int IndexOf = nextLine.IndexOf(pToken);
			if (IndexOf > -1)
			{
				IndexOf = IndexOf + pToken.Length;
				int tokenEnd = nextLine.IndexOf(')', IndexOf);
				if (tokenEnd > -1)
				{
					retVal = nextLine.Substring(IndexOf, tokenEnd - IndexOf);
				}
			}

			return retVal;
		}

		/// <summary>
		/// Copies the text after pOldPropertyKey, read from the source file, into
		/// pDict[pNewPropertyKey]. This happens only when the document allows it, and only if the
		/// text found is not empty.
		/// </summary>
		private void PrivSetReadDescription(string pFilePath, PDFDictionary pDict, string pNewPropertyKey, string pOldPropertyKey)
		{
			if (_Document.IsReadDescription)
			{
				string description = PrivReadLineFromDocument(pFilePath, pOldPropertyKey);
				if (description.Length > 0)
				{
					pDict[pNewPropertyKey] = new PDFString(description);
				}
			}
		}

		/// <summary>
		/// Builds the Filespec dictionary and adds it to the document. When pEmbeddedFile is set,
		/// the file is also embedded as a Flate stream together with its dates, size and hash.
		/// </summary>
		private void PrivDoFile(string pFileName, bool pEmbeddedFile)
		{
			//we need to embed a description for the document being edited to ensure all
			//comment work correctly.
			PDFDictionary file_dict = new PDFDictionary();

			file_dict["Type"] = new PDFName("Filespec");

			string filename = FormatPath(_Value);

			file_dict["F"]			= new PDFString(filename);
			file_dict["UF"]			= new PDFTextString(filename).Encode();

			file_dict["Desc"]	= new PDFString("");

			PrivSetReadDescription(pFileName, file_dict, "Desc", "Author(");

			if (pEmbeddedFile)
			{
				PDFDictionary	EFDict	= new PDFDictionary();
				FileInfo		info	= new FileInfo(pFileName);
				using (FileStream file = info.Open(FileMode.Open, FileAccess.Read, FileShare.Read))
				{

				// Create and compress the stream
				PDFStream pdf_strm = new PDFStream();

				// The cast to int wraps around for files of 2 GB or more, so both DL and Size are
				// then wrong.
				pdf_strm["DL"] = new PDFNumber((int) file.Length);

				// Setup the params
				PDFDictionary sdict = new PDFDictionary();
				sdict["CreationDate"]	= new PDFDate(info.CreationTime).DateString;
				sdict["ModDate"]		= new PDFDate(info.LastWriteTime).DateString;

				// This can overwrite ModDate with the CreationDate text read from the source file.
				PrivSetReadDescription(pFileName, sdict, "ModDate", "CreationDate(");

				sdict["Size"] = new PDFNumber((int) file.Length);

				pdf_strm["Params"] = sdict;

				pdf_strm.SetFilter(PDFStream.FilterEnum.FLATE_FULLNAME);
				pdf_strm.Compress(_Document, file);
				// The hash is computed only after Compress, so that it reads the stored stream.
				PrivSetAttachmentHash(pdf_strm, sdict);

				EFDict["F"]	= _Document._AddObject(pdf_strm).GetXRefPtr();
				file_dict["EF"] = EFDict;
				}
			}

			_Document._AddObject(file_dict);
			_PDFXRef = file_dict;

			SetupValues();
		}

		/// <summary>
		/// Same as the file-name version, but the content comes from pFileStream. Both dates are
		/// set to the current time and no description is read. The stream is not closed here.
		/// </summary>
		private void PrivDoFile(Stream pFileStream)
		{
			//we need to embed a description for the document being edited to ensure all
			//comment work correctly.
			PDFDictionary file_dict = new PDFDictionary();

			file_dict["Type"] = new PDFName("Filespec");

			string filename = FormatPath(_Value);

			file_dict["F"]		= new PDFString(filename);
			file_dict["UF"]		= new PDFTextString(filename).Encode();

			file_dict["Desc"]	= new PDFString("");

			PDFDictionary	EFDict	= new PDFDictionary();

            // Create and compress the stream
            PDFStream pdf_strm		= new PDFStream();

			pdf_strm["DL"] = new PDFNumber((int) pFileStream.Length);

			// Setup the params
			PDFDictionary sdict = new PDFDictionary();
			sdict["CreationDate"]	= new PDFDate(DateTime.Now).DateString;
			sdict["ModDate"]		= new PDFDate(DateTime.Now).DateString;

			sdict["Size"] = new PDFNumber((int) pFileStream.Length);

			pdf_strm["Params"] = sdict;

			pdf_strm.SetFilter(PDFStream.FilterEnum.FLATE_FULLNAME);
			pdf_strm.Compress(_Document, pFileStream);
			PrivSetAttachmentHash(pdf_strm, sdict);

			EFDict["F"]	= _Document._AddObject(pdf_strm).GetXRefPtr();
			file_dict["EF"] = EFDict;

			_Document._AddObject(file_dict);
			_PDFXRef = file_dict;

			SetupValues();
		}

		private void PrivSetAttachmentHash(PDFStream pdf_strm, PDFDictionary sdict)
		{
			try
			{
				if (pdf_strm != null && sdict != null)
				{
                    // Only .dwg attachments get a CheckSum entry. It is written as a hex string.
                    // Any failure is reported and the attachment is kept without the entry.
                    if(Path.GetExtension(_Value).ToLower() == ".dwg")
                    {
                        // This is a DWG file, we need to save out a checksum
                        string checksum = pdf_strm.DeCompress().ComputeChecksum();
                        PDFString pdfChecksum = new PDFString(checksum);
                        pdfChecksum.EncodeEnum = PDFStringEncodeEnum.HEX;
                        sdict["CheckSum"] = pdfChecksum;
                    }
				}
			}
			catch (Exception e)
			{
                PDFUtil.Report.Err(e);
			}
		}

		/// <summary>
		/// Returns the PDF cross reference number for this object..
		/// </summary>
		public PDFXRefPtr PDFXrefPtr
		{
			get
			{
				if (_PDFXRef is PDFDictionary)
				{
					return (_PDFXRef as PDFDictionary).GetXRefPtr();
				}

				return null;
			}
		}

		/// <summary>
		/// Returns an object that allows you to access the contents of the file
		/// object that this PDFFileObject represents.  This is sometimes empty, since the
		/// PDFFileObject might only point to an external file.
		/// </summary>
		public PDFStream EmbeddedStream
		{
			get
			{
				return GetInternalStream();
			}
		}

		/// <summary>
		/// Releases our reference the EmbeddedStream.
		/// </summary>
		public void ReleaseStream()
		{
			if (_EmbeddedStream != null)
			{
				_Document._RemoveObject(_EmbeddedStream);
				_EmbeddedStream = null;
			}
		}

		/// <summary>
		/// Searches EF in the order DOS, Mac, Unix, F, and caches the first stream found. A Size in
		/// Params wins over DL. A cached stream is returned with no further reading.
		/// </summary>
		private PDFStream GetInternalStream()
		{
			if (_EmbeddedStream != null)
			{
				return _EmbeddedStream;
			}

			PDFDictionary my_dict		= _PDFXRef as PDFDictionary;
			if (my_dict == null)
			{
				return null;
			}
			PDFDictionary privDict		= _Document.HandleIndirect(my_dict["EF"]) as PDFDictionary;

			if (privDict == null)
			{
				return null;
			}

			// The empty body is on purpose. The short-circuit || stops at the first key that
			// resolves to a stream.
			if (GetXRefFromDict(privDict, "DOS", out _EmbeddedStream)
				|| GetXRefFromDict(privDict, "Mac", out _EmbeddedStream)
				|| GetXRefFromDict(privDict, "Unix", out _EmbeddedStream)
				|| GetXRefFromDict(privDict, "F", out _EmbeddedStream))
			{
				// Complete
			}

			if (_EmbeddedStream != null)
			{
				// get the length
				PDFNumber lengthNum	= _EmbeddedStream["DL"] as PDFNumber;

				if (lengthNum != null)
				{
					_FileSize = lengthNum.ValueInt;
				}

				// get the MIME type
				PDFName subtypeName		= _EmbeddedStream["Subtype"] as PDFName;

				if (subtypeName != null)
				{
					_MIMEType = subtypeName.Value;
				}

				// Get params information
				PDFDictionary paramsDict = _EmbeddedStream["Params"] as PDFDictionary;
				if (paramsDict != null)
				{
					lengthNum = paramsDict["Size"] as PDFNumber;

					if (lengthNum != null)
					{
						_FileSize = lengthNum.ValueInt;
					}

					PDFString modDateStr	= paramsDict["ModDate"] as PDFString;

					if (modDateStr != null)
					{
						_ModDate = new PDFDate(modDateStr).DateTime;
					}

					PDFString createDateStr	= paramsDict["CreationDate"] as PDFString;

					if (createDateStr != null)
					{
						_CreateDate = new PDFDate(createDateStr).DateTime;
					}
				}
			}

			return _EmbeddedStream;
		}

		/// <summary>
		/// Change the file name for the attachment (does not do any file changes)
		/// Reviewers will need to remove and re-attach the file for changes to take
		/// effect.
		/// </summary>
		public bool Edit(string pFileName)
		{
			// Removing the platform keys makes F and UF the only names, so readers that prefer
			// DOS, Mac or Unix do not see the old name. The embedded data is not touched.
			if (_PDFXRef is PDFDictionary)
			{
				PDFDictionary my_dict	= _PDFXRef as PDFDictionary;
				_Document.TransactionObject(my_dict.GetXRefPtr());

				my_dict.Remove("DOS");
				my_dict.Remove("Mac");
				my_dict.Remove("Unix");

				string filename = FormatPath(pFileName);

				my_dict["F"]			= new PDFString(filename);
				my_dict["UF"]			= new PDFTextString(filename).Encode();

				return true;
			}

			return false;
		}

		private bool GetXRefFromDict(PDFDictionary pDict, string pProperty, out PDFStream pStream)
		{
			PDFObject theObject = _Document.HandleIndirect(pDict[pProperty]);
			if (theObject != null && theObject is PDFStream)
			{
				pStream = theObject as PDFStream;
				return true;
			}

			pStream = null;
			return false;
		}

		private bool GetFoundPropFromDict(PDFDictionary pDict, string pProperty, ref bool found)
		{
			PDFObject theObject = pDict[pProperty];
			if (theObject != null)
			{
				found = true;
				return true;
			}

			return false;
		}

		/// <summary>
		/// Converts Windows paths into PDF path form. For example, "\\srv\a\b" becomes "/srv/a/b"
		/// and "C:\x\y.pdf" becomes "/C/x/y.pdf". URIs are returned unchanged.
		/// </summary>
		private string FormatPath(string pValue)
		{
			if (_IsURI)
			{
				return pValue;
			}

			if (pValue.StartsWith(@"\\"))
			{
				//we have a network path, so lets reformat the path
				pValue = pValue.Remove(0, 2);
				pValue = "/"+pValue;
			}
			else if (pValue.Length > 2 && (char) pValue[1] == ':' && Char.IsLetter(pValue[0]) && pValue[2] == '\\')
			{
				char path = pValue[0];
				pValue = pValue.Remove(0, 3);
				pValue = "/" + new string(path, 1) + "/" + pValue;
			}

			pValue = pValue.Replace('\\', '/');

			return pValue;
		}

		/// <summary>
		/// Used internally to setup initial values.
		/// </summary>
		private void SetupValues()
		{
			_EmbeddedStream = null;
			_Description	= null;
			_MIMEType		= null;
			_FileSize		= -1;
			_ModDate		= DateTime.MinValue;
			_CreateDate		= DateTime.MinValue;
			_IsURI			= false;

			bool				filenameFound	= false;

			if (_PDFXRef is PDFString)				// old file spec
			{
				_Value = (_PDFXRef as PDFString).Value;

                string uriString = _Value.Replace('\\', '/');
                Uri uri;
                // An absolute URI that is not a file URI counts as a URI. A plain path such as
                // "c:/a" parses as a file URI, so it does not.
                _IsURI = Uri.TryCreate(uriString, UriKind.Absolute, out uri) && !uri.IsFile;
			}
			else if (_PDFXRef is PDFDictionary)		// New file spec
			{
				PDFDictionary fileSpec	= _PDFXRef as PDFDictionary;
				PDFName		 fs			= ResolveIndirect(fileSpec["FS"]) as PDFName;

				_IsURI = fs == null ? false : fs.Value == "URL";

				bool fileNameFound = GetStringFromDict(fileSpec, "DOS", false);
				fileNameFound = fileNameFound || GetStringFromDict(fileSpec, "Mac", false);
				fileNameFound = fileNameFound || GetStringFromDict(fileSpec, "Unix", false);
				fileNameFound = fileNameFound || GetStringFromDict(fileSpec, "UF", true);

				if (!fileNameFound)
				{
					GetStringFromDict(fileSpec, "F", false);
				}

			    string uriString;
                Uri uri;
			    if (!string.IsNullOrEmpty(_Value))
			    {
			        uriString = _Value.Replace('\\', '/');
			        if (Uri.TryCreate(uriString, UriKind.Absolute, out uri) && !uri.IsFile)
			        {
			            _IsURI = true;
			        }
			    }

                PDFDictionary EFDict = ResolveIndirect(fileSpec["EF"]) as PDFDictionary;

				if (EFDict != null)
				{
					if (GetFoundPropFromDict(EFDict, "DOS", ref filenameFound)
						|| GetFoundPropFromDict(EFDict, "Mac", ref filenameFound)
						|| GetFoundPropFromDict(EFDict, "Unix", ref filenameFound)
						|| GetFoundPropFromDict(EFDict, "F", ref filenameFound))
					{
						// Complete
					}
				}

				PDFString descStr		= fileSpec["Desc"] as PDFString;

				if (descStr != null)
				{
					_Description = new PDFTextString(descStr).Value;
				}
			}

			// Turns PDF path form back into a Windows path, but only when EF has no embedded
			// entry. For example, "/c/dir/f" becomes "\c\dir\f" and then "c:\dir\f". A
			// single-letter first part counts as a drive.
			if(!filenameFound && !string.IsNullOrEmpty(_Value))
			{
				if(!_IsURI)
				{
					_Value = _Value.Replace('/', '\\');
				}

				_Value	= _Value.TrimEnd(new char[]{(char)0});

				if (_IsURI)
				{
					return;
				}

				if (_Value.StartsWith(@"\"))
				{
					int pos = _Value.IndexOf(@"\", 1);

					if (pos == 2)
					{
						// Handle network files
						StringBuilder	networkPath	= new StringBuilder();
						networkPath.Append((char) _Value[1]);
						networkPath.Append(':');
						networkPath.Append(_Value.Substring(2));
						_Value = networkPath.ToString();
					}
					else if (pos != 1)
					{
						_Value = _Value.Insert(0, @"\");
					}
				}
			}

			return;
		}

		private object ResolveIndirect(PDFObject pObj)
		{
			return _Document != null ? _Document.HandleIndirect(pObj) : pObj;
		}

		private bool GetStringFromDict(PDFDictionary pDict, string pProperty, bool UseUnicode)
		{
			PDFString tempStr = ResolveIndirect(pDict[pProperty]) as PDFString;

			if(tempStr != null)
			{
				if(UseUnicode)
				{
					PDFTextString		textString = new PDFTextString(tempStr);
					_Value = textString.Value;
					return true;
				}
				else
				{
					_Value = tempStr.Value;
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Indicates whether the file spec is a URI or a network path/ local path / directory path
		/// </summary>
		public bool IsUri
		{
			get
			{
                return _IsURI;
			}
		}

		/// <summary>
		/// Set weather or not the file spec is a URI
		/// </summary>
		public void SetUri(bool pIsURI)
		{
			if (_PDFXRef is PDFDictionary)
			{
				PDFDictionary my_dict	= _PDFXRef as PDFDictionary;
				_Document.TransactionObject(my_dict.GetXRefPtr());

				if (pIsURI)
				{
					my_dict["FS"] = new PDFName("URL");
				}
				else
				{
				    my_dict.Remove("FS");
				}
			}
		}

		/// <summary>
		/// Returns the string that represents the file.
		/// </summary>
		public string Value
		{
			get
			{
				return _Value;
			}
			set
			{
				if (value != _Value)
				{
					// Edit is given the raw value and changes the dictionary only when one exists.
					// _Value is updated in either case.
					Edit(value);
					_Value = value;
				}
			}
		}

		/// <summary>
		/// This is the path of the file, but but not converted into system dependant 
		/// directories. In addition the leading prefixes are removed.
		/// </summary>
		public string ValueURI
		{
			get
			{
				return _Value.Replace('\\', '/');
			}
		}

		/// <summary>
		/// If this file spec is a file dictionary, this will return the dictionary,
		/// otherwise it will return null.
		/// </summary>
		public PDFDictionary Dict
		{
			get
			{
				return _PDFXRef as PDFDictionary;
			}
		}

		/// <summary>
		/// Returns the description of the embedded file.
		/// </summary>
		public string Description
		{
			get
			{
				return _Description;
			}
			set
			{
				if (_PDFXRef is PDFDictionary)
				{
					PDFDictionary my_dict	= _PDFXRef as PDFDictionary;
					_Document.TransactionObject(my_dict.GetXRefPtr());

					my_dict["Desc"] = new PDFString(value);
					_Description = value;
				}
			}
		}

		public int FileSize
		{
			get
			{
				GetInternalStream();
				return _FileSize;
			}
		}

		public DateTime ModDate
		{
			get
			{
				GetInternalStream();
				return _ModDate;
			}
		}

		public DateTime CreateDate
		{
			get
			{
				GetInternalStream();
				return _CreateDate;
			}
		}

        internal void SetFileStream(Stream pStream)
        {
            PDFStream pStreamObj = GetInternalStream();

            if (pStreamObj != null)
            {
                try
                {
                    _Document.TransactionStart(Properties.Resources.StrPackageUpdateFile, DocTransRebuildEnum.doc);

                    // Running inside a transaction lets the document rebuild. DL is removed
                    // because it would be stale, while Size and ModDate are refreshed and the hash
                    // is computed again.
                    pStreamObj.Compress(_Document, pStream);
                    pStreamObj.Remove("DL");
                    var sdict = pStreamObj["Params"] as PDFDictionary;
                    if(sdict == null)
                    {
                        sdict = new PDFDictionary();
                        pStreamObj["Params"] = sdict;
                    }
                    _FileSize = (int) pStream.Length;
                    sdict["Size"] = new PDFNumber(_FileSize);
                    _ModDate = DateTime.Now;
                    sdict["ModDate"] = new PDFDate(_ModDate).DateString;

                    PrivSetAttachmentHash(pStreamObj, sdict);
                }
                finally
                {
                    _Document.TransactionEnd();
                }
            }
        }

        public void SetMIMEType(string pMIMEType)
        {
            var stream = GetInternalStream();

            if (stream != null)
            {
                _Document.TransactionObject(stream.GetXRefPtr());
                if (string.IsNullOrEmpty(pMIMEType))
                {
                    stream.Remove("Subtype");
                    _MIMEType = null;
                }
                else
                {
                    stream["Subtype"] = new PDFName(pMIMEType);
                    _MIMEType = pMIMEType;
                }
            }
        }

        public string GetMIMEType()
        {
            var embeddedStream = GetInternalStream();
            if(_MIMEType != null)
            {
                return _MIMEType;
            }

            // The type is chosen from the cached Subtype first, then the registry entry for the
            // extension, and then a guess by urlmon from the first 256 bytes, with the registry
            // value given as the proposal. If the interop call throws, the registry or default
            // value is returned.
            string fileMIMEType = "application/unknown";
     
            // Check the registry for the MIMEType based on the File Extension
            RegistryKey ContentTypeKey = Registry.ClassesRoot.OpenSubKey(Path.GetExtension(_Value).ToLower());
            if (ContentTypeKey != null)
            {
                object contentType = ContentTypeKey.GetValue("Content Type");

                if(contentType != null)
                {
                    fileMIMEType = contentType.ToString();
                }

                ContentTypeKey.Close();
            }

            // Lastly, lets see if we can figure out the MIME Type by looking at the file stream.
            byte[] checkForMIMEType = new byte[256];

            Stream stream = null;
            if(embeddedStream != null)
            {
                stream = embeddedStream.DeCompress(_Document);
            }
            else if (File.Exists(_Value))
            {
                stream = new FileStream(_Value, FileMode.Open, FileAccess.Read, FileShare.Read);
            }
            else
            {
                try
                {
                    // Try the path relative to the document's folder.
                    if (!string.IsNullOrEmpty(_FilePath))
                    {
                        string locPath = Mirilix.Utilities.Win32Util.GetFullPath(_FilePath, _Value);
                        if (File.Exists(locPath))
                        {
                            stream = new FileStream(locPath, FileMode.Open, FileAccess.Read, FileShare.Read);
                        }
                    }
                }
                catch
                {
                }
            }

            if (stream != null)
            {
                int readCount = -1;
                // Reads until 256 bytes have arrived or Read returns 0. Bytes past the end of
                // short files stay zero.
                for (int totalBytesRead = 0; (readCount != 0) && (totalBytesRead < 256); totalBytesRead += readCount)
                {
                    readCount = stream.Read(checkForMIMEType, totalBytesRead, 256 - totalBytesRead);
                }
                stream.Close();
            }

            try
            {
                System.IntPtr buffer;
                if (FindMimeFromData(0, null, checkForMIMEType, 256, fileMIMEType, 0, out buffer, 0) != 0 || buffer == System.IntPtr.Zero)
                    return fileMIMEType;

                string ret_value = Marshal.PtrToStringUni(buffer);
                Marshal.FreeCoTaskMem(buffer);

                return ret_value;
            }
            catch
            {
                return fileMIMEType;
            }
        }
	}
}

#pragma warning restore 1591
