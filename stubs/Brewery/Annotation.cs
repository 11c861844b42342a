// Plain stand-in for the conversion engine's PDFMark annotation and its appearance stream (the
// Brewery's PostScript-to-PDF engine, outside code), not the engine. Only the
// members that 151's PubDocAnnotation (PubDoc.cs) calls, with the types it passes. Drawing into an
// annotation's appearance needs the engine: every member throws NotSupportedException, as the engine
// parts of stubs/Brewery/PsDoc.cs do where callers check no failure value.
// Compiled into the core (035_MirilixCoreUtilities.csproj) beside 129's PDFMark classes.
using System;
using System.Drawing;

namespace Mirilix.Brewery.PDFMark
{
    public partial class Annotation
    {
        public double GetWidth() => throw new NotSupportedException(PsDoc.NO_ENGINE);
        public double GetHeight() => throw new NotSupportedException(PsDoc.NO_ENGINE);
        public int GetApRotation() => throw new NotSupportedException(PsDoc.NO_ENGINE);
        public AppearanceStream DoGetAppearanceStream(string pName, double pX, double pY, double pWidth, double pHeight, int pRotation) => throw new NotSupportedException(PsDoc.NO_ENGINE);
    }

    public partial class AppearanceStream
    {
        public void SetAPBox(double x1, double y1, double x2, double y2) => throw new NotSupportedException(PsDoc.NO_ENGINE);
        public void SetAPMatrix(double a, double b, double c, double d, double e, double f) => throw new NotSupportedException(PsDoc.NO_ENGINE);
        public void SetCM(double a, double b, double c, double d, double e, double f) => throw new NotSupportedException(PsDoc.NO_ENGINE);
        public void SetTM(double a, double b, double c, double d, double e, double f) => throw new NotSupportedException(PsDoc.NO_ENGINE);
        public void SetColorStroke(double red, double green, double blue) => throw new NotSupportedException(PsDoc.NO_ENGINE);
        public void SetColorFill(double red, double green, double blue) => throw new NotSupportedException(PsDoc.NO_ENGINE);
        public void SetGrayStroke(double gray) => throw new NotSupportedException(PsDoc.NO_ENGINE);
        public void SetGrayFill(double gray) => throw new NotSupportedException(PsDoc.NO_ENGINE);
        public void SetPenWidth(double width) => throw new NotSupportedException(PsDoc.NO_ENGINE);
        public void SetLineCap(int lineCap) => throw new NotSupportedException(PsDoc.NO_ENGINE);
        public void SetLineJoin(int lineJoin) => throw new NotSupportedException(PsDoc.NO_ENGINE);
        public void SetAxialGradient(PointF p1, PointF p2, Color c1, Color c2, bool pOutline) => throw new NotSupportedException(PsDoc.NO_ENGINE);
        public void SetGraphicsState(int blend, double penAlpha, double brushAlpha, bool textKnockout) => throw new NotSupportedException(PsDoc.NO_ENGINE);
        public void DrawMoveTo(double x, double y) => throw new NotSupportedException(PsDoc.NO_ENGINE);
        public void DrawLineTo(double x, double y) => throw new NotSupportedException(PsDoc.NO_ENGINE);
        public void DrawCurveTo(double x1, double y1, double x2, double y2, double x3, double y3) => throw new NotSupportedException(PsDoc.NO_ENGINE);
        public void DrawCurveToB(double x1, double y1, double x3, double y3) => throw new NotSupportedException(PsDoc.NO_ENGINE);
        public void DrawCurveToE(double x2, double y2, double x3, double y3) => throw new NotSupportedException(PsDoc.NO_ENGINE);
        public void DrawClosePath() => throw new NotSupportedException(PsDoc.NO_ENGINE);
        public void DrawRect(double x, double y, double width, double height) => throw new NotSupportedException(PsDoc.NO_ENGINE);
        public void Stroke(bool closePath) => throw new NotSupportedException(PsDoc.NO_ENGINE);
        public void Fill(bool andStroke, bool nonZeroWidening) => throw new NotSupportedException(PsDoc.NO_ENGINE);
        public void Clip(bool nonZeroWidening) => throw new NotSupportedException(PsDoc.NO_ENGINE);
        public void TextBegin(double x, double y, string fontName, double fontSize) => throw new NotSupportedException(PsDoc.NO_ENGINE);
        public void TextBeginEx(double x, double y, string fontName, double fontSize, double charSpace, double wordSpace, double horiScale, double leading, int render, double rise) => throw new NotSupportedException(PsDoc.NO_ENGINE);
        public void TextMoveTo(double x, double y) => throw new NotSupportedException(PsDoc.NO_ENGINE);
        public void TextFont(string fontName, double fontSize) => throw new NotSupportedException(PsDoc.NO_ENGINE);
        public void TextFontEx(string fontName, double fontSize, double charSpace, double wordSpace, double horiScale, double leading, int render, double rise) => throw new NotSupportedException(PsDoc.NO_ENGINE);
        public void TextRender(int render) => throw new NotSupportedException(PsDoc.NO_ENGINE);
        public void TextWrite(string text) => throw new NotSupportedException(PsDoc.NO_ENGINE);
        public void TextWrite(string text, double leading) => throw new NotSupportedException(PsDoc.NO_ENGINE);
        public void TextWriteEx(string text, double charSpace, double wordSpace, double horiScale, double rise) => throw new NotSupportedException(PsDoc.NO_ENGINE);
        public void TextWriteNextLn(string text) => throw new NotSupportedException(PsDoc.NO_ENGINE);
        public void TextWriteFormat(string text) => throw new NotSupportedException(PsDoc.NO_ENGINE);
        public void TextWriteLns(string text) => throw new NotSupportedException(PsDoc.NO_ENGINE);
        public void TextEnd() => throw new NotSupportedException(PsDoc.NO_ENGINE);
        public void PutImageInline(string fileName) => throw new NotSupportedException(PsDoc.NO_ENGINE);
        public void DoPutImage(string fileName) => throw new NotSupportedException(PsDoc.NO_ENGINE);
        public void PushGraphicsState() => throw new NotSupportedException(PsDoc.NO_ENGINE);
        public void PopGraphicsState() => throw new NotSupportedException(PsDoc.NO_ENGINE);
        public void UserCommand(string command) => throw new NotSupportedException(PsDoc.NO_ENGINE);
    }
}
