using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Xml;

using Mirilix.Core.Localization;
using Mirilix.Core.Logger;
using Mirilix.Brewery;

using System.Collections.Generic;
using System.Windows.Forms;

namespace SelviDex.Batch
{
	/// <summary>
    /// This class is the logical representation of a batch file.
    /// It serves a bridge between the UI, the convert engine, and
    /// the persisted data. Note that it is not a smart proxy.
    /// 
    /// The batch file consists of:
    ///		Filename - the name of this file
    ///		Journal log - the engine will log each document it successfully
    ///			coverts.
	///		Error log - the engine will log each document it fails to convert
	///		File list/data - for each document, at least the full path name
	///			and the page range to convert (if any).  Note that in the
	///			future this will be the CAD drawing data, but for historical
	///			reasons it's referred to as plot file data.
	///		Stamp data list - stamps only showed up with version 1.5 of the 
	///			plugin, and it is currently optional for the user.  If not 
	///			present, affects nothing.
	///		Bookmarks data - new for 21.0.
    /// </summary>
    internal class BatchData
    {
		#region DATA

		// Making this a static field on the class may not be the ideal design option, but it's
		// sufficient for now.
		public static uint GLOBAL_ID = 0;

		private const string BATCH_DATA = "BatchData";
		private const string TITLE_KEY = "Title";
		private const string TITLE_VALUE = "Mirilix PDF Plugin Batch Plot File List";
		private const string VERSION_KEY = "VersionNumber";
		private const string VERSION_VALUE = "2.0";
		private const string FILENAME_KEY = "FileName";
		private const string NUM_FILES_KEY = "NumFiles";

		private string m_sFileName;
		private long m_nNumFile;

		private BatchLog m_oErrorLog = null;
		private BatchLog m_oJournalLog = null;

		// Plot file list/data
		private List<PlotFileData> m_oPlotFiles = null;
		private Dictionary<uint, PlotFileData> m_oPlotFileTable = null;

		// Stamp stuff
		private HashSet<BatchStampData> m_oStamps = null;

        // Bookmarks stuff
        private BatchBookmarksData m_oBookmarksData = null;

		#endregion // DATA

		/// <summary>
		/// Simple constructor that creates an empty batch data.  Nothing interesting happens.
		/// </summary>
        public BatchData()
		{
			m_sFileName		= "";
			m_nNumFile		= 0L;

			m_oJournalLog	= new BatchLog();
			m_oErrorLog		= new BatchLog();

			m_oPlotFiles	= new List<PlotFileData>();
			m_oPlotFileTable = new Dictionary<uint, PlotFileData>();
			m_oStamps		= new HashSet<BatchStampData>(new BatchStampDataComparer());

			m_oBookmarksData = new BatchBookmarksData();
		}

		/// <summary>
		/// This constructor reads in the given batch file data.
		/// </summary>
		/// <param name="pFileName">The fully qualified name of the .BATCH file to open.</param>
		/// <param name="pGlobalConvSet">A cached copy of the global conversion settings.</param>
		public BatchData(string pFileName, AConversionSettings pGlobalConvSet) : this()
		{
			Read(pFileName, false, pGlobalConvSet);
		}

		/// <summary>
		/// Reads the contents of the given batch file data.	Basically Read and Append are the same, except that the 
		/// flag indicates whether the in memory version should be cleared first in the case of Read.
		/// </summary>
		/// <param name="pFileName">The fully qualified name of the .BATCH file to open.</param>
		/// <param name="pAppend">Flag indicating whether to wipe out the previous batch data first.</param>
		/// <param name="pGlobalConvSet">A cached copy of the global conversion settings.</param>
		/// <returns></returns>
		public bool Read(string pFileName, bool pAppend, AConversionSettings pGlobalConvSet)
		{
			TextReader oTReader = null;
			try
			{
				oTReader = new StreamReader(pFileName, Encoding.UTF8);
				XmlTextReader oXmlReader = new XmlTextReader(oTReader);
				// With no resolver set, external entities and DTD references in the batch file are
				// not fetched while loading.
				oXmlReader.XmlResolver = null;
				XmlDocument oXmlDoc = new XmlDocument();

				oXmlDoc.Load(oXmlReader);

				// Document element = <BatchData>
				XmlNode oXN = oXmlDoc.DocumentElement;

				// Got to get the version number to process accordingly.
				// Version is optional (prior to 4.5) and if not given is assumed to be VERSION_VALUE
				XmlNode oXVersion = oXN.SelectSingleNode( VERSION_KEY + "/text()");
				string sVersion = (oXVersion != null) ? oXVersion.Value : VERSION_VALUE;

				// Append keeps the current file name and logs and only merges in files, stamps and
				// bookmarks. The logs are taken by position: the first BatchLog element is the
				// journal and the second is the error log.
				if (!pAppend)
				{
					// Filename is optional
					m_sFileName = pFileName;
					XmlNode oXFilename	= oXN.SelectSingleNode( FILENAME_KEY + "/text()");
					string sXFileName = (oXFilename != null) ? oXFilename.Value : "";

					// Journal log and Error log are optional
					XmlNodeList xNodes = oXN.SelectNodes("BatchLog");
					if (xNodes.Count > 0)
						m_oJournalLog = new BatchLog( xNodes[0] );
					if (xNodes.Count > 1)
						m_oErrorLog = new BatchLog( xNodes[1] );
				}

				// Plot files...
				if ((m_oPlotFiles != null) && (!pAppend))
				{
					m_oPlotFiles = null;
				}

				if (m_oPlotFiles == null)
				{
					m_oPlotFiles = new List<PlotFileData>();
				}

				XmlNode oXNumFiles	= oXN.SelectSingleNode( NUM_FILES_KEY + "/text()");
				// NumFiles is stored but not trusted. The count shown by NumFile and written by
				// Save is always recomputed from the drawings, and a value that is not an integer
				// makes int.Parse throw into the catch below.
				m_nNumFile = (oXNumFiles != null) ? (int)int.Parse(oXNumFiles.Value) : 0;

				// Add a node for every PlotFile
				XmlNodeList nodeList = oXN.SelectNodes("PlotFile");
				foreach(XmlNode nodePlotFile in nodeList)
				{
					PlotFileData pfData = new PlotFileData(nodePlotFile, pGlobalConvSet);
					if(pfData != null)
					{
						// Entries are merged by full path using exact, case-sensitive string
						// equality. A file that is already listed gains the incoming drawings
						// instead of appearing twice, so appending the same batch twice can add
						// its drawings to the existing file again.
						PlotFileData pfCurData = GetPlotFile(pfData.FullPath);
						if (pfCurData != null)
						{
							// If the file exists, copy data to existing drawings
							for (int i = 0; i < pfData.CADDrawingCount; i++)
								pfCurData.Add(pfData.GetCADDrawingByIndex(i), -1);
						}
						else
						{
							// File didn't exists, add as one
							m_oPlotFiles.Add(pfData);
						}
					}
				}

				// Stamps...
				if (m_oStamps == null)
				{
					m_oStamps = new HashSet<BatchStampData>(new BatchStampDataComparer());
				}
				else if (!pAppend)
				{
					m_oStamps.Clear();
				}

				// Stamps are optional
				nodeList = oXN.SelectNodes("BatchStamp");

				// Add a stamp node for every stamp...

				foreach(XmlNode nodeStamp in nodeList)
				{
					BatchStampData bsData = new BatchStampData(nodeStamp);
					if(bsData != null) m_oStamps.Add(bsData);
				}

                // Bookmarks...

                XmlNode oBookmarksNode = oXN.SelectSingleNode("BatchBookmarks");
                if (oBookmarksNode != null)
                {
                    // A bookmarks element replaces the current options entirely. When the element
                    // is absent, the previous options, or the defaults from the constructor, are
                    // kept.
                    m_oBookmarksData = new BatchBookmarksData(oBookmarksNode);
                }

				// When an exception is thrown above, the reader is closed in the finally block.
				oXmlReader.Close();
				return true;
			}
			catch (Exception ex)
			{
				System.Windows.Forms.MessageBox.Show(ex.ToString());
				return false;
			}
			finally
			{
				if (oTReader != null)
					oTReader.Close();
			}
		}

		/// <summary>
		/// Appends the contents of the given batch file to the in-memory batch data.
		/// </summary>
		/// <param name="pFileName">The fully qualified name of the .BATCH file to open.</param>
		/// <param name="pGlobalConvSet">A cached copy of the global conversion settings.</param>
		/// <returns></returns>
		public bool Append(string pFileName, AConversionSettings pGlobalConvSet)
		{
			return Read(pFileName, true, pGlobalConvSet);
		}

		/// <summary>
		/// Saves the data to the current path.
		/// </summary>
		/// <returns></returns>
		public bool Save()
		{
			XmlTextWriter xWriter = null;
			try
			{
				// Without a file name there is nowhere to write, so nothing is saved and false is
				// returned.
				if (m_sFileName.Length == 0)
					return false;

				xWriter = new XmlTextWriter( m_sFileName, Encoding.UTF8 );
				// The element order written below matches the order Read looks for elements:
				// header values, then logs, plot files, stamps and bookmarks.
				xWriter.Formatting = Formatting.Indented;
				xWriter.Indentation = 2;

				xWriter.WriteStartDocument();
				xWriter.WriteStartElement( BATCH_DATA );
				xWriter.WriteElementString( TITLE_KEY, TITLE_VALUE );
				xWriter.WriteElementString( VERSION_KEY, VERSION_VALUE );
				xWriter.WriteElementString( FILENAME_KEY, m_sFileName );
				// The stored count is refreshed so that NumFiles always matches the drawings
				// actually written.
				m_nNumFile = this.GetCADDrawingCount();
				xWriter.WriteElementString( NUM_FILES_KEY, m_nNumFile.ToString());

				// Even before any entries, we go ahead and save off the log file names so that we don't lose
				// them due to tedious human practices.
				m_oJournalLog.Save(xWriter);
				m_oErrorLog.Save(xWriter);

				// Save the information about the plot files...
				foreach( PlotFileData pfData in m_oPlotFiles)
				{
					pfData.Save(xWriter);
				}

				// Save the information about the stamps...
				foreach(BatchStampData bsData in m_oStamps )
				{
					bsData.Save(xWriter);
				}

                // Save the information about the bookmarks...
                if (m_oBookmarksData != null)
                    m_oBookmarksData.Save(xWriter);
                
				xWriter.WriteEndElement();
				xWriter.WriteEndDocument();

				// If an exception is thrown before this point, the writer is closed below and false
				// is returned. The target file may already have been truncated or only partly
				// written.
				xWriter.Close();
			}
			catch(Exception)
			{
				return false;
			}
			finally
			{
				if (xWriter != null)
					xWriter.Close();
			}

			return true;
		}

		/// <summary>
		/// Saves the data to the given full path and filename.
		/// </summary>
		/// <param name="pFileName"></param>
		/// <returns></returns>
		public bool SaveAs( string pFileName )
		{
			m_sFileName = pFileName;
			return Save();
		}

		/// <summary>
		/// This returns the number of CAD drawings in all of the plot files.
		/// </summary>
		/// <returns></returns>
		public long GetCADDrawingCount()
		{
			// The total is summed as an int and then widened to long on return.
			int nCount = 0;
			if (m_oPlotFiles != null)
			{
				foreach (PlotFileData pfData in m_oPlotFiles)
					if (pfData != null)
						nCount += pfData.CADDrawingCount;
			}

			return nCount;
		}

		/// <summary>
		/// Returns the number of plot files in the batch.
		/// </summary>
		/// <returns></returns>
		public long GetPlotFileCount()
		{
			if (m_oPlotFiles != null)
				return m_oPlotFiles.Count;

			return 0;
		}

		/// <summary>
		/// Tries to find the given plot file name in the plot file data list,
		/// and if not found, adds the given plot file to the end of the list.
		/// Regardless, it returns the plot file data object given.
		/// </summary>
		/// <param name="pPlotFileName"></param>
		/// <param name="pGlobalConvSet"></param>
		/// <returns></returns>
		public PlotFileData AddPlotFile(string pPlotFileName, AConversionSettings pGlobalConvSet)
		{
			// Files are matched by exact path, so the same file is never listed twice through this
			// method.
			PlotFileData pfData = GetPlotFile(pPlotFileName);
			if (pfData != null)
			{
				return pfData;
			}

			pfData = new PlotFileData(pPlotFileName, pGlobalConvSet);
			if (pfData != null)
			{
				m_oPlotFiles.Add(pfData);
				UpdatePlotTable(pfData);
				return pfData;
			}

			return null;
		}

		// This does things to the plot file table quick lookup, to make deletions faster
		void UpdatePlotTable(PlotFileData PlotFile)
		{
			if (PlotFile != null)
			{
				// Removing first lets a file with the same ID replace the old entry, because
				// Dictionary.Add throws on a duplicate key.
				m_oPlotFileTable.Remove(PlotFile.ID);
				m_oPlotFileTable.Add(PlotFile.ID, PlotFile);
			}
		}

		/// <summary>
		/// Adds the given plot file data object at the given position in the list.
		/// </summary>
		/// <param name="pPlotFile"></param>
		/// <param name="pIndex"></param>
		/// <returns></returns>
		public bool AddPlotFile(PlotFileData pPlotFile, int pIndex)
		{
			if (pPlotFile != null)
			{
				// The table is updated even when the same object is already in the list, and no
				// duplicate check is done here, unlike the path-based overload.
				UpdatePlotTable(pPlotFile);
				// An index outside the range 0 to Count-1 appends the file instead of failing.
				// Because of this, passing Count or -1 adds the file at the end.
				if (pIndex >= 0 && pIndex < m_oPlotFiles.Count)
				{
					m_oPlotFiles.Insert(pIndex, pPlotFile);
					return true;
				}
				else
				{
					// It's not there, add it at the end
					m_oPlotFiles.Add(pPlotFile);
					// Count is never negative, so this branch always returns true.
					return (m_oPlotFiles.Count >= 0);
				}
			}

			return false;
		}

		/// <summary>
		/// Returns the plot file data object at the given index, if there, else null.
		/// </summary>
		/// <param name="pIndex"></param>
		/// <returns></returns>
		public PlotFileData GetPlotFileByIndex( int pIndex )
		{
			if (m_oPlotFiles != null)
				if (m_oPlotFiles.Count > pIndex)
					return m_oPlotFiles[pIndex];

			return null;
		}

		/// <summary>
		/// Returns the index of the plotfile with the given ID.
		/// </summary>
		/// <param name="pID"></param>
		/// <returns></returns>
		public int GetPlotFileIndex( uint pID )
		{
			if (m_oPlotFiles != null)
				for (int i = 0; i < m_oPlotFiles.Count; i++)
				{
					PlotFileData oData = m_oPlotFiles[i];
					if ((oData != null) && (oData.ID == pID))
						return i;
				}

			return -1;
		}

		/// <summary>
		/// If found returns the plot file data given the full path name.
		/// </summary>
		/// <param name="pPlotFileName"></param>
		/// <returns></returns>
		public PlotFileData GetPlotFile( string pPlotFileName )
		{
			if (m_oPlotFiles != null)
				foreach (PlotFileData pfData in m_oPlotFiles)
					if ((pfData != null) && (pfData.FullPath == pPlotFileName))
						return pfData;

			return null;
		}

		/// <summary>
		/// If found gets the plot file data object for the plot file with the given ID.
		/// </summary>
		/// <param name="pID"></param>
		/// <returns></returns>
		public PlotFileData GetPlotFile( uint pID )
		{
			// Mask out the index and convert to the plotfile ID
			uint id = pID & 0xFFFF0000;

			if (m_oPlotFiles != null)
				foreach (PlotFileData pfData in m_oPlotFiles)
					if ((pfData != null) && (pfData.ID == id))
						return pfData;

			return null;
		}

		/// <summary>
		/// If found, gets the CAD drawing data object for the CAD drawing with the given ID.
		/// </summary>
		/// <param name="pID"></param>
		/// <returns></returns>
		public CADDrawingData GetCADDrawing( uint pID )
		{
			// Mask out the index and convert to the plotfile ID
			uint id = pID & 0xFFFF0000;

			if (m_oPlotFiles != null)
				foreach (PlotFileData pfData in m_oPlotFiles)
					if ((pfData != null) && (pfData.ID == id))
						return pfData.GetCADDrawing( pID );

			return null;
		}

		/// <summary>
		/// If found, deletes the plot file with the given ID.
		/// </summary>
		/// <param name="pID"></param>
		/// <returns></returns>
		public bool Delete( uint pID )
		{
			PlotFileData pfData = GetPlotFile( pID );
			if (pfData != null)
			{
				// Remove back ptr to avoid mem leaks
				m_oPlotFileTable.Remove(pID);

				// An exact ID match means the whole file was chosen. A file whose only drawing is
				// being removed is dropped as well, so no file is left with zero drawings.
				if ( (pfData.ID == pID) || (pfData.CADDrawingCount == 1) )
				{					
					m_oPlotFiles.Remove(pfData);
					return true;
				}

				// Otherwise only the single drawing is removed from its file and the file stays in
				// the list.
				return pfData.Delete( pID );
			}

			return false;
		}

		/// <summary>
		/// Adds a batch stamp data to the list of stamps.
		/// </summary>
		/// <param name="pBsd"></param>
		public void AddStamp( BatchStampData pBsd)
		{
			if (m_oStamps == null)
			{
				m_oStamps = new HashSet<BatchStampData>(new BatchStampDataComparer());
			}

			m_oStamps.Add(pBsd);
		}

		/// <summary>
		/// Clears all of the batch stamp data objects from the list of stamps.
		/// </summary>
		public void ClearStamps()
		{
			if (m_oStamps != null)
			{
				m_oStamps.Clear();
			}
		}

		internal HashSet<BatchStampData> Stamps
		{
			get { return m_oStamps; }
		}

		/// <summary>
		/// Stamps the given document with the batch stamps specified.
		/// </summary>
		/// <param name="pPubDoc"></param>
		/// <returns></returns>
		public bool StampDoc( PubDoc pPubDoc )
		{
			if (m_oStamps != null)
			{
				foreach (BatchStampData bsData in m_oStamps )
				{
					bsData.StampDoc(pPubDoc);
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns the number of batch stamp data objects in the list of stamps.
		/// </summary>
		public int StampCount
		{			
			get { if (m_oStamps != null) return m_oStamps.Count; else return 0; }
		}

        public BatchBookmarksData Bookmarks
        {
            get { return this.m_oBookmarksData; }
        }

		public string FileName
		{
			get { return m_sFileName;  }
			set { m_sFileName = value; }
		}

		public long NumFile
		{
			// Reading this property also refreshes the stored count.
			get { return m_nNumFile = this.GetCADDrawingCount(); }
		}		
    }

	/// <summary>
	/// Compares stamp models.
	/// </summary>
	public class BatchStampModelComparer : IEqualityComparer<BatchStampModel>
	{
		public bool Equals( BatchStampModel one,  BatchStampModel two )
		{
			// Stamps are equal when their image path matches ignoring case and all placement
			// values match exactly. Two identical stamps therefore collapse into one entry of a
			// set.
			return StringComparer.InvariantCultureIgnoreCase.Compare(one.FileName, two.FileName) == 0
				&& one.X == two.X
				&& one.Y == two.Y
				&& one.BlendMode == two.BlendMode
				&& one.Rotation == two.Rotation
				&& one.Opacity == two.Opacity
				&& one.Scale == two.Scale;
		}

		public int GetHashCode(BatchStampModel item ) {
			// The hash is built from the same fields as Equals and ignores case, so equal stamps
			// always hash alike.
			return StringComparer.InvariantCultureIgnoreCase.GetHashCode(item.FileName + item.X.ToString() + item.Y.ToString() + item.BlendMode.ToString() + item.Rotation.ToString() + item.Opacity.ToString() + item.Scale.ToString());
		}
	}

	public class BatchStampModel
	{
		// Serialization keys/tags
		internal const string BATCH_STAMP = "BatchStamp";
		internal const string STAMP_FILENAME_KEY = "StampFileName";
		internal const string STAMP_X_KEY = "StampXPos";
		internal const string STAMP_Y_KEY = "StampYPos";
		internal const string STAMP_ROTATION_KEY = "StampRotation";
		internal const string STAMP_BLENDMODE_KEY = "StampBlendMode";
		internal const string STAMP_OPACITY_KEY = "StampOpacity";
		internal const string STAMP_SCALE_KEY = "StampScale";

		// State of the stamp (optional)
		// None of these can be null, they are all default constructible
		// Rotation and blend mode are enumerations passed as their integral underlying
		public string FileName { get; set; }
		public double X { get; set; }	// In inches
		public double Y { get; set; }	// In inches
		public int Rotation { get; set; }
		public int BlendMode { get; set; }
		public int Opacity { get; set; }
		public int Scale { get; set; }

		// Default ctor
		public BatchStampModel()
		{
			FileName		= "";
			X				= 0;
			Y				= 0;
			Rotation		= 0;
			BlendMode		= 0;	// Normal Mode
			Opacity			= 100;
			Scale			= 100;
		}

		// Copy ctor
		public BatchStampModel(BatchStampModel bsp)
		{
			FileName		= bsp.FileName;
			X				= bsp.X;
			Y				= bsp.Y;
			Rotation		= bsp.Rotation;
			BlendMode		= bsp.BlendMode;
			Opacity			= bsp.Opacity;
			Scale			= bsp.Scale;
		}

		// Upcast ctor
		public BatchStampModel(BatchStampData pBsd)
		{
			FileName		= pBsd.FileName;
			X				= pBsd.X;
			Y				= pBsd.Y;
			Rotation		= pBsd.Rotation;
			BlendMode		= pBsd.BlendMode;
			Opacity			= pBsd.Opacity;
			Scale			= pBsd.Scale;
		}

		// Deserialization function that handles versioning. Stamp data will always be read by a newer version
		// so all the defaults are for newer fields

		public void ReadStampData(XmlNode pXmlNode)
		{
			XmlNode lXN = pXmlNode.SelectSingleNode(STAMP_FILENAME_KEY + "/text()");
			FileName = (lXN != null) ? lXN.Value : "";
			lXN = pXmlNode.SelectSingleNode(STAMP_X_KEY + "/text()");
			// Coordinates are parsed with a fixed number format, matching Save, so a batch file
			// reads the same under any culture.
			X = (lXN != null) ? double.Parse(lXN.Value, PushbuttonPub.NFI) : 0.0;
			lXN = pXmlNode.SelectSingleNode(STAMP_Y_KEY + "/text()");
			Y = (lXN != null) ? double.Parse(lXN.Value, PushbuttonPub.NFI) : 0.0;

			// Note: all the following are version >= 21.0.1.341
			lXN = pXmlNode.SelectSingleNode(STAMP_ROTATION_KEY + "/text()");
			// Rotation, blend mode, opacity and scale are parsed with the current culture. These
			// are integers, so the result does not depend on the decimal separator.
			Rotation = (lXN != null) ? int.Parse(lXN.Value) : 0;
			lXN = pXmlNode.SelectSingleNode(STAMP_BLENDMODE_KEY + "/text()");
			BlendMode = (lXN != null) ? int.Parse(lXN.Value) : 0;
			lXN = pXmlNode.SelectSingleNode(STAMP_OPACITY_KEY + "/text()");
			Opacity = (lXN != null) ? int.Parse(lXN.Value) : 100;
			// Zero is treated as missing, so a stamp is never read back fully transparent. The
			// same rule applies to zero scale just below.
			if (Opacity == 0) Opacity = 100;	// Just to be safe, level up
			lXN = pXmlNode.SelectSingleNode(STAMP_SCALE_KEY + "/text()");
			Scale = (lXN != null) ? int.Parse(lXN.Value) : 100;
			if (Scale == 0) Scale = 100;
		}

		public bool Save(XmlTextWriter pXW)
		{
			pXW.WriteStartElement(BATCH_STAMP);
			pXW.WriteElementString(STAMP_FILENAME_KEY, FileName);
			pXW.WriteElementString(STAMP_X_KEY, X.ToString(PushbuttonPub.NFI));
			pXW.WriteElementString(STAMP_Y_KEY, Y.ToString(PushbuttonPub.NFI));

			pXW.WriteElementString(STAMP_ROTATION_KEY, Rotation.ToString());
			pXW.WriteElementString(STAMP_BLENDMODE_KEY, BlendMode.ToString());
			pXW.WriteElementString(STAMP_OPACITY_KEY, Opacity.ToString());
			pXW.WriteElementString(STAMP_SCALE_KEY, Scale.ToString());

			pXW.WriteEndElement();

			return true;
		}

		/// <summary>
		/// Without a page argument the stamp goes on page 0 only, meaning the first page.
		/// </summary>
		public void StampDoc( PubDoc pPubDoc)
		{
			this.StampDoc(pPubDoc, 0);
		}

		// pPage is 0-based
		public void StampDoc( PubDoc pPubDoc, int pPage )
		{
			// X and Y are in inches and are converted to points at 72 per inch, so 1.5 in becomes
			// 108 pt. Opacity and scale are percentages converted to fractions, so 50 becomes 0.5.
			pPubDoc.AddBrxStamp2(	FileName, 
									pPage,
									(float)(X * 72.0),
									(float)(Y * 72.0),
									(float)Opacity / 100.0f,
									(Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum)BlendMode,
									Rotation,
									(float)Scale / 100.0f);
		}

		public override string ToString()
		{
			return FileName;
		}
	}

	/// <summary>
	/// Compares batch stamp data objects.
	/// </summary>
	public class BatchStampDataComparer : IEqualityComparer<BatchStampData>
	{
		public bool Equals( BatchStampData one,  BatchStampData two )
		{
			// Same equality rule as the model comparer, applied to the list items. This is what
			// keeps the batch's stamp set free of duplicates.
			return StringComparer.InvariantCultureIgnoreCase.Compare(one.FileName, two.FileName) == 0
				&& one.X == two.X
				&& one.Y == two.Y
				&& one.BlendMode == two.BlendMode
				&& one.Opacity == two.Opacity
				&& one.Rotation == two.Rotation
				&& one.Scale == two.Scale;
		}

		public int GetHashCode(BatchStampData item ) {
			return StringComparer.InvariantCultureIgnoreCase.GetHashCode( item.FileName + item.X.ToString() + item.Y.ToString() + item.BlendMode.ToString() + item.Opacity.ToString() + item.Rotation.ToString() + item.Scale.ToString() );
		}
	}

	public class BatchStampData : ListViewItem
	{
		BatchStampModel m_oStamp;

		public BatchStampData Copy()
		{
			BatchStampData ret = new BatchStampData( this );
			return ret;
		}

		private BatchStampData(BatchStampData pBsd)
		{
			// Copy ctor, make a full deep copy
			m_oStamp = new BatchStampModel(pBsd);
			InitListViewItem();
		}

		/// <summary>
		/// Constructor to create a simple stamp data object with no data set.
		/// </summary>
		public BatchStampData()
		{
			m_oStamp = new BatchStampModel();
			InitListViewItem();
		}

		/// <summary>
		/// Constructor to create a stamp data object from the given model.
		/// </summary>
		public BatchStampData( BatchStampModel pModel )
		{
			m_oStamp = new BatchStampModel( pModel );
			InitListViewItem();
		}

		/// <summary>
		/// Constructor to create a stamp data from the XmlNode given.
		/// </summary>
		/// <param name="pXmlNode"></param>
		public BatchStampData( XmlNode pXmlNode)
		{
			// The Stamps getter creates the model on first use, so this constructor reads into a
			// new default model.
			this.Stamps.ReadStampData(pXmlNode);
			InitListViewItem();
		}

		/// <summary>
		/// Simple wrapper for common functionality between diferent ctors
		/// </summary>
		private void InitListViewItem() 
		{
			// A new ListViewItem already has one sub-item, which holds the item text. The file
			// name goes there so that columns 0, 1 and 2 line up with the setters below.
			if(this.SubItems.Count == 1)
			{
				this.SubItems[0].Text = this.Stamps.FileName;
			}
			else
			{
				this.SubItems.Add( this.Stamps.FileName );
			}

			this.SubItems.Add( this.Stamps.X.ToString() + " in" );
			this.SubItems.Add( this.Stamps.Y.ToString() + " in" );

			this.StateImageIndex = 0;
		}

		public bool Save(XmlTextWriter pXW)
		{
			Stamps.Save(pXW);
			return true;
		}

		/// <summary>
		/// Stamps the given PubDoc with this stamp.
		/// </summary>
		/// <param name="pPubDoc"></param>
		public void StampDoc( PubDoc pPubDoc)
		{
			StampDoc(pPubDoc, 0);
		}

		// pPage is 0-based
		public void StampDoc( PubDoc pPubDoc, int pPage)
		{
			Stamps.StampDoc(pPubDoc, pPage);
		}

		public BatchStampModel Stamps
		{
			// Might get us a default value if we are accidentally
			// instantiated without a model
			get
			{
				if(m_oStamp == null)
				{
					m_oStamp = new BatchStampModel();
				}
				return m_oStamp;
			}
		}

		#region Convenience Accessors that forwarded to actual serialized data

		public string FileName
		{
			get { return this.Stamps.FileName; }
			set { this.Stamps.FileName = value; this.SubItems[0].Text = this.Stamps.FileName; }
		}

		public double X
		{
			get { return this.Stamps.X; }
			// The column text is refreshed together with the value so the list view stays in step.
			// Sub-items 1 and 2 hold X and Y as created by InitListViewItem.
			set { this.Stamps.X = value; this.SubItems[1].Text = this.Stamps.X.ToString() + " in"; }
		}

		public double Y
		{
			get { return this.Stamps.Y; }
			set { this.Stamps.Y = value; this.SubItems[2].Text = this.Stamps.Y.ToString() + " in"; }
		}

		public int Rotation	
		{	
			get { return this.Stamps.Rotation; }
			set { this.Stamps.Rotation = value;  }
		}

		public int BlendMode
		{
			get { return this.Stamps.BlendMode; }
			set { this.Stamps.BlendMode = value;  }
		}

		public int Opacity
		{
			get { return this.Stamps.Opacity; }
			set { this.Stamps.Opacity = value;  }
		}

		public int Scale	
		{
			get { return this.Stamps.Scale; }
			set { this.Stamps.Scale = value;  }
		}
		#endregion
	}

    /// <summary>
    /// This class represents the bookmarks options in the Add Batch Files UI.
    /// </summary>
    public class BatchBookmarksData
    {
        internal const string BATCH_BOOKMARKS = "BatchBookmarks";
        private const string BOOKMARKS_ENABLED = "BookmarksEnabled";
        private const string BOOKMARKS_TYPE = "BookmarksType";
        private const string BOOKMARKS_DYNAMIC_TEXT = "BookmarksDynamicText";
        private const string BOOKMARKS_INCLUDE_PAGE = "BookmarksIncludePage";
        private const string BOOKMARKS_INCLUDE_EXTENSION = "BookmarksIncludeExtension";
        
        private bool m_bEnabled;
        private BatchBookmarksTypeEnu m_eBookmarksType;
        private string m_sDynamicText;
        private bool m_bIncludePage;
        private bool m_bIncludeExtension;

        public BatchBookmarksData Copy()
        {
            BatchBookmarksData ret = new BatchBookmarksData( this );
            return ret;
        }

        private BatchBookmarksData(BatchBookmarksData pBbd)
        {
            // Copy ctor, make a full deep copy
            m_bEnabled = pBbd.m_bEnabled;
            m_eBookmarksType = pBbd.m_eBookmarksType;
            m_sDynamicText = pBbd.m_sDynamicText;
            m_bIncludePage = pBbd.m_bIncludePage;
            m_bIncludeExtension = pBbd.m_bIncludeExtension;
        }
        
        /// <summary>
        /// Constructor to create a simple bookmarks data object with no data set.
        /// </summary>
        public BatchBookmarksData()
        {
            m_bEnabled = false;
            m_eBookmarksType = BatchBookmarksTypeEnu.DrawingAndLayout;
            m_sDynamicText = null;
            m_bIncludePage = false;
            m_bIncludeExtension = false;
        }
        
        /// <summary>
        /// Constructor to create a simple bookmarks data object with the given settings.
        /// </summary>
        public BatchBookmarksData(bool pEnabled, BatchBookmarksTypeEnu pBookmarksType, string pDynamicText, bool pIncludePage, bool pIncludeExtension)
        {
            m_bEnabled = pEnabled;
            m_eBookmarksType = pBookmarksType;
            m_sDynamicText = pDynamicText;
            m_bIncludePage = pIncludePage;
            m_bIncludeExtension = pIncludeExtension;
        }
        
        /// <summary>
        /// Constructor to create a bookmarks data from the XmlNode given.
        /// </summary>
        /// <param name="pXmlNode"></param>
        public BatchBookmarksData(XmlNode pXmlNode)
        {
            XmlNode oXNode = null;

            oXNode = pXmlNode.SelectSingleNode(BOOKMARKS_ENABLED + "/text()");
            // bool.Parse accepts only True or False, ignoring case, which matches what
            // bool.ToString writes in Save.
            m_bEnabled = (oXNode != null) ? bool.Parse(oXNode.Value) : false;

            oXNode = pXmlNode.SelectSingleNode(BOOKMARKS_TYPE + "/text()");
            // Enum.Parse is case-sensitive here, and an unknown name throws. That exception ends
            // the whole batch Read through its catch.
            m_eBookmarksType = (oXNode != null) ? (BatchBookmarksTypeEnu)Enum.Parse(typeof(BatchBookmarksTypeEnu), oXNode.Value) : BatchBookmarksTypeEnu.DrawingAndLayout;

            oXNode = pXmlNode.SelectSingleNode(BOOKMARKS_DYNAMIC_TEXT + "/text()");
            m_sDynamicText = (oXNode != null) ? oXNode.Value : null;

            oXNode = pXmlNode.SelectSingleNode(BOOKMARKS_INCLUDE_PAGE + "/text()");
            m_bIncludePage = (oXNode != null) ? bool.Parse(oXNode.Value) : false;

            oXNode = pXmlNode.SelectSingleNode(BOOKMARKS_INCLUDE_EXTENSION + "/text()");
            m_bIncludeExtension = (oXNode != null) ? bool.Parse(oXNode.Value) : false;
        }

        public bool Save(XmlTextWriter pXW)
        {
            pXW.WriteStartElement(BATCH_BOOKMARKS);
            pXW.WriteElementString(BOOKMARKS_ENABLED, m_bEnabled.ToString());
            pXW.WriteElementString(BOOKMARKS_TYPE, m_eBookmarksType.ToString());
            // A null dynamic text is written as an empty element. It is then read back as null,
            // since an empty element has no text node.
            pXW.WriteElementString(BOOKMARKS_DYNAMIC_TEXT, m_sDynamicText);
            pXW.WriteElementString(BOOKMARKS_INCLUDE_PAGE, m_bIncludePage.ToString());
            pXW.WriteElementString(BOOKMARKS_INCLUDE_EXTENSION, m_bIncludeExtension.ToString());
            pXW.WriteEndElement();
                        
            return true;
        }
        
        #region Convenience Accessors that forwarded to actual serialized data
        
        public bool Enabled
        {
            get { return m_bEnabled; }
            set { m_bEnabled = value; }
        }
        
        public BatchBookmarksTypeEnu BookmarksType
        {
            get { return m_eBookmarksType; }
            set { m_eBookmarksType = value; }
        }
        
        public string DynamicText
        {
            get { return m_sDynamicText; }
            set { m_sDynamicText = value; }
        }
        
        public bool IncludePage
        {
            get { return m_bIncludePage; }
            set { m_bIncludePage = value; }
        }
        
        public bool IncludeExtension
        {
            get { return m_bIncludeExtension; }
            set { m_bIncludeExtension = value; }
        }

        #endregion
    }
}
