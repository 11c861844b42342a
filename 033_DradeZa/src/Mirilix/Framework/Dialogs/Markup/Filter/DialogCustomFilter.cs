/*
 * Lets the user edit the filter for one markup list column as groups of conditions, then turns
 * those rows into a new MarkupFilter. The constructor gives the column's sub items to the
 * CustomFilterBuilder and keeps the existing filter. OnLoad copies that filter's AND and OR
 * conditions into builder rows, matching each stored value back to a sub item or treating it as
 * free text. Each builder update rewrites the statement label. The OK handler first checks that
 * every OR row is complete and only then replaces the filter that the Filter property returns.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Mirilix.Utilities;
using Mirilix.Framework;
using Mirilix.Framework.Tabs;
using Mirilix.Utilities.GUI.TreeListView;
using DradeZa;
using DradeZa.OptionalContent;
using Redline = Mirilix.Framework.View.Redline;
using Mirilix.Framework.Tabs.Markup.Filter;
using System.Text;

namespace Mirilix.Framework.Dialogs.Markup.Filter
{
    /// <summary>
    /// Builds a custom filter
    /// </summary>
    public class DialogCustomFilter : Dialog
    {
        /// <summary>
        /// Markup tab that converts between a sub item and the object value stored in a filter
        /// condition, both when loading and when building on OK.
        /// </summary>
        DockTabMarkup m_oDockTabMarkup;
        /// <summary>
        /// Sub items offered as values; the constructor and OnLoad use this same list.
        /// </summary>
        List<ATLSubItem> m_aSubItems;

        /// <summary>
        /// Filter shown on load; it is replaced only when OK passes validation, so Cancel or a
        /// failed OK leaves the caller's filter in place.
        /// </summary>
        MarkupFilter m_oFilter;

        #region Designer Stuff

        System.ComponentModel.Container components;
        private System.Windows.Forms.Label labelStatement;
        private CustomFilterBuilder customFilterBuilder;
        private Button buttonReset;
        private GroupBox groupBox;
        private ToolTip toolTip;

        #endregion

        internal DialogCustomFilter(DockTabMarkup pDockTabMarkup,
            MarkupFilter pFilter, List<ATLSubItem> pSubItems, TLColumn pColumn)
        {
            InitializeComponent();
            m_oDockTabMarkup = pDockTabMarkup;
            m_aSubItems = pSubItems;
            // The builder is initialised with the sub items here, but the conditions are copied
            // into it only in OnLoad.
            customFilterBuilder.Init(pSubItems);
            m_oFilter = pFilter;
            groupBox.Text = pColumn.Text;
            // The label stays empty until OnLoad or a builder update fills it.
            labelStatement.Text = "";
            customFilterBuilder.OnUpdate += FilterUpdated;
        }

        private void FilterUpdated()
        {
            UpdateFilterStatement();
        }

        private void UpdateFilterStatement()
        {
            StringBuilder oBuilder = new StringBuilder();
            customFilterBuilder.PopulateStringBuilderFromFilter(oBuilder);
            labelStatement.Text = oBuilder.ToString();

            // The label uses AutoEllipsis, so a tooltip with the full text is added only when the
            // text is wider than the label; otherwise every tooltip on this ToolTip, which in this
            // form serves only the label, is removed.
            if (labelStatement.PreferredWidth > labelStatement.Width)
                toolTip.SetToolTip(labelStatement, labelStatement.Text);
            else
                toolTip.RemoveAll();
        }

        /// <summary>
        /// Pairs filter conditions with builder rows by position, reusing a row that already exists
        /// and adding one when the filter has more. For example, a builder with one AND row and a
        /// filter with two reuses row 0 and adds row 1. Builder rows beyond the filter's count are
        /// left untouched, and a null filter changes nothing.
        /// </summary>
        static void PopulateFilterFromMarkupFilter(MarkupFilter pFilter, DockTabMarkup pDockTabMarkup,
            CustomFilterBuilder pFilterBuilder, List<ATLSubItem> pSubItems)
        {
            if (pFilter != null)
            {
                int index = 0;
                foreach (FilterAndCondition oAndCondition in pFilter.AndConditions)
                {
                    CustomFilterAndCondition oCustomAndCondition = null;

                    if (index < pFilterBuilder.Filter.Count)
                    {
                        oCustomAndCondition = pFilterBuilder.Filter[index];
                    }
                    else
                    {
                        oCustomAndCondition = pFilterBuilder.AddFilterAndCondition();
                    }

                    int iOrIndex = 0;
                    foreach (FilterCondition oOrCondition in oAndCondition.OrConditions)
                    {
                        CustomFilterOrCondition oCustomOrCondition = null;

                        if (iOrIndex < oCustomAndCondition.OrConditions.Count)
                        {
                            oCustomOrCondition = oCustomAndCondition.OrConditions[iOrIndex];
                        }
                        else
                        {
                            oCustomOrCondition = oCustomAndCondition.AddOrCondition();
                        }

                        // The builder holds the test as its display string, so the enum is
                        // converted here and converted back on OK.
                        oCustomOrCondition.Test = MarkupFilter.MarkupFilterTestToString(oOrCondition.Test);
                        ATLSubItem oItem = GetSubItemFromObject(oOrCondition.Value, pDockTabMarkup, pSubItems);
                        // A value that matches no sub item is kept as free text only when the row
                        // is a string row; otherwise Value is assigned, and it may be null.
                        if (oItem == null && oCustomOrCondition.IsString)
                        {
                            oCustomOrCondition.CustomValue = oOrCondition.Value as string;
                        }
                        else
                        {
                            oCustomOrCondition.Value = oItem;
                        }

                        iOrIndex++;
                    }

                    index++;
                }
            }
        }

        /// <summary>
        /// Should be called in the constructor, but for some reason nothing
        /// shows up in the controls the first time it is shown. This works
        /// though
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The builder rows are filled before the statement is refreshed, so the label shows
            // the loaded filter on first display.
            PopulateFilterFromMarkupFilter(m_oFilter, m_oDockTabMarkup, customFilterBuilder, m_aSubItems);
            UpdateFilterStatement();
        }

        /// <summary>
        /// Linear search that returns the first sub item whose value equals pValue under a
        /// comparison that depends on the type, or null when none matches. A type mismatch never
        /// matches, and a null pValue matches only a sub item whose value is also null.
        /// </summary>
        private static ATLSubItem GetSubItemFromObject(object pValue, DockTabMarkup pDockTabMarkup, List<ATLSubItem> pSubItems)
        {
            foreach (ATLSubItem oItem in pSubItems)
            {
                object oItemValue = pDockTabMarkup.GetSubItemObject(oItem);
                // When pValue is not a string, "as string" yields null and Equals returns false.
                // The comparison is ordinal and case-sensitive.
                if (oItemValue is string && (oItemValue as string).Equals(pValue as string))
                {
                    return oItem;
                }
                else if (oItemValue is bool && pValue is bool)
                {
                    // Like the string and IOCGroup branches, a pValue of another type does not
                    // match.
                    if (((bool)oItemValue).Equals((bool)pValue))
                        return oItem;
                }
                else if (oItemValue is Color && pValue is Color)
                {
                    Color oItemColor = (Color)oItemValue;
                    // Colours are compared by ARGB value rather than Color.Equals, so Color.Red
                    // and Color.FromArgb(255, 255, 0, 0) match even though Equals would report
                    // them as different.
                    int iItemInt = oItemColor.ToArgb();
                    if (iItemInt.Equals(((Color)pValue).ToArgb()))
                        return oItem;
                }
                else if (oItemValue is DateTime && pValue is DateTime)
                {
                    DateTime oItemTime = (DateTime)oItemValue;
                    // Only the date part, in the current culture's short format, is compared, so
                    // 09:00 and 17:30 on the same day match.
                    if (oItemTime.ToShortDateString().Equals(((DateTime)pValue).ToShortDateString()))
                        return oItem;
                }
                else if (oItemValue is IOCGroup && pValue is IOCGroup)
                {
                    if (((IOCGroup)oItemValue).Equals((IOCGroup)pValue))
                        return oItem;
                }
                else if (oItemValue == null && pValue == null)
                {
                    return oItem;
                }
            }

            // Not Found
            return null;
        }

        /// <summary>
        /// Returns the constructor's filter until OK succeeds, then the filter rebuilt from the
        /// builder.
        /// </summary>
        internal MarkupFilter Filter
        {
            get { return m_oFilter; }
        }

        #region OK Button

        /// <summary>
        /// All rows are validated before anything is built. Setting DialogResult back to None keeps
        /// the dialog open after the error message, and m_oFilter is not touched in that case.
        /// </summary>
        private void OKButton_Clicked(object sender, System.EventArgs e)
        {
            foreach (CustomFilterAndCondition andCondition in customFilterBuilder.Filter)
            {
                foreach (CustomFilterOrCondition orCondition in andCondition.OrConditions)
                {
                    if (orCondition.Test == null || (orCondition.Value == null && orCondition.CustomValue == null))
                    {
                        DialogResult = DialogResult.None;
                        Core.DoErrorMessage(Mirilix.Properties.Resources.ErrStrFilterNotSpecified);
                        return;
                    }
                }
            }

            m_oFilter = new MarkupFilter();

            foreach (CustomFilterAndCondition andCondition in customFilterBuilder.Filter)
            {
                FilterAndCondition newAndCondition = new FilterAndCondition();
                foreach (CustomFilterOrCondition orCondition in andCondition.OrConditions)
                {
                    MarkupFilterTestEnum test = MarkupFilter.MarkupFilterStringToTest(orCondition.Test);
                    string customString = orCondition.CustomValue;
                    // Free text takes priority; otherwise the chosen sub item is turned back into
                    // the object value that the filter compares against.
                    object value = customString != null ? customString : m_oDockTabMarkup.GetSubItemObject(orCondition.Value);

                    newAndCondition.AddCondition(new FilterCondition(test, value));
                }

                m_oFilter.AddCondition(newAndCondition);
            }
        }

        #endregion

        #region Reset Button

        private void ResetButton_Clicked(object sender, System.EventArgs e)
        {
            // The statement is refreshed after the reset so the label matches the cleared builder.
            customFilterBuilder.ResetFilter();
            UpdateFilterStatement();
        }

        #endregion

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The components container owns the ToolTip, so disposing it here releases that
                // ToolTip.
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Designer layout. buttonOK and buttonCancel are inherited from Dialog, and only OK gets a
        /// click handler here.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogCustomFilter));
            this.labelStatement = new System.Windows.Forms.Label();
            this.customFilterBuilder = new Mirilix.Framework.Dialogs.Markup.Filter.CustomFilterBuilder();
            this.buttonReset = new System.Windows.Forms.Button();
            this.groupBox = new System.Windows.Forms.GroupBox();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.groupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Click += new System.EventHandler(this.OKButton_Clicked);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            // 
            // labelStatement
            // 
            resources.ApplyResources(this.labelStatement, "labelStatement");
            this.labelStatement.AutoEllipsis = true;
            this.labelStatement.Name = "labelStatement";
            // 
            // customFilterBuilder
            // 
            resources.ApplyResources(this.customFilterBuilder, "customFilterBuilder");
            this.customFilterBuilder.Name = "customFilterBuilder";
            // 
            // buttonReset
            // 
            resources.ApplyResources(this.buttonReset, "buttonReset");
            this.buttonReset.Name = "buttonReset";
            this.buttonReset.UseVisualStyleBackColor = true;
            this.buttonReset.Click += new System.EventHandler(this.ResetButton_Clicked);
            // 
            // groupBox
            // 
            this.groupBox.Controls.Add(this.customFilterBuilder);
            this.groupBox.Controls.Add(this.labelStatement);
            resources.ApplyResources(this.groupBox, "groupBox");
            this.groupBox.Name = "groupBox";
            this.groupBox.TabStop = false;
            // 
            // DialogCustomFilter
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.groupBox);
            this.Controls.Add(this.buttonReset);
            this.Name = "DialogCustomFilter";
            this.Controls.SetChildIndex(this.buttonReset, 0);
            this.Controls.SetChildIndex(this.groupBox, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.groupBox.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
