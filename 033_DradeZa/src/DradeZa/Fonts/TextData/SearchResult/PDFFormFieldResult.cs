/*
 * Finds a search term inside a form field's text and reports where it matched. The constructor
 * builds one string from the page prefix, the field's full name in parentheses and the field's
 * text, then searches only after the name part. ResultString rebuilds the same string, so
 * MatchStart and MatchLength index into it. GetSearchText picks the text according to the kind of
 * field.
 */
using DradeZa.Annotations;
using DradeZa.Forms;
using System;
using System.Drawing;
using System.Text;

namespace DradeZa.Fonts.TextData.SearchResult
{
  public class PDFFormFieldResult : APDFSearchResult
  {
    private AnnotationWidget widget;
    private int start;
    private int length;

    public PDFFormFieldResult(Page pPage, DradeZa.Annotations.AnnotationWidget pWidget, 
        string pText, bool pCaseSensitive) : 
        base (pPage)
    {
      widget = pWidget;

      // Index just past "(name) ". With page prefix P and field name a.b it is P.Length + 6, so a
      // term that appears only in the prefix or the name is not found.
      int prefixBoundary;

      string source = buildResultString(out prefixBoundary);

      // Lowercasing both sides makes the search case-insensitive, and the position found is then
      // used against the original-case ResultString.
      if (!pCaseSensitive)
      {
        source = source.ToLower();
        pText = pText.ToLower();
      }

      start = source.IndexOf(pText, prefixBoundary);
      length = pText.Length;

      // A miss is reported as an empty span at 0 rather than as -1.
      if (start < 0)
      {
        start = 0;
        length = 0;
      }
    }

    public DradeZa.Annotations.AnnotationWidget Widget
    {
      get
      {
        return widget;
      }
    }

    public override RectangleF GetBounds()
    {
      return widget.Rect;
    }

    /// <summary>
    /// Gets the start, in characters, of a text match.
    /// </summary>
    public override int MatchStart
    {
      get
      {
        return start;
      }
    }

    /// <summary>
    /// Gets the length, in characters, of the matched text.
    /// </summary>
    public override int MatchLength
    {
      get
      {
        return length;
      }
    }

    public override string ResultString
    {
      get
      {
        // The string is rebuilt on each call from the widget's current field, and the boundary is
        // not needed here.
        int dummy;
        return buildResultString(out dummy);
      }
    }

    private string buildResultString(out int pPrefixBoundary)
    {
      StringBuilder sb = new StringBuilder();
      sb.Append(PagePrefix);

      AcroFormField field = widget.FormField;

      sb.Append('(');
      sb.Append(field.NameFull);
      sb.Append(") ");

      pPrefixBoundary = sb.Length;

      string text = GetSearchText(field);
      if (text != null)
      {
        // Replacing one char with another keeps the length, so match positions stay aligned. List
        // box selections joined with '\r' therefore read as space-separated.
        sb.Append(text.Replace('\r', ' '));
      }

      return sb.ToString();
    }

    public static string GetSearchText(AcroFormField pField)
    {
      if (pField is AcroFormFieldText)
      {
        AcroFormFieldText field = pField as AcroFormFieldText;
        return field.Value;
      }
      else if (pField is AcroFormFieldChoiceComboBox)
      {
        AcroFormFieldChoiceComboBox field = pField as AcroFormFieldChoiceComboBox;
        // Typed custom text takes precedence over the first selected option.
        if (field.CustomText != null)
        {
          return field.CustomText;
        }

        var selected = field.SelectedItems;
        if (selected != null && (selected.Count > 0))
        {
          return selected[0].Option;
        }
      }
      else if (pField is AcroFormFieldChoiceListBox)
      {
        AcroFormFieldChoiceListBox field = pField as AcroFormFieldChoiceListBox;

        var selected = field.SelectedItems;
        int items = selected.Count;

        if (items > 0)
        {
          StringBuilder b = new StringBuilder();

          for (int selection = 0; selection < items; selection++)
          {
            AcroFormFieldChoiceListBox.ChoiceOptionItem o = selected[selection];
            b.Append(o.Option);
            if (selection < (items - 1))
            {
              // The '\r' separator goes only between selections, not after the last one.
              b.Append('\r');
            }
          }

          return b.ToString();
        }
      }
      else if (pField is AcroFormFieldButtonPushbutton)
      {
        var widget = pField.Widget;
        if (widget != null)
        {
          return widget.CaptionNormal;
        }
      }
      else if (pField is AcroFormFieldButtonCheckBox)
      {
        AcroFormFieldButtonCheckBox field = pField as AcroFormFieldButtonCheckBox;
        return field.Value;
      }

      // Other field kinds, or cases with nothing to show, give null, and buildResultString then
      // appends no text.
      return null;
    }
  }
}
