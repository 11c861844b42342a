/*
 * Runs only the shared graphics-state correction pass from the base cleanse class over a document
 * object's streams. It passes an empty rectangle and no parent form set.
 */
using System.Collections.Generic;

using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.GraphicsUtil;
using DradeZa.PDFGraphics.Cleanse.ParseCommandItems;
using DradeZa.PDFGraphics.ColorSpace;
using DradeZa.PDFGraphics.ColorSpace.Patterns;
using DradeZa.PDFTypes;
using DradeZa.Util;
using DradeZa.Dependencies;

namespace DradeZa.PDFGraphics.Cleanse
{
    /// <summary>
    ///  Base for setting the GS and Building BuildAppearenceStreamGS
    /// </summary>
    internal class PDFContentCleanseGS : PDFContentCleanseBase
    {


        #region Methods (2)

        // Internal Methods (1) 
        /// <summary>
        /// ctor for BuildAppearenceStreamGS
        /// </summary>
        internal PDFContentCleanseGS(DocObject pDocObject,
            List<PDFStream> pPDFStreamList, int pProgressID)
            : base(pDocObject, pPDFStreamList, BBRectangleF.Empty, pProgressID, null)
        {


        }

        protected internal override bool CleanseData()
        {
            // The result is whatever CleanseDataGSCorrection reports. Unlike the blend cleanser,
            // no extra commands are inserted around the stream.
            return this.CleanseDataGSCorrection();
        }
        #endregion Methods
    }
}
