using System;
using System.Drawing;
using System.Diagnostics.CodeAnalysis;

using DradeZa.Fonts;
using Mirilix.Collections;
using Mirilix.Utilities;
using DradeZa.PDFGraphics.Cleanse.ParseCommands;
using DradeZa.PDFGraphics.Cleanse.ReduceFileSize;
using DradeZa.PDFGraphics.DrawObject;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFInputStreams;
using DradeZa.PDFTypes.Extended;
using DradeZa.PDFGraphics.DrawImage;

namespace DradeZa
{
  namespace PDFPrinting
  {
    /// <summary>
    /// Indicates whether to draw cut marks onto the printed document.
    /// </summary>
    public enum CutMarks
    {
      /// <summary>
      /// No cut marks
      /// </summary>
      None,

      /// <summary>
      /// Cut marks in the Western style
      /// </summary>
      WesternStyle,

      /// <summary>
      /// Cut marks in the Eastern style
      /// </summary>
      EasternStyle
    }



    /// <summary>
    /// Printer info status. 
    /// </summary>
    [Flags]
    public enum PRINTER_INFO_2_STATUS
    {
      /// <summary>
      /// Printer Paused printing.
      /// </summary>
      PRINTER_STATUS_PAUSED = 0x00000001,

      /// <summary>
      /// Printer Error.
      /// </summary>
      PRINTER_STATUS_ERROR = 0x00000002,

      /// <summary>
      /// Printer Deletion in progress. 
      /// </summary>
      PRINTER_STATUS_PENDING_DELETION = 0x00000004,

      /// <summary>
      /// Paper jam.
      /// </summary>
      PRINTER_STATUS_PAPER_JAM = 0x00000008,

      /// <summary>
      /// No paper in the printer.
      /// </summary>
      PRINTER_STATUS_PAPER_OUT = 0x00000010,

      /// <summary>
      /// Manual feed required.
      /// </summary>
      PRINTER_STATUS_MANUAL_FEED = 0x00000020,

      /// <summary>
      /// Problem with paper.
      /// </summary>
      PRINTER_STATUS_PAPER_PROBLEM = 0x00000040,

      /// <summary>
      /// Printer is off-line.
      /// </summary>
      PRINTER_STATUS_OFFLINE = 0x00000080,

      /// <summary>
      /// Printer is performing an input/output operation. 
      /// </summary>
      PRINTER_STATUS_IO_ACTIVE = 0x00000100,

      /// <summary>
      /// Printer is busy. 
      /// </summary>
      PRINTER_STATUS_BUSY = 0x00000200,

      /// <summary>
      /// Printer is printing.
      /// </summary>
      PRINTER_STATUS_PRINTING = 0x00000400,

      /// <summary>
      /// Printer output bin is full.
      /// </summary>
      PRINTER_STATUS_OUTPUT_BIN_FULL = 0x00000800,

      /// <summary>
      /// The printer port was not available. 
      /// </summary>
      PRINTER_STATUS_NOT_AVAILABLE = 0x00001000,

      /// <summary>
      /// The printer processor is waiting for additional data.
      /// </summary>
      PRINTER_STATUS_WAITING = 0x00002000,

      /// <summary>
      /// The printer processor is busy. 
      /// </summary>
      PRINTER_STATUS_PROCESSING = 0x00004000,

      /// <summary>
      /// The printer is initializing. 
      /// </summary>
      PRINTER_STATUS_INITIALIZING = 0x00008000,

      /// <summary>
      /// The printer is warming up. 
      /// </summary>
      PRINTER_STATUS_WARMING_UP = 0x00010000,

      /// <summary>
      /// The printer toner cartridge is low. 
      /// </summary>
      PRINTER_STATUS_TONER_LOW = 0x00020000,

      /// <summary>
      /// The printer toner cartridge is out. 
      /// </summary>
      PRINTER_STATUS_NO_TONER = 0x00040000,

      /// <summary>
      /// The printer page punt. 
      /// </summary>
      PRINTER_STATUS_PAGE_PUNT = 0x00080000,

      /// <summary>
      /// User intervention is required. 
      /// </summary>
      PRINTER_STATUS_USER_INTERVENTION = 0x00100000,

      /// <summary>
      /// Memory has run out. 
      /// </summary>
      PRINTER_STATUS_OUT_OF_MEMORY = 0x00200000,

      /// <summary>
      /// The printer cover is open. 
      /// </summary>
      PRINTER_STATUS_DOOR_OPEN = 0x00400000,

      /// <summary>
      /// The printer's status is unknown. 
      /// </summary>
      PRINTER_STATUS_SERVER_UNKNOWN = 0x00800000,

      /// <summary>
      /// The printer is in power save mode.
      /// </summary>
      PRINTER_STATUS_POWER_SAVE = 0x01000000,
    }

    /// <summary>
    /// Values that indicate how pages are scaled onto the paper.
    /// </summary>
    public enum PageScalingEnum
    {
      /// <summary>
      /// None
      /// </summary>
      None = 0,

      /// <summary>
      /// Fit to paper
      /// </summary>
      FitToPaper = 1,

      /// <summary>
      /// Shrink large images
      /// </summary>
      ShrinkLargeImages = 2,

      /// <summary>
      /// Tile large pages
      /// </summary>
      TileLargePages = 3,

      /// <summary>
      /// Tile all pages
      /// </summary>
      TileAllPages = 4,

      /// <summary>
      /// Custom page scaling
      /// </summary>
      CustomScalePages = 5,

      /// <summary>
      /// Fit to margins
      /// </summary>
      FitToMargins = 6,

      /// <summary>
      /// Shrink large images to margins
      /// </summary>
      ShrinkLargeImagesToMargins = 7,

      /// <summary>
      /// Multiple pages per sheet
      /// </summary>
      MultiplePagesPerSheet = 8
    }

    /// <summary>
    /// Values that indicate what to print 
    /// </summary>
    public enum PrintContentEnum
    {
      /// <summary>
      /// Document and Markups
      /// </summary>
      DocumentAndMarkups = 0,

      /// <summary>
      /// Document only
      /// </summary>
      DocumentOnly = 1,

      /// <summary>
      /// Markups only
      /// </summary>
      MarkupsOnly = 2
    }

    /// <summary>
    /// Print data type
    /// </summary>
    public enum PrintDataType
    {
      /// <summary>
      /// None
      /// </summary>
      none = 0,

      /// <summary>
      /// RAW
      /// </summary>
      raw = 1,

      /// <summary>
      /// EMF
      /// </summary>
      emf = 2
    }

    /// <summary>
    /// Print server types
    /// </summary>
    public enum PrintEngineEnum
    {
      /// <summary>
      /// Use Vector print engine
      /// </summary>
      Vector = 0,

      /// <summary>
      /// Use Image print engine
      /// </summary>
      Image = 1,

      /// <summary>
      /// Use Flatten Grid print engine, vector content will be sent with rasterized content
      /// </summary>
      GridFlattener = 2,

      /// <summary>
      /// Use Image print engine with vector text when posible
      /// </summary>
      ImageVectorGridFlattener = 3
    }


    /// <summary>
    /// Print range indicators
    /// </summary>
    public enum PrintRange
    {
      /// <summary>
      /// All of the document or range
      /// </summary>
      All = 0x1,

      /// <summary>
      /// Print the current page, defined as UILocation in the print params
      /// </summary>
      CurrentPage = 0x2,

      /// <summary>
      /// Print the selected pages
      /// </summary>
      SelectedPages = 0x4,

      /// <summary>
      /// Print a customized section of the pdf defined in PageElements
      /// </summary>
      Custom = 0x8,

      /// <summary>
      /// Print the currently visible part of the document
      /// </summary>
      CurrentView = 0x10,

      /// <summary>
      /// Print the page range specified in the print parameters
      /// </summary>
      PageRange = 0x80
    }
  }
}
