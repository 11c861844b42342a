/*
 * Shows one Excel live link, identified by a cell name, as a row in a WinForms ListView. The
 * constructor and EditLinkItem store the link's settings, split the pipe-joined PDF path string
 * into PdfPaths, mark the link broken when the measure type is empty, and then call RefreshDisplay
 * to rebuild the row's columns. Units, Quantity, IsLinkBroken and PageRange can be set later, but
 * the row only shows new values after RefreshDisplay or SetCellCoordinates runs. The filter
 * dictionary fills the last column, and a color filter is parsed once into a cached ARGB value.
 * Static helpers turn a pipe-joined path string into a path list and back, and CompareTo sorts
 * rows by cell name.
 */
using Mirilix.Core.Utilities;
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

namespace Mirilix.Core.Utilities.Office
{
    #region "BbLiveLinkItem" Class

    /// <summary>
    /// Each item is one row: Text holds the cell name and six subitems follow it, for coordinates,
    /// sheet, measure type, units, quantity and filters.
    /// </summary>
    public class BbLiveLinkItem : ListViewItem, IComparable
    {       
        public const string BB_LIVE_LINK = "BbLiveLink";
        /// <summary>
        /// The same pipe appears as a string, used by Contains and by the join in
        /// MultiPdfFileDisplay, and as the char array below, used by Split. A path that itself
        /// contains '|' does not survive a join and split round trip.
        /// </summary>
        public const string BB_LINK_DELIMITER_STR = "|";
        public static char[] BB_LINK_PROPERTY_DELIMITER = new char[1] { '|' };
        /// <summary>
        /// Holds the same colon as FILTER_KEY_DISPLAY_SUFFIX, as a char array.
        /// </summary>
        public static char[] FILTER_KEY_DISPLAY_DELIMITER = new char[1] { ':' };
        /// <summary>
        /// Together with FILTER_DISPLAY_DELIMITER this gives filter text such as "Type: Wall;
        /// Level: 2".
        /// </summary>
        public const string FILTER_KEY_DISPLAY_SUFFIX = ":";
        public const string FILTER_DISPLAY_DELIMITER = ";";
        private const string LINK_KEY_FORMAT = "{0}|{1}";

        //All of the links are defined by a cell name in column A in the Live Link Sheet.
        //(Could potentially do a range and have several cells belong to one link item, but leaving it basic for now)
        private string _linkGUID, _fileSetGUID, _cellName, _cellCoordinates, _sheetName, _pdfPath, _measureType;
        /// <summary>
        /// _units and _quantity are set from outside and appear only when RefreshDisplay next runs;
        /// _pageRange is stored but never displayed here.
        /// </summary>
        private string _pageRange, _units, _quantity;
        /// <summary>
        /// _linkBroken starts true when the measure type is null or empty. While it is true, the
        /// last column shows the broken-link message instead of the filters.
        /// </summary>
        private bool _linkBroken, _bbFormatting, _showUnits, _showQuantities;
        /// <summary>
        /// Stored by reference, so changes a caller makes to the passed dictionary appear on the
        /// next refresh; CloneFilters gives an independent copy.
        /// </summary>
        private Dictionary<string, string> _filters;
        /// <summary>
        /// Rebuilt from _pdfPath whenever that field is set, so the two stay in step.
        /// </summary>
        private List<string> _pdfPaths;

        /// <summary>
        /// -1 means no color has been parsed yet; ColorOfFilter fills it in and EditLinkItem resets
        /// it.
        /// </summary>
        private Int32 _colorInt = -1;

        /// <summary>
        /// The three flags default to false. Units and quantity show as blank until they are set
        /// and the display is refreshed.
        /// </summary>
        public BbLiveLinkItem(string sheetName, string pdfPath, string measureType, string cellName,
                              string linkGuid, string fileSetGuid, Dictionary<string, string> filters, bool pFormatting = false, bool pShowUnits = false, bool pShowQuantities = false)
        {

            _sheetName = sheetName;
            _pdfPath = pdfPath;
            _pdfPaths = GetFileListFromMultiString(_pdfPath);
            _measureType = measureType;
            // Must come after the _measureType assignment, because MeasureType reads that field.
            _linkBroken = String.IsNullOrEmpty(MeasureType);
            _cellName = cellName;
            _cellCoordinates = "";
            _linkGUID = linkGuid;
            _fileSetGUID = fileSetGuid;
            _filters = filters;
            _bbFormatting = pFormatting;
            _showUnits = pShowUnits;
            _showQuantities = pShowQuantities;

            //For export to Excel
            _units = "";
            _quantity = "";

            // Runs last because it reads every field set above.
            RefreshDisplay();
        }

        /// <summary>
        /// Keeps the sheet, GUIDs, cell coordinates, units and quantity, and replaces the rest. The
        /// color cache is cleared so the next display parses a possibly changed color filter;
        /// otherwise ColorOfFilter would return the old value.
        /// </summary>
        public void EditLinkItem(string pdfPath, string measureType, string cellName,
                                 Dictionary<string, string> filters, bool pFormatting, bool pShowUnits, bool pShowQuantities)
        {
            //Just update the display properties of the link item. The Cell coordinates and file set guid will remain the same
            _colorInt = -1;
            _pdfPath = pdfPath;
            _pdfPaths = GetFileListFromMultiString(_pdfPath);
            _cellName = cellName;
            _measureType = measureType;
            // Recomputed from the new measure type, so a broken flag set earlier through
            // IsLinkBroken is cleared when the new type is non-empty.
            _linkBroken = String.IsNullOrEmpty(MeasureType);
            _filters = filters;
            _bbFormatting = pFormatting;
            _showUnits = pShowUnits;
            _showQuantities = pShowQuantities;
            RefreshDisplay();
        }

        /// <summary>
        /// Empty arguments fall back to this item's cell name, to its file set, and to a fresh
        /// GUID. The copy gets its own filter dictionary, so editing one item's filters leaves the
        /// other alone. Show-units and show-quantities are always false on the copy, and cell
        /// coordinates, units, quantity and page range are not carried over.
        /// </summary>
        public BbLiveLinkItem CopyLinkItem(string pToCellName, string pToFileSetGuid, string pToLinkGuid)
        {
            if (String.IsNullOrEmpty(pToCellName))
            {
                pToCellName = _cellName;
            }
            if (String.IsNullOrEmpty(pToFileSetGuid))
            {
                pToFileSetGuid = _fileSetGUID;
            }
            if (String.IsNullOrEmpty(pToLinkGuid))
            {
                pToLinkGuid = ExcelUtil.GetNewGUIDNoBraces();
            }
            return new BbLiveLinkItem(_sheetName, _pdfPath, _measureType, pToCellName, pToLinkGuid,
                                      pToFileSetGuid, CloneFilters(), _bbFormatting, false, false);
        }

        #region Properties

        public String LinkGUID
        {
            get { return _linkGUID; }
        }

        public String FileSetGUID
        {
            get { return _fileSetGUID; }
        }

        public String CellName
        {
            get { return _cellName; }
        }

        public String SheetName
        {
            get { return _sheetName; }
        }

        public String PdfPath
        {
            get { return _pdfPath; }
        }

        public String MeasureType
        {
            get { return _measureType; }
        }

        /// <summary>
        /// Setting Units or Quantity does not redraw the row; call RefreshDisplay or
        /// SetCellCoordinates to show the new value.
        /// </summary>
        public String Units
        {
            set { _units = value; }
            get { return _units; }
        }

        public String Quantity
        {
            set { _quantity = value; }
            get { return _quantity; }
        }

        /// <summary>
        /// The setter does not redraw the row. EditLinkItem later recomputes the flag from the
        /// measure type, replacing any value set here.
        /// </summary>
        public Boolean IsLinkBroken
        {
            get { return _linkBroken; }
            set { _linkBroken = value; }
        }

        public bool BbFormatting 
        {
            get { return _bbFormatting; }
        }

        public bool ShowUnits
        {
            get { return _showUnits; }
        }

        public bool ShowQuantities
        {
            get { return _showQuantities; }
        }

        public String PageRange
        {
            get { return _pageRange; }
            set { _pageRange = value; }
        }

        /// <summary>
        /// Returns the stored list itself, which is rebuilt whenever the PDF path changes.
        /// </summary>
        public List<string> PdfPaths
        {
            get
            {
                return _pdfPaths;
            }
        }

        public Dictionary<string, string> Filters
        {
            get { return _filters; }
        }

        /// <summary>
        /// Example: cell name "Total" gives "BbLiveLink|Total".
        /// </summary>
        public String LinkKeyName
        {
            get { return String.Format(LINK_KEY_FORMAT,BB_LIVE_LINK,_cellName);}
        }

        public String LinkValue
        {
            get { return _linkGUID; }
        }
        #endregion


        /// <summary>
        /// Only the first call after construction or EditLinkItem parses; later calls return the
        /// cached value whatever pColorStr is.
        /// "FF" makes an opaque ARGB value, e.g. "#FF0000" gives 0xFFFF0000, which is -65536 as
        /// Int32.
        /// </summary>
        public int ColorOfFilter(string pColorStr)
        {
            // A color of "#FFFFFF" parses to 0xFFFFFFFF, which is -1 as Int32, so that color is
            // parsed again on every call.
            if (_colorInt == -1)
            {
                // Every '#' is removed before parsing. A non-hex string throws FormatException,
                // and more than six hex digits go past the eight that fit in Int32 and throw
                // OverflowException.
                _colorInt = Int32.Parse("FF" + pColorStr.Replace("#", ""),System.Globalization.NumberStyles.HexNumber);
            }
            return _colorInt;
        }

        /// <summary>
        /// Refreshes right away so the coordinates column updates.
        /// </summary>
        public void SetCellCoordinates(String pValue)
        {
            _cellCoordinates = pValue;
            RefreshDisplay();
        }

        /// <summary>
        /// A key-by-key copy is enough because keys and values are immutable strings; _filters must
        /// not be null.
        /// </summary>
        public Dictionary<string, string> CloneFilters()
        {
            Dictionary<string, string> filters = new Dictionary<string, string>();
            foreach (var key in _filters.Keys)
            {
                filters.Add(key, _filters[key]);
            }
            return filters;
        }

        /// <summary>
        /// Null or empty input gives an empty list, and "a.pdf|b.pdf" gives two entries. Empty
        /// pieces are kept, so "a.pdf|" gives "a.pdf" followed by an empty string.
        /// </summary>
        public static List<string> GetFileListFromMultiString(string pPathString)
        {
            var paths = new List<string>();
            if (!String.IsNullOrEmpty(pPathString))
            {
                if (pPathString.Contains(BB_LINK_DELIMITER_STR))
                {
                    String[] tagItems = pPathString.Split(BB_LINK_PROPERTY_DELIMITER);
                    paths.AddRange(tagItems);
                }
                else
                {
                    paths.Add(pPathString);
                }
            }
            return paths;
        }

        //This "| creates multi-file display to the list view to make multi-file weighted measurements readable to the user
        //As well as being displayable, it efficiently communicates the full list of files linked to aggregated measurements to the back-end code
        public static string MultiPdfFileDisplay(IEnumerable<string> pPaths)
        {
            if (pPaths == null)
            {
                return "";
            }
            StringBuilder pathDisplay = new StringBuilder();

            Int32 i = 0;
            foreach (var pathName in pPaths)
            {
                // The delimiter goes before every path except the first, so the result has no
                // leading or trailing pipe.
                if (i > 0)
                {
                    pathDisplay.Append(BB_LINK_DELIMITER_STR);
                }
                pathDisplay.Append(pathName);
                i++;
            }
            return pathDisplay.ToString();
        }

        /// <summary>
        /// Builds the last column in the dictionary's enumeration order. Take filters Type=Wall and
        /// Color=#FF0000, with neither key in the lookup: the result is "Type: Wall; Color:"
        /// followed by seven spaces. The color's text is replaced by blanks and its ARGB value is
        /// cached.
        /// </summary>
        private String FilterListViewDisplay()
        {
            // With no filters the column is empty. This check also guarantees that a trailing "; "
            // exists for the removal below.
            if (_filters.Count > 0)
            {
                var str = new StringBuilder();

                //List each filter, delimited by a semi-colon
                foreach (var key in _filters.Keys)
                {
                    str.Append(LocalizedKey(key));
                    str.Append(FILTER_KEY_DISPLAY_SUFFIX + " ");
                    //Color items get special treatment
                    if (key == "Color" || key == Core.Localization.CoreLoc.Translated.StrColor)
                    {
                        // A color filter is recognized under its English key or its translated
                        // key. Because ColorOfFilter caches, only the first color seen since the
                        // last reset is parsed.
                        ColorOfFilter(_filters[key]);
                        str.Append("      ");
                    }
                    else if (_filters[key] == "" || _filters[key] == String.Empty)
                    {
                        // An empty value shows the localized blank-filter text rather than
                        // nothing.
                        str.Append(Mirilix.Core.Localization.CoreLoc.Translated.FilterBlank);
                    }
                    else
                    {
                        str.Append(_filters[key]);
                    }
                    //Blank spaces are required around the delimited "; " for some reason here and on the excel side.
                    str.Append(FILTER_DISPLAY_DELIMITER + " ");
                }
                //Remove the last delimiter
                str.Remove(str.Length - 2, 2);
                return str.ToString();
            }
            return "";
        }

        /// <summary>
        /// Looks a key up in ExcelUtil.IntlColumnLookup and falls back to the key itself when there
        /// is no entry.
        /// </summary>
        private string LocalizedKey(String pEnglishKey)
        {
            if (ExcelUtil.IntlColumnLookup.ContainsKey(pEnglishKey))
            {
                return ExcelUtil.IntlColumnLookup[pEnglishKey];
            }
            else
            {
                return pEnglishKey;
            }
        }


        /// <summary>
        /// Clears and re-adds every column, so repeated calls never make the row longer. Both
        /// branches produce seven values, which keeps the columns aligned.
        /// </summary>
        public void RefreshDisplay()
        {
            SubItems.Clear();

            Text = _cellName;
            SubItems.Add(_cellCoordinates);  
            SubItems.Add(_sheetName);
            SubItems.Add(LocalizedKey(_measureType));
            SubItems.Add(_units);
            SubItems.Add(_quantity);
            if (IsLinkBroken)
            {
                SubItems.Add( Core.Localization.CoreLoc.Translated.StrBrokenOrMissingExcelLink );
            }
            else 
            {
                SubItems.Add(FilterListViewDisplay());
            }
        }

        /// <summary>
        /// Compares cell names with a culture-sensitive string comparison, not numerically, so
        /// "A10" sorts before "A2". Null or an object of another type places this item after it.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj == null)
            {
                return 1;
            }
            BbLiveLinkItem otherLink = obj as BbLiveLinkItem;
            if (otherLink != null)
            {
                return _cellName.CompareTo(otherLink._cellName);
            }
            return 1;
        }
    }
    #endregion "BbLiveLinkItem" Class
}
