using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Serialization;

namespace Mirilix.Core.Utilities.Plugin
{
    #region EntityData

    /// <summary>
    /// EntityData class
    /// </summary>
    [DataContract(Name = "EntityData", Namespace = "http://Mirilix.DataContract.Types")]
    public class EntityData
    {
        /// <summary>
        /// Bounding Box
        /// </summary>
        [DataMember]
        public RectangleF BoundingBox { get; set; }

        /// <summary>
        /// Lower Left corner
        /// </summary>
        [DataMember]
        public PointF LowerLeft { get; set; }

        /// <summary>
        /// Upper Right corner
        /// </summary>
        [DataMember]
        public PointF UpperRight { get; set; }

        /// <summary>
        /// Layout that this entity was placed on.
        /// </summary>
        public string Layout { get; set; }

        /// <summary>
        /// Is the entity placed on model space
        /// </summary>
        [DataMember]
        public bool IsOnModelSpace { get; set; }

        /// <summary>
        /// If this entity was placed in viewport, what is the rotation of the viewport
        /// </summary>
        [DataMember]
        public float ViewportRotation { get; set; }

        /// <summary>
        /// intersect the current bounding box with the passed rectangle
        /// and update the lower left and upper rights corner
        /// </summary>
        /// <param name="viewport"></param>
        public virtual void Intersect(RectangleF viewport)
        {
            // An empty intersection yields an empty rectangle, so both corners collapse onto its
            // origin.
            BoundingBox = RectangleF.Intersect(BoundingBox, viewport);
            // The corners follow a Y-up layout: lower left is at the rectangle's origin (Y),
            // upper right at (Y + Height).
            LowerLeft = new PointF(BoundingBox.X, BoundingBox.Y);
            UpperRight = new PointF(BoundingBox.X + BoundingBox.Width, BoundingBox.Y + BoundingBox.Height);
        }
    }
    #endregion

    #region HyperLinkData

    /// <summary>
    /// HyperLinkData class
    /// </summary>
    [DataContract(Name = "HyperLinkData", Namespace = "http://Mirilix.DataContract.Types")]
    public class HyperLinkData : EntityData
    {
        /// <summary>
        /// Href
        /// </summary>
        [DataMember]
        public string URL { get; set; }

        /// <summary>
        /// default constructor
        /// </summary>
        public HyperLinkData()
        {
            this.URL = String.Empty;
        }

        /// <summary>
        /// this method wwill create a rectangle structure based off the boundaries of the hyperlink setting the
        /// upper left and lower right corner
        /// </summary>
        /// <param name="lowerLeft"></param>
        /// <param name="upperRight"></param>
        /// <param name="link">href</param>
        /// <returns></returns>
        public static HyperLinkData CreateHyperLink(double[] lowerLeft, double[] upperRight, string link, string layout)
        {
            // Width and height are absolute, so corners given in either order still give a
            // positive size, and the box origin is the smaller of each coordinate.
            HyperLinkData linkData = new HyperLinkData();
            // Both arrays must hold at least two values, X at index 0 and Y at index 1.
            float height = (float)Math.Abs(upperRight[1] - lowerLeft[1]);
            float width = (float)Math.Abs(upperRight[0] - lowerLeft[0]);
            // For corners (1,2) and (4,6) the box is X 1, Y 2, width 3, height 4.
            linkData.BoundingBox = new System.Drawing.RectangleF((float)Math.Min(lowerLeft[0], upperRight[0]), (float)Math.Min(lowerLeft[1], upperRight[1]), width, height);
            linkData.LowerLeft = new System.Drawing.PointF((float)lowerLeft[0], (float)lowerLeft[1]);
            linkData.UpperRight = new System.Drawing.PointF((float)upperRight[0], (float)upperRight[1]);
            linkData.URL = link;
            linkData.Layout = layout;
            return linkData;
        }

        /// <summary>
        /// this method wwill create a rectangle structure based off the boundaries of the hyperlink setting the
        /// upper left and lower right corner
        /// </summary>
        /// <param name="pX1"></param>
        /// <param name="pY1"></param>
        /// <param name="pX2"></param>
        /// <param name="pY2"></param>
        /// <param name="link">href</param>
        /// <param name="pLayout"></param>
        /// <returns></returns>
        public static HyperLinkData CreateHyperLink(double pX1, double pY1, double pX2, double pY2, string link, string pLayout)
        {
            double[] lowerLeft = new double[2];
            double[] upperRight = new double[2];
            lowerLeft[0] = pX1;
            lowerLeft[1] = pY1;
            upperRight[0] = pX2;
            upperRight[1] = pY2;
            return CreateHyperLink(lowerLeft, upperRight, link, pLayout);
        }
    }
    #endregion

    #region TextFragment

    /// <summary>
    /// TextFragment Class
    /// </summary>
    [DataContract(Name = "TextFragment2016", Namespace = "http://Mirilix.DataContract.Types")]
    public class TextFragment
    {
        public String GetText()
        {
            return this.Text;
        }
        [DataMember]
        public String Text { get; set; }

        public string GetFontFile()
        {
            return FontFile;
        }
        [DataMember]
        public string FontFile { get; set; }

        public float GetHeight()
        {
            return Height;
        }
        [DataMember]
        public float Height { get; set; }

        public bool GetIsItalics()
        {
            return IsItalics;
        }
        [DataMember]
        public bool IsItalics { get; set; }

        public bool GetIsUnderlined()
        {
            return IsUnderlined;
        }
        [DataMember]
        public bool IsUnderlined { get; set; }

        public bool GetIsBold()
        {
            return IsBold;
        }
        [DataMember]
        public bool IsBold { get; set; }

        public bool GetIsOverline()
        {
            return IsOverline;
        }
        [DataMember]
        public bool IsOverline { get; set; }

        public float GetLocationX()
        {
            return Location.X;
        }

        public float GetLocationY()
        {
            return Location.Y;
        }

        /// <summary>
        /// The backing field and the property are both data members, so the location appears twice
        /// in serialised form.
        /// </summary>
        [DataMember]
        PointF m_oLocation;
        [DataMember]
        public PointF Location { get { return m_oLocation; } set { m_oLocation = value; } }

        public float GetRotation()
        {
            return Rotation;
        }
        [DataMember]
        public float Rotation { get; set; }

        public float GetWidthFactor()
        {
            return WidthFactor;
        }
        [DataMember]
        public float WidthFactor { get; set; }

        public float GetBoundingBoxX()
        {
            return BoundingBox.X;
        }

        public float GetBoundingBoxY()
        {
            return BoundingBox.Y;
        }

        public float GetBoundingBoxWidth()
        {
            return BoundingBox.Width;
        }

        public float GetBoundingBoxHeight()
        {
            return BoundingBox.Height;
        }
        [DataMember]
        RectangleF m_oBoundingBox;
        [DataMember]
        public RectangleF BoundingBox { get { return m_oBoundingBox; } set { m_oBoundingBox = value; } }

        /// <summary>
        /// default constructor
        /// </summary>
        public TextFragment()
        {
            FontFile = string.Empty;
        }

        /// <summary>
        /// copy ctor
        /// </summary>
        /// <param name="pFragment"></param>
        public TextFragment(TextFragment pFragment)
        {
            // All fields are value types or strings, so this copy shares nothing mutable with the
            // source.
            this.Text = pFragment.Text;
            this.FontFile = pFragment.FontFile;
            this.Height = pFragment.Height;
            this.IsItalics = pFragment.IsItalics;
            this.IsUnderlined = pFragment.IsUnderlined;
            this.IsBold = pFragment.IsBold;
            this.IsOverline = pFragment.IsOverline;
            this.Location = pFragment.Location;
            this.Rotation = pFragment.Rotation;
            this.WidthFactor = pFragment.WidthFactor;
            this.BoundingBox = pFragment.BoundingBox;
        }
    }
    #endregion

    #region TextData

    /// <summary>
    /// TextData Class
    /// </summary>
    [DataContract(Name = "TextData", Namespace = "http://Mirilix.DataContract.Types")]
    public class TextData : EntityData
    {
        public String GetText()
        {
            return this.Text;
        }
        [DataMember]
        public String Text { get; set; }

        public string GetFileName()
        {
            return FileName;
        }
        [DataMember]
        public string FileName { get; set; }

        public float GetTextSize()
        {
            return TextSize;
        }
        [DataMember]
        public float TextSize { get; set; }

        public float GetViewportScale()
        {
            return ViewportScale;
        }
        [DataMember]
        public float ViewportScale { get; set; }

        public float GetScaleFactor()
        {
            return ScaleFactor;
        }
        [DataMember]
        public float ScaleFactor { get; set; }

        public bool GetIsMText()
        {
            return IsMText;
        }
        [DataMember]
        public bool IsMText { get; set; }

        public float GetRotation()
        {
            return Rotation;
        }
        [DataMember]
        public float Rotation { get; set; }

        public bool GetIsModelSpace()
        {
            return IsModelSpace;
        }
        [DataMember]
        public bool IsModelSpace { get; set; }

        /// <summary>
        /// Throws if Fragments was set to null.
        /// </summary>
        public int GetTextFragmentCount()
        {
            return Fragments.Count;
        }

        public TextFragment GetTextFragment(int index)
        {
            return Fragments[index];
        }

        /// <summary>
        /// GetFragments
        /// </summary>
        [DataMember]
        public List<TextFragment> Fragments { get; set; }

        /// <summary>
        /// Default constructor
        /// </summary>
        public TextData()
        {
            this.Text = string.Empty;
            this.FileName = string.Empty;
            this.Fragments = new List<TextFragment>();
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="pData"></param>
        public TextData(TextData pData)
        {
            this.Text = pData.Text;
            this.FileName = pData.FileName;
            this.TextSize = pData.TextSize;
            this.ViewportScale = pData.ViewportScale;
            this.ScaleFactor = pData.ScaleFactor;
            this.IsMText = pData.IsMText;
            this.Rotation = pData.Rotation;
            this.IsModelSpace = pData.IsModelSpace;
            this.BoundingBox = pData.BoundingBox;
            this.LowerLeft = pData.LowerLeft;
            this.UpperRight = pData.UpperRight;
            this.IsOnModelSpace = pData.IsOnModelSpace;
            this.Layout = pData.Layout;
            this.ViewportRotation = pData.ViewportRotation;

            // Fragments are copied one by one so edits to the copy never change the source's
            // fragments.
            this.Fragments = new List<TextFragment>();
            foreach (TextFragment f in pData.Fragments)
            {
                this.Fragments.Add(new TextFragment(f));
            }
        }
    }
    #endregion

    #region DSDData

    /// <summary>
    /// Dsd data class
    /// </summary>
    public class DSDData
    {
        /// <summary>
        /// dsd filename
        /// </summary>
        public string Filename { get; set; }
        /// <summary>
        /// source layout name defined in the dsd
        /// </summary>
        public string Layout { get; set; }
        /// <summary>
        /// page setup defined in the dsd
        /// </summary>
        public string PageSetup { get; set; }
        /// <summary>
        /// page setup file (.dwt) defined in the dsd
        /// </summary>
        public string PageSetupFile { get; set; }
        /// <summary>
        /// is sheet set (yes/no)  defined in the dsd
        /// </summary>
        public bool IsSheetSet { get; set; }
        /// <summary>
        /// sheet set file (.dws/.dst) defined in the dsd
        /// </summary>
        public string SheetSetFile { get; set; }
    }
    #endregion

    #region LayoutData

    /// <summary>
    /// Layout data class
    /// </summary>
    public class LayoutData
    {
        /// <summary>
        /// Layout Name
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Tab order
        /// </summary>
        public int TabOrder { get; set; }
        /// <summary>
        /// IsSelected
        /// </summary>
        public bool IsSelected { get; set; }
    }
    #endregion

    #region ViewData
    /// <summary>
    /// View data class
    /// </summary>
    public class ViewData
    {
        /// <summary>
        /// Name of the view
        /// </summary>
        public string Name { get; set; }
    }
    #endregion

    #region PlotSettingsData

    /// <summary>
    /// Plot settings data
    /// </summary>
    public class PlotSettingsData
    {
        /// <summary>
        /// FileName
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// Name of printer/plot configuration
        /// </summary>
        public string PlotConfigName { get; set; }

        /// <summary>
        /// Configuration name
        /// </summary>
        public string ConfigName { get; set; }

        /// <summary>
        /// Standardized paper (media) size name
        /// </summary>
        public string CanonicalMediaName { get; set; }

        /// <summary>
        /// Width
        /// </summary>
        public double Width { get; set; }

        /// <summary>
        /// Height
        /// </summary>
        public double Height { get; set; }

        /// <summary>
        /// Rotation.  Degree measures in counter-clockwise direction.
        /// </summary>
        public int PlotRotation { get; set; }

        /// <summary>
        /// This parameter indicates the type of plot to create from the drawing that is being printed.
        /// </summary>
        public int PlotType { get; set; }

        public bool CenterPlot { get; set; }

        public double PlotOriginX { get; set; }

        public double PlotOriginY { get; set; }

        /// <summary>
        /// Checks Scale To Fit button in Plot dialog
        /// </summary>
        public bool UseStandardScale { get; set; }

        /// <summary>
        /// Plot scale
        /// </summary>
        public int StandardScale { get; set; }

        /// <summary>
        /// Custom plot scale;
        /// </summary>
        public double Numerator { get; set; }

        /// <summary>
        /// Custom plot scale;
        /// </summary>
        public double Denominator { get; set; }

        /// <summary>
        /// Paper size units
        /// </summary>
        public int PaperUnits { get; set; }

        /// <summary>
        /// Checked when Color Dependent or Named 
        ///  - Color Dependent and Hide Plot Tyles are set together 
        ///  - Named and Display Plot Styles are not set together
        /// </summary>
        public bool PlotWithPlotStyles { get; set; }

        /// <summary>
        /// Current Style Sheet
        /// </summary>
        public string StyleSheet { get; set; }

        /// <summary>
        /// Display Plot Styles or Hide Plot Styles
        /// </summary>
        public bool ShowPlotStyles { get; set; }

        public bool PlotHidden { get; set; }

        public bool PlotViewportsFirst { get; set; }

        public bool PlotWithLineweights { get; set; }

        public bool PlotTransparency { get; set; }

        public bool ScaleLineweights { get; set; }

        public bool PlotViewportBorders { get; set; }

        /// <summary>
        /// Horizontal coordinates of the lower left corner of the plotting window.
        /// </summary>
        public double LowerLeftX { get; set; }

        /// <summary>
        /// Vertical coordinates of the lower left corner of the plotting window.
        /// </summary>
        public double LowerLeftY { get; set; }

        /// <summary>
        /// Horizontal coordinates of the upper right corner of the plotting window.
        /// </summary>
        public double UpperRightX { get; set; }

        /// <summary>
        /// Vertical coordinates of the upper right corner of the plotting window.
        /// </summary>
        public double UpperRightY { get; set; }

        /// <summary>
        /// Printing specific view
        /// </summary>
        public string ViewToPlot { get; set; }
    }
    #endregion

    #region MediaData

    /// <summary>
    /// Media data class
    /// </summary>
    public class MediaData
    {
        /// <summary>
        /// Standardized paper (media) size name
        /// </summary>
        public string CanonicalMediaName { get; set; }

        /// <summary>
        /// LocaleName
        /// </summary>
        public string LocaleName { get; set; }
    }
    #endregion

    #region PlotStyleData

    /// <summary>
    /// Plot style data class
    /// </summary>
    public class PlotStyleData
    {
        /// <summary>
        /// Name of the plot style
        /// </summary>
        public string Name { get; set; }
    }
    #endregion

    #region NativeDocumentData

    /// <summary>
    /// Document data class
    /// </summary>
    public class NativeDocumentData
    {
        /// <summary>
        /// Name of the native document
        /// </summary>
        public string Name { get; set; }
    }
    #endregion

    /// <summary>
    /// Layout Mapping data structure, this is maintained for the entire batch
    /// </summary>
    public class LayoutMapping
    {
        // property for each layout's page # (0-based)
        public Dictionary<int, string> PageNumberToLayout;
        //property for each layout selected page # (0-based)
        public Dictionary<string, int> LayoutToPageNumber;
        // list of all layout names
        public List<string> Layouts;

        /// <summary>
        /// default constructor
        /// </summary>
        public LayoutMapping()
        {
            // Layout names match case-insensitively under the current culture; page numbers are
            // 0-based.
            LayoutToPageNumber = new Dictionary<string, int>(StringComparer.CurrentCultureIgnoreCase);
            PageNumberToLayout = new Dictionary<int, string>();
            Layouts = new List<string>();
        }

        /// <summary>
        /// method to clear all the collections.
        /// </summary>
        public void Clear()
        {
            PageNumberToLayout.Clear();
            LayoutToPageNumber.Clear();
            Layouts.Clear();
        }
    }

    public class LayoutKey
    {
        public string FileName { get; set; }
        public string LayoutName { get; set; }
        /// <summary>
        /// Tells apart repeated layouts with the same name in one file.
        /// </summary>
        public int Occurrence { get; set; }  // Specify the occurrence of the layout
    }

    /// <summary>
    /// Compares file and layout names case-sensitively under the current culture.
    /// </summary>
    public class LayoutKeyComparer : IEqualityComparer<LayoutKey>
    {
        public bool Equals(LayoutKey x, LayoutKey y)
        {
            return (StringComparer.CurrentCulture.Compare(x.FileName, y.FileName) == 0 && 
                StringComparer.CurrentCulture.Compare(x.LayoutName, y.LayoutName) == 0 &&
                x.Occurrence == y.Occurrence);
        }

        public int GetHashCode(LayoutKey obj)
        {
            // The hash joins the fields with no separator, so different keys can share a hash;
            // equality still tells them apart.
            return StringComparer.CurrentCulture.GetHashCode(obj.LayoutName + obj.FileName + obj.Occurrence.ToString());
        }
    }

    public class BatchPageMapping
    {
        public Dictionary<LayoutKey, int> LayoutToPage { get; set; }

        public BatchPageMapping()
        {
            LayoutToPage = new Dictionary<LayoutKey, int>(new LayoutKeyComparer());
        }
    }

}
