/*
 * Describes a search match found in the value of a form field shown by a widget. GetResultString
 * builds the preview from the page prefix, the field's full name in parentheses and the field's
 * searchable text, and it reports where that text begins. The constructor searches only from that
 * mark, so the page prefix and the field name never produce a match. GetSearchText picks the text
 * by field type and is public static, so it can be used on a field without creating a result.
 * GetBounds is the widget's rectangle.
 */
using System;
using System.Collections.Generic;
using System.Text;

using DradeZa.Annotations;
using DradeZa.Forms;
using Mirilix.Core.Graphics;
using Mirilix.Fonts;

namespace DradeZa.Fonts.TextData.SearchResult
{
    public class PDFFormFieldResult:APDFSearchResult
    {
        private AnnotationWidget m_oWidget;
        private int m_iStartPos, m_iLength;

        public PDFFormFieldResult(Page pPage, AnnotationWidget pWidget, string pText, bool pCaseSensitive)
            : base(pPage)
        {
            m_oWidget = pWidget;

            // Computing m_iStartPos and m_iLength
            int iBeginMark;
            // For example, page label 3, field Name.First and value Bob give the string (p.3)
            // (Name.First) Bob with a begin mark of 19, so a case-insensitive search for bob sets
            // the start to 19 and the length to 3.
            string resStr = GetResultString(out iBeginMark);
            if (!pCaseSensitive)
            {
                resStr = resStr.ToLower();
                pText = pText.ToLower();
            }

            // An empty search text makes IndexOf return the begin mark itself, giving an empty
            // span right after the field name.
            m_iStartPos = resStr.IndexOf(pText, iBeginMark);
            m_iLength = pText.Length;

            if (m_iStartPos < 0)
            {
                // When the text is not found, an empty span at 0 is stored rather than -1.
                m_iStartPos = 0;
                m_iLength = 0;
            }
        }

        public AnnotationWidget Widget
        {
            get
            {
                return m_oWidget;
            }
        }

        public override BBRectangleF GetBounds()
        {
            return m_oWidget.Rect;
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
                int iBeginMark;
                // The begin mark is only needed by the constructor and is discarded here.
                return GetResultString(out iBeginMark);
            }
        }

        private string GetResultString(out int pBeginMark)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(PagePrefix);

            AcroFormField oFormField = m_oWidget.FormField;
            sb.Append('(');
            sb.Append(oFormField.NameFull);
            sb.Append(") ");

            // This is recorded before the value is appended, so it is the offset of the value's
            // first character.
            pBeginMark = sb.Length;

            // List box selections come back joined by carriage returns, and the replacement below
            // turns those into spaces.
            string str = GetSearchText(oFormField);
            if (str != null)
            {
                // Some fields (e.g. multi-line, scrollable text fields) may contain new lines.
                // We want a flattened representation for search result previews, and cannot use
                // the AnnotationMarkup's CharCreator because that relies on there being a
                // FontResource and a list of TextData, neither of which are applicable for form
                // fields.
                str = str.Replace('\r', ' ');
                sb.Append(str);
            }

            return sb.ToString();
        }

        public static string GetSearchText(AcroFormField pField)
        {
            // The types are tested in this order and the first one that fits decides; any other
            // field type falls through to null, which leaves the preview ending after the name.
            if (pField is AcroFormFieldText)
            {
                return (pField as AcroFormFieldText).Value;
            }
            else if (pField is AcroFormFieldChoiceComboBox)
            {
                // If custom text is allowed (and any custom text was entered), use that if possible
                AcroFormFieldChoiceComboBox oCombo = pField as AcroFormFieldChoiceComboBox;
                // Custom text wins even when items are also selected; otherwise only the first
                // selected item is used, and an empty or missing selection gives null.
                if (oCombo.CustomText != null)
                {
                    return oCombo.CustomText;
                }
                else if (oCombo.SelectedItems is List<AcroFormFieldChoice.ChoiceOptionItem>)
                {
                    List<AcroFormFieldChoice.ChoiceOptionItem> oSelected = oCombo.SelectedItems;
                    if (oSelected.Count > 0)
                    {
                        return oSelected[0].Option;
                    }
                }
            }
            else if (pField is AcroFormFieldChoiceListBox)
            {
                List<AcroFormFieldChoice.ChoiceOptionItem> oSelected = (pField as AcroFormFieldChoiceListBox).SelectedItems;
                int nCount = oSelected.Count;
                if (nCount > 0)
                {
                    StringBuilder oSb = new StringBuilder();
                    // Every selected option is included, with a carriage return between each pair
                    // and none after the last, so options A and B give A\rB.
                    for(int i = 0; i < nCount; i++)
                    {
                        AcroFormFieldChoice.ChoiceOptionItem oOption = oSelected[i];
                        oSb.Append(oOption.Option);
                        if (i < nCount - 1)
                        {
                            oSb.Append('\r');
                        }
                    }
                    return oSb.ToString();
                }
            }
            else if (pField is AcroFormFieldButtonPushbutton)
            {
                // A push button is searched by its widget's normal caption, and it yields null
                // when it has no widget.
                AnnotationWidget oWidget = pField.Widget;
                if (oWidget != null)
                {
                    return oWidget.CaptionNormal;
                }
            }
            else if (pField is AcroFormFieldButtonCheckBox)
            {
                return (pField as AcroFormFieldButtonCheckBox).Value;
            }
            return null;
        }
    }
}
