using Mirilix.Core.Utilities.IO;
using System;
using System.IO;
using System.Runtime.CompilerServices;

using DradeZa.Util;
using DradeZa;
using DradeZa.FDF;
using DradeZa.Dependencies;
using Mirilix.Core.Utilities.Dependencies;
using System.Text;
using System.Security.Cryptography;
using DradeZa.Properties;
using Mirilix.Core.SharedUtilities;

namespace DradeZa.PDFTypes.Extended
{
    /// <summary>
    /// Summary description for PDFFileSpec.
    /// </summary>
    internal class PDFFileSpec
    {
        const string KEY_TYPE = "Type";
        const string KEY_FS = "FS";
        const string KEY_F = "F";
        const string KEY_UF = "UF";
        const string KEY_DOS = "DOS";
        const string KEY_MAC = "Mac";
        const string KEY_UNIX = "Unix";
        const string KEY_ID = "ID";
        const string KEY_V = "V";
        const string KEY_EF = "EF";
        const string KEY_RF = "RF";
        const string KEY_DESC = "Desc";

        const string KEY_FILESPEC = "Filespec";

        const string KEY_FILESTREAM_SUBTYPE = "Subtype";
        const string KEY_FILESTREAM_DL = "DL";
        const string KEY_FILESTREAM_PARAMS = "Params";
        const string KEY_FILESTREAM_PARAMS_SIZE = "Size";
        const string KEY_FILESTREAM_PARAMS_CREATIONDATE = "CreationDate";
        const string KEY_FILESTREAM_PARAMS_MODDATE = "ModDate";
        const string KEY_FILESTREAM_PARAMS_CHECKSUM = "CheckSum";

        /// <summary>
        /// Creates a PDF FileSpec as a URL, does not build it on the doc as it never exists on the Doc
        /// </summary>
        /// <param name="pFilePath">The URL for the file spec to be built around</param>
        /// <returns>The PDFDictionary that can be used for a Go-to-E Action, Rich Media Annot, or for the underlying design of an attachment</returns>
        internal static PDFDictionary CreateURLDict(string pFilePath)
        {
            // A URL file spec is returned unregistered with the document. The caller decides where
            // it is referenced.
            return new PDFDictionary
            { 
                [KEY_FS] = new PDFName("URL", false),
                [KEY_F] = new PDFString(pFilePath, PDFStringEncodeEnum.ASCII),
                [KEY_UF] = new PDFTextString(pFilePath).Encode(),
            };
        }

        /// <summary>
        /// Constructor that parses out an existin PDF File Spec
        /// </summary>
        /// <param name="pMIMETypeResolver">
        /// A resolver that converts embedded file names to 
        /// mime types
        /// </param>
        /// <param name="pDoc">The document on which this object/action lives</param>
        /// <param name="pObj">The PDF object that represents a filespec.</param>
        public PDFFileSpec(IMIMETypeResolver pMIMETypeResolver, Document pDoc, PDFObject pObj)
        {
            this.m_oMIMETypeResolver = pMIMETypeResolver;
            this.m_oDoc = pDoc;
            this.m_oPDFObject = pObj;
            // m_sSourcePath is the folder used to resolve non-embedded files when the MIME type is
            // looked up.
            this.m_sSourcePath = Path.GetDirectoryName(m_oDoc.LocalFileName);
            this.Parse();
        }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pMIMETypeResolver">
        /// A resolver that converts embedded file names to 
        /// mime types
        /// </param>
        /// <param name="pDoc">The underlying document</param>
        /// <param name="pObj">The underlying PDF object that is the file spec</param>
        public PDFFileSpec(IMIMETypeResolver pMIMETypeResolver, FDFDocument pDoc, PDFObject pObj)
        {
            this.m_oMIMETypeResolver = pMIMETypeResolver;
            this.m_oPDFObject = pObj;
            // Only FDF-sourced specs leave m_oDoc null. Parse then reads dictionary entries
            // directly, without XRef lookups.
            this.m_sSourcePath = Path.GetDirectoryName(pDoc.FileName);
            this.Parse();
        }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pMIMETypeResolver">
        /// A resolver that converts embedded file names to 
        /// mime types
        /// </param>
        /// <param name="pDoc">The underlying document</param>
        /// <param name="pFileName">The file name to be embedded</param>
        /// <param name="pFullPath">Whether the path is the full path.</param>
        /// <param name="pEmbeddedFile">If the file should be embedded in the document.</param>
        public PDFFileSpec(IMIMETypeResolver pMIMETypeResolver, Document pDoc, string pFileName, bool pFullPath, bool pEmbeddedFile)
        {
            this.m_oMIMETypeResolver = pMIMETypeResolver;
            this.m_oDoc = pDoc;
            this.m_sSourcePath = Path.GetDirectoryName(m_oDoc.LocalFileName);
            this.m_bIsURL = false;

            if (pFullPath)
            {
                this.m_sValue = pFileName;
            }
            else
            {
                // Without pFullPath only the bare file name is stored in the spec. The full
                // pFileName is still used to read the file.
                this.m_sValue = Path.GetFileName(pFileName);
            }
            this.m_sDescription = null;
            this.m_iFileSize = -1;
            // m_dCreateDate is not reset here, unlike in the other constructors. Parse resets it
            // anyway, at the end of BuildData.
            this.m_dModDate = DateTime.MinValue;

            this.BuildData(pFileName, pEmbeddedFile);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pMIMETypeResolver">
        /// A resolver that converts embedded file names to 
        /// mime types
        /// </param>
        /// <param name="pDoc">The underlying document</param>
        /// <param name="pFileName">The file name to be embedded</param>
        /// <param name="pFileStream">stream for file to be attached</param>
        public PDFFileSpec(IMIMETypeResolver pMIMETypeResolver, Document pDoc, string pFileName, Stream pFileStream)
        {
            this.m_oMIMETypeResolver = pMIMETypeResolver;
            this.m_oDoc = pDoc;
            this.m_sSourcePath = Path.GetDirectoryName(m_oDoc.LocalFileName);
            this.m_bIsURL = false;
            this.m_sValue = Path.GetFileName(pFileName);
            this.m_sDescription = null;
            this.m_iFileSize = -1;
            this.m_dModDate = DateTime.MinValue;
            this.m_dCreateDate = DateTime.MinValue;
            this.BuildData(pFileStream);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pMIMETypeResolver">
        /// A resolver that converts embedded file names to 
        /// mime types
        /// </param>
        /// <param name="pDoc">The underlying document</param>
        /// <param name="pFileName">The file name to be embedded</param>
        /// <param name="pFullPath">Whether the path is the full path.</param>
        /// <param name="pEmbeddedFile">If the file should be embedded in the document.</param>
        /// <param name="pIsURL">indicates if the pFileName is a URL or a local file</param>
        public PDFFileSpec(IMIMETypeResolver pMIMETypeResolver, Document pDoc, string pFileName, bool pFullPath, bool pEmbeddedFile, bool pIsURL)
        {
            this.m_oMIMETypeResolver = pMIMETypeResolver;
            this.m_oDoc = pDoc;
            this.m_sSourcePath = Path.GetDirectoryName(m_oDoc.LocalFileName);
            this.m_bIsURL = pIsURL;

            if (pFullPath)
            {
                this.m_sValue = pFileName;
            }
            else
            {
                this.m_sValue = Path.GetFileName(pFileName);
            }
            this.m_sDescription = null;
            this.m_iFileSize = -1;
            this.m_dModDate = DateTime.MinValue;
            this.m_dCreateDate = DateTime.MinValue;

            this.BuildData(pFileName, pEmbeddedFile);
        }
        /// <summary>
        /// Sets the string value for the given key when descriptions are read
        /// and the value is not empty, encoded as UTF8 or as ASCII.
        /// </summary>
        /// <param name="pDict">The dictionary with which to update the string</param>
        /// <param name="pDictKey">The key for the string to be updated</param>
        /// <param name="pValue">The string value for the dictionary key</param>
        /// <param name="pIsEncoded">Whether the string is written UTF8 encoded or as ASCII</param>
        private void UpdateValue(PDFDictionary pDict, string pDictKey, string pValue, bool pIsEncoded = true)
        {
            // Descriptions are written only when the document enables reading them and the value
            // is non-empty. Otherwise the existing entry is kept.
            if (m_oDoc.IsReadDescription && pValue?.Length > 0)
            {
                pDict[pDictKey] = pIsEncoded ? new PDFString(pValue, PDFStringEncodeEnum.UTF8) : new PDFString(pValue, PDFStringEncodeEnum.ASCII);
            }
        }
        /// <summary>
        /// builds from a file
        /// </summary>
        /// <param name="pFileName">the file name</param>
        /// <param name="pEmbeddedFile">embed the file in the document or store it on disk.</param>
        private void BuildData(string pFileName, bool pEmbeddedFile)
        {
            PDFDictionary oDict = new PDFDictionary();
            oDict[KEY_TYPE] = new PDFName(KEY_FILESPEC, false);

            string sValue = this.NormalizePath(this.m_sValue);
            oDict[KEY_F] = new PDFString(sValue, PDFStringEncodeEnum.ASCII);
            // F holds the ASCII form and UF the Unicode form of the same path, so readers that
            // know only F still find the file.
            oDict[KEY_UF] = new PDFTextString(sValue).Encode();
            // An empty Desc is written first so the key always exists. The "()" check below
            // depends on that.
            oDict[KEY_DESC] = new PDFString(string.Empty, PDFStringEncodeEnum.ASCII);

            string author = null;
            string modDateString = null;

            IFileSource pdfFile = UtilitiesFactory.Worker.CreateFileSourceFactory().Create(pFileName, false);

            // For PDF sources, the author and creation date are taken from the attached document
            // when descriptions are enabled.
            if (m_oDoc.IsReadDescription && pdfFile.IsPDF) //Global Setting
            {
                Documents docs = new Documents();
                try
                {
                    Documents.DocumentOpenResultEnu oResult;
                    Document doc = docs.Open(pFileName, out oResult);
                    if (oResult == Documents.DocumentOpenResultEnu.Success)
                    {
                        author = doc?.DocumentInfo?.GetInfo(DocumentInfo.DocumentInfoStandardEnu.Author);
                        modDateString = doc?.DocumentInfo?.CreationDate?.DateString?.ToPDFString();
                        UpdateValue(oDict, KEY_DESC, author);
                        // "()" is an empty string literal, meaning the UTF8 write stored nothing.
                        // The ASCII retry then applies the same empty-value rule.
                        if (oDict[KEY_DESC].ToString().Equals("()"))
                        {
                            UpdateValue(oDict, KEY_DESC, author, false);
                        }
                    }
                }
                finally
                {
                    // CloseAll releases the opened source PDF even when opening or reading it
                    // throws.
                    docs.CloseAll();
                }
            }


            if (pEmbeddedFile)
            {
                PDFDictionary oEFDict = new PDFDictionary();

                using (Stream rStream = pdfFile.OpenFile(BBFileMode.Open, BBFileAccess.Read, BBFileShare.Read))
                {
                    PDFStream pPDFFileStream = new PDFStream();
                    // add the file size for backwards compatibility and programs like adobe acrobat
                    // which do not really support the standard
                    pPDFFileStream[KEY_FILESTREAM_DL] = new PDFNumberInt((int)rStream.Length);
                    // add the file params (which stores the file size, mod date and creation date)
                    PDFDictionary oPPDFFileStreamParams = new PDFDictionary();
                    oPPDFFileStreamParams[KEY_FILESTREAM_PARAMS_CREATIONDATE] = new PDFDate(pdfFile.GetCreationTime()).DateString;
                    oPPDFFileStreamParams[KEY_FILESTREAM_PARAMS_MODDATE] = new PDFDate(pdfFile.GetLastWriteTime()).DateString;
                    // For PDF sources the source document's own creation date overrides the file
                    // system modification time here, when one exists.
                    UpdateValue(oPPDFFileStreamParams, KEY_FILESTREAM_PARAMS_MODDATE, modDateString);
                    oPPDFFileStreamParams[KEY_FILESTREAM_PARAMS_SIZE] = new PDFNumberInt((int)rStream.Length);
                    pPDFFileStream[KEY_FILESTREAM_PARAMS] = oPPDFFileStreamParams;
                    //flate the file
                    pPDFFileStream.SetFilter(PDFStream.FilterEnum.FLATE_FULLNAME, null);
                    // The stream must be compressed before the checksum, because the checksum is
                    // computed over the stored DataBlock.
                    pPDFFileStream.Compress(m_oDoc, rStream);

                    BuildCheckSum(pPDFFileStream, oPPDFFileStreamParams);
                    // setup the parents
                    oEFDict["F"] = this.m_oDoc.Add(pPDFFileStream).GetXRefPtr();
                    oDict[KEY_EF] = oEFDict;
                }
            }

            m_oDoc.Add(oDict);

            this.m_oPDFObject = oDict;
            // Parse runs over the new dictionary so that all fields match what was written,
            // including resetting cached values.
            this.Parse();
        }

        /// <summary>
        /// builds from a stream
        /// </summary>
        /// <param name="pFileStream">Stream to be embedded</param>
        private void BuildData(Stream pFileStream)
        {
            PDFDictionary oDict = new PDFDictionary();
            oDict[KEY_TYPE] = new PDFName(KEY_FILESPEC, false);

            string sValue = this.NormalizePath(this.m_sValue);
            oDict[KEY_F] = new PDFString(sValue, PDFStringEncodeEnum.ASCII);
            oDict[KEY_UF] = new PDFTextString(sValue).Encode();
            oDict[KEY_DESC] = new PDFString(string.Empty, PDFStringEncodeEnum.ASCII);

            PDFDictionary oEFDict = new PDFDictionary();

            PDFStream pPDFFileStream = new PDFStream();
            // add the file size for backwards compatibility and programs like adobe acrobat
            // which do not really support the standard
            pPDFFileStream[KEY_FILESTREAM_DL] = new PDFNumberInt((int)pFileStream.Length);
            // add the file params (which stores the file size, mod date and creation date)
            PDFDictionary oPPDFFileStreamParams = new PDFDictionary();
            // A stream has no file dates, so both dates are the current time.
            oPPDFFileStreamParams[KEY_FILESTREAM_PARAMS_CREATIONDATE] = PDFDate.Now.DateString;
            oPPDFFileStreamParams[KEY_FILESTREAM_PARAMS_MODDATE] = PDFDate.Now.DateString;
            oPPDFFileStreamParams[KEY_FILESTREAM_PARAMS_SIZE] = new PDFNumberInt((int)pFileStream.Length);
            pPDFFileStream[KEY_FILESTREAM_PARAMS] = oPPDFFileStreamParams;
            //flate the file
            pPDFFileStream.SetFilter(PDFStream.FilterEnum.FLATE_FULLNAME, null);
            pPDFFileStream.Compress(m_oDoc, pFileStream);

            BuildCheckSum(pPDFFileStream, oPPDFFileStreamParams);
            // setup the parents
            oEFDict["F"] = this.m_oDoc.Add(pPDFFileStream).GetXRefPtr();
            oDict[KEY_EF] = oEFDict;

            m_oDoc.Add(oDict);

            this.m_oPDFObject = oDict;
            this.Parse();
        }

        /// <summary>
        /// Builds the checksum of the EmbeddedStream as a MD5 HASH per adobe spec. 
        /// The checksum is only written for dwg embedded files.
        /// </summary>
        /// <param name="pEmbeddedStream"></param>
        /// <param name="pPPDFFileStreamParams"></param>
        private void BuildCheckSum(PDFStream pEmbeddedStream, PDFDictionary pPPDFFileStreamParams)
        {
            try
            {
                // Only files with the .dwg extension get a CheckSum. Errors are reported but never
                // stop the build.
                if (pEmbeddedStream != null && pPPDFFileStreamParams != null && Path.GetExtension(this.m_sValue).ToLower() == ".dwg")
                {
                    PDFString checkSum = new PDFString(pEmbeddedStream.DataBlock.ComputeChecksum(), PDFStringEncodeEnum.ASCII);
                    checkSum.EncodeEnum = PDFStringEncodeEnum.HEX;
                    pPPDFFileStreamParams[KEY_FILESTREAM_PARAMS_CHECKSUM] = checkSum;
                }
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
            }
        }

        public PDFXRefPtr PDFXrefPtr
        {
            get
            {
                if (m_oPDFObject is PDFDictionary)
                {
                    return (m_oPDFObject as PDFDictionary).PDFXRefPtr;
                }
                return null;
            }
        }

        /// <summary>
        /// the embedded stream
        /// </summary>
        public PDFStream EmbeddedStream
        {
            get
            {
                return LoadEmbeddedStreamOnDemand();
            }
        }

        /// <summary>
        ///  Unload the embedded stream from memory
        /// </summary>
        public void ReleaseStream()
        {
            if (m_oEmbeddedStream != null)
            {
                // The document is told to drop its copy of the item, so the next access reloads it
                // from the document.
                m_oDoc.ReleaseXRefItem(m_oEmbeddedStream);
                m_oEmbeddedStream = null;
            }
        }

        /**
         * This loads the embedded stream, if it hasn't been already done, so
         * that we can inspect elements of it.
         * Returns the stream it loaded, which should then be released by the
         *  caller using.releaseStream() once they're done
         */
        private PDFStream LoadEmbeddedStreamOnDemand()
        {
            if (m_oEmbeddedStream != null)
            {
                return this.m_oEmbeddedStream;
            }

            PDFDictionary oDict = m_oPDFObject as PDFDictionary;
            if (oDict == null)
                return null;
            // EF may be an indirect reference, so it is resolved through the document. Parse
            // resolves it the same way.
            PDFDictionary oEFDict = m_oDoc.GetXRefItem(oDict[KEY_EF]) as PDFDictionary;
            if (oEFDict == null)
                return null;

            // The lookup order is DOS, Mac, Unix, then F. The first entry that resolves to a
            // stream wins. Parse checks the keys in the same order.
            if (!FindEmbeddedStream(oEFDict, KEY_DOS, out m_oEmbeddedStream))
            {
                if (!FindEmbeddedStream(oEFDict, KEY_MAC, out m_oEmbeddedStream))
                {
                    if (!FindEmbeddedStream(oEFDict, KEY_UNIX, out m_oEmbeddedStream))
                    {
                        FindEmbeddedStream(oEFDict, KEY_F, out m_oEmbeddedStream);
                    }
                }
            }

            // If found, record the file size from it
            if (this.m_oEmbeddedStream != null)
            {
                // file size
                PDFNumber oFileSize = m_oEmbeddedStream[KEY_FILESTREAM_DL] as PDFNumber;
                if (oFileSize != null)
                {
                    m_iFileSize = (int)oFileSize.ValueInt;
                }
                PDFName oFileMIME = m_oEmbeddedStream[KEY_FILESTREAM_SUBTYPE] as PDFName;
                if (oFileMIME != null)
                {
                    m_sMIMEType = oFileMIME.Value;
                }
                PDFDictionary oParams = m_oEmbeddedStream[KEY_FILESTREAM_PARAMS] as PDFDictionary;
                if (oParams != null)
                {
                    oFileSize = oParams[KEY_FILESTREAM_PARAMS_SIZE] as PDFNumber;
                    if (oFileSize != null)
                    {
                        this.m_iFileSize = (int)oFileSize.ValueInt;
                    }
                    PDFString oModDateString = oParams[KEY_FILESTREAM_PARAMS_MODDATE] as PDFString;
                    if (oModDateString != null)
                    {
                        PDFDate oModDate = new PDFDate(oModDateString);
                        m_dModDate = oModDate.DateTime;
                    }
                    PDFString oCreateDateString = oParams[KEY_FILESTREAM_PARAMS_CREATIONDATE] as PDFString;
                    if (oCreateDateString != null)
                    {
                        PDFDate oCreateDate = new PDFDate(oCreateDateString);
                        m_dCreateDate = oCreateDate.DateTime;
                    }
                }
            }
            return this.m_oEmbeddedStream;
        }
        /// <summary>
        /// Sets the file path.
        /// this is a bit tricky because of some forwards and
        /// backwards slashes equivalents and the DOS/other
        /// encodings of the file name
        /// </summary>
        /// <param name="pFileName">The filename to be set.</param>
        public bool Edit(string pFileName)
        {
            // can't edit it if it's only a string
            if (m_oPDFObject is PDFDictionary)
            {
                PDFDictionary oDict = this.m_oPDFObject as PDFDictionary;
                // The object is marked as edited before it is changed, so the change is recorded
                // in the document.
                this.m_oDoc.Edit(oDict.PDFXRefPtr);
                //remove the old values containing paths, since new file path will not be in same directory/drive
                oDict.Remove(KEY_DOS);
                oDict.Remove(KEY_MAC);
                oDict.Remove(KEY_UNIX);
                //store the new file path
                string sValue = this.NormalizePath(pFileName);
                oDict[KEY_F] = new PDFString(sValue, PDFStringEncodeEnum.ASCII);
                oDict[KEY_UF] = new PDFTextString(sValue).Encode();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Finds an embedded stream of the given key.
        /// 
        /// </summary>
        /// <param name="pEfDict"></param>
        /// <param name="pName"></param>
        /// <param name="pStream"></param>
        /// <returns></returns>
        private bool FindEmbeddedStream(PDFDictionary pEfDict, string pName, out PDFStream pStream)
        {
            PDFObject oObj = m_oDoc.GetXRefItem(pEfDict[pName]);
            if (oObj != null && oObj is PDFStream)
            {
                pStream = oObj as PDFStream;
                return true;
            }
            else
            {
                pStream = null;
                return false;
            }
        }


        /// <summary>
        /// Helper method to find if an FileSpec has an embedded stream.
        /// </summary>
        /// <param name="pEFDict"></param>
        /// <param name="pName"></param>
        /// <param name="pHasEmbeddedStream"></param>
        /// <returns></returns>
        private bool HasEmbeddedStream(PDFDictionary pEFDict, string pName, ref bool pHasEmbeddedStream)
        {
            if (pEFDict[pName] != null)
            {
                pHasEmbeddedStream = true;
                return true;
            }
            return false;
        }

        private string NormalizePath(string pString)
        {
            if (this.m_bIsURL)
            {
                return pString;
            }
            // alpha requirement, directories UNC path.
            // dunno if this is universal if UNC names can have some other
            // format and this is just an extension to a = unc name or not.
            // again, for alpha, this is the best we can do at the moment.
            if (pString.StartsWith(@"\\"))
            {
                // A UNC path such as \\server\share becomes /server/share.
                pString = pString.Remove(0, 2);
                pString = "/" + pString;
            }
            else if (pString.Length > 2 && pString[1] == ':' && Char.IsLetter(pString[0]) && pString[2] == '\\')
            {
                // following convention of a non-standard XFDF file:
                // C:\windows\desktop\bob.lsp --> /C/windows/desktop/bob.lsp
                char oChar = pString[0];
                pString = pString.Remove(0, 3);
                pString = "/" + (new string(oChar, 1)) + "/" + pString;
            }
            // All remaining backslashes become forward slashes, so relative paths end up in the
            // same form.
            pString = pString.Replace('\\', '/');

            return pString;
        }

        private void Parse()
        {
            // Every cached field is reset first, so a re-parse never keeps values from an earlier
            // object.
            this.m_oEmbeddedStream = null;
            this.m_sDescription = null;
            this.m_sMIMEType = null;
            this.m_iFileSize = -1;
            this.m_dModDate = DateTime.MinValue;
            this.m_dCreateDate = DateTime.MinValue;
            this.m_bIsURL = false;

            // ok.
            bool bHasEmbeddedStream = false;

            if (m_oPDFObject is PDFString)
            {
                // just a path
                this.m_sValue = (m_oPDFObject as PDFString).Value;

                string sNormalizedPath = this.m_sValue.Replace('\\', '/');

                Uri oUri = null;
                // Only absolute, non-file URIs count as URLs. Drive paths become file URIs once
                // their slashes are normalised.
                this.m_bIsURL = Uri.TryCreate(sNormalizedPath, UriKind.Absolute, out oUri) && !oUri.IsFile;
            }
            else if (m_oPDFObject is PDFDictionary)
            {
                PDFDictionary oDict = m_oPDFObject as PDFDictionary;
                PDFName fsName = ResolveItem(oDict[KEY_FS]) as PDFName;

                this.m_bIsURL = (fsName != null ? fsName.Value == "URL" : false);

                // The value source order is DOS, Mac, Unix, UF, then F. UF is the only one decoded
                // as a text string.
                if (!SetString(oDict, KEY_DOS, false))
                {
                    if (!SetString(oDict, KEY_MAC, false))
                    {
                        if (!SetString(oDict, KEY_UNIX, false))
                        {
                            if (!SetString(oDict, KEY_UF, true))
                            {
                                SetString(oDict, KEY_F, false);
                            }
                        }
                    }
                }
                // Even without FS /URL, a value that parses as a non-file absolute URI is treated
                // as a URL.
                if (!string.IsNullOrEmpty(m_sValue))
                {
                    string normalizedValue = this.m_sValue.Replace('\\', '/');
                    Uri result = null;
                    if (Uri.TryCreate(normalizedValue, UriKind.Absolute, out result) && (!result.IsFile))
                    {
                        m_bIsURL = true;
                    }
                }
                // Remember the embedded version
                PDFDictionary oEFDict = ResolveItem(oDict[KEY_EF]) as PDFDictionary;
                if (oEFDict != null)
                {
                    if (!HasEmbeddedStream(oEFDict, KEY_DOS, ref bHasEmbeddedStream))
                    {
                        if (!HasEmbeddedStream(oEFDict, KEY_MAC, ref bHasEmbeddedStream))
                        {
                            if (!HasEmbeddedStream(oEFDict, KEY_UNIX, ref bHasEmbeddedStream))
                            {
                                HasEmbeddedStream(oEFDict, KEY_F, ref bHasEmbeddedStream);
                            }
                        }
                    }
                }
                // obtain the description from the dict
                PDFString oGetDesc = oDict[KEY_DESC] as PDFString;
                if (oGetDesc != null)
                {
                    m_sDescription = new PDFTextString(oGetDesc).Value;
                }
            }
            // Slash and UNC fix-ups apply only to specs without embedded data, because only those
            // point at real paths.
            if (!bHasEmbeddedStream)
            {
                if (!string.IsNullOrEmpty(m_sValue))
                {
                    if (!this.m_bIsURL)
                    {
                        this.m_sValue = PDFFactory.Worker.GetPDFPathResolver().ReplaceSlashes(this.m_sValue);
                    }

                    // remove trailing nulls in filename
                    m_sValue = m_sValue.TrimEnd(new char[] { '\0' });

                    if (this.m_bIsURL)
                    {
                        return;
                    }
                    if (m_sValue.StartsWith("\\"))
                    {
                        int i = m_sValue.IndexOf("\\", 1);
                        // A path such as \C\dir, where the second backslash is at index 2, is
                        // turned into C:\dir.
                        if (i == 2)
                        {
                            // remove weird UNC-like path
                            StringBuilder strBdr = new StringBuilder();
                            strBdr.Append(m_sValue[1]);
                            strBdr.Append(':');
                            strBdr.Append(m_sValue.Substring(2));
                            m_sValue = strBdr.ToString();
                        }
                        else if (i != 1) //single leading backslash may need reapplication
                        {
                            // Any other single leading backslash is doubled, turning \server\share
                            // into a UNC path. A path already starting with \\ is left alone.
                            m_sValue = m_sValue.Insert(0, "\\");
                        }
                    }
                }
            }
        }

        private object ResolveItem(PDFObject pObj)
        {
            return m_oDoc != null ? m_oDoc.GetXRefItem(pObj) : pObj;
        }

        private bool SetString(PDFDictionary pDict, string pKey, bool pUnicode)
        {
            PDFString oString = ResolveItem(pDict[pKey]) as PDFString;
            if (oString != null)
            {
                if (pUnicode)
                {
                    PDFTextString oTextString = new PDFTextString(oString);
                    this.m_sValue = oTextString.Value;
                    return true;
                }
                else
                {
                    this.m_sValue = oString.Value;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// If the attachment represents a URI
        /// </summary>
        public bool IsUri
        {
            get
            {
                return this.m_bIsURL;
            }
        }

        public void SetUri(bool pIsURI)
        {
            if (m_oPDFObject is PDFDictionary)
            {
                PDFDictionary oDict = this.m_oPDFObject as PDFDictionary;
                this.m_oDoc.Edit(oDict.PDFXRefPtr);
                if (pIsURI)
                {
                    oDict[KEY_FS] = new PDFName("URL", false);
                }
                else
                {
                    oDict.Remove(KEY_FS);
                }
            }
        }

        /// <summary>
        /// the value of this file spec.
        /// </summary>
        public string Value
        {
            get
            {
                return m_sValue;
            }
            set
            {
                if (value != m_sValue)
                {
                    // Edit changes the PDF only for dictionary specs. The cached value is updated
                    // either way.
                    this.Edit(value);
                    m_sValue = value;
                }
            }
        }
        public string ValueURI
        {
            get
            {
                return m_sValue.Replace('\\', '/');
            }
        }
        public PDFDictionary Dict
        {
            get
            {
                return m_oPDFObject as PDFDictionary;
            }
        }
        /// <summary>
        /// The description of the attachment.
        /// </summary>
        public string Description
        {
            get
            {
                return m_sDescription;
            }
            set
            {
                if (m_oPDFObject is PDFDictionary)
                {
                    PDFDictionary oDict = this.m_oPDFObject as PDFDictionary;
                    this.m_oDoc.Edit(oDict.PDFXRefPtr);
                    // An empty Description is still written as an entry. This setter does nothing
                    // for string-only specs.
                    oDict[KEY_DESC] = new PDFTextString(value).Encode();
                    m_sDescription = value;
                }
            }
        }
        /// <summary>
        /// The size of the file
        /// </summary>
        public int FileSize
        {
            get
            {
                // These properties load the stream because size and dates are filled in only from
                // its parameters.
                LoadEmbeddedStreamOnDemand();
                return this.m_iFileSize;
            }
        }
        /// <summary>
        /// The file mod date
        /// </summary>
        public DateTime ModDate
        {
            get
            {
                LoadEmbeddedStreamOnDemand();
                return this.m_dModDate;
            }
        }
        /// <summary>
        /// The time the file was created.
        /// </summary>
        public DateTime CreateDate
        {
            get
            {
                LoadEmbeddedStreamOnDemand();
                return this.m_dCreateDate;
            }
        }
        /// <summary>
        /// Updates the encoded stream.
        /// </summary>
        /// <param name="pNewData"></param>
        internal void UpdateEmbeddedStream(Stream pNewData)
        {
            PDFStream oStm = this.LoadEmbeddedStreamOnDemand();
            if (oStm != null)
            {
                try
                {
                    // The rewrite runs inside a document transaction, which TransactionEnd always
                    // closes, even on failure.
                    m_oDoc.TransactionStart(DradeZa.Properties.Resources.StrPackageUpdateFile);

                    oStm.Compress(m_oDoc, pNewData);
                    // fill in the remaining misc params.
                    oStm.Remove(KEY_FILESTREAM_DL);
                    PDFDictionary oParams = oStm[KEY_FILESTREAM_PARAMS] as PDFDictionary;
                    if (oParams == null)
                    {
                        // A freshly created Params dictionary is attached to the stream, so
                        // its values are kept.
                        oParams = new PDFDictionary();
                        oStm[KEY_FILESTREAM_PARAMS] = oParams;
                    }
                    // Length is read after Compress has consumed the stream. The (int) cast
                    // overflows for data of 2 GB or more.
                    m_iFileSize = (int)pNewData.Length;
                    oParams[KEY_FILESTREAM_PARAMS_SIZE] = new PDFNumberInt(m_iFileSize);
                    m_dModDate = DateTime.Now;
                    oParams[KEY_FILESTREAM_PARAMS_MODDATE] = new PDFDate(this.m_dModDate).DateString;
                    BuildCheckSum(oStm, oParams);
                }
                finally
                {
                    m_oDoc.TransactionEnd();
                }
            }
        }

        /// <summary>
        /// Sets the MIME type of the embedded file.
        /// if the MIME type is empty, the subtype is removed.  If
        /// there is no embedded stream, nothing is set.
        /// </summary>
        /// <param name="pMIMEType">The new MIME type to be applied.</param>
        public void SetMIMEType(string pMIMEType)
        {
            PDFStream oStm = this.LoadEmbeddedStreamOnDemand();

            if (oStm != null)
            {
                this.m_oDoc.Edit(oStm.PDFXRefPtr);
                // clear it if the value is null
                if (string.IsNullOrEmpty(pMIMEType))
                {
                    oStm.Remove(KEY_FILESTREAM_SUBTYPE);
                    m_sMIMEType = null;
                }
                else
                {
                    oStm[KEY_FILESTREAM_SUBTYPE] = new PDFName(pMIMEType, false);
                    m_sMIMEType = pMIMEType;
                }
            }
        }
        /// <summary>
        /// Returns the stream type encoded in this embedded stream.
        /// This is done lazily, i.e. on first call, i.e it is cached.
        /// </summary>
        /// <returns>The MIME Type of the Embedded file.</returns>
        public string GetMIMEType()
        {
            PDFStream oStm = this.LoadEmbeddedStreamOnDemand();
            // The Subtype read during loading is used first. Otherwise the resolver inspects the
            // decompressed data or the file on disk. These results are not cached.
            if (m_sMIMEType != null)
            {
                return m_sMIMEType;
            }
            else if (oStm != null)
            {
                using (Stream s = oStm.DeCompress(this.m_oDoc))
                {
                    return this.m_oMIMETypeResolver.Resolve(this.m_sValue, s);
                }
            }
            else
            {
                return this.m_oMIMETypeResolver.Resolve(this.m_sSourcePath, this.m_sValue);
            }
        }

        /// <summary>Resolves the MIME type of the embedded file.</summary>
        private IMIMETypeResolver m_oMIMETypeResolver;
        /// <summary>Embedded stream (or link) named.</summary>
        private string m_sValue;
        /// <summary>
        /// description
        /// </summary>
        private string m_sDescription;

        /// <summary>
        /// cached section, to find that, load the stream, and
        /// inspect its subtype
        /// </summary>
        private string m_sMIMEType;
        /// <summary>
        /// cached section, to find that, load the stream, and
        /// inspect its params
        /// </summary>
        private int m_iFileSize;
        /// <summary>
        /// the creation date
        /// </summary>
        private DateTime m_dCreateDate;
        /// <summary>
        /// the mod date
        /// </summary>
        private DateTime m_dModDate;
        /// <summary>
        /// the embedded stream (loaded on demand)
        /// </summary>
        private PDFStream m_oEmbeddedStream;
        /// <summary>
        /// the document
        /// </summary>
        private Document m_oDoc;

        /// <summary>
        /// the pdf object that we parsed
        /// </summary>
        private PDFObject m_oPDFObject;

        /// <summary>
        /// whether this file spec represents a URI
        /// </summary>
        private bool m_bIsURL;

        /// <summary>The source document's folder</summary>
        private string m_sSourcePath;
    }
}
