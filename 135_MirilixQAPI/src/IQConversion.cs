using Mirilix.Q.API.DataModel.Operations.ConversionTasks;
using System;


namespace Mirilix.Q.API
{
    /// <summary>
    /// Conversion operations from PostScript and DWG to PDF; each one comes with and without an
    /// options object.
    /// </summary>
    internal interface IQConversion
    {
        /// <summary>
        ///  Convert a PostScript (.PS) file to a Portable Document (.PDF) file.
        /// </summary>
        /// <param name="inputFile"></param>
        /// <param name="outputFile"></param>
        void ConvertPs2Pdf(string inputFile, string outputFile);

        /// <summary>
        ///  Convert a PostScript (.PS) file to a Portable Document (.PDF) file.
        /// </summary>
        /// <param name="inputFile"></param>
        /// <param name="outputFile"></param>
        /// <param name="ps2PdfOptions"></param>
        void ConvertPs2Pdf(string inputFile, string outputFile, Ps2PdfOptions ps2PdfOptions);

        /// <summary>
        ///  Convert a AutoCAD (.DWG) file to a Portable Document (.PDF) file.
        /// </summary>
        /// <param name="inputFile"></param>
        /// <param name="outputFile"></param>
        void ConvertDwg2Pdf(string inputFile, string outputFile);

        /// <summary>
        ///  Convert a AutoCAD (.DWG) file to a Portable Document (.PDF) file.
        /// </summary>
        /// <param name="inputFile"></param>
        /// <param name="outputFile"></param>
        /// <param name="dwg2PdfOptions"></param>
        void ConvertDwg2Pdf(string inputFile, string outputFile, Dwg2PdfOptions dwg2PdfOptions);
    }
}
