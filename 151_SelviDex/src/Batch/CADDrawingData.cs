/*
 * Describes one drawing in a batch: its file location, plot options and stamps, plus run-time
 * state such as StateIndex and IsOpened. Three constructors build it from a file name, from a
 * CADDrawing XML element or from another instance, and each takes a fresh number from the shared
 * BatchData.GLOBAL_ID counter. Save writes the element that the XML constructor reads. When
 * PlotFileData adds a drawing it sets PlotFileID, which puts the owning plot file's number in the
 * upper 16 bits of ID and keeps the drawing's own number in the lower bits.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;

namespace SelviDex.Batch
{
	public class CADDrawingData
	{
		// XML Keys
		//
		internal const String CADDRAWING_KEY = "CADDrawing";
		private const String FILENAME_KEY = "FileName";	
		private const String LAYEOUT_KEY = "Layout";	
		private const String PLOTSETUP_KEY = "PlotSetup";	
		private const String PLOTDEVICE_KEY = "PlotDevice";	
		private const String LAYERS_KEY = "Layers";	
		private const String PLOTAREA_KEY = "PlotArea";	
		private const String PLOTSCALE_KEY = "PlotScale";	
		private const String PLOTSETTINGS_KEY = "PlotSettings";
		private const String SCALECUSTOM_KEY = "ScaleCustom";
		private const String SCALELW_KEY = "ScaleLW";
		private const String VIEWONLY_KEY = "ViewOnly";
		private const String BATCH_STAMP_KEY = "BatchStamp";

		// Batch data
		//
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
		private uint m_nID;
		/// <summary>
		/// Set to -1 by both the file-name and XML constructors, and kept at -1 until a caller
		/// assigns a state.
		/// </summary>
		private int m_iStateIndex;
		private bool m_bIsOpened;
        private bool m_bViewOnly;
        private object m_oTag;

        /// <summary>
        /// BatchStampModelComparer decides uniqueness, so Add drops a stamp that the comparer
        /// treats as equal to one already in the set.
        /// </summary>
        public HashSet<BatchStampModel> Stamps { get; private set; }

        /// <summary>
        /// PageSetupFileName, PageSetupToDisplay and PageSetupType are carried over by the copy
        /// constructor but are neither written by Save nor read from XML.
        /// </summary>
        public String PageSetupFileName
        {
            get; set;
        }
        public String PageSetupToDisplay
        {
            get; set;
        }
        public pbPageSetupTypeEnu PageSetupType
        {
            get; set;
        }

        /// <summary>
		/// Contructs a default state CADDrawingData object
		/// </summary>
		/// <param name="pFileName">The CAD drawing's file name</param>
		public CADDrawingData(String pFileName)
		{
			// Assign CADDrawing item ID
			//
			m_nID = ++BatchData.GLOBAL_ID;

			// Initialization
			//
			m_sFilePath = Path.GetDirectoryName(pFileName);
			m_sFileName = Path.GetFileName(pFileName);
			m_sFileExt = Path.GetExtension(pFileName);
			// Layout starts as null here, while the XML constructor uses "" for a missing Layout
			// element.
			m_sLayout = null;
			m_sPlotSetup = BatchConst.PAGESETUP_DEFAULT;
			m_sPlotDevice = "Mirilix PDF Plugin";
			m_sLayers = "";
			m_sPlotArea = "";
			m_sPlotScale = "";
			m_bScaleCustom = false;
			m_bScaleLW = false;
            m_bViewOnly = false;
            m_iStateIndex = -1;
            m_bIsOpened = false;
            m_sPlotSettings = "";
            this.Stamps = new HashSet<BatchStampModel>(new BatchStampModelComparer());
        }

		/// <summary>
		/// Constructs the CADDrawingData object from XmlNode object given
		/// </summary>
		/// <param name="pXmlNode">The XmlNode of a CADDrawingData</param>
		public CADDrawingData(XmlNode pXmlNode)
		{
            this.Stamps = new HashSet<BatchStampModel>(new BatchStampModelComparer());
			// Assign CADDrawing item ID
			//
			m_nID = ++BatchData.GLOBAL_ID;
			
			// Load File properties
			//
			XmlNode XmlNodeValue = pXmlNode.SelectSingleNode("FileName/text()");
			// FileName is the one element read without a null check, so a CADDrawing element must
			// contain it.
			m_sFilePath = Path.GetDirectoryName(XmlNodeValue.Value);
			m_sFileName = Path.GetFileName(XmlNodeValue.Value);
			m_sFileExt = Path.GetExtension(XmlNodeValue.Value);

			XmlNodeValue = pXmlNode.SelectSingleNode("Layout/text()");
			m_sLayout = (XmlNodeValue != null) ? XmlNodeValue.Value : "";

			XmlNodeValue = pXmlNode.SelectSingleNode("PlotSetup/text()");
			m_sPlotSetup = (XmlNodeValue != null) ? XmlNodeValue.Value : BatchConst.PAGESETUP_DEFAULT;

			XmlNodeValue = pXmlNode.SelectSingleNode("PlotDevice/text()");
			m_sPlotDevice = (XmlNodeValue != null) ? XmlNodeValue.Value : "Mirilix PDF Plugin";

			XmlNodeValue = pXmlNode.SelectSingleNode("Layers/text()");
			m_sLayers = (XmlNodeValue != null) ? XmlNodeValue.Value : "";

			XmlNodeValue = pXmlNode.SelectSingleNode("PlotArea/text()");
			m_sPlotArea = (XmlNodeValue != null) ? XmlNodeValue.Value : "";

			XmlNodeValue = pXmlNode.SelectSingleNode("PlotScale/text()");
			m_sPlotScale = (XmlNodeValue != null) ? XmlNodeValue.Value : "";

			XmlNodeValue = pXmlNode.SelectSingleNode("PlotSettings/text()");
            m_sPlotSettings = (XmlNodeValue != null) ? XmlNodeValue.Value : "";

			XmlNodeValue = pXmlNode.SelectSingleNode("ScaleCustom/text()");
			m_bScaleCustom = (XmlNodeValue != null) ? bool.Parse(XmlNodeValue.Value) : false;

			XmlNodeValue = pXmlNode.SelectSingleNode("ScaleLW/text()");
			m_bScaleLW = (XmlNodeValue != null) ? bool.Parse(XmlNodeValue.Value) : false;

            XmlNodeValue = pXmlNode.SelectSingleNode("ViewOnly/text()");
            m_bViewOnly = (XmlNodeValue != null) ? bool.Parse(XmlNodeValue.Value) : false;

            // Each BatchStamp child becomes a model in Stamps, and children that the comparer
            // treats as equal collapse to one entry.
            XmlNodeList stampNodes = pXmlNode.SelectNodes(CADDrawingData.BATCH_STAMP_KEY);
            foreach(XmlNode stamp in stampNodes)
            {
                BatchStampModel bsm = new BatchStampModel();
                bsm.ReadStampData(stamp);
                this.Stamps.Add(bsm);
            }

			// Initialization			
			//
			m_iStateIndex = -1;
			m_bIsOpened = false;
        }

		public bool Save(XmlTextWriter pXW)
		{
			// Write element start.
			//
			pXW.WriteStartElement(CADDRAWING_KEY);

			// Write element values
			//
			pXW.WriteElementString(FILENAME_KEY, this.FullPath);
			pXW.WriteElementString(LAYEOUT_KEY, m_sLayout);
			pXW.WriteElementString(PLOTSETUP_KEY, m_sPlotSetup);
			pXW.WriteElementString(PLOTDEVICE_KEY, m_sPlotDevice);
			pXW.WriteElementString(LAYERS_KEY, m_sLayers);
			pXW.WriteElementString(PLOTAREA_KEY, m_sPlotArea);
			pXW.WriteElementString(PLOTSCALE_KEY, m_sPlotScale);
			pXW.WriteElementString(PLOTSETTINGS_KEY, m_sPlotSettings);
			pXW.WriteElementString(SCALECUSTOM_KEY, this.m_bScaleCustom.ToString());
			pXW.WriteElementString(SCALELW_KEY, this.m_bScaleLW.ToString());
            // ViewOnly is written only when it is true; on load a missing element reads as false,
            // so the value still round-trips.
            if (this.ViewOnly)
            {
                pXW.WriteElementString(VIEWONLY_KEY, m_bViewOnly.ToString());
            }
            foreach (BatchStampModel stampModel in this.Stamps)
            {
                stampModel.Save(pXW);
            }

			// write element end
			//
			pXW.WriteEndElement();
			return true;
		}

		public CADDrawingData(CADDrawingData pCadDrawing)
		{
			// Assign CADDrawing item ID
			//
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
            // The copy gets a new set with the same comparer, but it shares the stamp objects
            // themselves with the source, and it shares Tag too.
            this.Stamps = new HashSet<BatchStampModel>(pCadDrawing.Stamps, new BatchStampModelComparer());
            this.PageSetupFileName = pCadDrawing.PageSetupFileName;
            this.PageSetupToDisplay = pCadDrawing.PageSetupToDisplay;
            this.PageSetupType = pCadDrawing.PageSetupType;
			m_oTag = pCadDrawing.Tag;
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
            get { return m_sFilePath; }
            set { m_sFilePath = value; }
        }

		public string FullPath
		{
			// Adds a backslash only when the directory lacks one: "C:\dwg" with "a.dwg" gives
			// "C:\dwg\a.dwg", while "C:\" gives "C:\a.dwg".
			get { return m_sFilePath.EndsWith("\\") ? m_sFilePath + m_sFileName : m_sFilePath + "\\" + m_sFileName;}
		}

		public string Layout
		{
			get {return m_sLayout;}
			set { m_sLayout = value;}
		}

		public string PlotSetup
		{
			get {return m_sPlotSetup;}
			set { m_sPlotSetup = value;}
		}

		public string PlotDevice
		{
			get {return m_sPlotDevice;}
		}

		public string Layers
		{
			get {return m_sLayers;}
		}

		public string PlotArea
		{
			get {return m_sPlotArea;}
		}

		public string PlotScale
		{
			get {return m_sPlotScale;}
		}

        public string PlotSettings
        {
            get { return m_sPlotSettings; }
            set { m_sPlotSettings = value; }
        }

		public bool ScaleCustom
		{
			get {return m_bScaleCustom;}
		}

		public bool ScaleLW
		{
			get {return m_bScaleLW;}
		}

		public uint ID
		{
			get {return m_nID;}
		}

		public uint PlotFileID
		{
			// Shifting left and then right by 16 keeps the low 16 bits of the current ID and drops
			// the rest; then the code adds value, which PlotFileData supplies already shifted into
			// the high bits. Example: ID 5 with plot value 0x30000 gives 0x30005, and adding the
			// drawing later to plot 0x40000 gives 0x40005. A drawing number above 65535 loses its
			// high bits.
			set { m_nID = (( m_nID << 16 ) >> 16) + value;}
		}

		public int StateIndex
		{
			get {return m_iStateIndex;}
			set {m_iStateIndex = value;}
		}

		public bool IsOpened
		{
			get {return m_bIsOpened;}
			set {m_bIsOpened = value;}
		}

		public bool ViewOnly
		{
			get {return m_bViewOnly;}
			set {m_bViewOnly = value;}
		}

		public object Tag
		{
			get {return m_oTag;}
			set {m_oTag = value;}
		}

		/// <summary>
		/// Lists and logs that display this object therefore show its full path.
		/// </summary>
		public override string ToString()
		{
			return FullPath;
		}

    }
}
