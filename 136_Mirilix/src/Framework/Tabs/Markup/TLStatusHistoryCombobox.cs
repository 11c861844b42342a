namespace Mirilix.Framework.Tabs.Markup
{
    using DradeZa.Annotations;
    using DradeZa.Annotations.Status;
    using Mirilix.Utilities.GUI.Support;
    using Mirilix.Utilities.GUI.TreeListView;
    using System;
    using Mirilix.Utilities;
    using System.Diagnostics;
    using System.Drawing;
    using System.Drawing.Text;
    using System.Windows.Forms;
    using System.Collections.Generic;
    using System.Text;
    using Mirilix.Windows.PDF;
    using Mirilix.Utilities.GUI;
    using DradeZa;


    /// <summary>
    /// This a TreeList subItem that reports StateHistory of an annot
    /// </summary>
    public class TLStatusHistoryCombobox : ATLSubItem
    {
        #region Member Variables

        /// <summary>
        /// Annot being managed
        /// </summary>
        private AnnotationMarkup m_pAnnMarkup;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pAnnMarkup">Annot being managed</param>
        public TLStatusHistoryCombobox(AnnotationMarkup pAnnMarkup)
        {
            m_pAnnMarkup = pAnnMarkup;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Set the object to be readonly
        /// </summary>
        public void SetReadonly()
        {
            m_bReadOnly = true;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Returns the height of this
        /// </summary>
        public override int Height
        {
            get
            {
                string sDisplayStr = DisplayString();
                // A single line is shown at the standard row height; only text with carriage
                // returns, meaning history entries were joined with '\r', is measured against the
                // current width.
                if (sDisplayStr.IndexOf('\r') < 0)
                    return m_oTLView.StandardTextHeight;

                Size textSize = DrawingUtil.MeasureText(m_oParent.Font, sDisplayStr, Width);
                // The border is added on both top and bottom, so the row is the text height plus
                // twice the border.
                return textSize.Height + (2 * DrawingUtil.TEXT_BORDER);
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Returns the preferred width of this strubItem
        /// </summary>
        /// <returns>(Preferred) Width of the subitem</returns>
        public override int GetPreferredWidth()
        {
            // The width comes from the same '\r'-joined string that Paint draws, so it accounts
            // for every history line rather than only the latest state.
            Size textSize = DrawingUtil.MeasureText(m_oTLView.Font, DisplayString(), Width);
            return textSize.Width;
        }

        /// <summary>
        /// Paints the subitem on the graphics device in the popup window
        /// </summary>
        /// <param name="g">The graphics device to paint on</param>
        /// <param name="pRectangle">The rectangle to paint in</param>
        /// <param name="pForeColor">Recommended fore color</param>
        /// <param name="pActive">Is the subitem active</param>
        /// <param name="pAllowMultiline">Is multiline text allowed</param>
        public override void PaintPopup(Graphics g, Rectangle pRectangle, Color pForeColor, bool pActive, bool pAllowMultiline)
        {
            // The popup shows only the latest state and not the full history, so a popup never has
            // to grow for a long history.
            string sDisplayStr = StateLatest;

            DrawingUtil.DrawText(g, m_oParent.Font, sDisplayStr, pRectangle, pForeColor, true, false);
        }

        /// <summary>
        /// Paints the subitem on the graphics device
        /// </summary>
        /// <param name="g">The graphics device to paint on</param>
        /// <param name="pActive">Whether or not the item is active</param>
        public override void Paint(Graphics g, bool pActive)
        {
            string sDisplayStr = DisplayString();
            if (!string.IsNullOrEmpty(sDisplayStr))
            {
                Rectangle bounds = Rectangle;
                // The last argument is true only when the parent row is not at standard height, so
                // text is laid out over several lines only when the row has room for them.
                DrawingUtil.DrawText(g, m_oTLView.Font, sDisplayStr, bounds, m_oParent.GetTextColor(pActive), true, !m_oParent.IsStandardHeight);
            }
        }

        /// <summary>
        /// Returns a string with the display name state model and EventLog name for each item in the StateHistory
        /// </summary>
        /// <returns></returns>
        public string DisplayString()
        {
            // A group header represents several annotations, so it shows only the latest state
            // instead of one annotation's history.
            if (IsGroupHeader)
                return StateLatest;

            return GetTextSummaryString('\r');
        }

        /// <summary>
        /// Returns a string about the latest state in the state history and who set it.
        /// </summary>
        /// <returns></returns>
        public override string GetSummaryString(bool pIncludeFormatting = true)
        {
            // Summaries must stay on one line, so history entries are joined with '|' instead of
            // '\r'.
            return GetTextSummaryString('|');
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>
        /// A string that represents the current object.
        /// </returns>
        public override string ToString()
        {
            return DisplayString();
        }

        /// <summary>
        /// Returns a string that is used as the caption within the the treelistview when summarizing subitems
        /// </summary>
        /// <returns></returns>
        public override string GetCaptionString()
        {
            return StateLatest;
        }

        /// <summary>
        /// Retrieves the a summary string of the state history for this subitem
        /// </summary>
        /// <param name="pOfflineSeparator">This seperator will be used to seperate the state history when it is not connected to studio</param>
        /// <returns>
        /// Summary of the historical events in the StateHistory
        /// </returns>
        private string GetTextSummaryString(char pOfflineSeparator)
        {
            // Nothing is read from a closed document; the result is then empty.
            if (m_pAnnMarkup.Document.IsClosed)
                return string.Empty;

            //check if any of the state models are present, otherwise use the old offline way for displaying state history...
            AnnotationText[] stateHistory = m_pAnnMarkup.StateHistory;
            // Despite its name, this flag becomes true as soon as any single history entry's state
            // model is found in the document, not when all of them are.
            bool bAllPresent = false;
            if (stateHistory != null)
            {
                foreach (AnnotationText stateText in stateHistory)
                {
                    AStateModel assModel = m_pAnnMarkup.Document.StateModels[stateText.StateModel];
                    if (assModel != null)
                    {
                        bAllPresent = true;
                        break;
                    }
                }
            }

            // This branch also covers a null or empty history. It shows the default state of the
            // preferred default model, falls back to the built-in default key, and gives an empty
            // string if neither model exists.
            if (!bAllPresent)
            {
                //offlinemode... don't be afraid..just retrieve the default state model.
                string sDefaultStateModelKey = APreferences.Keg.DefaultStateModel;
                AStateModel assDef = m_pAnnMarkup.Document.StateModels[sDefaultStateModelKey];
                if (assDef == null)
                    assDef = m_pAnnMarkup.Document.StateModels[APreferences.Keg.DefaultStateModel_Default];

                string sText = assDef != null ? assDef.LookupUIText(assDef.DefaultState) : string.Empty;
                return sText;
            }

            //dictionary to map state model keys to the history it represents.
            Dictionary<string, List<AnnotationText>> stateHistoryMap = new Dictionary<string, List<AnnotationText>>();
            foreach (AnnotationText stateText in stateHistory)
            {
                List<AnnotationText> list;
                if (!stateHistoryMap.TryGetValue(stateText.StateModel, out list))
                {
                    list = new List<AnnotationText>();
                    stateHistoryMap[stateText.StateModel] = list;
                }
                list.Add(stateText);
            }

            StringBuilder sb = new StringBuilder();

            bool bFirst = true;
            // Groups are written in the order of the document's state models, not the order of the
            // history. Keys that match no document model are left out.
            foreach (AStateModel stateModel in m_pAnnMarkup.Document.StateModels)
            {
                List<AnnotationText> listStates;
                if (stateHistoryMap.TryGetValue(stateModel.Key, out listStates))
                {
                    // Model captions are written only when the history spans more than one model.
                    // With a single model the output is just the entries, for example "A|B" for
                    // two entries.
                    if (stateHistoryMap.Count > 1)
                    {
                        if (!bFirst)
                        {
                            sb.Append(pOfflineSeparator);
                        }
                        sb.Append(stateModel.UIText + Properties.Resources.StrColon);
                        sb.Append(pOfflineSeparator);
                    }
                    for (int i = 0; i < listStates.Count; i++)
                    {
                        AnnotationText anText = listStates[i];
                        string sStateUIString = stateModel.LookupUIText(anText.State);
                        sb.AppendFormat(Properties.Resources.StrSetByOnAt, sStateUIString, anText.Title, anText.ModDate.ToShortDateString(), anText.ModDate.ToLongTimeString());
                        // The separator goes between entries only, so the text never ends in a
                        // separator.
                        if (i != listStates.Count - 1)
                        {
                            sb.Append(pOfflineSeparator);
                        }
                    }
                    bFirst = false;
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Returns a string about the latest state in the state history and who set it.
        /// </summary>
        /// <returns></returns>
        public string StateLatest
        {
            get
            {
                AnnotationText latest = m_pAnnMarkup.StateLatest;
                //check if the state model of the latest state is present, otherwise use the old offline way for displaying state history...
                if (latest == null || m_pAnnMarkup.Document.StateModels[latest.StateModel] == null)
                {
                    //offlinemode... don't be afraid..just retrieve the default state model.
                    string sDefaultStateModelKey = APreferences.Keg.DefaultStateModel;
                    AStateModel assDef = m_pAnnMarkup.Document.StateModels[sDefaultStateModelKey];
                    if (assDef == null)
                        assDef = m_pAnnMarkup.Document.StateModels[APreferences.Keg.DefaultStateModel_Default];
                    string sText = assDef != null ? assDef.LookupUIText(assDef.DefaultState) : string.Empty;
                    return sText;
                }

                // It cannot be null here because the check above already returned when the model
                // is missing.
                AStateModel stateModel = m_pAnnMarkup.Document.StateModels[latest.StateModel];
                string sUI = stateModel.LookupUIText(latest.State);
                return sUI;
            }
        }
        #endregion
        #region ATreeListSubItem

        /// <summary>
        /// Checks if the specified state is compatable with this one
        /// </summary>
        public override bool Equals(object obj)
        {
            // Items count as equal when their latest-state text matches, even if they belong to
            // different annotations.
            var oTLSSKeyCode = obj as TLStatusHistoryCombobox;
            if (oTLSSKeyCode == null)
                return false;
            else
                return StateLatest.Equals(oTLSSKeyCode.StateLatest);
        }

        /// <summary>
        /// Compares this sub item with the specified one. Returns -1 if not same type
        /// </summary>
        public override int CompareTo(object obj)
        {
            // Sorting is by the displayed latest-state text, ordinally by culture string
            // comparison, not by when the state was set.
            TLStatusHistoryCombobox oTLSSKeyCode = obj as TLStatusHistoryCombobox;
            if (oTLSSKeyCode == null)
                return -1;
            else
                return StateLatest.CompareTo(oTLSSKeyCode.StateLatest);
        }

        public override int GetHashCode()
        {
            return StateLatest.GetHashCode();
        }

        /// <summary>
        /// Clones this subitem
        /// </summary>
        public override ATLSubItem Clone()
        {
            // The clone shares the same annotation and is detached from any parent row until it is
            // added again.
            return new TLStatusHistoryCombobox(m_pAnnMarkup)
            {
                m_oTLView = m_oTLView,
                m_oParent = null,
                m_oLocation = m_oLocation,
                m_iWidth = m_iWidth,
                m_bReadOnly = m_bReadOnly,
                m_oColumn = m_oColumn
            };
        }

        #endregion
    }
}
