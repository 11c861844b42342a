/*
 * Holds one named set of document-comparison and markup options, tracks whether the user has
 * changed it, and moves it to and from XML. A new item starts from the current PreferenceKeg
 * values in InitDefault. The static Read then overwrites fields from child elements of an XML
 * node, using fixed fallbacks for elements that are absent. Write emits the same element names and
 * encodings that Read parses. Property setters mark the item dirty only when a value actually
 * changes, and m_bUpdating keeps the two integer color setters from doing so during InitDefault
 * and Read. Reset and Reset(int) restore preference defaults or fixed presets chosen by comparison
 * type.
 */
using System;
using System.Drawing;
using System.Xml;
using DradeZa;
using DradeZa.Util;

namespace Mirilix.Redline.Dialogs.PagesManagement.CompareDocuments
{
    internal class ComparisonSettingsItem
    {
        /// <summary>
        /// Set only by the constructors, Read, SetName and SetNameAndType; the Name property has no
        /// setter.
        /// </summary>
        private string m_sName;
        /// <summary>
        /// Becomes true when a property setter changes a value. InitDefault, SetName,
        /// SetNameAndType and the IsDirty setter can clear it, and the copy constructor carries it
        /// over.
        /// </summary>
        private bool m_bIsDirty;
        /// <summary>
        /// True only while InitDefault or Read runs, and MarkupColorInt and MarkupFillColorInt skip
        /// the dirty flag while it is set. The other setters ignore it, but InitDefault and Read
        /// assign those fields directly rather than through setters.
        /// </summary>
        private bool m_bUpdating;

        /// <summary>
        /// Reset(int) replaces Sensitivity, DensityThreshold, CompareAutoAlign, ProxDetect and
        /// MarginIgnore as one group chosen by type, while Reset() restores the remaining
        /// comparison fields from fixed defaults.
        /// </summary>
        private float m_fGridSize;
        private int m_iSensitivity;
        private int m_iDensityThreshold;
        private bool m_bCompareAutoAlign;
        private float m_fCompareOffsetX;
        private float m_fCompareOffsetY;
        private int m_iProxDetect;
        private int m_iDpi;
        private bool m_bRenderMarkups;
        private float m_fMarginIgnore;
        /// <summary>
        /// Selects the preset in Reset(), which passes this value minus one to Reset(int): type 0
        /// takes current preferences, type 1 the stored defaults, and types 2 and 3 the two fixed
        /// presets.
        /// </summary>
        private int m_iCompareType;

        /// <summary>
        /// Markup colors are kept as Color structs but are initialized and serialized as ARGB
        /// integers through MarkupColorInt and MarkupFillColorInt.
        /// </summary>
        private Color m_oMarkupColor;
        private Color m_oMarkupFillColor;
        private int m_iMarkupType;
        private int m_iMarkupOpacity;
        private float m_fMarkupWidth;
        private bool m_bMarkupCloud;
        private bool m_bMarkupLock;
        private string m_sMarkupSubject;
        /// <summary>
        /// Stored as an int and exposed as MarkupApplyEnu; Read falls back to 1, which is
        /// BrandNewOriginal.
        /// </summary>
        private int m_iMarkupApply;

        /// <summary>
        /// The flag and the path are stored separately; Reset() restores the flag but leaves the
        /// path string unchanged.
        /// </summary>
        private bool m_bUseCustomSavePath;
        private string m_sCustomSavePath;

        private string m_sFileSuffix;

        /// <summary>
        /// ARGB fallbacks that Read uses when MarkupColor or MarkupFillColor elements are absent;
        /// InitDefault and Reset take their colors from PreferenceKeg instead.
        /// </summary>
        private static readonly int m_iMarkupColorDefault = Color.Red.ToArgb();
        private static readonly int m_iMarkupFillColorDefault = Color.OrangeRed.ToArgb();
        /// <summary>
        /// Used by Read when MarkupSubject is absent and by Reset(); InitDefault uses
        /// PreferenceKeg.CompareMarkupSubject instead.
        /// </summary>
        private static readonly string m_sMarkupSubjectDefault = Properties.Resources.CompareMarkupSubjectDefault;
        /// <summary>
        /// Static and writable, so changing either field alters the preset that Reset(1) applies to
        /// every item.
        /// </summary>
        private static bool s_bMaxGraphAutoAlign = false;
        private static float s_fMaxGraphMarginIgnore = 0.0625f;


        /// <summary>
        /// reads comparison settings item from xml file
        /// </summary>
        /// <param name="node">the node in the xml dom tree</param>
        /// <param name="pType">the type of comparison</param>
        /// <returns>defined settings item or null</returns>
        internal static ComparisonSettingsItem Read(XmlNode node, int pType)
        {
            // The constructor first fills the fields from current preferences with an empty name,
            // so any field Read does not reach keeps those values.
            ComparisonSettingsItem ci = new ComparisonSettingsItem(pType);
            if (ci.Read(node)) return ci;
            return null;
        }

        /// <summary>
        /// reads comparison settings item from xml file
        /// </summary>
        /// <param name="node">the node in the xml dom tree</param>
        /// <returns>true if success</returns>
        private bool Read(XmlNode node)
        {
            try
            {
                // Set before any assignment so the color setters called below do not mark the item
                // dirty.
                m_bUpdating = true;
                XmlNode xml_node;
                try
                {
                    // Name is optional. An absent element keeps the current name. An empty element
                    // has a null FirstChild, throws into the empty catch, and also keeps the name.
                    xml_node = node.SelectSingleNode("Name");
                    m_sName = xml_node != null ? xml_node.FirstChild.Value : m_sName;
                }
                catch
                {
                }

                // Numbers are parsed with PDFUtil.NFI, and an absent element takes the literal on
                // the right rather than the preference value. A malformed or empty element throws
                // to the outer catch and skips every field after it; for example, if
                // CompareDensity holds text, GridSize and Sensitivity come from XML but all later
                // fields keep the constructor's preference values.
                xml_node = node.SelectSingleNode("CompareGrid");
                m_fGridSize = xml_node != null ? Single.Parse(xml_node.FirstChild.Value, PDFUtil.NFI) : 0.25f;

                xml_node = node.SelectSingleNode("CompareSensitivity");
                m_iSensitivity = xml_node != null ? Int32.Parse(xml_node.FirstChild.Value, PDFUtil.NFI) : 64;

                xml_node = node.SelectSingleNode("CompareDensity");
                m_iDensityThreshold = xml_node != null ? Int32.Parse(xml_node.FirstChild.Value, PDFUtil.NFI) : 12;

                xml_node = node.SelectSingleNode("CompareAutoAlign");
                // Flags are stored as integers and parsed without NFI. Only 1 means true, so 0, 2
                // or -1 all read as false.
                m_bCompareAutoAlign = xml_node != null ? (Int32.Parse(xml_node.FirstChild.Value) == 1) : false;

                xml_node = node.SelectSingleNode("CompareOffsetX");
                m_fCompareOffsetX = xml_node != null ? Single.Parse(xml_node.FirstChild.Value, PDFUtil.NFI) : 0f;

                xml_node = node.SelectSingleNode("CompareOffsetY");
                m_fCompareOffsetY = xml_node != null ? Single.Parse(xml_node.FirstChild.Value, PDFUtil.NFI) : 0f;

                xml_node = node.SelectSingleNode("CompareProxRange");
                m_iProxDetect = xml_node != null ? Int32.Parse(xml_node.FirstChild.Value, PDFUtil.NFI) : 1;

                xml_node = node.SelectSingleNode("RenderDPI");
                m_iDpi = xml_node != null ? Int32.Parse(xml_node.FirstChild.Value, PDFUtil.NFI) : 72;

                xml_node = node.SelectSingleNode("RenderMarkups");
                m_bRenderMarkups = xml_node != null ? (Int32.Parse(xml_node.FirstChild.Value) == 1) : false;

                xml_node = node.SelectSingleNode("Margin");
                m_fMarginIgnore = xml_node != null ? Single.Parse(xml_node.FirstChild.Value, PDFUtil.NFI) : 0.0625f;

                xml_node = node.SelectSingleNode("MarkupColor");
                // Assigned through the property so the integer becomes a Color, and m_bUpdating
                // keeps this from setting the dirty flag.
                MarkupColorInt = xml_node != null ? Int32.Parse(xml_node.FirstChild.Value, PDFUtil.NFI) : m_iMarkupColorDefault;

                xml_node = node.SelectSingleNode("MarkupFillColor");
                MarkupFillColorInt = xml_node != null ? Int32.Parse(xml_node.FirstChild.Value, PDFUtil.NFI) : m_iMarkupFillColorDefault;

                xml_node = node.SelectSingleNode("MarkupOpacity");
                m_iMarkupOpacity = xml_node != null ? Int32.Parse(xml_node.FirstChild.Value, PDFUtil.NFI) : 40;

                xml_node = node.SelectSingleNode("MarkupWidth");
                m_fMarkupWidth = xml_node != null ? Single.Parse(xml_node.FirstChild.Value, PDFUtil.NFI) : 1f;

                xml_node = node.SelectSingleNode("MarkupCloud");
                // Unlike the other flags, MarkupCloud and MarkupLock default to true when their
                // elements are absent.
                m_bMarkupCloud = xml_node != null ? (Int32.Parse(xml_node.FirstChild.Value) == 1) : true;

                xml_node = node.SelectSingleNode("MarkupLock");
                m_bMarkupLock = xml_node != null ? (Int32.Parse(xml_node.FirstChild.Value) == 1) : true;

                // String fields have their own try blocks, so an empty element, which throws on
                // its null FirstChild, keeps the constructor's preference value instead of
                // aborting the rest of the read.
                try
                {
                    xml_node = node.SelectSingleNode("MarkupSubject");
                    m_sMarkupSubject = xml_node != null ? xml_node.FirstChild.Value : m_sMarkupSubjectDefault;
                }
                catch
                {
                }

                xml_node = node.SelectSingleNode("MarkupApply");
                m_iMarkupApply = xml_node != null ? Int32.Parse(xml_node.FirstChild.Value, PDFUtil.NFI) : 1;

                xml_node = node.SelectSingleNode("UseCustomSavePath");
                m_bUseCustomSavePath = xml_node != null ? (Int32.Parse(xml_node.FirstChild.Value) == 1) : false;

                try
                {
                    xml_node = node.SelectSingleNode("CustomSavePath");
                    // Only CustomSavePath checks FirstChild, so an empty element reads back as an
                    // empty string rather than keeping the preference path.
                    m_sCustomSavePath = xml_node != null && xml_node.FirstChild != null ? xml_node.FirstChild.Value : "";
                }
                catch
                {
                }

                try
                {
                    xml_node = node.SelectSingleNode("FileSuffix");
                    // An absent FileSuffix falls back to "_Diff", while an empty element keeps the
                    // preference value through the catch below.
                    m_sFileSuffix = xml_node != null ? xml_node.FirstChild.Value : "_Diff";
                }
                catch
                {
                }
            }
            catch (Exception e)
            {
                // Fields assigned before the failing one keep their new values.
                PDFUtil.Report.Err(e);
            }
            // Cleared outside the try so that later color changes mark the item dirty again, even
            // after a failure.
            m_bUpdating = false;
            
            // Also reached after a caught exception, so the static Read hands back the partly read
            // item.
            return true;
        }

        /// <summary>
        /// writes comparison settings item to xml file
        /// </summary>
        /// <param name="writer">the xml writer</param>
        internal void Write(XmlTextWriter writer)
        {
            try
            {
                // Elements are written in a fixed order with the names Read looks up. Numbers use
                // PDFUtil.NFI and flags are written as 1 or 0, matching Read's parsing.
                writer.WriteElementString("Name", m_sName);
                
                writer.WriteElementString("CompareGrid", m_fGridSize.ToString(PDFUtil.NFI));
                writer.WriteElementString("CompareSensitivity", m_iSensitivity.ToString(PDFUtil.NFI));
                writer.WriteElementString("CompareDensity", m_iDensityThreshold.ToString(PDFUtil.NFI));
                writer.WriteElementString("CompareAutoAlign", (m_bCompareAutoAlign ? "1" : "0"));
                writer.WriteElementString("CompareOffsetX", m_fCompareOffsetX.ToString(PDFUtil.NFI));
                writer.WriteElementString("CompareOffsetY", m_fCompareOffsetY.ToString(PDFUtil.NFI));
                writer.WriteElementString("CompareProxRange", m_iProxDetect.ToString(PDFUtil.NFI));
                writer.WriteElementString("RenderDPI", m_iDpi.ToString(PDFUtil.NFI));
                writer.WriteElementString("RenderMarkups", (m_bRenderMarkups ? "1" : "0"));
                writer.WriteElementString("Margin", m_fMarginIgnore.ToString(PDFUtil.NFI));
                // Colors are written as signed ARGB integers; for example, opaque red becomes
                // -65536, which Int32.Parse in Read accepts.
                writer.WriteElementString("MarkupColor", MarkupColorInt.ToString(PDFUtil.NFI));
                writer.WriteElementString("MarkupFillColor", MarkupFillColorInt.ToString(PDFUtil.NFI));
                writer.WriteElementString("MarkupOpacity", m_iMarkupOpacity.ToString(PDFUtil.NFI));
                writer.WriteElementString("MarkupWidth", m_fMarkupWidth.ToString(PDFUtil.NFI));
                writer.WriteElementString("MarkupCloud", (m_bMarkupCloud ? "1" : "0"));
                writer.WriteElementString("MarkupLock", (m_bMarkupLock ? "1" : "0"));
                writer.WriteElementString("MarkupSubject", m_sMarkupSubject);
                writer.WriteElementString("MarkupApply", m_iMarkupApply.ToString(PDFUtil.NFI));

                writer.WriteElementString("UseCustomSavePath", m_bUseCustomSavePath ? "1" : "0");
                writer.WriteElementString("CustomSavePath",m_sCustomSavePath);
                writer.WriteElementString("FileSuffix", m_sFileSuffix );           
            }
            catch (Exception e)
            {
                // After a writer exception the remaining elements are not written, so the output
                // holds only the elements before the failure.
                PDFUtil.Report.Err(e);
            }
        }

        /// <summary>
        /// initializes default comparison settings item
        /// </summary>
        public ComparisonSettingsItem()
        {
            // This form uses type -1 and a null name, while the other constructors default the
            // name to an empty string.
            InitDefault(-1, null);
        }
        /// <summary>
        /// initializes comparison settings item by type
        /// </summary>
        /// <param name="pType">the type of comparison</param>
        public ComparisonSettingsItem(int pType)
        {
            InitDefault(pType, "");
        }
        /// <summary>
        /// initializes comparison settings item by type
        /// </summary>
        /// <param name="pType">the type of comparison</param>
        /// <param name="pName">the name of the setting</param>
        public ComparisonSettingsItem(int pType, string pName)
        {
            InitDefault(pType, pName);
        }

        /// <summary>
        /// initializes default comparison settings item
        /// </summary>
        /// <param name="pType">the type of comparison</param>
        /// <param name="pName">the name of the setting</param>
        private void InitDefault(int pType, string pName)
        {
            // Raised so the MarkupColorInt and MarkupFillColorInt setters below do not set the
            // dirty flag.
            m_bUpdating = true;

            m_sName = pName;
            m_iCompareType = pType;

            // Values come from the current PreferenceKeg settings, not from the _Default constants
            // that Reset uses for most fields.
            m_fGridSize = PreferenceKeg.CompareGrid;
            m_iSensitivity = PreferenceKeg.CompareSensitivity;
            m_iDensityThreshold = PreferenceKeg.CompareDensity;
            m_bCompareAutoAlign = PreferenceKeg.CompareAutoAlign;
            m_fCompareOffsetX = PreferenceKeg.CompareOffsetX;
            m_fCompareOffsetY = PreferenceKeg.CompareOffsetY;
            m_iProxDetect = PreferenceKeg.CompareProximityRange;
            m_iDpi = PreferenceKeg.CompareRenderDPI;
            m_bRenderMarkups = PreferenceKeg.CompareRenderMarkups;
            m_fMarginIgnore = PreferenceKeg.CompareMarginIgnore;

            MarkupColorInt = PreferenceKeg.CompareMarkupColor;
            MarkupFillColorInt = PreferenceKeg.CompareMarkupFillColor;
            m_iMarkupApply = PreferenceKeg.CompareMarkupApply;
            m_iMarkupOpacity = PreferenceKeg.CompareMarkupOpacity; 
            m_fMarkupWidth = PreferenceKeg.CompareMarkupWidth;
            m_bMarkupCloud = PreferenceKeg.CompareMarkupCloud;
            m_bMarkupLock = PreferenceKeg.CompareMarkupLock;
            m_sMarkupSubject = PreferenceKeg.CompareMarkupSubject;

            m_bUseCustomSavePath = PreferenceKeg.CompareUseCustomSavePath;
            m_sCustomSavePath = PreferenceKeg.CompareCustomSavePath;
            m_sFileSuffix = PreferenceKeg.CompareFileSuffix;

            m_bIsDirty = false;

            m_bUpdating = false;
        }

        /// <summary>
        /// copy constructor
        /// </summary>
        /// <param name="pCSI">the setting item to copy</param>
        private ComparisonSettingsItem(ComparisonSettingsItem pCSI)
        {
            // Reads the source through its public properties. m_bUpdating starts false in the
            // copy, and IsDirty is carried over so the copy reports the same unsaved state.
            m_fGridSize = pCSI.GridSize;
            m_iSensitivity = pCSI.Sensitivity;
            m_iDensityThreshold = pCSI.DensityThreshold;
            m_bCompareAutoAlign = pCSI.CompareAutoAlign;
            m_fCompareOffsetX = pCSI.CompareOffsetX;
            m_fCompareOffsetY = pCSI.CompareOffsetY;
            m_iProxDetect = pCSI.ProxDetect;
            m_iDpi = pCSI.Dpi;
            m_bRenderMarkups = pCSI.RenderMarkups;
            m_fMarginIgnore = pCSI.MarginIgnore;

            m_iCompareType = pCSI.CompareType;

            m_sName = pCSI.Name;
            m_bIsDirty = pCSI.IsDirty;

            // Colors are copied as Color values rather than through the int properties, so the
            // dirty flag is unaffected.
            m_oMarkupColor = pCSI.MarkupColor;
            m_oMarkupFillColor = pCSI.MarkupFillColor;
            m_iMarkupApply = (int)pCSI.MarkupApply;
            m_iMarkupOpacity = pCSI.MarkupOpacity;
            m_fMarkupWidth = pCSI.MarkupWidth;
            m_bMarkupCloud = pCSI.MarkupCloud;
            m_bMarkupLock = pCSI.MarkupLock;
            m_sMarkupSubject = pCSI.MarkupSubject;

            m_bUseCustomSavePath = pCSI.UseCustomSavePath;
            m_sCustomSavePath = pCSI.CustomSavePath;
            m_sFileSuffix = pCSI.FileSuffix;
        }

        /// <summary>
        /// returns a copy
        /// </summary>
        /// <returns>a copy of this comparison settings item</returns>
        internal ComparisonSettingsItem Cpy()
        {
            // Returns an independent item whose later setter calls do not change this one.
            return new ComparisonSettingsItem(this);
        }

        /// <summary>
        /// resets current comparison settings item to default, except name and type
        /// </summary>
        internal void Reset()
        {
            // Subtracts one from the type to choose the preset: type 0 uses current preferences, 1
            // the stored defaults, 2 and 3 the fixed presets, and any other type the defaults.
            Reset(CompareType - 1);

            // The remaining fields go through property setters, so IsDirty becomes true only if
            // some value actually changes. Name, CompareType and CustomSavePath are left as they
            // are.
            GridSize = PreferenceKeg.CompareGrid_Default;
            CompareOffsetX = PreferenceKeg.CompareOffsetX_Default;
            CompareOffsetY = PreferenceKeg.CompareOffsetY_Default;
            Dpi = PreferenceKeg.CompareRenderDPI_Default;
            RenderMarkups = PreferenceKeg.CompareRenderMarkups_Default;
            MarkupColorInt = PreferenceKeg.CompareMarkupColor_Default;
            MarkupFillColorInt = PreferenceKeg.CompareMarkupFillColor_Default;
            MarkupOpacity = PreferenceKeg.CompareMarkupOpacity_Default;
            MarkupWidth = PreferenceKeg.CompareMarkupWidth_Default;
            MarkupCloud = PreferenceKeg.CompareMarkupCloud_Default;
            MarkupLock = PreferenceKeg.CompareMarkupLock_Default;
            // The subject resets to the resource string held in the static field, not to a
            // PreferenceKeg default.
            MarkupSubject = ComparisonSettingsItem.m_sMarkupSubjectDefault;
            MarkupApply = (MarkupApplyEnu)PreferenceKeg.CompareMarkupApply_Default;

            UseCustomSavePath = PreferenceKeg.CompareUseCustomSavePath_Default;
            
            FileSuffix = PreferenceKeg.CompareFileSuffix_Default;
        }

        /// <summary>
        /// resets comparison settings item to given type
        /// </summary>
        /// <param name="pType">the type of comparison</param>
        internal void Reset(int pType)
        {
            // Only these five comparison parameters depend on the type; every other field is left
            // unchanged.
            if (pType == -1)
            {
                Sensitivity = PreferenceKeg.CompareSensitivity;
                DensityThreshold = PreferenceKeg.CompareDensity;
                CompareAutoAlign = PreferenceKeg.CompareAutoAlign;
                ProxDetect = PreferenceKeg.CompareProximityRange;
                MarginIgnore = PreferenceKeg.CompareMarginIgnore;
            }
            else if (pType == 0)
            {
                Sensitivity = PreferenceKeg.CompareSensitivity_Default;
                DensityThreshold = PreferenceKeg.CompareDensity_Default;
                CompareAutoAlign = PreferenceKeg.CompareAutoAlign_Default;
                ProxDetect = PreferenceKeg.CompareProximityRange_Default;
                MarginIgnore = PreferenceKeg.CompareMarginIgnore_Default;
            }
            else if (pType == 1)
            {
                // First fixed preset, with sensitivity 200, density threshold 8 and proximity 2;
                // auto-align and margin come from the shared static fields.
                Sensitivity = 200;
                DensityThreshold = 8;
                CompareAutoAlign = s_bMaxGraphAutoAlign;
                ProxDetect = 2;
                MarginIgnore = s_fMaxGraphMarginIgnore;
            }
            else if (pType == 2)
            {
                // Second fixed preset: the same sensitivity and proximity as the first, but
                // threshold 20, auto-align on, and a margin of 0.1875, three times 0.0625.
                Sensitivity = 200;
                DensityThreshold = 20;
                CompareAutoAlign = true;
                ProxDetect = 2;
                MarginIgnore = 0.1875f;
            }
            else
            {
                // Any other value, including -2 passed by Reset() for type -1, falls back to the
                // stored defaults, as type 0 does.
                Sensitivity = PreferenceKeg.CompareSensitivity_Default;
                DensityThreshold = PreferenceKeg.CompareDensity_Default;
                CompareAutoAlign = PreferenceKeg.CompareAutoAlign_Default;
                ProxDetect = PreferenceKeg.CompareProximityRange_Default;
                MarginIgnore = PreferenceKeg.CompareMarginIgnore_Default;
            }
        }

        /// <summary>
        /// sets name and type for comparison settings item
        /// </summary>
        internal void SetNameAndType(string pName, int pType)
        {
            // Assigns directly and clears IsDirty, so edits made before the call no longer count
            // as unsaved.
            m_sName = pName;
            m_iCompareType = pType;

            m_bIsDirty = false;
        }

        /// <summary>
        /// sets name for comparison settings item
        /// </summary>
        internal void SetName(string pName)
        {
            // Keeps the type, but clears IsDirty as SetNameAndType does.
            m_sName = pName;
            m_bIsDirty = false;
        }

        /// <summary>
        /// Setters below only ever set the flag to true; only this setter, InitDefault and the
        /// naming methods clear it.
        /// </summary>
        public bool IsDirty
        {
            get { return m_bIsDirty; }
            set { m_bIsDirty = value; }
        }
        public string Name
        {
            get { return m_sName; }
        }
        /// <summary>
        /// Unlike the value properties, this setter does not touch IsDirty.
        /// </summary>
        public int CompareType
        {
            get { return m_iCompareType; }
            set { m_iCompareType = value; }
        }

        /// <summary>
        /// Float comparison is exact, so assigning 0.25f to a grid already at 0.25f leaves IsDirty
        /// alone, while any other value marks it.
        /// </summary>
        public float GridSize
        {
            get { return m_fGridSize; }
            set 
            {
                if (m_fGridSize != value)
                {
                    m_bIsDirty = true;
                    m_fGridSize = value;
                }
            }
        }
        public int Sensitivity
        {
            get { return m_iSensitivity; }
            set 
            {
                if (m_iSensitivity != value)
                {
                    m_bIsDirty = true;
                    m_iSensitivity = value;
                }
            }
        }
        public int DensityThreshold
        {
            get { return m_iDensityThreshold; }
            set 
            {
                if (m_iDensityThreshold != value)
                {
                    m_bIsDirty = true;
                    m_iDensityThreshold = value;
                }
            }
        }
        public bool CompareAutoAlign
        {
            get { return m_bCompareAutoAlign; }
            set 
            {
                if (m_bCompareAutoAlign != value)
                {
                    m_bIsDirty = true;
                    m_bCompareAutoAlign = value;
                }
            }
        }
        public float CompareOffsetX
        {
            get { return m_fCompareOffsetX; }
            set 
            {
                if (m_fCompareOffsetX != value)
                {
                    m_bIsDirty = true;
                    m_fCompareOffsetX = value;
                }
            }
        }
        public float CompareOffsetY
        {
            get { return m_fCompareOffsetY; }
            set 
            {
                if (m_fCompareOffsetY != value)
                {
                    m_bIsDirty = true;
                    m_fCompareOffsetY = value;
                }
            }
        }
        public int ProxDetect
        {
            get { return m_iProxDetect; }
            set 
            {
                if (m_iProxDetect != value)
                {
                    m_bIsDirty = true;
                    m_iProxDetect = value;
                }
            }
        }
        public int Dpi
        {
            get { return m_iDpi; }
            set 
            {
                if (m_iDpi != value)
                {
                    m_bIsDirty = true;
                    m_iDpi = value;
                }
            }
        }
        public bool RenderMarkups
        {
            get { return m_bRenderMarkups; }
            set 
            {
                if (m_bRenderMarkups != value)
                {
                    m_bIsDirty = true;
                    m_bRenderMarkups = value;
                }
            }
        }
        public float MarginIgnore
        {
            get { return m_fMarginIgnore; }
            set 
            {
                if (m_fMarginIgnore != value)
                {
                    m_bIsDirty = true;
                    m_fMarginIgnore = value;
                }
            }
        }
        /// <summary>
        /// Color equality compares more than ARGB, so assigning a named color such as Color.Red
        /// over an unnamed color with the same ARGB still counts as a change.
        /// </summary>
        public Color MarkupColor
        {
            get { return m_oMarkupColor; }
            set 
            {
                if (m_oMarkupColor != value)
                {
                    m_bIsDirty = true;
                    m_oMarkupColor = value;
                }
            }
        }
        public Color MarkupFillColor
        {
            get { return m_oMarkupFillColor; }
            set 
            {
                if (m_oMarkupFillColor != value)
                {
                    m_bIsDirty = true;
                    m_oMarkupFillColor = value;
                }
            }
        }
        /// <summary>
        /// Converts through Color.FromArgb and does not touch the dirty flag during InitDefault and
        /// Read. If the conversion throws, the color falls back to the preference default without
        /// marking the item dirty.
        /// </summary>
        public int MarkupColorInt
        {
            get { return m_oMarkupColor.ToArgb(); }
            set 
            {
                try
                {
                    Color col = Color.FromArgb(value);
                    if (col != m_oMarkupColor)
                    {
                        if (!m_bUpdating) m_bIsDirty = true;
                        m_oMarkupColor = col;
                    }
                }
                catch
                {
                    m_oMarkupColor = Color.FromArgb(PreferenceKeg.CompareMarkupColor_Default);
                }
            }
        }
        /// <summary>
        /// Uses the same conversion, dirty rule and fallback as MarkupColorInt, applied to the fill
        /// color.
        /// </summary>
        public int MarkupFillColorInt
        {
            get { return m_oMarkupFillColor.ToArgb(); }
            set 
            {
                try
                {
                    Color col = Color.FromArgb(value);
                    if (col != m_oMarkupFillColor)
                    {
                        if (!m_bUpdating) m_bIsDirty = true;
                        m_oMarkupFillColor = col;
                    }
                }
                catch
                {
                    m_oMarkupFillColor = Color.FromArgb(PreferenceKeg.CompareMarkupFillColor_Default);
                }
            }
        }
        public int MarkupOpacity
        {
            get { return m_iMarkupOpacity; }
            set 
            {
                if (m_iMarkupOpacity != value)
                {
                    m_bIsDirty = true;
                    m_iMarkupOpacity = value;
                }
            }
        }
        public float MarkupWidth
        {
            get { return m_fMarkupWidth; }
            set 
            {
                if (m_fMarkupWidth != value)
                {
                    m_bIsDirty = true;
                    m_fMarkupWidth = value;
                }
            }
        }
        public bool MarkupCloud
        {
            get { return m_bMarkupCloud; }
            set 
            {
                if (m_bMarkupCloud != value)
                {
                    m_bIsDirty = true;
                    m_bMarkupCloud = value;
                }
            }
        }
        public bool MarkupLock
        {
            get { return m_bMarkupLock; }
            set 
            {
                if (m_bMarkupLock != value)
                {
                    m_bIsDirty = true;
                    m_bMarkupLock = value;
                }
            }
        }
        /// <summary>
        /// Strings compare by value, so assigning equal text again does not mark the item dirty.
        /// </summary>
        public string MarkupSubject
        {
            get { return m_sMarkupSubject; }
            set 
            {
                if (m_sMarkupSubject != value)
                {
                    m_bIsDirty = true;
                    m_sMarkupSubject = value;
                }
            }
        }
        /// <summary>
        /// Backed by the int field, and the cast does not check its range, so a value such as 7
        /// read from XML comes back as an undefined MarkupApplyEnu.
        /// </summary>
        public MarkupApplyEnu MarkupApply
        {
            get { return (ComparisonSettingsItem.MarkupApplyEnu)m_iMarkupApply; }
            set 
            {
                if (m_iMarkupApply != (int)value)
                {
                    m_bIsDirty = true;
                    m_iMarkupApply = (int)value;
                }
            }
        }
        public bool UseCustomSavePath
        {
            get { return m_bUseCustomSavePath; }
            set 
            {
                if (m_bUseCustomSavePath != value)
                {
                    m_bIsDirty = true;
                    m_bUseCustomSavePath = value;
                }
            }
        }
        public string CustomSavePath
        {
            get { return m_sCustomSavePath; }
            set 
            {
                if (m_sCustomSavePath != value)
                {
                    m_bIsDirty = true;
                    m_sCustomSavePath = value;
                }
            }
        }
        public string FileSuffix
        {
            get { return m_sFileSuffix; }
            set 
            {
                if (m_sFileSuffix != value)
                {
                    m_bIsDirty = true;
                    m_sFileSuffix = value;
                }
            }
        }

        /// <summary>
        /// Values 0 to 4 are what Write stores and Read parses for MarkupApply; the read fallback 1
        /// is BrandNewOriginal.
        /// </summary>
        public enum MarkupApplyEnu:int
        {
            BrandNew = 0,
            BrandNewOriginal,
            OriginalAndActive,
            Active,
            Original
        }
    }
}
