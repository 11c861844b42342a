// Plain stand-in, added to stubs/Brewery/Annotation.cs (the conversion engine's PDFMark annotation and its
// appearance stream), not the engine. Only the members that 129's
// own annotations (PDFMark/AnnDigSig.cs, AnnFileAttachment.cs, AnnHyperLink.cs) call on their base, with
// the types they pass. Those files fill the annotation as a pdfmark dictionary (this["/FT"], Remove,
// CommentHearder, an override of PutPDFMark), so the engine's Annotation is a Mark: the stand-in takes
// Mark as its base. The annotation itself is the engine's: its constructor throws NotSupportedException,
// as the engine parts of stubs/Brewery/PsDoc.cs do (PsDoc.DoAddHyperLink, the only path that would make
// one, throws too), and so does every member below. The key names are the pdfmark/PDF ones.
using System;
using System.Drawing;

namespace Mirilix.Brewery.PDFMark
{
    public partial class Annotation : Mark
    {
        protected const string KEY_ACTION = "/Action";
        protected const string KEY_FLAGS = "/F";
        protected const string KEY_NAME = "/Name";
        protected const string KEY_SUBJECT = "/Subj";

        protected Annotation(PsDoc pPsDoc)
            : base(pPsDoc, NoEngine())
        {
        }

        private static string NoEngine() => throw new NotSupportedException(PsDoc.NO_ENGINE);

        public bool FormField
        {
            get => throw new NotSupportedException(PsDoc.NO_ENGINE);
            set => throw new NotSupportedException(PsDoc.NO_ENGINE);
        }

        public double Width => throw new NotSupportedException(PsDoc.NO_ENGINE);
        public double Height => throw new NotSupportedException(PsDoc.NO_ENGINE);
        public bool Rotate => throw new NotSupportedException(PsDoc.NO_ENGINE);

        public void SetSubType(string pSubType) => throw new NotSupportedException(PsDoc.NO_ENGINE);
        public void SetBorderRect(double pX1, double pY1, double pX2, double pY2, int pRotation) => throw new NotSupportedException(PsDoc.NO_ENGINE);
        public void SetPage(int pPage) => throw new NotSupportedException(PsDoc.NO_ENGINE);
        public virtual void SetAuthor(string pAuthor) => throw new NotSupportedException(PsDoc.NO_ENGINE);
        public virtual void SetAuthorKey(string pAuthorKey) => throw new NotSupportedException(PsDoc.NO_ENGINE);
        public void SetBackColorRGB(RGBColor pColor) => throw new NotSupportedException(PsDoc.NO_ENGINE);
        public void SetFlags(bool pInvisible, bool pHidden, bool pPrint, bool pNoZoom, bool pNoRotate, bool pNoView, bool pReadOnly, bool pLocked) => throw new NotSupportedException(PsDoc.NO_ENGINE);
        public void CalcBorderRect(string pText, int pLines, string pFontName, int pFontSize, double pX, double pY, int pRotation, int pPadding) => throw new NotSupportedException(PsDoc.NO_ENGINE);
        public AppearanceStream GetAppearanceStream(string pName, double pX, double pY, double pWidth, double pHeight, int pRotation) => throw new NotSupportedException(PsDoc.NO_ENGINE);
        public void SetAppearanceStream(string pName, AppearanceStream pStream) => throw new NotSupportedException(PsDoc.NO_ENGINE);
    }

    public partial class AppearanceStream
    {
        public string CommentHearder
        {
            get => throw new NotSupportedException(PsDoc.NO_ENGINE);
            set => throw new NotSupportedException(PsDoc.NO_ENGINE);
        }

        public PDFStreamEncodeEnu StreamEncode
        {
            get => throw new NotSupportedException(PsDoc.NO_ENGINE);
            set => throw new NotSupportedException(PsDoc.NO_ENGINE);
        }

        public void SetColorStroke(RGBColor pColor) => throw new NotSupportedException(PsDoc.NO_ENGINE);
        public void SetColorFill(RGBColor pColor) => throw new NotSupportedException(PsDoc.NO_ENGINE);
        public void PutImage(Bitmap pImage) => throw new NotSupportedException(PsDoc.NO_ENGINE);
    }
}

namespace Mirilix.Brewery
{
    public partial class PsDoc
    {
        /// <summary>The engine's font dictionary for a font (AnnFileAttachment asks for Helvetica and keeps no result).</summary>
        public void GetFontDict(string pFontName) => throw new NotSupportedException(NO_ENGINE);
    }
}
