/*
 * Copies custom column definitions from a source document into a destination and moves each copied
 * markup's column values to the destination's column positions. Source columns are matched to
 * destination columns by name and type; unmatched ones are appended as new columns. Then, for
 * every page pair in the map that was actually copied, destination annotations are paired with
 * source annotations by NameID. Their legend keys are remapped, and their column data is rewritten
 * from the source row.
 */
using DradeZa.Annotations;
using DradeZa.Legend;
using DradeZa.Columns;
using DradeZa.PDFTypes;
using System.Collections.Generic;
using System.Linq;

namespace DradeZa
{
  public static class MergeCustomColumns
  {
    public static void Merge(Document destDoc, Document sourceDoc, UpdateHyperlinkPageMap mapSourcePageToNewPage)
    {
      BSIColumns destBSIColumns = destDoc.DocCatalog.BSIColumns;
      BSIColumns srcBSIColumns = sourceDoc.DocCatalog.BSIColumns;

      // If source doesn't have columns, no further work needed.
      if (srcBSIColumns == null)
        return;

      var columnsToAdd = new List<BSIColumnItem>();
      var columnTransfers = new List<ColumnTransfer>();
      foreach (BSIColumnItem srcColumn in srcBSIColumns)
      {
        // Destination should have a BSIColumns dictionary created.
        if (destBSIColumns == null)
        {
          // The new dictionary stays empty during this loop, because additions happen afterwards,
          // so each later source column also fails the lookup and is queued for adding.
          destBSIColumns = destDoc.DocCatalog.CreateBSIColumns();
          columnsToAdd.Add(srcColumn);
          continue;
        }

        // This column item already exists in the destination.
        BSIColumnItem destColumnFound = destBSIColumns.FirstOrDefault(col => (col.Name == srcColumn.Name && col.Type == srcColumn.Type));
        if (destColumnFound == null)
        {
          columnsToAdd.Add(srcColumn);
          continue;
        }

        columnTransfers.Add(new ColumnTransfer (destColumnFound, srcColumn));
      }

      if (!columnsToAdd.Any() && !columnTransfers.Any())
        return;

      var newColumns = new List<ColumnTransfer>();
      foreach (BSIColumnItem srcColumn in columnsToAdd)
      {
        Dictionary<string, string> data = srcColumn.GetData();
        // Each new column gets the current count as its display order, so with 3 destination
        // columns the added ones take orders 3, 4 and so on.
        data["DisplayOrder"] = destBSIColumns.Count.ToString();
        BSIColumnItem destColumn = destBSIColumns.Add(data);
        newColumns.Add(new ColumnTransfer(destColumn, srcColumn));
      }

      // ColumnTransfer has no equality override, so Union removes nothing and just concatenates
      // new and matched transfers.
      List<ColumnTransfer> columnTransfersToProcess = newColumns.Union(columnTransfers).ToList();

      // Now deal with the markups on each page
      foreach (KeyValuePair<Page, Page> pair in mapSourcePageToNewPage)
      {
        Page page = pair.Key;      // source document
        Page newPage = pair.Value; // updated document

        // If page wasn't copied, nothing to do.
        if (page == newPage)
          continue;

        page.Annotations.Load(true, true);
        newPage.Annotations.Load(true, true);

        // Find markups in the page
        var markupsForNameId = new Dictionary<string, Annotation>();
        foreach (Annotation annotation in page.Annotations)  // annotations from source document page
        {
          // When several source annotations share a NameID, only the first is used.
          if (!markupsForNameId.ContainsKey(annotation.NameID))
            markupsForNameId.Add(annotation.NameID, annotation);
        }

        foreach (Annotation annotation in newPage.Annotations)
        {
          // Change notification is switched off during the rewrite and restored in the finally
          // block, even on continue or exception.
          bool storeNotifyAnnotationChange = annotation.NotifyAnnotationChange;
          try
          {
            annotation.NotifyAnnotationChange = false;

            // need to update Additional keys before calling Edit, else Edit will automatically call BSI Rebuild of LegendMarkup
            if (MarkupLegend.IsMarkupLegend(annotation))
            {
              var legendMarkup = new MarkupLegend(annotation as AnnotationBRXStamp);
              // Each legend key equal to a source column's serialization key becomes the new
              // column's key; keys with no match are kept unchanged.
              IEnumerable<string> mappedKeys = legendMarkup.AdditionalDataKeys.Select(key =>
              {
                var ct = columnTransfersToProcess.FirstOrDefault(ct2 => ct2.SrcColumn.SerializationKey == key);
                return ct == null ? key : ct.NewColumn.SerializationKey;
              });
              legendMarkup.SetAdditionalKeysUnsafe(mappedKeys.ToList());
              legendMarkup.UpdateDict(MarkupLegend.UpdateOptions.LegendMarkupsAreUninitialized);
            }

            Annotation markupSource;
            if (!markupsForNameId.TryGetValue(annotation.NameID, out markupSource))
              continue;
            // A null row means the source markup carries no column data, so the destination markup
            // is left untouched.
            List<string> rowData = markupSource.GetBSIColumnData(srcBSIColumns);

            // The source annotation doesn't apply any BSIColumns to this markup.
            if (rowData == null)
              continue;

            annotation.Edit();
            // Slots at every source column's display order are blanked first, so no stale source
            // value is left behind.
            foreach (ColumnTransfer columnTransfer in columnTransfersToProcess)
              annotation.SetBSIColumnDataUnsafe(columnTransfer.SrcColumn.DisplayOrder, "");

            foreach (ColumnTransfer columnTransfer in columnTransfersToProcess)
            {
              BSIColumnItem newColumn = columnTransfer.NewColumn;
              BSIColumnItem srcColumn = columnTransfer.SrcColumn;

              // Source orders outside the row are skipped. For example, a source column at order 1
              // mapped to a new column at order 4 copies rowData[1] into slot 4.
              if (srcColumn.DisplayOrder < 0 || srcColumn.DisplayOrder >= rowData.Count)
                continue;
              string column = rowData.ElementAt(srcColumn.DisplayOrder);
              annotation.SetBSIColumnDataUnsafe(newColumn.DisplayOrder, column);
            }
            // Rebuild closes the Edit started above, after all column values are set.
            annotation.Rebuild();
          }
          finally
          {
            annotation.NotifyAnnotationChange = storeNotifyAnnotationChange;
          }
        }
      }
    }

    private class ColumnTransfer
    {
      public BSIColumnItem NewColumn;
      public BSIColumnItem SrcColumn;
      public ColumnTransfer(BSIColumnItem newColumn, BSIColumnItem srcColumn)
      {
        NewColumn = newColumn;
        SrcColumn = srcColumn;
      }
    };
  }
}
