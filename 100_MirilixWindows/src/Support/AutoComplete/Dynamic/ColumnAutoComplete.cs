/*
 * Offers completions for a column reference typed after the last "<<" in a text box, built from
 * the active document's column names wrapped as <<name>>.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DradeZa.Annotations;

namespace Mirilix.Windows.Support.AutoComplete.Dynamic
{
  using Redline = Mirilix.Framework.Redline;

  public class ColumnAutoComplete : IDynamicAutoCompleteComponent
  {
    public IEnumerable<string> GetAutoCompletes(string textBoxText = "")
    {
      // For text "Total <<Wi", lastLt is 6 and the partial is "<<Wi"; a column Width gives
      // "<<Width>>", which matches and is returned as "Total <<Width>>". Text without "<<" yields
      // an empty array.
      var lastLt = textBoxText.LastIndexOf("<<", StringComparison.Ordinal);
      if (lastLt != -1)
      {
        string partialColumnName = textBoxText.Substring(lastLt);

        return GetWrappedColumnNames(Redline.Core.ActiveDocument).Where(a => a.StartsWith(partialColumnName)).Select(str => textBoxText.Substring(0, lastLt) + str);
      }

      return Array.Empty<string>();
    }

    IEnumerable<string> GetWrappedColumnNames(DradeZa.Document doc)
    {
      return GetColumnNames(doc).Select(str => "<<" + str + ">>");
    }

    IEnumerable<string> GetColumnNames(DradeZa.Document doc)
    {
      return MarkupData.GetColumnNames(doc, true);
    }
  }
}
