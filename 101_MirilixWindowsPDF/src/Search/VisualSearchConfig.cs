using System.Collections.Generic;
using Mirilix.Core.Graphics;

namespace Mirilix.Windows.PDF.Search
{
  /// <summary>
  /// Defines the configuration and search options of a visual search
  /// </summary>
  public class VisualSearchConfig
  {
    private bool _useVectorColors;
    private bool _hasImage;
    private float _scale;
    private bool _fineTune;
    private bool _searchMarkups;
    private bool _filterColors;
    private bool _filterLargeObjects;
    private bool _searchRotatedSymbols;
    private int _histogramLeft;
    private int _histogramRight;
    private List<System.Tuple<BBColor, bool>> _selectedColorsVectorSpace;
    private float _vectorSearchMaxLength;

    #region Properties

    /// <summary>
    /// If true, we will use color information contained in the vector elements
    /// </summary>
    public bool UseVectorColors
    {
      get { return _useVectorColors; }
      set { _useVectorColors = value; }
    }

    /// <summary>
    /// Indicates if the search area passed in on instantiation of the visual search engine has an image associated with it
    /// </summary>
    public bool HasImage
    {
      get { return _hasImage; }
      set { _hasImage = value; }
    }

    /// <summary>
    /// <remarks>[1/(VT - 1)] * maxWidth + 1.0 &lt--> [1-MaxZoom], VT = Viewing Transform Scale</remarks>
    /// </summary>
    public float Scale
    {
      get { return _scale; }
      set { _scale = value; }
    }

    /// <summary>
    /// Indicates if search should take place using raster, vector, or both methods
    /// </summary>
    public bool FineTune
    {
      get { return _fineTune; }
      set { _fineTune = value; }
    }

    /// <summary>
    /// If true, and an image has been selected, search results will include highlightable markups
    /// </summary>
    public bool SearchMarkups
    {
      get { return _searchMarkups; }
      set { _searchMarkups = value; }
    }

    /// <summary>
    /// Indicates if search results should only include those which have any number of chosen colors
    /// </summary>
    public bool FilterColors
    {
      get { return _filterColors; }
      set { _filterColors = value; }
    }

    /// <summary>
    /// Indicates if search should ignore any result which has a larger width or height than the original selection
    /// </summary>
    public bool FilterLargeObjects
    {
      get { return _filterLargeObjects; }
      set { _filterLargeObjects = value; }
    }

    /// <summary>
    /// Indicates if search should automatically search for rotations of the original selection
    /// </summary>
    public bool SearchRotatedSymbols
    {
      get { return _searchRotatedSymbols; }
      set { _searchRotatedSymbols = value; }
    }

    public int HistogramLeft
    {
      get { return _histogramLeft; }
      set { _histogramLeft = value; }
    }

    public int HistogramRight
    {
      get { return _histogramRight; }
      set { _histogramRight = value; }
    }

    /// <summary>
    /// The settings for the colors list on the raster side
    /// </summary>
    public List<System.Tuple<BBColor, bool>> SelectedColorsVectorSpace
    {
      get { return _selectedColorsVectorSpace; }
      set { _selectedColorsVectorSpace = value; }
    }

    /// <summary>
    /// Defines the maximum perimeter length of objects examined in the visual
    /// search. This number is ignored if it is non-positive.
    /// </summary>
    public float MaxLength
    {
      get { return _vectorSearchMaxLength; }
      set { _vectorSearchMaxLength = value; }
    }

    #endregion Properties

    public VisualSearchConfig()
    {
      _useVectorColors = true;
      _hasImage = false;
      _scale = 1.0f;
      _fineTune = false;
      _searchMarkups = true;
      _filterColors = false;
      _filterLargeObjects = false;
      _searchRotatedSymbols = false;
      _histogramLeft = 0;
      _histogramRight = 0;
      _selectedColorsVectorSpace = null;
      _vectorSearchMaxLength = float.MaxValue;
    }

    /// <summary>
    /// Returns only those selected colors in hash set form for usage in Search Engines
    /// </summary>
    /// <returns>A hash set of all selected colors or null if no colors are selected</returns>
    public HashSet<BBColor> GetSelectedColors()
    {
      if (_selectedColorsVectorSpace == null || _selectedColorsVectorSpace.Count == 0) return null;
      HashSet<BBColor> lSelectedColors = new HashSet<BBColor>();
      for (int i = 0, lCount = _selectedColorsVectorSpace.Count; i < lCount; i++)
      {
        if (_selectedColorsVectorSpace[i].Item2)
        {
          lSelectedColors.Add(_selectedColorsVectorSpace[i].Item1);
        }
      }
      return lSelectedColors.Count != 0 ? lSelectedColors : null;
    }

    /// <summary>
    /// Creates a duplicate object
    /// </summary>
    /// <param name="setAllColors">If true, all color checkboxes are marked as selected</param>
    /// <returns></returns>
    public VisualSearchConfig Clone(bool setAllColors = false)
    {
      VisualSearchConfig lClone = new VisualSearchConfig();
      lClone.UseVectorColors = this.UseVectorColors;
      lClone.HasImage = this.HasImage;
      lClone.Scale = this.Scale;
      lClone.FilterLargeObjects = this.FilterLargeObjects;
      lClone.FilterColors = this.FilterColors;
      lClone.FineTune = this.FineTune;
      lClone.SearchMarkups = this.SearchMarkups;
      lClone.SearchRotatedSymbols = this.SearchRotatedSymbols;
      lClone.HistogramLeft = this.HistogramLeft;
      lClone.HistogramRight = this.HistogramRight;
      lClone.MaxLength = this.MaxLength;
      if (this.SelectedColorsVectorSpace == null)
      {
        lClone.SelectedColorsVectorSpace = null;
      }
      else
      {
        lClone.SelectedColorsVectorSpace = new List<System.Tuple<BBColor, bool>>();
        bool lChecked;
        System.Tuple<BBColor, bool> lTuple;
        foreach (System.Tuple<BBColor, bool> lColor in this.SelectedColorsVectorSpace)
        {
          lChecked = lColor.Item2;
          if (setAllColors) lChecked = true;
          lTuple = new System.Tuple<BBColor, bool>(lColor.Item1, lChecked);
          lClone.SelectedColorsVectorSpace.Add(lTuple);
        }
      }

      return lClone;
    }
  }

}
