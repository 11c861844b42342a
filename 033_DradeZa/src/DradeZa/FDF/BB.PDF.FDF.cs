/*
 * Moves form data between PDF documents and FDF files in either direction: importing annotations
 * and AcroForm field values from an FDF file into a document, or exporting a document's
 * annotations and field values as an FDF file or stream. The constructor used fixes the direction,
 * and Import or Export refuse to run in the other one. On import, OpenDataFile and ReadHeader scan
 * the file line by line to find object offsets and the trailer, because FDF has no cross-reference
 * table; they then resolve Root and its FDF dictionary through GetData. Export builds the trailer,
 * Root and FDF dictionaries, registers indirect objects through SetData, writes them, and then
 * writes the trailer. Both directions share mimportStream and the xref list, and Cleanup resets
 * them when each call ends.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

using Mirilix.Framework;
using Mirilix.Framework.Document;
using Mirilix.Framework.Forms;
using Mirilix.Framework.PackageDE;
using Mirilix.Framework.Text;
using Mirilix.Framework.Annotations;
using Mirilix.Framework.Analysis;
using Mirilix.Framework.DataTable;
using Mirilix.Framework.View;
using Mirilix.Framework.Ink;
using Mirilix.Framework.MarkupList;
	
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.FDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;
using DradeZa.DocSecurity.DocumentFilter;
using DradeZa.DocSecurity.RedactionFilter;
using DradeZa.DocSecurity.Repairing;
using DradeZa.DocSecurity.FontHandler;
using DradeZa.Annotations;
using DradeZa.Jobs.AnnotationFrom;
using DradeZa.Analysis;
using DradeZa.TextSearch;
using DradeZa.Jobs;
using DradeZa.Forms;
using DradeZa.MarkupLists;
using DradeZa.ImageOps;
using DradeZa.Properties;
using DradeZa.LineMetaData;
using DradeZa.Reports;
using DradeZa.LineMetaData.Analysis;
using DradeZa.LineMetaData.TakeOff;
using DradeZa.PackageDE;

namespace DradeZa.FDF
{
	/// <summary>
	/// FDFDocument Class Defines and Exposes an Acrobat PDF FDF Form Defintion Format (FDF) document object 
	/// </summary>
	public class FDFDocument
	{
		/// <summary>
		/// Import proceeds only in ReadOnly mode and every Export overload only in WriteOnly mode;
		/// any other combination returns false before a file is touched.
		/// </summary>
		private enum FDFType
		{
			ReadOnly,
			WriteOnly
		}

		private FDFType	mflgType;

		/// <summary>
		/// Set by ParseHeader from the header line and reset to 1.4 by CloseDataFile.
		/// </summary>
		private float mflFDFVersion;
		private Documents mDocs;
		private Document mDoc;
		private string mstrImportFDFFileName;
		/// <summary>
		/// During Import this is the FDF file opened for reading; during Export it is the output
		/// file or the caller's stream. GetData reads from it and WriteFDF writes to it.
		/// </summary>
		private Stream mimportStream;

		/// <summary>
		/// On import it maps object numbers to the byte offsets found by the line scan in
		/// ReadHeader; on export it collects the objects registered through SetData.
		/// </summary>
		private XRefList mobjXRefList;
		private PDFDictionary mobjTrailerDict;
		private PDFDictionary mobjRoot;

		/// <summary>
		/// The /FDF entry of Root: the source of Annots and Fields on import, and the dictionary
		/// they are written into on export.
		/// </summary>
		private PDFDictionary mobjFDFDict;

		/// <summary>
		/// Filled from /Status and shown to the user as a message once Import reaches its end.
		/// </summary>
		private string mstrStatus;

		/// <summary>
		/// When true, export leaves out text fields whose Password flag is set.
		/// </summary>
		private bool mFlgNoPassword;

		/// <summary>
		/// Constructor for opening a FDF Doc for read access (import)
		/// </summary>
		/// <returns></returns>
		/// <remarks>
		/// </remarks>
		public FDFDocument(Documents pDocuments, String pImportFDFFileName)
		{
			// Resets all parse state to its defaults; the file itself is opened only later, by
			// Import.
			CloseDataFile();
			mstrImportFDFFileName = pImportFDFFileName;
			mflgType				  = FDFType.ReadOnly;
			if (!File.Exists(pImportFDFFileName))
			{
				throw(new Exception("File dose not exit!"));
			}
			// mDoc stays null, so Import has to open the PDF named by the FDF's /F entry.
			mDocs = pDocuments;
		}

		/// <summary>
		/// Constructor for opening a FDF Doc for read access (import)
		/// </summary>
		/// <returns></returns>
		/// <remarks>
		/// </remarks>
		public FDFDocument(Document pDocument, String pImportFDFFileName)
		{
			CloseDataFile();
			mstrImportFDFFileName = pImportFDFFileName;
			mflgType				  = FDFType.ReadOnly;
			if (!File.Exists(pImportFDFFileName))
			{
				throw(new Exception("File dose not exit!"));
			}
			mDocs = pDocument.Documents;
			// With a document supplied, Import applies the data to it and never reads /F.
			mDoc  = pDocument;
		}


		/// <summary>
		/// Constructor for open a FDF doc for write access (export) 
		/// </summary>
		/// <returns></returns>
		/// <remarks>
		/// </remarks>
		public FDFDocument(Document pDocument)
		{
			CloseDataFile();
			mflgType		= FDFType.WriteOnly;
			mDocs			= pDocument.Documents;
			mDoc			= pDocument;
		}

		/// <summary>
		/// FDFVersion 
		/// </summary>
		public float Version
		{
			get
			{	
				return mflFDFVersion;
			}
		}

		/// <summary>
		/// FDFName 
		/// </summary>
		public string FileName
		{
			get
			{				
				return mstrImportFDFFileName;
			}
		}

		#region Access Method to be used with HELPER classes only

		internal XRefList objXRefList
		{
			get
			{
				return mobjXRefList;
			}
		}

		internal Stream objPDFStream
		{
			get
			{
				return mimportStream;
			}
		}

		#endregion


		/// <summary>
		/// Any exception thrown from ReadHeader propagates to Import, whose finally block still
		/// closes the stream.
		/// </summary>
		private void OpenDataFile()
		{
			//first close original file
			CloseDataFile();

			mimportStream = System.IO.File.Open(mstrImportFDFFileName, FileMode.Open, FileAccess.Read, FileShare.Read);
			ReadHeader();
		}

		/// <summary>
		/// Closes only a stream it still holds; Export to a caller's stream clears the field
		/// beforehand so that stream is left open.
		/// </summary>
		private void CloseDataFile()
		{
			if (mimportStream != null)
			{
				mimportStream.Close();
				mimportStream = null;
			}
			mFlgNoPassword    = false;

			mflFDFVersion	  = 1.4f;//Default Value
			mobjTrailerDict	  = null;
			mobjRoot		  = null;
			mobjFDFDict		  = null;
			mobjXRefList	  = null;  
		}

		/// <summary>
		/// Expects the first line to carry a %FDF- tag and returns false otherwise. Text before the
		/// first '%' is cut off: "xx%FDF-1.2" becomes "%FDF-1.2" and gives version 1.2. A '%' at
		/// index 0 needs no cut.
		/// </summary>
		private bool ParseHeader()
		{
			string	strBlock	= DradeZa.PDFTypes.PDFObject.ReadToCRLF(mimportStream).Trim();

			// get rid of any formatting prior to the tag line
			int	iPercent		= strBlock.IndexOf('%');
			if (iPercent > 0)
			{
				strBlock = strBlock.Substring(iPercent);
			}
			
			switch (strBlock)
			{
				case "%FDF-1.0":
					mflFDFVersion = 1.0f;
					break;
				case "%FDF-1.1":
					mflFDFVersion = 1.1f;
					break;
				case "%FDF-1.2":
					mflFDFVersion = 1.2f;
					break;
				default:
					// Any other %FDF- version, for example "%FDF-1.3", is recorded as 1.4.
					if ( ! strBlock.StartsWith("%FDF-") )
					{
						return false;
					}
					mflFDFVersion = 1.4f;
					break;
			}
			//valid header found, skip any comments and empty lines

			long lFilePosition = 0;
			bool bLineFound    = false;
			// Skips comment and blank lines. The stream is rewound to the start of the first line
			// that is neither, or to where the read returned null, so ReadHeader's scan starts on
			// that line.
			do
			{
				lFilePosition = mimportStream.Position;
				strBlock      = PDFObject.ReadToCRLF(mimportStream);
				if ((strBlock == null) || (!strBlock.StartsWith("%") && (strBlock.Trim().Length != 0)))
				{
					mimportStream.Position = lFilePosition;
					bLineFound = true;
				}
			} while (!bLineFound);
			return true;
		}

		/// <summary>
		/// Reads the header information
		/// </summary>
		private void ReadHeader()
		{
			if (!ParseHeader())
			{
				ThrowErrorDlg(100, mstrImportFDFFileName);
			}
			//read xrefs
			mobjXRefList	= new XRefList(null);
			mobjXRefList.SetSize(1);

			int  iTemp          = -1;
			long lPosTrailer    = -1;
			
			long fileLength		= mimportStream.Length;
			while (mimportStream.Position != fileLength)
			{
				// The offset where this line starts becomes the stored offset of any object header
				// found on it.
				iTemp = (Int32)mimportStream.Position;
				string strBlock = PDFObject.ReadToCRLF(mimportStream);

				//File may be damaped ==> no trailer found, stop reading XREFS
				if (strBlock == null)
				{
					break;
				}

				//Possible is a xref object definition 
				int iStart  = strBlock.IndexOf(' ');
				// Only generation-0 headers are recognised. For "3 0 obj", iStart is 1, "3"
				// parses, and " 0 obj" is found within the six characters from index 1, so object
				// 3 is recorded at this line's offset. The length test keeps that six-character
				// search window inside the string.
				if (iStart > 0 && !strBlock.Trim().StartsWith("trailer"))
				{
					int iNumObj = 0;
					if (int.TryParse(strBlock.Substring(0, iStart), out iNumObj))
					{
						if (strBlock.Length >= iStart + 6 && strBlock.IndexOf(" 0 obj", iStart, 6) > -1)
						{
							mobjXRefList.SetData(iNumObj, new PDFXRef(iNumObj, iTemp, 0, 'n'));
							mobjXRefList.AddItemPosition(iTemp);
						}
					}
				}
				//In FDF no xRefTable defined !!!
				else if (strBlock.Trim().StartsWith("trailer"))
				{
					mobjXRefList.AddItemPosition(iTemp);
					// If the trailer line also holds the dictionary, as in "trailer<< ... >>"
					// starting at offset 500, parsing begins right after the word, at 507; a bare
					// "trailer" line makes parsing begin at the start of the next line.
					lPosTrailer = (strBlock.Trim().Length > 7) ? iTemp + strBlock.IndexOf("trailer") + 7 : mimportStream.Position;
				}
				else if (strBlock.StartsWith("%EOF"))
				{
					break ;
				}
			}

			//The trailer is mandatory (Standard 3.4.4)
			if (lPosTrailer == -1)
			{
				ThrowErrorDlg(102, mstrImportFDFFileName);
			}
			
			//Read Trailer Pointer
			mimportStream.Position = lPosTrailer;
			// Reads at most 4096 bytes from the trailer position and parses one object from them,
			// which has to be a dictionary.
			PDFBlock objBlock      = PDFObject.ReadBlock(mimportStream, 4096);
			mobjTrailerDict        = PDFObject.ParseData(objBlock) as PDFDictionary;
			if (mobjTrailerDict == null)
			{
				ThrowErrorDlg(102, mstrImportFDFFileName);
			}
			//Set Fill Buffer xRefList
			mobjXRefList.HashItemPositions();

			//Read Reference to pages and root;
			mobjRoot = GetData(mobjTrailerDict["Root"]) as PDFDictionary;
			if (mobjRoot == null)
			{
				ThrowErrorDlg(103, mstrImportFDFFileName);
			}

			mobjRoot   = GetData(mobjTrailerDict["Root"]) as PDFDictionary;
			if (mobjRoot == null)
			{
				ThrowErrorDlg(103, mstrImportFDFFileName);
			}


			//READ FDF DATA
			mobjFDFDict	= GetData(mobjRoot["FDF"]) as PDFDictionary;
			// A Root without an /FDF dictionary stops the import with error code 104.
			if (mobjFDFDict == null)
			{
				ThrowErrorDlg(104, mstrImportFDFFileName);
			}
		}

		private void Cleanup()
		{
			CloseDataFile();
		}


		/// <summary>
		/// Loads annotations into document
		/// </summary>
		public bool Import()
		{
			// Cleared first so that a status left from an earlier import is never shown again.
			mstrStatus = "";
			
			try 
			{
				if (mflgType != FDFType.ReadOnly)
				{
					return false;
				}

				OpenDataFile();

				// Differences, EmbeddedFDFs and Pages raise the unsupported-import error. The
				// exception leaves Import for the caller, and the finally block still runs
				// Cleanup.
				if (mobjFDFDict.ContainsKey("Differences"))
				{
					_ThrowErrorDlg(104, mstrImportFDFFileName);
				}
				if (mobjFDFDict.ContainsKey("EmbeddedFDFs"))
				{
					_ThrowErrorDlg(105, mstrImportFDFFileName);
				}
				if (mobjFDFDict.ContainsKey("Pages"))
				{
					_ThrowErrorDlg(106, mstrImportFDFFileName);
				}
				if (mobjFDFDict.ContainsKey("Status"))
				{
					mstrStatus = (GetData(mobjFDFDict["Status"]) as PDFString).Value;
				}
				if (mobjFDFDict.ContainsKey("Target"))
				{
					string strTarget = (GetData(mobjFDFDict["Target"]) as PDFString).Value;
				}
				if (mobjFDFDict.ContainsKey("Encoding"))
				{
					string strEncoding = (GetData(mobjFDFDict["Encoding"]) as PDFName).Value;
				}

				// Without a target document, the PDF named by /F has to be opened before anything
				// can be applied.
				if (mDoc == null)
				{
					if (mobjFDFDict.ContainsKey("F"))
					{
						// The FDF's /ID, later compared with the /ID of the document that gets
						// opened.
						PDFArray objID = GetData(mobjFDFDict["ID"]) as PDFArray;
						PDFFileSpec objFileSpec = new PDFFileSpec(this, mobjFDFDict["F"]);
						String strFileName = objFileSpec.Value;
						string strOriginal = strFileName;
						
						//-------------
						// support the ability to run FDF on PDF's from the web
						// strFileSpec may be a URL in which we will need to download it... if the read is not found at the
						// original path specified.
						//
						if ( objFileSpec.IsUri )																					// file on server
						{
							// A URI ending in form.pdf is downloaded to form_Result.pdf in the
							// temp folder, and it is used only if the server reports the media
							// type application/pdf.
							string strTempPdfName	= System.IO.Path.GetFileNameWithoutExtension(System.IO.Path.GetFileName(objFileSpec.Value)) + "_Result.pdf";
							strTempPdfName			= System.IO.Path.Combine(System.IO.Path.GetTempPath(), strTempPdfName);
						
							// FileMode.Create overwrites a temp file of the same name from an
							// earlier download.
							FileStream resultStream = new FileStream(strTempPdfName, FileMode.Create, FileAccess.ReadWrite, FileShare.None);

							string strMediaType = "";
							string strError     = "";
							bool bDownLoadOK = PDF.Util.WebUtil.DownloadFile(objFileSpec.ValueURI, null, -1, out	strError, out strMediaType, resultStream);
							if ( bDownLoadOK && ( strMediaType == "application/pdf" ) )
							{
								resultStream.Close();
								strFileName = strTempPdfName;
							} 
							else
							{
								resultStream.Close();
								PDFUtil.Report.Err("FDF download PDF Failed: " + strMediaType + " : " + strError);
								return false;
							}
						} 
						else if (!File.Exists(strFileName))
						{
							strFileName = Path.Combine(Path.GetDirectoryName(mstrImportFDFFileName), Path.GetFileName(strFileName));
							if (!File.Exists(strFileName))
							{
								strFileName = Path.GetFileName(strFileName);
								if (!File.Exists(strFileName))
								{
									strFileName = Path.GetFileNameWithoutExtension( mstrImportFDFFileName) + ".pdf";
									if (!File.Exists(strFileName))
									{
										ThrowErrorDlgFDF(108, strOriginal);
									}
								}
							}
						}

						Documents.DocumentOpenResultEnu theOpenResult;
						// Any open result other than Ok makes Import return false; the finally
						// block still closes the FDF.
						mDoc = mDocs.Open(strFileName, out theOpenResult);
						if (theOpenResult != Documents.DocumentOpenResultEnu.Ok)
						{
							return false;
						}
						PDFArray objID2 = mDoc.objRawAccess.ID;

						if (objID2 != null && objID != null && objID2[0].ToString() != objID[0].ToString())
						{
						}
						//ID[0] is file ID and ID[1] is Changes ID 
					}
					else
					{
						ThrowErrorDlg(107, mstrImportFDFFileName);
					}
				}
				
				//Import Trans
				try
				{
				
					// All changes go into one transaction. An exception from either reader cancels
					// it, is reported, and makes Import return false.
					mDoc.TransactionStart("Import Data", DocTransRebuildEnum.annot, null);

					// Annotations are read before fields; each runs only if its key is present.
					if (mobjFDFDict.ContainsKey("Annots"))
					{
						ReadAnnotFDF();
					}
					if (mobjFDFDict.ContainsKey("Fields"))
					{
						ReadFieldsFDF();
					}

					mDoc.TransactionEnd();
				}
				catch (Exception exc)
				{
					PDFUtil.Report.Err(exc);
					mDoc.TransactionCancel(true);
					return false;
				}
			}
			finally 
			{
				// Runs on every exit path, including early returns and exceptions.
				Cleanup();
			}
			
			if (mstrStatus != null && mstrStatus.Length > 0)
			{
				mDocs.DoDocMessage(mDoc, Mirilix.Properties.Resources.StrFDFReturnStatus + mstrStatus);
			}
			return true;
		}

		/// <summary>
		/// Field data is applied only when the document has an AcroForm.
		/// </summary>
		private void ReadFieldsFDF()
		{
			if (mDoc != null && mDoc.DocCatalog.AcroForm != null)
			{
				PDFArray objArray =  GetData(mobjFDFDict["Fields"]) as PDFArray;
				if (objArray != null)
				{
					ReadFieldArray(null, objArray);
				}
			}
		}

		/// <summary>
		/// Builds full field names by joining each /T to the parent with a dot: parent "addr" and T
		/// "city" give "addr.city". Entries that are not dictionaries or have no /T are skipped,
		/// and so are their kids.
		/// </summary>
		private void ReadFieldArray(string pstrParent, PDFArray pFields)
		{
			foreach (PDFObject objField in pFields)
			{
				PDFDictionary objFieldDict = GetData(objField) as PDFDictionary;
				if (objFieldDict != null)
				{
					PDFString objNameF =  GetData( objFieldDict["T"]) as PDFString;
					if (objNameF != null)
					{
						string strName = new PDFTextString(objNameF).Value;
						ReadFieldDict(pstrParent == null ? strName : pstrParent + "." + strName, objFieldDict);
					}
				}
			}
		}

		/// <summary>
		/// Only fields that already exist in the document are filled. A name with no match is
		/// skipped together with its whole Kids subtree; otherwise the Kids are read with this full
		/// name as their parent.
		/// </summary>
		private void ReadFieldDict(string pstrFullName, PDFDictionary pFieldDict)
		{
			AcroFormField field = mDoc.DocCatalog.AcroForm.GetField(pstrFullName);
			if (field != null)
			{
				field.ReadFDFDict(this, pFieldDict);

				if (pFieldDict.ContainsKey("Kids"))
				{
					ReadFieldArray(pstrFullName, GetData(pFieldDict["Kids"]) as PDFArray);
				}
			}
		}

		/// <summary>
		/// Keeps only annotation dictionaries whose /Page is a number below the page count. With 3
		/// pages, values 0 to 2 are kept and 3 is dropped.
		/// </summary>
		private void ReadAnnotFDF()
		{
			if (mDoc != null)
			{
				Pages objPages =  mDoc.DocCatalog.Pages;
				PDFArray objArray =  GetData(mobjFDFDict["Annots"]) as PDFArray;
				if (objArray != null)
				{
					List<PDFDictionary> objAnnotations = new List<PDFDictionary>();
					foreach (PDFObject objAnnot in objArray)
					{
						PDFDictionary objAnnotDict = GetData(objAnnot) as PDFDictionary;
						if (objAnnotDict != null)
						{
							PDFNumber objPageNum =  GetData( objAnnotDict["Page"]) as PDFNumber;
							if (objPageNum != null)
							{
								if (objPages.Count > objPageNum.ValueInt)
								{
									objAnnotations.Add(objAnnotDict);
								}
							}
						}
					}
					if (objAnnotations.Count > 0)
					{
						// Passes the whole filtered list to the catalog in a single call, and only
						// when the list is not empty.
						mDoc.DocCatalog.AddFDFAnnotations(this, objAnnotations);
					}
				}
			}
		}


		/// <summary>
		/// Method to Export data document
		/// </summary>
		/// <param name="pFileName">The output file name </param>
		/// <param name="pExportFormFields">export form fileds</param>
		/// <param name="pExportAnnoations">export annoatons</param>
		/// <returns>Returns: TRUE if successful, FALSE otherwise.</returns>
		public bool Export(string pFileName, bool pExportFormFields, bool pExportAnnoations)
		{
			try 
			{
				if ((mflgType != FDFType.WriteOnly) || (mDoc == null))
				{
					return false;
				}
			
				// Closes whatever an earlier call left open and clears the dictionaries, so that
				// WriteFDF builds fresh ones.
				CloseDataFile();

				mstrImportFDFFileName = pFileName;
				//open output file
				mimportStream = System.IO.File.Open(mstrImportFDFFileName, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);

				// The extension decides the format; anything other than .xfdf, including no
				// extension, is written as FDF.
				switch (Path.GetExtension(pFileName).ToLower())
				{
					case ".fdf":
					default:
						WriteFDF(pExportFormFields, pExportAnnoations, null, false);						
						break;
					case ".xfdf":
						WriteXFDF(pExportFormFields, pExportAnnoations, null, false);						
						break;

				}
			
			}
			catch (Exception exc)
			{
				// The error is logged and also passed to the document's error handler before false
				// is returned.
				PDFUtil.Report.Err(exc, "Error Exporting '" + pFileName + "'!");
				mDocs.DoDocError(mDoc, exc.Message);
				return false;
			}
			finally 
			{
				Cleanup();
			}
			return true;
		}


		/// <summary>
		/// Method to Export data document
		/// </summary>
		/// <param name="pFileName"></param>
		/// <param name="pExportFormFields"></param>
		/// <param name="pExportAnnoations"></param>
		/// <param name="pbNoPassword"></param>
		/// <param name="pXFDF"></param>
		/// <param name="pFieldNames"></param>
		/// <param name="pFlgExcludeList"></param>
		/// <returns></returns>
		public bool Export(string pFileName, bool pExportFormFields, bool pExportAnnoations, bool pbNoPassword, bool pXFDF, List<String> pFieldNames, bool pFlgExcludeList)
		{
			try 
			{
				if ((mflgType != FDFType.WriteOnly) || (mDoc == null))
				{
					return false;
				}
			
				CloseDataFile();

				mstrImportFDFFileName = pFileName;
				//open output file
				mimportStream = System.IO.File.Open(mstrImportFDFFileName, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
				// Set only after CloseDataFile, because CloseDataFile resets this flag to false.
				mFlgNoPassword = pbNoPassword;
				// As in the shorter overload, the output format follows the file extension.
				switch (Path.GetExtension(pFileName).ToLower())
				{
					case ".fdf":
					default:
						WriteFDF(pExportFormFields, pExportAnnoations, pFieldNames, pFlgExcludeList);
						break;
					case ".xfdf":
						WriteXFDF(pExportFormFields, pExportAnnoations, pFieldNames, pFlgExcludeList);
						break;

				}
			
			}
			catch (Exception exc)
			{
				PDFUtil.Report.Err(exc, "Error Exporting '" + pFileName + "'!");
				mDocs.DoDocError(mDoc, exc.Message);
			}
			finally 
			{
				Cleanup();
			}
			return true;
		}


		/// <summary>
		/// Method to Export data document to a memory stream
		/// </summary>
		/// <param name="pStream"></param>
		/// <param name="pExportFormFields"></param>
		/// <param name="pExportAnnoations"></param>
		/// <param name="pXFDF"></param>
		/// <param name="pFieldnames"></param>
		/// <param name="pFlgExcludeList"></param>
		/// <returns></returns>
		public bool Export(Stream pStream, bool pExportFormFields, bool pExportAnnoations, bool pXFDF, List<String> pFieldnames, bool pFlgExcludeList)
		{
			try 
			{
				if ((mflgType != FDFType.WriteOnly) || (mDoc == null))
				{
					return false;
				}
				CloseDataFile();

                // With no file name, WriteFDF stores the document's full path in /F.
                mstrImportFDFFileName = null;
				//open output file
				mimportStream = pStream;
				// For stream output the pXFDF flag chooses the format, since there is no extension
				// to go by.
				if (!pXFDF)
				{
					WriteFDF(pExportFormFields, pExportAnnoations, pFieldnames, pFlgExcludeList);
				}
				else
				{
					WriteXFDF(pExportFormFields, pExportAnnoations, pFieldnames, pFlgExcludeList);
				}
			}
			catch (Exception exc)
			{
				PDFUtil.Report.Err(exc, "Error Exporting to stream");
				mDocs.DoDocError(mDoc, exc.Message);
			}
			finally 
			{
				// The stream belongs to the caller, so the field is cleared before Cleanup;
				// CloseDataFile then leaves it open, positioned after the written data.
				if (mimportStream == pStream)
				{
					mimportStream = null;
				}
				Cleanup();
			}
			return true;
		}

		/// <summary>
		/// Writes the header, builds trailer → Root → FDF, fills Annots and Fields, writes every
		/// registered indirect object, and ends with the trailer and %%EOF. No xref table is
		/// written, which matches the line scan that ReadHeader uses.
		/// </summary>
		private void WriteFDF(bool pFlgExportFields, bool pFlgExportAnnot, List<String> pColFieldnames, bool pFlgExcludeList)
		{
			//Write Header
			PDFObject.WriteToStream(mimportStream, "%FDF-1.2");
			PDFObject.WriteToStream(mimportStream, "%âãÏÓ");

			
			//Create XRef List
			mobjXRefList	  = new XRefList(null);
			mobjXRefList.SetSize(1);

			//Cross reference table
			mobjTrailerDict = new PDFDictionary();
			mobjRoot		= new PDFDictionary();
			mobjFDFDict		= new PDFDictionary();
			// Root is registered through SetData so it is written as an indirect object and the
			// trailer holds a reference to it; the FDF dictionary sits directly inside Root.
			mobjTrailerDict["Root"] = SetData(mobjRoot).GetXRefPtr();
			mobjRoot["Version"] = new PDFNumber(1.5f);
			mobjRoot["FDF"]		= mobjFDFDict;

			// When the FDF goes into the same folder as the PDF (compared case-insensitively), /F
			// holds only the file name, as in C:\Docs\a.fdf with a.pdf, which Import's fallback
			// then finds beside the FDF.
			if (mstrImportFDFFileName != null && Path.GetDirectoryName(mstrImportFDFFileName).ToLower() == Path.GetDirectoryName(mDoc.FileName).ToLower())
			{
				mobjFDFDict["F"]		= new PDFString(Path.GetFileName(mDoc.FileName), PDFStringEncodeEnum.UTF16);
			}
			else
			{
				mobjFDFDict["F"]		= new PDFString(mDoc.FileName, PDFStringEncodeEnum.UTF16);
			}

			// The document's /ID is written as /ID, which Import reads back as objID.
			if (mDoc.objRawAccess.ID != null)
			{
				mobjFDFDict["ID"]		= mDoc.objRawAccess.ID.Clone();
			}

			if (pFlgExportAnnot)
			{
				PDFArray theAnnots = new PDFArray();
				mDoc.DocCatalog.GetAnnotFDF(this, theAnnots);
				// Annots is added only if the catalog supplied at least one annotation.
				if (theAnnots.Length > 0)
				{
					mobjFDFDict["Annots"] = theAnnots;
				}
			}

			if (pFlgExportFields)
			{
				PDFArray objFields = new PDFArray();
				List<PDFXRefPtr> widgets = new List<PDFXRefPtr>();
				foreach (AcroFormField field in mDoc.DocCatalog.AcroForm)
				{
					widgets.Add(field.objRawAccess.WidgetXRef);
				}

				// With no name list, every field is considered. A name is recorded only after
				// GetFDFData succeeds, so a later field with the same full name can still be
				// exported if the first one produced no data.
				if (pColFieldnames == null)
				{
					HashSet<string> hshDups = new HashSet<string>();
					foreach (AcroFormField field in mDoc.DocCatalog.AcroForm)
					{
						// A field is skipped only when mFlgNoPassword is set and it is a text
						// field with the Password flag.
						if ((!mFlgNoPassword) || (!(field is AcroFormFieldText) || !((field as AcroFormFieldText)).Password))
						{
							PDFDictionary theField	= new PDFDictionary();
							if (field.GetFDFData(this, theField, true) && !hshDups.Contains(field.NameFull) )
							{
								hshDups.Add(field.NameFull);
								objFields.Add(theField);
							}
						}
					}
				}
				else
				{
					// Here a name is recorded before GetFDFData runs, so the first field with a
					// given name blocks later ones even when it produced no data.
					List<string> hsDups = new List<string>(); 
					//loop through fields
					foreach (AcroFormField field in mDoc.DocCatalog.AcroForm)
					{
						if ((!mFlgNoPassword) || (!(field is AcroFormFieldText) || !((field as AcroFormFieldText)).Password))
						{
							// With names ["a","b"], an include list exports only a and b, and an
							// exclude list exports every field except a and b.
							if (pColFieldnames == null || ((!pFlgExcludeList && pColFieldnames.Contains(field.NameFull)) || (pFlgExcludeList && !pColFieldnames.Contains(field.NameFull))))
							{
								if (!hsDups.Contains(field.NameFull))
								{
									hsDups.Add(field.NameFull);
									PDFDictionary theField	= new PDFDictionary();
									if (field.GetFDFData(this, theField, true))
									{
										objFields.Add(theField);
									}
								}
							}
						}
					}
				}

				if (objFields.Length > 0)
				{
					mobjFDFDict["Fields"] = objFields;
				}
			}
		
			// Writes every registered in-use ('n') object, among them Root, at the current stream
			// position.
			foreach (PDFXRef xref in mobjXRefList.Items)
			{
				if (xref != null && xref.ItemType == 'n')
				{
					xref.WriteItem(null, mimportStream, null, null, false);
				}
			}

			mimportStream.Flush();
			//write trailer
			PDFObject.WriteToStream(mimportStream, "trailer");
			mobjTrailerDict.ToPDFStream(null, mimportStream);
			// The leading line break keeps %%EOF on its own line after the trailer dictionary.
			PDFObject.WriteToStream(mimportStream, "\r\n%%EOF");
		}

		private void WriteXFDF(bool pFlgExportFields, bool pFlgExportAnnot, List<String> pColFieldnames, bool pFlgExcludeList)
		{
		}


		#region Read and Write Wrappers
		/// <summary>
		/// Retrieve the value from a xref pointer
		/// </summary>
		/// <param name="pobjXrefPtr"></param>
		/// <returns></returns>
		internal PDFObject GetData(PDFXRefPtr pobjXrefPtr)
		{
			// Resolves a reference by reading the object from mimportStream through the xref list.
			// Errors are reported and give null, so callers' "as" casts produce null and their own
			// checks handle it.
			try
			{
				if (pobjXrefPtr != null)
				{
					return mobjXRefList.GetObjItemData(pobjXrefPtr, mimportStream);
				}
			}
			catch (Exception exc)
			{
				PDFUtil.Report.Err(exc, "Error accessing object!");
				mDocs.DoDocError(mDoc, exc.Message);
			}
			return null;
		}

		/// <summary>
		/// Direct objects come back unchanged and references are resolved, so dictionary entries
		/// can be read the same way whether they are inline or indirect.
		/// </summary>
		internal PDFObject GetData(PDFObject pobj)
		{
			if (pobj is PDFXRefPtr)
			{
				return GetData(pobj as PDFXRefPtr);
			}
			return pobj;
		}


		/// <summary>
		/// Retrieve the data for an object from the xref
		/// </summary>
		/// <param name="pobjXref"></param>
		/// <returns></returns>
		internal PDFObject GetData(PDFXRef pobjXref)
		{
			// Resolves an object by its xref index; failures are reported in the same way and
			// return null.
			try
			{
				if (pobjXref != null)
				{
					return mobjXRefList.GetObjItemData(pobjXref.Index, mimportStream);
				}
			}
			catch (Exception exc)
			{
				PDFUtil.Report.Err(exc, "Error accessing object!");
				mDocs.DoDocError(mDoc, exc.Message);
			}
			return null;
		}

		/// <summary>
		/// Set the xref with new data. Does not write to the file yet.
		/// </summary>
		/// <param name="pobjData"></param>
		/// <returns></returns>
		internal PDFXRef SetData(PDFObject pobjData)
		{
			// Returns null before ReadHeader or WriteFDF has created the list. Each call uses the
			// current count as the new object number, so objects are appended one after another.
			if (pobjData == null || mobjXRefList == null)
			{
				return null;
			}

			PDFXRef xref = new PDFXRef(mobjXRefList.GetCount(), 'n', pobjData);
			mobjXRefList.SetData(mobjXRefList.GetCount(), xref);
			return xref;
		}

		#endregion

		#region Error Management
		/// <summary>
		/// Always throws. The message carries the error code and the file name without its path,
		/// and literal \r\n sequences in the resource text become real line breaks.
		/// </summary>
		private void ThrowErrorDlg(int ulErrCode, String pstrFilePath)
		{
			//only use filename, do not show the path
			string strFileName = Path.GetFileName(pstrFilePath);

			if (mDocs != null)
			{
				mDocs.DoDocMessage(null);
			}
			string strErr = String.Format(Mirilix.Properties.Resources.ErrMsgErrorOpeningFileContactSupport.Replace("\\r\\n", "\r\n"), ulErrCode.ToString(), strFileName);

			throw new PDFFileFormateException(strErr);
		}

		/// <summary>
		/// Same pattern, with the unsupported-FDF-content message used by Import.
		/// </summary>
		private void _ThrowErrorDlg(int ulErrCode, String pstrFilePath)
		{
			//only use filename, do not show the path
			string strFileName = Path.GetFileName(pstrFilePath);

			if (mDocs != null)
			{
				mDocs.DoDocMessage(null);
			}
			string strErr = String.Format(Mirilix.Properties.Resources.ErrMsgErrorImportingFDFUnsuported.Replace("\\r\\n", "\r\n"), ulErrCode.ToString(), strFileName);

			throw new PDFFileFormateException(strErr);
		}

		/// <summary>
		/// Same pattern, with the message used when the target PDF cannot be found.
		/// </summary>
		private void ThrowErrorDlgFDF(int ulErrCode, String pstrFilePath)
		{
			//only use filename, do not show the path
			string strFileName = Path.GetFileName(pstrFilePath);

			if (mDocs != null)
			{
				mDocs.DoDocMessage(null);
			}
			string strErr = String.Format(Mirilix.Properties.Resources.ErrMsgErrorFDFOpeningPDF.Replace("\\r\\n", "\r\n"), ulErrCode.ToString(), strFileName);

			throw new PDFFileFormateException(strErr);
		}

		
		#endregion

	}
}
