using System;

using Mirilix.Core.Utilities;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes;

namespace DradeZa
{
    /// <summary>
    /// Special Page Range selections
    /// </summary>
    [Obsolete("Use Model.Core.PageRangeOptions.PageRangeFlags")]
    [Flags]
    public enum PageRangeEnum : byte
    {
        /// <summary> Count each page of the document </summary>
        AllPages = 1,

        /// <summary> The current page of the document to be viewed </summary>
        CurrentPage = 2,

        /// <summary> Some set of pages that a user manually selected </summary>
        SelectedPages = 4,

        /// <summary> Some set of pages that a user input manually </summary>
        Custom = 8,

        /// <summary> Includes the set of pages that are currently being viewed on the users monitor </summary>
        CurrentView = 16,

        /// <summary> The pages that the active page filter leaves shown </summary>
        FilteredPages = 32,

        /// <summary>
        /// Allows PageRange parsing but within the scope of the application at hand.
        /// </summary>
        PageRange = 128
    }
}
