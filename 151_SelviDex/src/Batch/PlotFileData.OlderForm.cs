/*
 * Describes one output plot file: its path parts, color depth, line resolution, job options and an
 * ordered list of CADDrawingData. Settings start from a global AConversionSettings, and CopyTo
 * pushes them back. Save and the XML constructor write and read a PlotFile element with nested
 * CADDrawing elements. The ID is the shared GLOBAL_ID shifted left 16, and Add stamps it into each
 * drawing, so a drawing's ID carries its plot file in the upper bits.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace SelviDex.Batch;

public class PlotFileData
{
	internal const string PLOT_FILE_DATA = "PlotFile";

	private const string FILENAME_KEY = "PlotFileName";

	private const string ID_KEY = "ID";

	private const string COLOR_DEPTH_KEY = "ColorDepth";

	private const string LINE_RES_KEY = "LineRes";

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

	public PlotFileData(string pPlotFileName, AConversionSettings pGlobalConvSet)
	{
		// Shifting left 16 leaves the low 16 bits free for drawing IDs; for example, GLOBAL_ID 3
		// gives 0x00030000.
		m_nID = ++BatchData.GLOBAL_ID << 16;
		m_iStateIndex = -1;
		m_sFilePath = Path.GetDirectoryName(pPlotFileName);
		m_sFileName = Path.GetFileName(pPlotFileName);
		m_sFileExt = Path.GetExtension(pPlotFileName);
		CopyFrom(pGlobalConvSet);
		m_oCADDrawings = new List<CADDrawingData>();
	}

	/// <summary>
	/// Keeps the same ID and makes a new list holding the same drawing objects. Changes to a
	/// drawing show in both copies, but adding or removing drawings affects only one.
	/// </summary>
	public PlotFileData(PlotFileData pPlotData)
	{
		m_sFileName = pPlotData.m_sFileName;
		m_sFileExt = pPlotData.m_sFileExt;
		m_sFilePath = pPlotData.m_sFilePath;
		m_nID = pPlotData.m_nID;
		m_iColorDepth = pPlotData.m_iColorDepth;
		m_iLineResolution = pPlotData.m_iLineResolution;
		m_oJobOpts = pPlotData.m_oJobOpts.Copy();
		m_iStateIndex = pPlotData.m_iStateIndex;
		m_oCADDrawings = new List<CADDrawingData>(pPlotData.m_oCADDrawings);
		m_oTag = pPlotData.m_oTag;
	}

	public PlotFileData(XmlNode pXmlNode, AConversionSettings pGlobalConvSet)
	{
		// Job options start as a copy of the global ones; SetValues then applies the JobOptions
		// element on top when it is present.
		m_oJobOpts = pGlobalConvSet.GetJobOptsCopy();
		m_nID = ++BatchData.GLOBAL_ID << 16;
		XmlNode xmlNode = pXmlNode.SelectSingleNode("PlotFileName/text()");
		m_sFilePath = Path.GetDirectoryName(xmlNode.Value);
		m_sFileName = Path.GetFileName(xmlNode.Value);
		m_sFileExt = Path.GetExtension(xmlNode.Value);
		// ColorDepth and LineRes fall back to the global ColorDepth and LineQuality values when
		// absent; text that is present must parse as an int.
		xmlNode = pXmlNode.SelectSingleNode("ColorDepth/text()");
		m_iColorDepth = ((xmlNode != null) ? int.Parse(xmlNode.Value) : pGlobalConvSet.GetInt("ColorDepth"));
		xmlNode = pXmlNode.SelectSingleNode("LineRes/text()");
		m_iLineResolution = ((xmlNode != null) ? int.Parse(xmlNode.Value) : pGlobalConvSet.GetInt("LineQuality"));
		xmlNode = pXmlNode.SelectSingleNode("JobOptions");
		if (xmlNode != null)
		{
			m_oJobOpts.SetValues(xmlNode);
		}
		m_iStateIndex = -1;
		m_oCADDrawings = new List<CADDrawingData>();
		XmlNodeList xmlNodeList = pXmlNode.SelectNodes("CADDrawing");
		foreach (XmlNode item in xmlNodeList)
		{
			CADDrawingData cADDrawingData = new CADDrawingData(item);
			if (cADDrawingData != null)
			{
				// Index -1 appends the drawing in file order and sets its plot-file bits.
				Add(cADDrawingData, -1);
			}
		}
	}

	public void CopyFrom(AConversionSettings pGlobalConvSet)
	{
		m_oJobOpts = pGlobalConvSet.GetJobOptsCopy();
		m_iColorDepth = pGlobalConvSet.GetInt("ColorDepth");
		m_iLineResolution = pGlobalConvSet.GetInt("LineQuality");
	}

	public void CopyTo(AConversionSettings pGlobalConvSet)
	{
		// DefaultFileType receives the extension with its leading dot, as Path.GetExtension
		// returns it.
		pGlobalConvSet.JobOptsObj = m_oJobOpts;
		pGlobalConvSet.Set("DefaultFileType", m_sFileExt);
		pGlobalConvSet.Set("ColorDepth", m_iColorDepth);
		pGlobalConvSet.Set("LineQuality", m_iLineResolution);
	}

	public bool Save(XmlTextWriter pXW)
	{
		pXW.WriteStartElement("PlotFile");
		pXW.WriteElementString("PlotFileName", FullPath);
		pXW.WriteElementString("ColorDepth", m_iColorDepth.ToString());
		pXW.WriteElementString("LineRes", m_iLineResolution.ToString());
		m_oJobOpts.Save(pXW);
		foreach (CADDrawingData oCADDrawing in m_oCADDrawings)
		{
			oCADDrawing.Save(pXW);
		}
		pXW.WriteEndElement();
		return true;
	}

	public string FileName => m_sFileName;

	public string FileExt => m_sFileExt;

	public string FilePath => m_sFilePath;

	public string FullPath
	{
		get
		{
			if (!m_sFilePath.EndsWith("\\"))
			{
				return m_sFilePath + "\\" + m_sFileName;
			}
			return m_sFilePath + m_sFileName;
		}
	}

	public uint ID => m_nID;

	public int StateIndex
	{
		get
		{
			return m_iStateIndex;
		}
		set
		{
			m_iStateIndex = value;
		}
	}

	public int CADDrawingCount
	{
		get
		{
			if (m_oCADDrawings == null)
			{
				return 0;
			}
			return m_oCADDrawings.Count;
		}
	}

	public object Tag
	{
		get
		{
			return m_oTag;
		}
		set
		{
			m_oTag = value;
		}
	}

	/// <summary>
	/// The plot file's own ID maps to index 0, the same as the first drawing. Otherwise returns the
	/// position of the drawing with that ID, or -1.
	/// </summary>
	public int GetCADDrawingIndex(uint pID)
	{
		if (pID == m_nID)
		{
			return 0;
		}
		if (m_oCADDrawings != null)
		{
			for (int i = 0; i < m_oCADDrawings.Count; i++)
			{
				CADDrawingData cADDrawingData = m_oCADDrawings[i];
				if (cADDrawingData != null && cADDrawingData.ID == pID)
				{
					return i;
				}
			}
		}
		return -1;
	}

	/// <summary>
	/// Only the upper bound is checked, so pIndex must not be negative; an index past the end
	/// returns null.
	/// </summary>
	public CADDrawingData GetCADDrawingByIndex(int pIndex)
	{
		if (m_oCADDrawings != null && m_oCADDrawings.Count > pIndex)
		{
			return m_oCADDrawings[pIndex];
		}
		return null;
	}

	/// <summary>
	/// Compares with string ==, which is exact and case-sensitive.
	/// </summary>
	public CADDrawingData GetCADDrawing(string pFullPath)
	{
		if (m_oCADDrawings != null)
		{
			foreach (CADDrawingData oCADDrawing in m_oCADDrawings)
			{
				if (oCADDrawing != null && oCADDrawing.FullPath == pFullPath)
				{
					return oCADDrawing;
				}
			}
		}
		return null;
	}

	public CADDrawingData GetCADDrawing(uint pID)
	{
		if (m_oCADDrawings != null)
		{
			foreach (CADDrawingData oCADDrawing in m_oCADDrawings)
			{
				if (oCADDrawing != null && oCADDrawing.ID == pID)
				{
					return oCADDrawing;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Changes only the path parts; the ID and the drawings stay as they are.
	/// </summary>
	public void SetFileName(string pFileName)
	{
		m_sFilePath = Path.GetDirectoryName(pFileName);
		m_sFileName = Path.GetFileName(pFileName);
		m_sFileExt = Path.GetExtension(pFileName);
	}

	/// <summary>
	/// Removes the first drawing with that ID; returns false when none matches.
	/// </summary>
	public bool Delete(uint pID)
	{
		CADDrawingData cADDrawing = GetCADDrawing(pID);
		if (cADDrawing != null)
		{
			m_oCADDrawings.Remove(cADDrawing);
			return true;
		}
		return false;
	}

	public void DeleteAll()
	{
		m_oCADDrawings.Clear();
	}

	/// <summary>
	/// An index inside the list inserts the drawing there; any other index, including -1 or Count,
	/// appends it, and both paths return true. Null input is ignored and returns false.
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
			m_oCADDrawings.Add(CADDrawing);
			return m_oCADDrawings.Count >= 0;
		}
		return false;
	}

	public override string ToString()
	{
		return FullPath;
	}
}
