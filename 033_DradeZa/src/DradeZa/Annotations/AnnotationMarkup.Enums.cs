using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.IO;

using Mirilix.Common;
using Mirilix.Utilities;
using DradeZa.PDFGraphics.DrawObject;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using Mirilix.Utilities.WordWrap;
using DradeZa.Util.Clipping;
using DradeZa.PDFTypes.Extended;
using DradeZa.OptionalContent;
using DradeZa.Measurement;
using DradeZa.Measurement.Vector;
using DradeZa.Annotations.Vectors;

namespace DradeZa.Annotations
{
  /// <summary>
  /// Property Enu Mask and Look up definitions
  /// </summary>
  [Flags]
  public enum AnnotationPropertyEnu : ulong
  {
    /// <summary>
    /// None
    /// </summary>
    None              = (ulong)0,

    /// <summary>
    /// Color - Markup edge color
    /// </summary>
    Color             = (ulong)1,
    /// <summary>
    /// Color Fill
    /// </summary>
    ColorFill         = (ulong)1 << 1,
    /// <summary>
    /// Color Mask (Highlights)
    /// </summary>
    ColorMask         = (ulong)1 << 2,
    /// <summary>
    /// Opacity (P Markup)
    /// </summary>
    Opacity           = (ulong)1 << 3,
    /// <summary>
    /// Opacity Fill
    /// </summary>
    OpacityFill       = (ulong)1 << 4,
    /// <summary>
    /// Icon (Callouts)
    /// </summary>
    Icon              = (ulong)1 << 5,
    /// <summary>
    /// Line Width
    /// </summary>
    LineWidth         = (ulong)1 << 6,
    /// <summary>
    /// Line Style
    /// </summary>
    LineStyle         = (ulong)1 << 7,
    /// <summary>
    /// Line Effect
    /// </summary>
    LineEffect        = (ulong)1 << 8,
    /// <summary>
    /// Line Start
    /// </summary>
    LineStart         = (ulong)1 << 9,
    /// <summary>
    /// Line End
    /// </summary>
    LineEnd           = (ulong)1 << 10,
    /// <summary>
    /// Show Caption
    /// </summary>
    ShowCaption       = (ulong)1 << 11,
    /// <summary>
    /// Font
    /// </summary>
    Font              = (ulong)1 << 12,
    /// <summary>
    /// Font Alignment
    /// </summary>
    FontAlignment     = (ulong)1 << 13,
    /// <summary>
    /// Rotation (Stamp,Image)
    /// </summary>
    Rotation          = (ulong)1 << 14,
    /// <summary>
    /// Encoding (FileAttachment)
    /// </summary>
    Encoding          = (ulong)1 << 15,
    /// <summary>
    /// Image Update
    /// </summary>
    Image             = (ulong)1 << 16,
    /// <summary>
    /// Font Color
    /// </summary>
    ColorFont         = (ulong)1 << 17,
    /// <summary>
    /// Layout Location
    /// </summary>
    LayoutLocation    = (ulong)1 << 18,
    /// <summary>
    /// Layout Size
    /// </summary>
    LayoutSize        = (ulong)1 << 19,
    /// <summary>
    /// Mirror (Stamp,Image)
    /// </summary>
    Mirror            = (ulong)1 << 20,
    /// <summary>
    /// Font Size
    /// </summary>
    FontSize          = (ulong)1 << 21,
    /// <summary>
    /// Line Height
    /// </summary>
    LineHeight        = (ulong)1 << 22,
    /// <summary>
    /// Label (Measure,Stamp)
    /// </summary>
    Label             = (ulong)1 << 23,
    /// <summary>
    /// Hatch Pattern
    /// </summary>
    HatchPattern      = (ulong)1 << 24,
    /// <summary>
    /// Text Margin
    /// </summary>
    TextMargin        = (ulong)1 << 25,
    /// <summary>
    /// Show All Measurements
    /// </summary>
    ShowAllMeasurements = (ulong)1 << 26,
    /// <summary>
    /// Blend Mode
    /// </summary>
    BlendMode         = (ulong)1 << 27,
    /// <summary>
    /// Line Style Custom
    /// </summary>
    LineStyleCustom   = (ulong)1 << 28,
    /// <summary>
    /// Text Shape (Markup)
    /// </summary>
    TextShape         = (ulong)1 << 29,
    /// <summary>
    /// Auto Font Size
    /// </summary>
    AutoFontSize      = (ulong)1 << 30,
    /// <summary>
    /// Font Vertical Align (Markup)
    /// </summary>
    FontVAlignment    = (ulong)1 << 31,
    /// <summary>
    /// Line Start Scale
    /// </summary>
    LineStartScale    = (ulong)1 << 32,
    /// <summary>
    /// Line End Scale
    /// </summary>
    LineEndScale      = (ulong)1 << 33
  }

  /// <summary>
  /// Enumeration of the markup types
  /// </summary>
  public enum AnnotationTypeEnu : short
  {
    /// <summary>
    /// Unknown Markup - Non RDF or PDF Markup
    /// </summary>
    UnknownMarkup = -2,

    /// <summary>
    /// Unknown Markup - Should never be used
    /// </summary>
    Unknown = -1,

    /// <summary>
    /// Sticky Note or commented markup
    /// </summary>
    Text = 0,
    
    /// <summary>
    /// Hyper link
    /// </summary>
    Link = 1,
    
    /// <summary>
    /// Free Text
    /// </summary>
    FreeText = 2,
    
    /// <summary>
    /// Typewriter hidden markup
    /// </summary>
    Typewriter = 3,
    
    /// <summary>
    /// CallOut
    /// </summary>
    Callout = 4,
    
    /// <summary>
    /// Image/Stamp Flag
    /// </summary>
    Flag = 5,
    
    /// <summary>
    /// A line from one point to another
    /// </summary>
    Line = 6,
    
    /// <summary>
    /// Line markup used for length measurement
    /// </summary>
    LineDimension = 7,

    /// <summary>
    /// Line markup with closing arrow head
    /// </summary>
    LineArrow = 8,
    
    /// <summary>
    /// Square
    /// </summary>
    Square = 9,
    
    /// <summary>
    /// Circle
    /// </summary>
    Circle = 10, 
  
    /// <summary>
    /// A n-segement geometry with the first and last edge are joined
    /// </summary>
    Polygon = 11,
    
    /// <summary>
    /// A n-segement geometry
    /// </summary>
    Polyline = 12,
    
    /// <summary>
    /// A closed cloud markup created from a Polygon
    /// </summary>
    Cloud = 13,
    
    /// <summary>
    /// Highlight
    /// </summary>
    Highlight = 14,

    /// <summary>
    /// Markup to underline text
    /// </summary>
    Underline = 15,

    /// <summary>
    /// Markup to squiggly underline text
    /// </summary>
    Squiggly = 16,

    /// <summary>
    /// StrikeOut
    /// </summary>
    StrikeOut = 17,

    /// <summary>
    /// Stamp
    /// </summary>
    Stamp = 18,
  
    /// <summary>
    /// A markup to show show the context of where text has been inserted
    /// </summary>
    Caret = 19,
   
    /// <summary>
    /// A freehand hand drawn line
    /// </summary>
    Ink = 20,

    /// <summary>
    /// Popup markup to associate markups to.  This is useful to speed up popup positioning calculation.
    /// </summary>
    Popup = 21,
    
    /// <summary>
    /// File Attachement
    /// </summary>
    FileAttachment = 22,

    /// <summary>
    /// Sound Attachment
    /// </summary>
    Sound = 23,

    /// <summary>
    /// Movie
    /// </summary>
    Movie = 24,

    /// <summary>
    /// Input or Output from PDF Form Creation
    /// </summary>
    Widget = 25,
    
    /// <summary>
    /// Animated Image
    /// </summary>
    Screen = 26,
    
    /// <summary>
    /// Print Registration Marks
    /// </summary>
    PrinterMark = 27,
    
    /// <summary>
    /// Defines a region of the page that has been edited
    /// </summary>
    TrapNet = 28,

    /// <summary>
    /// Watermark for a PDF file
    /// </summary>
    Watermark = 29,

    /// <summary>
    /// 3D Model
    /// </summary>
    ThreeD = 30,

    /// <summary>
    /// Mirilix Image
    /// </summary>
    BBImage = 31,
    
    /// <summary>
    /// An enclosed region measurement
    /// </summary>
    MeasureArea = 32,

    /// <summary>
    /// A circle measurement
    /// </summary>
    MeasureDiameter = 33,

    /// <summary>
    /// Measure Count
    /// </summary>
    MeasureCount = 34,
    
    /// <summary>
    /// A polygon or polyline measurement
    /// </summary>
    MeasurePerimeter = 35,

    /// <summary>
    /// An angle measurement 
    /// </summary>
    MeasureAngle = 36,

    /// <summary>
    /// A circle measurement
    /// </summary>
    MeasureRadius = 37,

    /// <summary>
    /// Redact markup
    /// </summary>
    Redact = 38,

    /// <summary>
    /// Arc markup
    /// </summary>
    Arc = 39,

    /// <summary>
    /// Generic markup with caller implemented rendering
    /// </summary>
    Markup = 40,
    
    /// <summary>
    /// A line measurement 
    /// </summary>
    MeasureLength = 41,

    /// <summary>
    /// Measure Volume
    /// </summary>
    MeasureVolume = 42,

    /// <summary>
    /// Snapshot
    /// </summary>
    SnapShot = 43,

    /// <summary>
    /// Text highlight markup
    /// </summary>
    TextHighlight = 44,

    /// <summary>
    /// Text insert markup
    /// </summary>
    TextInsert = 45,

    /// <summary>
    /// Rich Media
    /// </summary>
    RichMedia = 46,

    /// <summary>
    /// Camera
    /// </summary>
    Camera = 47
  }

  /// <summary>
  /// Flags to control the values returned from the GetMarkupData method
  /// </summary>
  [Flags]
  public enum GetDataFlgs
  {
    /// <summary>
    /// No flags
    /// </summary>
    None                = 0x0000000,

    /// <summary>
    /// Include data required to redraw the markup
    /// </summary>
    IncludeDrawingData  = 0x0000001,

    /// <summary>
    ///  Flag to indicate if the data will be for export purposes.
    /// </summary>
    ForExport           = 0x0000002,

    /// <summary>
    /// Include data to needed to compare with another markup data
    /// </summary>
    ForCompare          = 0x0000004,

    /// <summary>
    /// Include data custom properties space
    /// </summary>
    IncludeCustomData   = 0x0000008,

    /// <summary>
    /// Include the default field as well
    /// </summary>
    GetDefaults         = 0x0000010,

    /// <summary>
    /// Include data specific to a summary report preview of the markup
    /// </summary>
    ForSummary          = 0x0000020
  }

  /// <summary>
  /// An enumeration of the count measurement marker styles
  /// </summary>
  public enum MeasureCountStyleEnum
  {
    /// <summary>
    /// Square markers
    /// </summary>
    Square,
    /// <summary>
    /// Circular markers
    /// </summary>
    Circle,
    /// <summary>
    /// Triangular markers
    /// </summary>
    Triangle,
    /// <summary>
    /// Diamond markers
    /// </summary>
    Diamond,
    /// <summary>
    /// Checkmark markers
    /// </summary>
    Checkmark
  }

  /// <summary>
  /// An enumeration of the polygon measure intent types
  /// </summary>
  public enum PolygonMeasureIntentEnum
  {
    /// <summary>
    ///Mesures a region as area
    /// </summary>
    MeasureArea,
    /// <summary>
    /// Measures a region as volume
    /// </summary>
    MeasureVolume
  }
}
