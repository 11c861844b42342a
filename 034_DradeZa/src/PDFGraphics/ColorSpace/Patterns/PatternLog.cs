using DradeZa.PDFGraphics.Cleanse.ParseCommandItems;

using System;
using System.Collections.Generic;

namespace DradeZa.PDFGraphics.ColorSpace.Patterns
{
    /// <summary>
    /// PatternLog class
    /// </summary>
    public class PatternLog
    {
        /// <summary>
        /// Gets or sets the pattern name.
        /// </summary>
        /// <value>
        /// The name of the pattern.
        /// </value>
        public String PatternName { get; set; }

        /// <summary>
        /// Gets or sets the content of the pattern PDF.
        /// </summary>
        /// <value>
        /// The content of the pattern PDF.
        /// </value>
        public PDFContent PatternPDFContent { get; set; }

        /// <summary>
        /// Gets a value indicating whether this instance is cache enabled.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is cache enabled; otherwise, <c>false</c>.
        /// </value>
        public static bool IsCacheEnabled { get; set; } = true;

        /// <summary>
        /// Gets a value indicating whether this instance is log enabled.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is log enabled; otherwise, <c>false</c>.
        /// </value>
        public static bool IsLogEnabled { get; set; } = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="PatternLog"/> class.
        /// </summary>
        /// <param name="patternName">Name of the pattern.</param>
        /// <param name="patternPDFContent">Content of the pattern PDF.</param>
        public PatternLog(String patternName, PDFContent patternPDFContent)
        {
            PatternName = patternName;
            PatternPDFContent = patternPDFContent;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PatternLog"/> class.
        /// </summary>
        /// <param name="patternName">Name of the pattern.</param>
        /// <param name="commandlist">The command list.</param>
        public PatternLog(String patternName, List<GCommand> commandlist)
        {
            PatternName = patternName;
            PatternPDFContent = new PDFContent((IImageCache)null, (ILargeImageTracker)null) { CommandList = commandlist };
        }
    }

    /// <summary> PatternCache class holds all pagepatterns </summary>
    public class PatternCache
    {
        /// <summary> Holds all cached pagepatterns, Key = Name, Value = Resource </summary>
        private PatternLookup _cachedPatterns;

        /// <summary> Holds all pattern logs. Only if PatternLog is enabled and the parsing command gets logged. </summary>
        public static List<PatternLog> PatternLogs;

        /// <summary> Creates a Cache for Pagepatterns </summary>
        public PatternCache()
        {
            _cachedPatterns = new PatternLookup();
        }

        /// <summary>
        /// Gets the cached pattern.
        /// </summary>
        /// <param name="pPatternName">Name of the pattern.</param>
        /// <returns></returns>
        internal APattern GetCachedPattern(String pPatternName)
        {
            APattern result;
            bool bresult = _cachedPatterns.TryGetValue(pPatternName, out result);
            if (bresult && PatternLog.IsLogEnabled)
            {
                var patternTiling = result as PatternTiling;
                if (patternTiling != null) PatternLogs.Add(new PatternLog(pPatternName, patternTiling.TilingCell.PDFContent));
            }

            return result;
        }

        /// <summary>
        /// Updates the pattern log.
        /// </summary>
        /// <param name="cachedPattern">The cached pattern.</param>
        internal void UpdatePatternLog(PatternTiling cachedPattern)
        {
            if (PatternLog.IsLogEnabled)
            {
                PatternLogs[PatternLogs.Count - 1].PatternPDFContent = cachedPattern.TilingCell.PDFContent;
            }
        }

        /// <summary> Adds Pattern to Cache if Cache is Enabled </summary>
        /// <param name="pPatternName">Name of the pattern.</param>
        /// <param name="pPattern">The pattern.</param>
        internal void SetCachedPattern(String pPatternName, APattern pPattern)
        {
            if (PatternLog.IsLogEnabled)
            {
                var patternTiling = pPattern as PatternTiling;
                if (patternTiling != null) PatternLogs.Add(new PatternLog(pPatternName, patternTiling.TilingCell.PDFContent));
            }

            if (PatternLog.IsCacheEnabled)
            {
                if (pPattern != null)
                {
                    _cachedPatterns.Add(pPatternName, pPattern);
                }
            }
        }

        /// <summary>
        /// Sets the pattern log.
        /// </summary>
        /// <param name="pName">Name of the pattern.</param>
        /// <param name="pCommandList">The command list.</param>
        internal void SetPatternLog(String pName, List<GCommand> pCommandList)
        {
            if (PatternLog.IsLogEnabled)
            {
                PatternLogs.Add(new PatternLog(pName, pCommandList));
            }
        }

        /// <summary> Page Pattern Lookup </summary>
        private class PatternLookup : Dictionary<String, APattern> { }
    }
}
