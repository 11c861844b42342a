/*
 * Logs a debug message, then resolves the dictionary's "3DD" entry through the annotation's
 * document and wraps it, cast with as to PDFStream, in a new Stream3D.
 */
using DradeZa;
using DradeZa.Annotations;
using DradeZa.PDFTypes;
using Mirilix.Framework;

namespace DradeZa.PDFGraphics3D
{
    public class ReferenceDictionary3D
    {
        internal static Stream3D GetD3Stream(Annotation3D annot, PDFDictionary dict)
        {
            Redline.DoMessageDebug("ReferenceDictionary, Found");
            return new Stream3D(annot, annot.Document.ResolveIndirect(dict["3DD"]) as PDFStream);
        }
    }
}
