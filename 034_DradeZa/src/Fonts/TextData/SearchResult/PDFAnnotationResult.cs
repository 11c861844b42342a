/*
 * Describes a search match found in a markup annotation rather than in page text. The constructor
 * builds the preview through ResultString and then looks for the searched text in it to set the
 * match span. The preview is the page prefix, the subject in parentheses, an optional label and
 * the contents flattened to one line. GetBounds gives the annotation's rectangle, or the box
 * around its whole group when it is grouped. ResultString is rebuilt from the annotation on every
 * read, so it always reflects the annotation's current subject, label and contents.
 */
using System;
using System.Text;

using DradeZa.Annotations;
using Mirilix.Core.Graphics;
using Mirilix.Fonts;

namespace DradeZa.Fonts.TextData.SearchResult
{
    public class PDFAnnotationResult : APDFSearchResult
    {
        private AnnotationMarkup m_oAnnMarkup;
        private int m_iStartPos, m_iLength;

        public PDFAnnotationResult(Page pPage, AnnotationMarkup pAnnMarkup, string pText, bool pCaseSensitive)
            : base(pPage)
        {
            // Must be assigned before ResultString is read below, because that getter reads
            // everything from the annotation.
            m_oAnnMarkup = pAnnMarkup;

            // Computing m_iStartPos and m_iLength
            string resStr = ResultString;
            // Both strings are lowered so the search ignores case; the lowered copy is used only
            // to find positions and is not stored.
            if (!pCaseSensitive)
            {
                resStr = resStr.ToLower();
                pText = pText.ToLower();
            }

            // The page prefix is not searched, so the search starts after it. The subject is
            // searched, so a match can fall there.
            m_iStartPos = resStr.IndexOf(pText, Math.Min(PagePrefix.Length, resStr.Length));
            m_iLength = pText.Length;

            //This can happen when using true holistic
            if (m_iStartPos < 0)
            {
                // When nothing is found, an empty span at the start is stored instead of a
                // negative index, so MatchStart is never below zero.
                m_iStartPos = 0;
                m_iLength = 0;
            }
        }

        public override BBRectangleF GetBounds()
        {
            if (m_oAnnMarkup.IsGrouped)
            {
                AnnotationMarkup oRoot = m_oAnnMarkup;
                // A grouped child is replaced by its parent so that the box covers the whole
                // group, whichever member matched.
                if (oRoot.IsGroupedChild)
                {
                    oRoot = oRoot.GroupParent as AnnotationMarkup;
                }
                return Annotation.FindBoundingBoxControlPoints(oRoot.GetGroup());
            }
            else
            {
                return m_oAnnMarkup.Rect;
            }

        }

        public Annotation Annotation
        {
            get
            {
                return m_oAnnMarkup;
            }
        }

        public override int MatchStart
        {
            get
            {
                return m_iStartPos;
            }
        }

        public override int MatchLength
        {
            get
            {
                return m_iLength;
            }
        }

        public override string ResultString
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                sb.Append(PagePrefix);

                string sSubject = m_oAnnMarkup.Subject; // e.g. "Sticky Note"
                if (m_oAnnMarkup.IsGroupedChild)
                {
                    // Grouped children show their parent's subject, which keeps the preview in
                    // line with GetBounds, since that also works from the parent.
                    sSubject = (m_oAnnMarkup.GroupParent as AnnotationMarkup).Subject;
                }
                sb.Append('(');
                sb.Append(sSubject);
                sb.Append(") ");

                bool bLabelAppended = false;
                if ((m_oAnnMarkup.SupportedProperties & AnnotationPropertyEnu.Label) == AnnotationPropertyEnu.Label)
                {
                    // Don't consider Label if it's not supported as a property in this annotation
                    string sLabel = m_oAnnMarkup.Label;
                    if (!string.IsNullOrEmpty(sLabel))
                    {
                        bLabelAppended = true;
                        sb.Append(sLabel);
                    }
                }

                string sContent = m_oAnnMarkup.Contents; // e.g. "What's for lunch?"
                if (sContent != null)
                {
                    // The space separates label and contents only when both are present, so a
                    // preview without a label has no stray leading space.
                    if (bLabelAppended)
                    {
                        sb.Append(' ');
                    }
                    sb.Append(CharCatalog.MultilineToOneline(sContent));
                }

                return sb.ToString();
            }
        }


    }
}
