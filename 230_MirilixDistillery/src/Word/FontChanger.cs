/*
 * A DocumentVisitor that sets horizontal character scaling to WidthScalingPercent on each font it
 * visits: runs, field start, separator and end, footnote ends, form fields, special characters and
 * paragraph marks. Each visit returns Continue, so one Accept call covers the whole node tree. A
 * new instance has WidthScalingPercent at 0, so callers set it before Accept.
 */
using Aspose.Words;
using Aspose.Words.Fields;
using Aspose.Words.Notes;

namespace Mirilix.Distillery.Word
{
    public class FontChanger : DocumentVisitor
    {

        public int WidthScalingPercent { get; set; }

        public override VisitorAction VisitFieldEnd(FieldEnd fieldEnd)
        {
            ChangeFontScaling(fieldEnd.Font);
            return VisitorAction.Continue;
        }

        public override VisitorAction VisitFieldSeparator(FieldSeparator fieldSeparator)
        {
            ChangeFontScaling(fieldSeparator.Font);
            return VisitorAction.Continue;
        }

        public override VisitorAction VisitFieldStart(FieldStart fieldStart)
        {
            ChangeFontScaling(fieldStart.Font);
            return VisitorAction.Continue;
        }

        public override VisitorAction VisitFootnoteEnd(Footnote footnote)
        {
            ChangeFontScaling(footnote.Font);
            return VisitorAction.Continue;
        }

        public override VisitorAction VisitFormField(FormField formField)
        {
            ChangeFontScaling(formField.Font);
            return VisitorAction.Continue;
        }

        public override VisitorAction VisitParagraphEnd(Paragraph paragraph)
        {
            // The paragraph mark has a font of its own, apart from the runs, and it is scaled too
            // so the line metrics stay consistent.
            ChangeFontScaling(paragraph.ParagraphBreakFont);
            return VisitorAction.Continue;
        }

        public override VisitorAction VisitRun(Run run)
        {
            ChangeFontScaling(run.Font);
            return VisitorAction.Continue;
        }

        public override VisitorAction VisitSpecialChar(SpecialChar specialChar)
        {
            ChangeFontScaling(specialChar.Font);
            return VisitorAction.Continue;
        }

        private void ChangeFontScaling(Font font)
        {
            // Null fonts are skipped, so nodes without one do not stop the traversal.
            if (font != null)
            {
                font.Scaling = WidthScalingPercent;
            }
        }
    }
}
