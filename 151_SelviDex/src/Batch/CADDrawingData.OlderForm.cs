/*
 * Describes one drawing in a batch: its path split into folder, name and extension, plus layout,
 * plot setup and device, layers, plot area and scale, scale flags, a stamp set, page setup details
 * and run-time state such as StateIndex, IsOpened and Tag. It is built from a file name with
 * defaults, from a CADDrawing XML element, or as a copy. Save writes the persisted fields back as
 * a CADDrawing element. Every constructor takes a new ID from the shared BatchData.GLOBAL_ID
 * counter, and PlotFileID later folds the owning plot file's ID into the upper 16 bits.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace SelviDex.Batch;

public class CADDrawingData
{
	internal const string CADDRAWING_KEY = "CADDrawing";

	private const string FILENAME_KEY = "FileName";

	private const string LAYEOUT_KEY = "Layout";

	private const string PLOTSETUP_KEY = "PlotSetup";

	private const string PLOTDEVICE_KEY = "PlotDevice";

	private const string LAYERS_KEY = "Layers";

	private const string PLOTAREA_KEY = "PlotArea";

	private const string PLOTSCALE_KEY = "PlotScale";

	private const string PLOTSETTINGS_KEY = "PlotSettings";

	private const string SCALECUSTOM_KEY = "ScaleCustom";

	private const string SCALELW_KEY = "ScaleLW";

	private const string VIEWONLY_KEY = "ViewOnly";

	private const string BATCH_STAMP_KEY = "BatchStamp";

	private string m_sFileName;

	private string m_sFileExt;

	private string m_sFilePath;

	private string m_sLayout;

	private string m_sPlotSetup;

	private string m_sPlotDevice;

	private string m_sLayers;

	private string m_sPlotArea;

	private string m_sPlotScale;

	private string m_sPlotSettings;

	private bool m_bScaleCustom;

	private bool m_bScaleLW;

	/// <summary>
	/// The low 16 bits come from GLOBAL_ID; PlotFileID sets the upper bits.
	/// </summary>
	private uint m_nID;

	/// <summary>
	/// Starts at -1 in every constructor except the copy constructor, which takes the source's
	/// value.
	/// </summary>
	private int m_iStateIndex;

	private bool m_bIsOpened;

	private bool m_bViewOnly;

	private object m_oTag;

	/// <summary>
	/// Uses BatchStampModelComparer, so stamps that it treats as equal are kept only once.
	/// </summary>
	public HashSet<BatchStampModel> Stamps { get; private set; }

	public string PageSetupFileName { get; set; }

	public string PageSetupToDisplay { get; set; }

	public pbPageSetupTypeEnu PageSetupType { get; set; }

	public CADDrawingData(string pFileName)
	{
		m_nID = ++BatchData.GLOBAL_ID;
		m_sFilePath = Path.GetDirectoryName(pFileName);
		m_sFileName = Path.GetFileName(pFileName);
		m_sFileExt = Path.GetExtension(pFileName);
		// Layout starts as null here, while the XML constructor uses an empty string when the
		// element is absent.
		m_sLayout = null;
		m_sPlotSetup = "Default";
		m_sPlotDevice = "Mirilix PDF Plugin";
		m_sLayers = "";
		m_sPlotArea = "";
		m_sPlotScale = "";
		m_bScaleCustom = false;
		m_bScaleLW = false;
		m_iStateIndex = -1;
		m_bIsOpened = false;
		m_sPlotSettings = "";
		m_bViewOnly = false;
		Stamps = new HashSet<BatchStampModel>(new BatchStampModelComparer());
	}

	public CADDrawingData(XmlNode pXmlNode)
	{
		Stamps = new HashSet<BatchStampModel>(new BatchStampModelComparer());
		m_nID = ++BatchData.GLOBAL_ID;
		// FileName is required: without it xmlNode is null and reading Value throws. The other
		// elements fall back to the file-name constructor's defaults, except that Layout becomes
		// an empty string.
		XmlNode xmlNode = pXmlNode.SelectSingleNode("FileName/text()");
		m_sFilePath = Path.GetDirectoryName(xmlNode.Value);
		m_sFileName = Path.GetFileName(xmlNode.Value);
		m_sFileExt = Path.GetExtension(xmlNode.Value);
		xmlNode = pXmlNode.SelectSingleNode("Layout/text()");
		m_sLayout = ((xmlNode != null) ? xmlNode.Value : "");
		xmlNode = pXmlNode.SelectSingleNode("PlotSetup/text()");
		m_sPlotSetup = ((xmlNode != null) ? xmlNode.Value : "Default");
		xmlNode = pXmlNode.SelectSingleNode("PlotDevice/text()");
		m_sPlotDevice = ((xmlNode != null) ? xmlNode.Value : "Mirilix PDF Plugin");
		xmlNode = pXmlNode.SelectSingleNode("Layers/text()");
		m_sLayers = ((xmlNode != null) ? xmlNode.Value : "");
		xmlNode = pXmlNode.SelectSingleNode("PlotArea/text()");
		m_sPlotArea = ((xmlNode != null) ? xmlNode.Value : "");
		xmlNode = pXmlNode.SelectSingleNode("PlotScale/text()");
		m_sPlotScale = ((xmlNode != null) ? xmlNode.Value : "");
		xmlNode = pXmlNode.SelectSingleNode("PlotSettings/text()");
		m_sPlotSettings = ((xmlNode != null) ? xmlNode.Value : "");
		xmlNode = pXmlNode.SelectSingleNode("ScaleCustom/text()");
		m_bScaleCustom = ((xmlNode != null) ? bool.Parse(xmlNode.Value) : false);
		xmlNode = pXmlNode.SelectSingleNode("ScaleLW/text()");
		m_bScaleLW = ((xmlNode != null) ? bool.Parse(xmlNode.Value) : false);
		xmlNode = pXmlNode.SelectSingleNode("ViewOnly/text()");
		m_bViewOnly = xmlNode != null && bool.Parse(xmlNode.Value);
		// Each BatchStamp child is read into a new model; HashSet.Add drops any model the comparer
		// sees as a duplicate.
		XmlNodeList xmlNodeList = pXmlNode.SelectNodes("BatchStamp");
		foreach (XmlNode item in xmlNodeList)
		{
			BatchStampModel batchStampModel = new BatchStampModel();
			batchStampModel.ReadStampData(item);
			Stamps.Add(batchStampModel);
		}
		m_iStateIndex = -1;
		m_bIsOpened = false;
	}

	/// <summary>
	/// FileName is written as the rebuilt FullPath. ViewOnly is written only when true, and the
	/// reader treats a missing element as false. ID, StateIndex, IsOpened, Tag and the page setup
	/// properties are not saved.
	/// </summary>
	public bool Save(XmlTextWriter pXW)
	{
		pXW.WriteStartElement("CADDrawing");
		pXW.WriteElementString("FileName", FullPath);
		pXW.WriteElementString("Layout", m_sLayout);
		pXW.WriteElementString("PlotSetup", m_sPlotSetup);
		pXW.WriteElementString("PlotDevice", m_sPlotDevice);
		pXW.WriteElementString("Layers", m_sLayers);
		pXW.WriteElementString("PlotArea", m_sPlotArea);
		pXW.WriteElementString("PlotScale", m_sPlotScale);
		pXW.WriteElementString("PlotSettings", m_sPlotSettings);
		pXW.WriteElementString("ScaleCustom", m_bScaleCustom.ToString());
		pXW.WriteElementString("ScaleLW", m_bScaleLW.ToString());
		if (m_bViewOnly)
		{
			pXW.WriteElementString("ViewOnly", m_bViewOnly.ToString());
		}
		foreach (BatchStampModel stamp in Stamps)
		{
			stamp.Save(pXW);
		}
		pXW.WriteEndElement();
		return true;
	}

	/// <summary>
	/// Copies every field except the ID, which is newly taken, so the copy has no plot-file bits
	/// until it is added to a plot file. The stamp set is new but holds the same stamp objects, and
	/// Tag refers to the same object.
	/// </summary>
	public CADDrawingData(CADDrawingData pCadDrawing)
	{
		m_nID = ++BatchData.GLOBAL_ID;
		m_sFileName = pCadDrawing.FileName;
		m_sFileExt = pCadDrawing.FileExt;
		m_sFilePath = pCadDrawing.FilePath;
		m_sLayout = pCadDrawing.Layout;
		m_sPlotSetup = pCadDrawing.PlotSetup;
		m_sPlotDevice = pCadDrawing.PlotDevice;
		m_sLayers = pCadDrawing.Layers;
		m_sPlotArea = pCadDrawing.PlotArea;
		m_sPlotScale = pCadDrawing.PlotScale;
		m_sPlotSettings = pCadDrawing.PlotSettings;
		m_bScaleCustom = pCadDrawing.ScaleCustom;
		m_bScaleLW = pCadDrawing.ScaleLW;
		m_iStateIndex = pCadDrawing.StateIndex;
		m_bIsOpened = pCadDrawing.IsOpened;
		m_bViewOnly = pCadDrawing.ViewOnly;
		Stamps = new HashSet<BatchStampModel>(pCadDrawing.Stamps, new BatchStampModelComparer());
		PageSetupFileName = pCadDrawing.PageSetupFileName;
		PageSetupToDisplay = pCadDrawing.PageSetupToDisplay;
		PageSetupType = pCadDrawing.PageSetupType;
		m_oTag = pCadDrawing.Tag;
	}

	public string FileName => m_sFileName;

	public string FileExt => m_sFileExt;

	public string FilePath
	{
		get
		{
			return m_sFilePath;
		}
		set
		{
			m_sFilePath = value;
		}
	}

	/// <summary>
	/// Joins folder and name with exactly one backslash: folder C:\Work gives C:\Work\a.dwg, while
	/// folder C:\ gives C:\a.dwg.
	/// </summary>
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

	public string Layout
	{
		get
		{
			return m_sLayout;
		}
		set
		{
			m_sLayout = value;
		}
	}

	public string PlotSetup
	{
		get
		{
			return m_sPlotSetup;
		}
		set
		{
			m_sPlotSetup = value;
		}
	}

	public string PlotDevice => m_sPlotDevice;

	public string Layers => m_sLayers;

	public string PlotArea => m_sPlotArea;

	public string PlotScale => m_sPlotScale;

	public string PlotSettings
	{
		get
		{
			return m_sPlotSettings;
		}
		set
		{
			m_sPlotSettings = value;
		}
	}

	public bool ScaleCustom => m_bScaleCustom;

	public bool ScaleLW => m_bScaleLW;

	public uint ID => m_nID;

	/// <summary>
	/// Keeps the low 16 bits of the current ID and adds the value, which PlotFileData passes as its
	/// own ID shifted left 16. For example, ID 0x00000007 with value 0x00030000 becomes 0x00030007,
	/// and a later move to 0x00050000 gives 0x00050007.
	/// </summary>
	public uint PlotFileID
	{
		set
		{
			m_nID = (m_nID << 16 >> 16) + value;
		}
	}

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

	public bool IsOpened
	{
		get
		{
			return m_bIsOpened;
		}
		set
		{
			m_bIsOpened = value;
		}
	}

	public bool ViewOnly
	{
		get
		{
			return m_bViewOnly;
		}
		set
		{
			m_bViewOnly = value;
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

	public override string ToString()
	{
		return FullPath;
	}
}
