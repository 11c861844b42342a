/*
 * Cell that reads the state history of an AnnotationMarkup held as its data, instead of holding a
 * value of its own. GetStatusHistory renders every history entry grouped by state model, and its
 * separator makes multi-line text for ToString or pipe-separated text for the summary. StateLatest
 * gives the newest state's UI text and drives filtering, sorting, equality and hashing. When the
 * recorded model is missing from the document, the code falls back to the preferred default model,
 * then to the built-in default key, then to an empty string.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Text;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Annotations.Status;

namespace Mirilix.Core.Application.MarkupList
{
    public class MarkupStatusHistoryDataItem : MarkupComboDataItem
    {
        // The data object is the markup to compute the value against and stringify

        public MarkupStatusHistoryDataItem(AnnotationMarkup pAnnotation, MarkupListColumnDefinition pColumn) : 
            base(pColumn)
        {
            // The single-argument base constructor sets no data and leaves the option list empty,
            // so GetChoices returns an empty list.
            Data = pAnnotation;
        }

        public override string ToString()
        {
            // Only the first character of Environment.NewLine is used, which is '\r' on Windows
            // and '\n' elsewhere.
            return GetStatusHistory(Environment.NewLine[0]);
        }

        public override string GetSummaryString(bool pIncludeFormatting = true, bool pIncludeUnits = true)
        {
            return GetStatusHistory('|');
        }

        public override object GetFilterObject()
        {
            return StateLatest;
        }

        public override string GetSortString()
        {
            return StateLatest;
        }

        /// <summary>
        /// Returns empty for a missing markup or a closed document. Otherwise it either gives the
        /// default state text or builds one formatted row per history entry, joined by pSeparator.
        /// </summary>
        private string GetStatusHistory(Char pSeparator)
        {
            AnnotationMarkup pMarkup = Data as AnnotationMarkup;
            if (pMarkup == null)
                return string.Empty;

            // Markup could possibly be disposed so we need to check the doc
            if (pMarkup.Document.IsClosed)
                return string.Empty;

            AnnotationText[] pStates = pMarkup.StateHistory;
            bool             anyMatch = false;

            if (pStates != null)
            {
                foreach (AnnotationText stateText in pStates)
                {
                    // One entry whose model the document still has is enough to take the
                    // full-history path; a missing key is expected to give null.
                    if (pMarkup.Document.StateModels[stateText.StateModel] != null)
                    {
                        anyMatch = true;
                        break;
                    }
                }
            }

            if (!anyMatch)
            {
                // If no entry has a known model, the preferred default model is tried first and
                // the built-in default key second.
                string     defaultModelKey = APreferences.Keg.DefaultStateModel;
                AStateModel pModel = pMarkup.Document.StateModels[defaultModelKey];
                if (pModel == null)
                {
                    pModel = pMarkup.Document.StateModels[APreferences.Keg.DefaultStateModel_Default];
                }

                if (pModel == null)
                    return string.Empty;

                // With no usable history the text is the model's default state, not an empty
                // string.
                return pModel.LookupUIText(pModel.DefaultState);
            }

            Dictionary<string, List<AnnotationText>> stateModelDict = new Dictionary<string, List<AnnotationText>>();

            // Groups entries by model key, keeping their history order within each group, and also
            // keeps keys the document lacks.
            foreach (AnnotationText stateText in pStates)
            {
                List<AnnotationText> groupedStateTexts = null;
                if (!stateModelDict.TryGetValue(stateText.StateModel, out groupedStateTexts))
                {
                    groupedStateTexts = new List<AnnotationText>();
                    stateModelDict[stateText.StateModel] = groupedStateTexts;
                }
                groupedStateTexts.Add(stateText);
            }
            
            StringBuilder returnString = new StringBuilder();

            bool firstRow = true;
            // Output follows the document's model order, not the history order, and groups whose
            // model the document lacks are skipped.
            foreach (AStateModel stateModel in pMarkup.Document.StateModels)
            {
                List<AnnotationText> stateTexts;
                if (stateModelDict.TryGetValue(stateModel.Key, out stateTexts))
                {
                    // Headers appear only when entries span more than one model key, and this
                    // count includes skipped keys. For example, history A:Open, B:Done, A:Closed
                    // with models ordered B then A and separator '|' gives "B" plus colon, "|",
                    // the Done row, "|", "A" plus colon, "|", the Open row, "|", then the Closed
                    // row.
                    if (stateModelDict.Count > 1)
                    {
                        if (!firstRow)
                        {
                            returnString.Append(pSeparator);
                        }
                        returnString.Append(stateModel.UIText + CoreLoc.Regional.StrColon);
                        returnString.Append(pSeparator);
                    }
                    for (int i = 0; i < stateTexts.Count; i++)
                    {
                        AnnotationText stateText = stateTexts[i];
                        string         stateName = stateModel.LookupUIText(stateText.State);
                        // StrSetByOnAt receives the state name, the entry title, the short date
                        // and the long time as arguments 0 to 3.
                        returnString.AppendFormat(CoreLoc.Translated.StrSetByOnAt,
                                                  stateName,
                                                  stateText.Title,
                                                  stateText.ModDate.ToShortDateString(),
                                                  stateText.ModDate.ToLongTimeString());
                        if (i != stateTexts.Count - 1)
                            returnString.Append(pSeparator);
                    }

                    firstRow = false;
                }
            }

            return returnString.ToString();
        }

        /// <summary>
        /// Like the history text, this falls back to the preferred default model, then to the
        /// built-in default key.
        /// </summary>
        public string StateLatest
        {
            get
            {
                AnnotationMarkup pMarkup = Data as AnnotationMarkup;
                // Unlike GetStatusHistory, this reads the markup without a null check or a
                // closed-document check.
                AnnotationText   pLast   = pMarkup.StateLatest;
                if (pLast is null || pMarkup.Document.StateModels[pLast.StateModel] == null)
                {
                    string     defaultModelKey = APreferences.Keg.DefaultStateModel;
                    AStateModel pModel = pMarkup.Document.StateModels[defaultModelKey];
                    if (pModel == null)
                        pModel = pMarkup.Document.StateModels[APreferences.Keg.DefaultStateModel_Default];
                    if (pModel == null)
                        return string.Empty;

                    return pModel.LookupUIText(pModel.DefaultState);
                }
                else
                {
                    // The latest entry's model is known here, so its state key is translated to
                    // that model's UI text.
                    return pMarkup.Document.StateModels[pLast.StateModel].LookupUIText(pLast.State);
                }
            }
        }

        /// <summary>
        /// Uses the same fallback as StateLatest, but a missing model yields an empty string. A
        /// real latest entry is formatted with its title and time in the same way as a history row.
        /// </summary>
        public string StateLatestWithAuthorAndTime
        {
            get
            {
                StringBuilder returnString = new StringBuilder();

                AnnotationMarkup pMarkup = Data as AnnotationMarkup;
                AnnotationText   pLast   = pMarkup.StateLatest;
                if (pLast is null || pMarkup.Document.StateModels[pLast.StateModel] == null)
                {
                    string     defaultModelKey = APreferences.Keg.DefaultStateModel;
                    AStateModel pModel = pMarkup.Document.StateModels[defaultModelKey];
                    if (pModel == null)
                        pModel = pMarkup.Document.StateModels[APreferences.Keg.DefaultStateModel_Default];
                    string      model  = pModel != null ? pModel.LookupUIText(pModel.DefaultState) : string.Empty;
                    returnString.Append(model);
                }
                else
                {
                    string stateName =
                        pMarkup.Document.StateModels[pLast.StateModel].LookupUIText(pLast.State);
                    returnString.AppendFormat(CoreLoc.Translated.StrSetByOnAt,
                                              stateName,
                                              pLast.Title,
                                              pLast.ModDate.ToShortDateString(),
                                              pLast.ModDate.ToLongTimeString());
                }

                return returnString.ToString();
            }
        }

        public override bool Equals(object o)
        {
            MarkupStatusHistoryDataItem status = o as MarkupStatusHistoryDataItem;
            if (status == null)
                return false;

            // Equality, hashing and ordering all use only StateLatest, so two markups with
            // different histories that end in the same state are equal.
            return StateLatest.Equals(status.StateLatest);
        }

        public override int CompareTo(object obj)
        {
            MarkupStatusHistoryDataItem otherMarkup = obj as MarkupStatusHistoryDataItem;
            if (otherMarkup == null)
                return -1;

            string thisState  = StateLatest;
            string otherState = otherMarkup.StateLatest;
            // Empty states sort after non-empty ones, and two empty states are equal.
            if (string.IsNullOrEmpty(thisState))
                return string.IsNullOrEmpty(otherState) ? 0 : 1;

            if (string.IsNullOrEmpty(otherState))
                return -1;

            // State names are ordered by culture-sensitive string comparison.
            return thisState.CompareTo(otherState);
        }

        public override int GetHashCode()
        {
            return StateLatest.GetHashCode();
        }
    }
}
