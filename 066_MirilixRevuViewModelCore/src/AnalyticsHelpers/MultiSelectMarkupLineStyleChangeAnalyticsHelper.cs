/*
 * Logs one analytics event for each distinct mix of annotation type, line-style name, markup
 * class, line-style source and change origin among the selected markups, along with how many
 * markups share that mix. Each markup is turned into an anonymous record, and the records are
 * grouped on all five fields and counted. Each group becomes a "ChangedMarkupLineStyle" event in
 * the Markups category. The static batch id ties together all events from one call and is advanced
 * afterwards, so the next call starts a new batch.
 */
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Utilities.Collections;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Revu.Model.Core.Enums.Annotations;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Types.Core.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.AnalyticsHelpers
{
  /// <summary>
  /// Helper that contains custom analytic event for a multi-select markup line style change.
  /// </summary>
  public class MultiSelectMarkupLineStyleChangeAnalyticsHelper
  {
    #region Constructor

    /// <summary>
    /// The default constructor
    /// </summary>
    public MultiSelectMarkupLineStyleChangeAnalyticsHelper()
    { }

    #endregion Constructor

    #region Public Methods

    /// <summary>
    /// Logs multi-select change of markup line style
    /// </summary>
    /// <param name="markups">All selected markups</param>
    /// <param name="lineStyle">The new line style applied.</param>
    /// <param name="lineStyleChangedFrom">The source from where markup line style changed.</param>
    public static void LogMultiSelectLineStyleChange(IEnumerable<IAnnotationMarkupModel> markups,
      ILineStyle lineStyle, string lineStyleChangedFrom)
    {
      // A null or empty selection returns before any event is tracked, and the batch id is left
      // unchanged.
      if (markups.IsNullOrEmpty())
      {
        return;
      }

      // Line style, source and change origin come from the parameters, so they are the same for
      // every markup, and groups differ only by annotation type and markup class; for example,
      // three markups of one type and class plus one of another give two groups with Count 3 and
      // Count 1.
      var markupGroup = markups.Select(m => new
      {
        AnnotationType = m.AnnotationType,
        LineStyle = lineStyle.AnalyticsLineStyleString,
        MarkupClass = MarkupAnalyticsHelper.GetMarkupClass(m),
        LineStyleSource = MarkupAnalyticsHelper.GetLineStyleSource(lineStyle),
        LineStyleChangedFrom = lineStyleChangedFrom
      }).GroupBy(m => new
      {
        AnnotationType = m.AnnotationType,
        LineStyle = m.LineStyle,
        MarkupClass = m.MarkupClass,
        LineStyleSource = m.LineStyleSource,
        LineStyleChangedFrom = m.LineStyleChangedFrom
      }).Select(g => new
      {
        AnnotationType = g.Key.AnnotationType,
        LineStyle = g.Key.LineStyle,
        MarkupClass = g.Key.MarkupClass,
        LineStyleSource = g.Key.LineStyleSource,
        LineStyleChangedFrom = g.Key.LineStyleChangedFrom,
        Count = g.Count()
      });

      // The query is deferred, so the projection, grouping and counting run when this loop
      // enumerates it.
      foreach (var groupedMarkup in markupGroup)
      {
        // Every group in one call carries the same current batch id, so the events can be joined
        // back into one multi-select change.
        var keyValuePairs = new[]
        {
          new KeyValuePair<string, string>("evName", "ChangedMarkupLineStyle"),
          new KeyValuePair<string, string>(BATCH_ID, _batchId.ToString()),
          new KeyValuePair<string, string>(BATCH_MARKUP_TYPE, groupedMarkup.AnnotationType.ToString()),
          new KeyValuePair<string, string>(BATCH_LINESTYLE_NAME, groupedMarkup.LineStyle),
          new KeyValuePair<string, string>(BATCH_MARKUP_CLASS, groupedMarkup.MarkupClass),
          new KeyValuePair<string, string>(BATCH_LINESTYLE_SOURCE, groupedMarkup.LineStyleSource),
          new KeyValuePair<string, string>(BATCH_LINESTYLE_CHANGEDFROM, groupedMarkup.LineStyleChangedFrom),
          new KeyValuePair<string, string>(BATCH_COUNT, groupedMarkup.Count.ToString())
        };

        // One event is tracked for each group, not for each markup.
        UtilitiesFactory.Worker.GetAnalytics()
          .EventTrack(AnalyticsCategory.Markups, keyValuePairs);
      }

      // Only adding a Batch Id when there are markups affected.
      if (markupGroup.Any())
      {
        // Advanced only after all groups are logged; because the selection is non-empty here, each
        // markup yields a group and this branch is always taken.
        _batchId++;
      }
    }

    #endregion

    #region Private Constants

    /// <summary>
    /// Property keys for the event's key-value pairs; "evName" is written inline and is not one of
    /// these constants.
    /// </summary>
    private const string BATCH_ID = "batch_id";
    private const string BATCH_MARKUP_TYPE = "batch_markup_type";
    private const string BATCH_LINESTYLE_NAME = "batch_linestyle_name";
    private const string BATCH_MARKUP_CLASS = "batch_markup_class";
    private const string BATCH_LINESTYLE_SOURCE = "batch_linestyle_source";
    private const string BATCH_LINESTYLE_CHANGEDFROM = "batch_linestyle_changedfrom";
    private const string BATCH_COUNT = "batch_count";

    #endregion

    #region Member Variables

    // A unique Batch Id for the multi-select operation.
    private static int _batchId = 1;

    #endregion
  }
}
