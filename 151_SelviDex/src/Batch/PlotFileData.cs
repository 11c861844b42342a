using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using Mirilix.Plugins;

namespace SelviDex.Batch
{
	/// <summary>
	/// A plot output file: its conversion settings plus an ordered list of the drawings plotted
	/// into it.
	/// </summary>
	public class PlotFileData
	{
		// XML Keys
		//
		internal const String PLOT_FILE_DATA = "PlotFile";
		private const String FILENAME_KEY = "PlotFileName";	
        private const String ID_KEY = "ID";	
		private const String COLOR_DEPTH_KEY = "ColorDepth";	
		private const String LINE_RES_KEY = "LineRes";	
		
		// Batch data
		//
		private string m_sFileName;
		private string m_sFileExt;
		private string m_sFilePath;
		private uint m_nID;
		private int m_iColorDepth;
		private int m_iLineResolution;
		private JobOpts m_oJobOpts;
		private int m_iStateIndex;
        private List<CADDrawingData> m_oCADDrawings;
		private object m_oTag;

		/// <summary>
		/// The ID is the shared counter shifted into the high 16 bits, so a counter value of 3
		/// gives 0x30000 and the low half stays free for drawing IDs.
		/// </summary>
		public PlotFileData(string pPlotFileName, AConversionSettings pGlobalConvSet)
		{
			// Set plotFile item ID
			//
			m_nID = ++BatchData.GLOBAL_ID << 16;

			// Initialization
			//
			m_iStateIndex = -1;

			m_sFilePath = Path.GetDirectoryName(pPlotFileName);
			m_sFileName = Path.GetFileName(pPlotFileName);
			m_sFileExt = Path.GetExtension(pPlotFileName);
			CopyFrom(pGlobalConvSet);

			m_oCADDrawings = new List<CADDrawingData>();
		}

		public PlotFileData(PlotFileData pPlotData)
		{
			m_sFileName = pPlotData.m_sFileName;
			m_sFileExt = pPlotData.m_sFileExt;
			m_sFilePath = pPlotData.m_sFilePath;
			m_nID = pPlotData.m_nID;
			m_iColorDepth = pPlotData.m_iColorDepth;
			m_iLineResolution = pPlotData.m_iLineResolution;
			// Job options are duplicated, but the new list holds the same drawing objects, and the
			// ID is kept rather than renewed.
			m_oJobOpts = pPlotData.m_oJobOpts.Copy();
			m_iStateIndex = pPlotData.m_iStateIndex;
            m_oCADDrawings = new List<CADDrawingData>(pPlotData.m_oCADDrawings);
			m_oTag = pPlotData.m_oTag;
		}

		/// <summary>
		/// Constructs a PlotFileData object from XmlNode object given
		/// </summary>
		/// <param name="pXmlNode">The XmlNode of a PlotFileData</param>
		public PlotFileData(XmlNode pXmlNode, AConversionSettings pGlobalConvSet)
		{
			// Setup the JobOpts using global settings.
			//
			m_oJobOpts = pGlobalConvSet.GetJobOptsCopy();
			
			// Set plotFile item ID
			//
			m_nID = ++BatchData.GLOBAL_ID << 16;
			
			// Load File properties
			//
			XmlNode XmlNodeValue = pXmlNode.SelectSingleNode("PlotFileName/text()");
			// PlotFileName is required; a missing element makes this throw.
			m_sFilePath = Path.GetDirectoryName(XmlNodeValue.Value);
			m_sFileName = Path.GetFileName(XmlNodeValue.Value);
			m_sFileExt = Path.GetExtension(XmlNodeValue.Value);

			XmlNodeValue = pXmlNode.SelectSingleNode("ColorDepth/text()");
			// Missing values fall back to the global settings; non-numeric text makes int.Parse
			// throw.
			m_iColorDepth = (XmlNodeValue != null) ? int.Parse(XmlNodeValue.Value) : pGlobalConvSet.GetInt(COLOR_DEPTH_KEY);

			XmlNodeValue = pXmlNode.SelectSingleNode("LineRes/text()");
			// Saved as LineRes but read from the global settings under LineQuality.
			m_iLineResolution = (XmlNodeValue != null) ? int.Parse(XmlNodeValue.Value) : pGlobalConvSet.GetInt("LineQuality");
			
			// Load the job options
			//
			XmlNodeValue = pXmlNode.SelectSingleNode("JobOptions");
			// Job options start as a copy of the global ones, and a JobOptions element, if
			// present, overrides them.
			if (XmlNodeValue != null)
			{
				m_oJobOpts.SetValues(XmlNodeValue);
			}
			
			// Initialization for CADDrawingData items and Tag objects
			//
			m_iStateIndex = -1;
			m_oCADDrawings = new List<CADDrawingData>();

			// Load CADDrawingData items
			//
			XmlNodeList XmlNodeListLayouts = pXmlNode.SelectNodes("CADDrawing");
			foreach(XmlNode CADDrawingNode in XmlNodeListLayouts)
			{
				CADDrawingData oCADDrawing = new CADDrawingData(CADDrawingNode);
				if (oCADDrawing != null)
				{
					// Index -1 appends, keeping file order, and stamps this plot file's ID into
					// each drawing's ID.
					this.Add(oCADDrawing, -1);
				}
			}
		}

		public void CopyFrom(AConversionSettings pGlobalConvSet)
		{
			//Copy settings from Mirilix settings.
			//
			m_oJobOpts = pGlobalConvSet.GetJobOptsCopy();
			m_iColorDepth = pGlobalConvSet.GetInt(COLOR_DEPTH_KEY);
			m_iLineResolution = pGlobalConvSet.GetInt("LineQuality");
		}

		public void CopyTo(AConversionSettings pGlobalConvSet)
		{
			//Copy settings to Mirilix settings.
			//
			pGlobalConvSet.JobOptsObj = m_oJobOpts;
			// Path.GetExtension keeps the dot, so a file named out.pdf sets ".pdf".
			pGlobalConvSet.Set("DefaultFileType", m_sFileExt);
			pGlobalConvSet.Set(COLOR_DEPTH_KEY, m_iColorDepth);
			pGlobalConvSet.Set("LineQuality", m_iLineResolution);
		}

		/// <summary>
		/// Saves the batch PlotFile subset of batch data using the given XmlTextWriter
		/// </summary>
		/// <param name="pXW">An XmlTextWriter to be used for the current XML document</param>
		/// <returns>True on success.</returns>
		public bool Save(XmlTextWriter pXW)
		{
			// Write element start.
			//
			pXW.WriteStartElement(PLOT_FILE_DATA);

			// Write element values
			//
			pXW.WriteElementString(FILENAME_KEY, this.FullPath);  
			pXW.WriteElementString(COLOR_DEPTH_KEY, m_iColorDepth.ToString());
			pXW.WriteElementString(LINE_RES_KEY, m_iLineResolution.ToString());

			// Save JobOptions
			//
			m_oJobOpts.Save(pXW);

			// Write list of CADDrawingData objects
			//
            foreach (CADDrawingData cadDrawing in this.m_oCADDrawings)
            {
                cadDrawing.Save(pXW);
            }

			// write element end
			//
			pXW.WriteEndElement();
			return true;
		}

		// Properties
		//
		public string FileName
		{
			get { return m_sFileName;}
		}

		public string FileExt
		{
			get { return m_sFileExt;}
		}

		public string FilePath
		{
			get { return m_sFilePath;}
		}

		public string FullPath
		{
			get { return m_sFilePath.EndsWith("\\") ? m_sFilePath + m_sFileName:m_sFilePath + "\\" + m_sFileName;}
		}

		public uint ID
		{
			get {return m_nID;}
		}

		public int StateIndex
		{
			get {return m_iStateIndex;}
			set {m_iStateIndex = value;}
		}

		public int CADDrawingCount
		{
            get { return m_oCADDrawings == null ? 0 : m_oCADDrawings.Count; }
		}

		public object Tag
		{
			get {return m_oTag;}
			set {m_oTag = value;}
		}

		/// <summary>
		/// Returns 0 both for this plot file's own ID and for a match on the first drawing, and -1
		/// when nothing matches.
		/// </summary>
		public int GetCADDrawingIndex(uint pID)
		{
			// If the ID is that of the Main layout return zero
			//
			if (pID == m_nID)
			{
				return 0;
			}
			else if (m_oCADDrawings != null)
			{
				// Otherwise, search all layout entries
				//
				for (int i=0; i < m_oCADDrawings.Count; i++)
				{
					CADDrawingData oDrawing = m_oCADDrawings[i];
					if (oDrawing != null && oDrawing.ID == pID)
					{
						return i;
					}
				}
			}
			return -1;
		}

		/// <summary>
		/// Return the cad drawing at the specified index.
		/// </summary>
		/// <param name="pIndex"></param>
		/// <returns>CADDrawingData object</returns>
		public CADDrawingData GetCADDrawingByIndex(int pIndex)
		{
			// pIndex must not be negative; an index past the end gives null.
			if (m_oCADDrawings != null && m_oCADDrawings.Count > pIndex)
			{
				return m_oCADDrawings[pIndex];
			}
			return null;
		}

		/// <summary>
		/// Return the cad drawing with the specified full file path.
		/// </summary>
		/// <param name="pFullPath"></param>
		/// <returns>CADDrawingData object</returns>
		public CADDrawingData GetCADDrawing(string pFullPath)
		{
			if (m_oCADDrawings != null)
			{
                foreach(CADDrawingData cad in m_oCADDrawings)
                {
					// Paths are compared exactly, case included; the first match wins.
					if (cad != null && cad.FullPath == pFullPath)
					{
						return cad;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Return the cad drawing with the specified ID.
		/// </summary>
		/// <param name="pID"></param>
		/// <returns></returns>
		public CADDrawingData GetCADDrawing(uint pID)
		{
			if (m_oCADDrawings != null)
			{
				foreach (CADDrawingData cad in m_oCADDrawings)
                {
					if (cad != null && cad.ID == pID)
					{
						return cad;
					}
				}
			}
			return null;
		}

		public void SetFileName(string pFileName)
		{
			// Only the file name changes; the ID and drawings stay as they are.
			m_sFilePath = Path.GetDirectoryName(pFileName);
			m_sFileName = Path.GetFileName(pFileName);
			m_sFileExt = Path.GetExtension(pFileName);
		}

        public bool Delete(uint pID)
		{
			CADDrawingData oCAD = GetCADDrawing(pID);
			if (oCAD != null)
			{
				m_oCADDrawings.Remove(oCAD);
				return true;
			}
			return false;
		}

		public void DeleteAll()
		{
			m_oCADDrawings.Clear();
		}

		/// <summary>
		/// Any index outside the list, including -1, appends. The drawing's ID takes this plot
		/// file's high part before insertion, and the result is true for any non-null drawing.
		/// </summary>
		public bool Add(CADDrawingData CADDrawing, int pIndex)
		{
			if (CADDrawing != null)
			{
				CADDrawing.PlotFileID = m_nID;

				if (pIndex >= 0 && pIndex < m_oCADDrawings.Count)
				{
					m_oCADDrawings.Insert(pIndex, CADDrawing);
					return true;
				}
				else
				{
					m_oCADDrawings.Add(CADDrawing);
					return m_oCADDrawings.Count >= 0;
				}
			}
			return false;
		}

		public override string ToString()
		{
			return FullPath;
		}

    }
}
