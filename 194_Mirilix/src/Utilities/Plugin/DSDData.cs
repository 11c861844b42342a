using System.Linq;

namespace Mirilix.Utilities.Plugin
{
    /// <summary>
    /// Identifies one page to print: the layout, its page setup, and where that setup and any sheet
    /// set come from.
    /// </summary>
    public class DSDData
    {
        /// <summary>
        /// The path of the drawing or sheet set containing this layout
        /// </summary>
        public string Filename
        {
            get { return m_Filename; }
            set { m_Filename = value; }
        }

        /// <summary>
        /// The name of the layout
        /// </summary>
        public string Layout
        {
            get { return m_Layout; }
            set { m_Layout = value; }
        }

        /// <summary>
        /// The page setup name
        /// </summary>
        public string PageSetup
        {
            get { return m_PageSetup; }
            set { m_PageSetup = value; }
        }

        /// <summary>
        /// The path of the DWT containing the page setup
        /// </summary>
        public string PageSetupFile
        {
            get { return m_PageSetupFile; }
            set { m_PageSetupFile = value; }
        }

        /// <summary>
        /// True if the page was from a sheetset set
        /// </summary>
        public bool IsSheetSet
        {
            get { return m_IsSheetSet; }
            set { m_IsSheetSet = value; }
        }

        /// <summary>
        /// The path of the DWT in which the sheet resides
        /// </summary>
        public string SheetSetFile
        {
            get { return m_SheetSetFile; }
            set { m_SheetSetFile = value; }
        }

        #region Local Variables

        private string m_Filename;
        private string m_Layout;

        private string m_PageSetup;
        private string m_PageSetupFile;

        private bool m_IsSheetSet;
        private string m_SheetSetFile;

        #endregion Local Variables
    }

    /// <summary>
    /// Describes one layout tab: its name, its position among the tabs, and whether it was the
    /// selected tab.
    /// </summary>
    public class LayoutData
    {

        /// <summary>
        /// The name of the layout
        /// </summary>
        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        /// <summary>
        /// The tab order of the layout
        /// </summary>
        public int TabOrder
        {
            get { return m_TabOrder; }
            set { m_TabOrder = value; }
        }

        /// <summary>
        /// Whether or not this layout was the selected tab when Revu was still open
        /// </summary>
        public bool IsSelected
        {
            get { return m_IsSelected; }
            set { m_IsSelected = value; }
        }

        #region Local Variables

        private string m_Name;
        private int m_TabOrder;
        private bool m_IsSelected;

        #endregion Local Variables

    }

    /// <summary>
    /// Holds only the name of a named view.
    /// </summary>
    public class ViewData
    {
        /// <summary>
        /// The name of the view
        /// </summary>
        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        #region Local Variables

        private string m_Name;

        #endregion Local Variables
    }

    /// <summary>
    /// Holds the plot and page setup values for one layout. Width and Height are read in the units
    /// given by PaperUnits, where 0 means inches and 1 means millimeters.
    /// </summary>
    public class PlotSettingsData
    {
        /// <summary>
        /// Name of the file
        /// </summary>
        public string FileName
        {
            get { return m_FileName; }
            set { m_FileName = value; }
        }

        /// <summary>
        /// Config name of the shorthand name of the absolute path file where DWG data is from
        /// </summary>
        public string PlotConfigName
        {
            get { return m_PlotConfigName; }
            set { m_PlotConfigName = value; }
        }

        /// <summary>
        /// The output device name
        /// </summary>
        public string ConfigName
        {
            get { return m_ConfigName; }
            set { m_ConfigName = value; }
        }

        /// <summary>
        /// Canonical name for page size
        /// </summary>
        public string CanonicalMediaName
        {
            get { return m_CanonicalMediaName; }
            set { m_CanonicalMediaName = value; }
        }

        /// <summary>
        /// Width of the printable area of the paper.
        /// </summary>
        public double Width
        {
            // Measured in the units selected by PaperUnits.
            get { return m_Width; }
            set { m_Width = value; }
        }

        /// <summary>
        /// Height of the printable area of the paper.
        /// </summary>
        public double Height
        {
            get { return m_Height; }
            set { m_Height = value; }
        }

        /// <summary>
        /// The plot rotation
        /// </summary>
        public int PlotRotation
        {
            get { return m_PlotRotation; }
            set { m_PlotRotation = value; }
        }

        /// <summary>
        /// The plot type
        /// </summary>
        public int PlotType
        {
            get { return m_PlotType; }
            set { m_PlotType = value; }
        }

        /// <summary>
        /// Whether or not the plot is centered on the paper
        /// </summary>
        public bool CenterPlot
        {
            get { return m_CenterPlot; }
            set { m_CenterPlot = value; }
        }

        /// <summary>
        /// The X-axis of the plot origin
        /// </summary>
        public double PlotOriginX
        {
            get { return m_PlotOriginX; }
            set { m_PlotOriginX = value; }
        }

        /// <summary>
        /// The Y-axis of the plot origin.
        /// </summary>
        public double PlotOriginY
        {
            get { return m_PlotOriginY; }
            set { m_PlotOriginY = value; }
        }

        /// <summary>
        /// Whether or not to use a standard scale
        /// </summary>
        public bool UseStandardScale
        {
            get { return m_UseStandardScale; }
            set { m_UseStandardScale = value; }
        }

        /// <summary>
        /// The index of the standard scale selected.
        /// </summary>
        public int StandardScale
        {
            // Only meaningful when UseStandardScale is true; otherwise the scale is Numerator
            // divided by Denominator.
            get { return m_StandardScale; }
            set { m_StandardScale = value; }
        }

        /// <summary>
        /// The numerator of the scaling ratio 
        /// </summary>
        public double Numerator
        {
            // For example, Numerator 1 and Denominator 48 give a scale of 1:48. The denominator is
            // not checked here, so it can be zero.
            get { return m_Numerator; }
            set { m_Numerator = value; }
        }

        /// <summary>
        /// The denominator of the scaling ratio
        /// </summary>
        public double Denominator
        {
            get { return m_Denominator; }
            set { m_Denominator = value; }
        }

        /// <summary>
        /// The paper units
        /// </summary>
        public int PaperUnits
        {
            // 0 means inches and 1 means millimeters.
            get { return m_PaperUnits; }
            set { m_PaperUnits = value; }
        }

        /// <summary>
        /// Whether or not to plot with plot styles
        /// </summary>
        public bool PlotWithPlotStyles
        {
            get { return m_PlotWithPlotStyles; }
            set { m_PlotWithPlotStyles = value; }
        }

        /// <summary>
        /// The stylesheet used when the drawing was printed via batch
        /// </summary>
        public string StyleSheet
        {
            get { return m_StyleSheet; }
            set { m_StyleSheet = value; }
        }

        /// <summary>
        /// Whether or not to show plot styles
        /// </summary>
        public bool ShowPlotStyles
        {
            get { return m_ShowPlotStyles; }
            set { m_ShowPlotStyles = value; }
        }

        /// <summary>
        /// Whether or not to plot hidden
        /// </summary>
        public bool PlotHidden
        {
            get { return m_PlotHidden; }
            set { m_PlotHidden = value; }
        }

        /// <summary>
        /// Whether or not to plot viewport appear on top
        /// </summary>
        public bool PlotViewportsFirst
        {
            get { return m_PlotViewportsFirst; }
            set { m_PlotViewportsFirst = value; }
        }

        /// <summary>
        /// Whether or not to plot with lineweights
        /// </summary>
        public bool PlotWithLineweights
        {
            get { return m_PlotWithLineweights; }
            set { m_PlotWithLineweights = value; }
        }

        /// <summary>
        /// whether or not to plot with transparency
        /// </summary>
        public bool PlotTransparency
        {
            get { return m_PlotTransparency; }
            set { m_PlotTransparency = value; }
        }

        /// <summary>
        /// Whether or not to scale the lineweights
        /// </summary>
        public bool ScaleLineweights
        {
            get { return m_ScaleLineweights; }
            set { m_ScaleLineweights = value; }
        }

        /// <summary>
        /// Whether or not to plot the viewport borders
        /// </summary>
        public bool PlotViewportBorders
        {
            get { return m_PlotViewportBorders; }
            set { m_PlotViewportBorders = value; }
        }

        /// <summary>
        /// The X-coordinate in model space of the lower-left area to print (only if using "Window" as the area to plot)
        /// </summary>
        public double LowerLeftX
        {
            // The four window corner values are only used when the plot area is a window.
            get { return m_LowerLeftX; }
            set { m_LowerLeftX = value; }
        }

        /// <summary>
        /// The Y-coordinate in model space of the lower-left area to print (only if using "Window" as the area to plot)
        /// </summary>
        public double LowerLeftY
        {
            get { return m_LowerLeftY; }
            set { m_LowerLeftY = value; }
        }

        /// <summary>
        /// The X-coordinate in model space of the upper-right area to print (only if using "Window" as the area to plot)
        /// </summary>
        public double UpperRightX
        {
            get { return m_UpperRightX; }
            set { m_UpperRightX = value; }
        }

        /// <summary>
        /// The Y-coordinate in model space of the upper-right area to print (only if using "Window" as the area to plot)
        /// </summary>
        public double UpperRightY
        {
            get { return m_UpperRightY; }
            set { m_UpperRightY = value; }
        }

        /// <summary>
        /// The name of the associated view
        /// </summary>
        public string ViewToPlot
        {
            get { return m_ViewToPlot; }
            set { m_ViewToPlot = value; }
        }

        #region Local Variables
        private string m_FileName;
        private string m_PlotConfigName;
        private string m_ConfigName;
        private string m_CanonicalMediaName;

        private double m_Width;
        private double m_Height;
        private int m_PlotRotation;
        private int m_PlotType;
        private bool m_CenterPlot;
        private double m_PlotOriginX;
        private double m_PlotOriginY;
        private bool m_UseStandardScale;
        private int m_StandardScale;
        private double m_Numerator;
        private double m_Denominator;
        private int m_PaperUnits; // 0 - Units of Inches, 1 - Units of Millimeters

        private bool m_PlotWithPlotStyles;
        private string m_StyleSheet;
        private bool m_ShowPlotStyles;
        private bool m_PlotHidden;
        private bool m_PlotViewportsFirst;
        private bool m_PlotWithLineweights;
        private bool m_PlotTransparency;
        private bool m_ScaleLineweights;
        private bool m_PlotViewportBorders;

        private double m_LowerLeftX;
        private double m_LowerLeftY;
        private double m_UpperRightX;
        private double m_UpperRightY;

        private string m_ViewToPlot;
        #endregion Local Variables
    }

    /// <summary>
    /// Pairs a canonical media name with its localized display name.
    /// </summary>
    public class MediaData
    {
        /// <summary>
        /// The canonical name associated with this PC3
        /// </summary>
        public string CanonicalMediaName
        {
            get { return m_CanonicalMediaName; }
            set { m_CanonicalMediaName = value; }
        }

        /// <summary>
        /// The locale name associated with this PC3
        /// </summary>
        public string LocaleName
        {
            get { return m_LocaleName; }
            set { m_LocaleName = value; }
        }

        #region Local Variables

        private string m_CanonicalMediaName;
        private string m_LocaleName;

        #endregion Local Variables
    }

    /// <summary>
    /// Holds only the name of a plot style.
    /// </summary>
    public class PlotStyleData
    {
        /// <summary>
        /// The name of the plot style
        /// </summary>
        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        #region Local Variables

        private string m_Name;

        #endregion Local Variables
    }
}
