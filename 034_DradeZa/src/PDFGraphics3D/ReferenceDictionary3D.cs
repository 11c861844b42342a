/*
 * Resolves the 3DD entry of a dictionary through the annotation's document and wraps it as a
 * Stream3D, logging a debug message first.
 */
using DradeZa.Annotations;
using DradeZa.PDFTypes;
using DradeZa.Util;


namespace DradeZa.PDFGraphics3D
{
    public class ReferenceDictionary3D
    {
        #region Constants

        private const string KEY_3DD = "3DD";

        #endregion

        internal static Stream3D GetStream3D(Annotation3D pAnnotation3D, PDFDictionary pDict)
        {
            PDFUtil.Report.Debug("ReferenceDictionary, Found");
            // A value that isn't a PDFStream is passed on as null.
            Stream3D oStream3D = new Stream3D(pAnnotation3D, pAnnotation3D.Document.GetXRefItem(pDict[KEY_3DD]) as PDFStream);
            return oStream3D;
        }

    }
}
