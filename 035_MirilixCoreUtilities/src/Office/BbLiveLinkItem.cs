using Mirilix.Core.SharedUtilities;
using Mirilix.Core.Utilities.Properties;
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

namespace Mirilix.Core.Utilities.Office
{
	public class BbLiveLinkItem : ListViewItem, IComparable
	{
        // If we need to parse another live link document property from Excel we can add it here and iterate appropriately
        public const string BB_LIVE_LINK = "BbLiveLink";
        public const string BLANK_FILTER = "[Blank]";
        public static readonly string BROKEN_LINK = Resources.StrBrokenOrMissingExcelLink; // Used for both broken and missing measurements in show measurements
        public static char[] BB_LINK_PROPERTY_DELIMITER = new char[] { '|' };       
        public const string BB_LINK_DELIMITER_STR = "|";
        public const string FILTER_KEY_DISPLAY_SUFFIX = ":";           // Add one of these to the end of a key in the filter display
        public static char[] FILTER_KEY_DISPLAY_DELIMITER = new char[] { ':' };      // For parsing the display back into a filter
        public const string FILTER_DISPLAY_DELIMITER = ";";
        private const string LINK_KEY_FORMAT = "{0}|{1}";

		private string _linkGUID;
        private string _fileSetGUID;
		private string _cellName;
        private string _cellCoordinates;
        private string _sheetName;
		private string _pdfPath;
		private string _measureType;
        private string _pageRange;
        private string _units;
        private string _quantity;
		private bool _linkBroken;
        private bool _bbFormatting;         // "Color" always formatted, we don't store it
        private bool _showUnits;
        private bool _showQuantities;
        private List<string> _pdfPaths;     // On construction we decompose _pdfPath into this structure for use in all downstream processing
        private Dictionary<string, string> _filters;
        private int _colorInt = -1;

        public BbLiveLinkItem(string sheetName, string pdfPath, string measureType, string cellName, string linkGuid, string fileSetGuid, Dictionary<string, string> filters, bool pFormatting = false, bool pShowUnits = false, bool pShowQuantities = false)
        {
			_sheetName = sheetName;
			_pdfPath = pdfPath;
		  	// Paths are split here and again whenever EditLinkItem changes _pdfPath.
		  	_pdfPaths = GetFileListFromMultiString( _pdfPath );
			_measureType = measureType;
			// A link with no measure type counts as broken, and RefreshDisplay then shows
			// BROKEN_LINK instead of the filters.
			_linkBroken = String.IsNullOrEmpty(measureType);

			_cellName = cellName;
            _cellCoordinates = "";
			_linkGUID = linkGuid;
			_fileSetGUID = fileSetGuid;

			_filters = filters;
            _bbFormatting = pFormatting;
            _showUnits = pShowUnits;
            _showQuantities = pShowQuantities;     
            _units = "";
            _quantity = "";         
      
            RefreshDisplay();
        }

        /// <summary>
        /// Cell coordinates and file set stay the same.
        /// </summary>
        public void EditLinkItem(string pdfPath, string measureType, string cellName, Dictionary<string, string> filters, bool pFormatting, bool pShowUnits, bool pShowQuantities)
        {
			_colorInt = -1;
			_pdfPath = pdfPath;
			_pdfPaths = GetFileListFromMultiString( _pdfPath );
			_cellName = cellName;
			_measureType = measureType;
			_linkBroken = String.IsNullOrEmpty(measureType);
            _filters = filters;     
            _bbFormatting = pFormatting;
            _showUnits = pShowUnits;
            _showQuantities = pShowQuantities;        

			RefreshDisplay();
        }


		// Construct a copy of the link with a new cell name.  Other params optional copies of the original item
		public BbLiveLinkItem CopyLinkItem( string pToCellName, string pToFileSetGuid, string pToLinkGuid)
		{							
			// An empty argument keeps the original cell name and file set. A missing link GUID
			// gets a fresh one so the copy does not share the original's key.
			if (string.IsNullOrEmpty(pToCellName))
			{
				pToCellName = _cellName;
			}
			if (string.IsNullOrEmpty(pToFileSetGuid))
			{
				pToFileSetGuid = _fileSetGUID;
			}
			if (string.IsNullOrEmpty(pToLinkGuid))
			{
				pToLinkGuid = ExcelUtil.GetNewGUIDNoBraces();
			}
			// Filters are cloned so edits to the copy do not touch the original. Units and
			// quantities display flags are reset to false.
			return new BbLiveLinkItem(_sheetName, _pdfPath, _measureType, pToCellName, pToLinkGuid, pToFileSetGuid, CloneFilters(), _bbFormatting, false, false);
		}

	
        #region Properties

		public string LinkGUID
		{
			get { return _linkGUID; }
		}  
		
        public string FileSetGUID
		{
			get { return _fileSetGUID; }
		}    
		
        public string CellName
		{
			get { return _cellName; }
		}

		public string SheetName
		{
			get { return _sheetName; }
		}

		public string PdfPath
		{
			get { return _pdfPath; }
		}
	
		public string MeasureType
		{
			get { return _measureType; }
		}

        public string Units
        {
            get { return _units; }
            set { _units = value; }
        }

        public string Quantity
        {
            get { return _quantity; }
            set { _quantity = value; }
        }

        public bool IsLinkBroken
		{
			get { return _linkBroken; }
			set { _linkBroken = value; }
		}

        public bool BbFormatting { get { return _bbFormatting; } }

        public bool ShowUnits { get { return _showUnits; } }

        public bool ShowQuantities { get { return _showQuantities; } }

        public string PageRange
		{
			get { return _pageRange; }
			set { _pageRange = value; }
		}


        // Decomposition of the |-delimited _pdfPath for internal processing
        public List<string> PdfPaths { get { return _pdfPaths; } }

        // For use in writing out the filter
		public Dictionary<string, string> Filters
		{
			get { return _filters; }
		}


		public string LinkKeyName 
		{
			// Gives "BbLiveLink|A1" for cell A1, so the key is unique per cell name.
			get { return string.Format(LINK_KEY_FORMAT, BB_LIVE_LINK, _cellName); }
		}

		public string LinkValue
		{
			get { return _linkGUID; }
		}

        #endregion

        // pColorStr -- 6 character hex RGB string (may have leading #)
        public int ColorOfFilter(string pColorStr)
        {
            // -1 marks the cache as unset, as after EditLinkItem; later calls ignore pColorStr.
            if (_colorInt == -1) // Look it up only once per link
            {
                // Prefixes "FF" as alpha, so "#00FF00" becomes 0xFF00FF00. Only the first call's
                // color since construction or EditLinkItem is used, because the result is cached
                // in _colorInt.
                _colorInt = Int32.Parse("FF" + pColorStr.Replace("#", ""), System.Globalization.NumberStyles.HexNumber); 
            }
            return _colorInt;
        }

        public void SetCellCoordinates( string pValue )
        {
            _cellCoordinates = pValue;
            RefreshDisplay();
        }

        /// <summary>
        /// Shallow copy; strings are immutable, so the entries can be shared.
        /// </summary>
        public Dictionary<string, string> CloneFilters()
        {
            var newFilterPairs = new Dictionary<string, string>();
            foreach (var key in _filters.Keys)
            {
                newFilterPairs.Add(key, _filters[key]);
            }

            return newFilterPairs;
        }

        /// <summary>
        /// A PDF can have multiple PDFs associated with it. We store this relationship in _pdfPath using a |-delimited list
        /// of paths. In some cases (the link is to the source PDF, or the link is to a linearized document) that is all we're
        /// going to have to deal with, so we need to break it into separate paths before our fileset search algorithms can
        /// function with it
        /// </summary>
        /// <param name="pPathString"></param>
        /// <returns></returns>
        public static List<string> GetFileListFromMultiString( string pPathString )
        {
            var fileList = new List<string>();
            // Null or empty input yields an empty list, not a list with one empty path.
            if( !String.IsNullOrEmpty(pPathString))
            {
                if (pPathString.Contains(BB_LINK_DELIMITER_STR))
                {
                    // Empty segments are kept, so "a||b" yields three entries, one of them empty.
                    var items = pPathString.Split(BB_LINK_PROPERTY_DELIMITER);                                 
                    fileList.AddRange(items);
                }
                else
                {
                    fileList.Add(pPathString); 
                }
            }
            return fileList;
        }

        /// <summary>
        /// Given a list of file paths (like from GetFileListFromMultiString), concatenate them back into a |-separated list for pdfPath
        /// </summary>
        /// <param name="pPaths">paths</param>
        /// <returns></returns>
        public static string MultiPdfFileDisplay(IEnumerable<string> pPaths)
        {
            // Inverse of GetFileListFromMultiString: a list of ["a","b"] becomes "a|b".
            if (pPaths == null)
            {
                return "";
            }

            var sb = new StringBuilder();

            int fileCount = 0;
            foreach (string f in pPaths)
            {
                if (fileCount > 0)
                {
                    sb.Append(BB_LINK_DELIMITER_STR);
                }

                sb.Append(f);
                fileCount++;
            }

            return sb.ToString();
        }

		private string FilterListViewDisplay()
		{
			if (_filters.Count > 0)
			{
                var sbFilter = new StringBuilder();
				foreach (var key in _filters.Keys)
				{
                    // Localized filter for every key in the filter set
                    sbFilter.Append(LocalizedKey(key));

                    // Add the :
					sbFilter.Append(FILTER_KEY_DISPLAY_SUFFIX);
                    sbFilter.Append(" ");

                    // Add the color box or the filter value or [Blank] is there is no filter
                    if (key == "Color" || key == Resources.StrColor)
                    {
                        ColorOfFilter(_filters[key]);       // Make sure we know the color at this point
                        // Spaces reserve room where the color box is drawn over the text.
                        sbFilter.Append("      ");  
                    }
                    else 
					    if (_filters[key] == "" || _filters[key] == String.Empty) 
                        {
						    sbFilter.Append(BLANK_FILTER);
					    } 
					    else
                        {
						    sbFilter.Append(_filters[key]);
					    }
					sbFilter.Append(FILTER_DISPLAY_DELIMITER);
					sbFilter.Append(" ");
				}
				// Every entry ends with "; ", so removing two chars leaves e.g. "Layer: A; Color:
				// ". The guard on Count keeps this from running on an empty builder.
				sbFilter.Remove(sbFilter.Length-2,2);						// Don't want last "; "
				return sbFilter.ToString();
			}
			return "";			
		}

        /// <summary>
        /// Falls back to the English key when no localized name exists.
        /// </summary>
        private string LocalizedKey( string pEnglishKey )
        {
            if (ExcelUtil.IntlColumnLookup.ContainsKey(pEnglishKey))
            {
                return ExcelUtil.IntlColumnLookup[pEnglishKey];
            }
            return pEnglishKey;
        }

        /// <summary>
        /// Sub-item order is the column order: coordinates, sheet, type, units, quantity, filters.
        /// Clear first so repeated refreshes do not append columns.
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
            SubItems.Add(IsLinkBroken ? BROKEN_LINK : FilterListViewDisplay());         
        }


		/// <summary>
		/// Sorts by cell name as a plain string compare, so "A10" sorts before "A2". Null and
		/// non-link objects sort after this item.
		/// </summary>
		public int CompareTo(object obj)
		{
			if (obj == null)
				return 1;
			
			BbLiveLinkItem otherLinkItem = obj as BbLiveLinkItem;
			if (otherLinkItem != null)
			{
				return _cellName.CompareTo(otherLinkItem._cellName);
			}
			else
			{
				return 1;
			}
		}
    }
}
