// Plain stand-in, added to stubs/Brewery/Annotation.cs (the conversion engine's PDFMark annotation), not the
// engine. Only the members that 151's PubDocStamp calls, with the types it passes. Naming an annotation
// and drawing a stamp into its appearance need the engine: every member throws NotSupportedException, as
// the other members of the annotation do.
using System;

namespace Mirilix.Brewery.PDFMark
{
    public partial class Annotation
    {
        public void SetSubject(string pSubject) => throw new NotSupportedException(PsDoc.NO_ENGINE);
        public void SetName(string pName) => throw new NotSupportedException(PsDoc.NO_ENGINE);
        public AppearanceStream GetAppearanceStream(string pName, double pX, double pY, double pWidth, double pHeight, double pRotation, double pScale) => throw new NotSupportedException(PsDoc.NO_ENGINE);
    }
}
