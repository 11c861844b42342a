/*
 * Lets the user edit one column's markup filter through a CustomFilterBuilder control and turns
 * the result back into a MarkupFilter. The constructor stores the tab, the sub items and the
 * starting filter. OnLoad then copies the filter's AND groups and OR conditions into the builder
 * and shows a text form of them in the statement label, which is rebuilt whenever the builder
 * raises OnUpdate. On OK every condition is checked and a new MarkupFilter replaces the stored
 * one, so GetMarkupFilter returns the starting filter unless OK succeeded. Stored values and
 * selected sub items are both mapped through the tab's GetSubItemValue.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Mirilix.Framework.Tabs;
using Mirilix.Framework.Tabs.Markup.Filter;
using DradeZa.OptionalContent;
using Mirilix.Utilities.GUI.TreeListView;
using Mirilix.Properties;

namespace Mirilix.Framework.Dialogs.Markup.Filter
{
    /// <summary>
    /// Dialog for building a custom markup filter on a single column. Conditions in a
    /// group are combined with a logical OR, and the groups (FilterAndCondition) are
    /// combined with a logical AND.
    /// </summary>
    public class DialogCustomFilter : Dialog
    {
        private DockTabMarkup docktabmarkup;
        private List<ATLSubItem> subItems;
        /// <summary>
        /// Holds the filter passed in until OnOK builds a replacement; Cancel or a failed check
        /// leaves it unchanged.
        /// </summary>
        private MarkupFilter filter;

        private IContainer components;
        private Label labelStatement;
        private CustomFilterBuilder customFilterBuilder;
        private Button buttonReset;
        private GroupBox groupBox;
        private ToolTip toolTip;

        internal DialogCustomFilter(DockTabMarkup pDockTabMarkup,
                                    MarkupFilter pFilter,
                                    List<ATLSubItem> pSubItems, TLColumn pColumn)
        {
            InitializeComponent();

            docktabmarkup   = pDockTabMarkup;
            subItems        = pSubItems;
            // The builder gets its choice of sub items here, before OnLoad fills in any
            // conditions.
            customFilterBuilder.SetupSubItems(pSubItems);
            filter          = pFilter;

            groupBox.Text   = pColumn.Text;
            // Left empty until OnLoad calls GenerateStatement.
            labelStatement.Text = "";
            customFilterBuilder.OnUpdate += UpdateStatement;
        }

        #region Private Functions

        private void UpdateStatement()
        {
            GenerateStatement();
        }

        private void GenerateStatement()
        {
            StringBuilder builder = new StringBuilder();
            customFilterBuilder.BuildString(builder);
            labelStatement.Text = builder.ToString();
            // The label truncates with an ellipsis, so the full text goes into a tooltip only when
            // it does not fit; otherwise RemoveAll clears any tooltip set by an earlier, longer
            // statement.
            if (labelStatement.PreferredWidth > labelStatement.Width)
            {
                toolTip.SetToolTip(this.labelStatement, labelStatement.Text);
            }
            else
            {
                toolTip.RemoveAll();
            }
        }

        /// <summary>
        /// Builder rows are reused by index and new ones are added only when the filter has more
        /// groups or conditions than exist. Rows past the filter's count are left as they are. A
        /// null filter changes nothing in the builder, but the statement is still regenerated.
        /// </summary>
        private void LoadFilterIntoDialog(MarkupFilter f)
        {
            if (f != null)
            {
                int andIndex = 0;

                foreach (FilterAndCondition andCondition in f.AndConditions)
                {
                    CustomFilterAndCondition andBuilder = null;

                    if (andIndex < customFilterBuilder.AndConditions.Count)
                    {
                        andBuilder = customFilterBuilder.AndConditions[andIndex];
                    }
                    else
                    {
                        andBuilder = customFilterBuilder.AddCondition();
                    }

                    int orIndex = 0;

                    foreach (FilterCondition orCondition in andCondition.OrConditions)
                    {
                        CustomFilterOrCondition orBuilder = null;

                        if (orIndex < andBuilder.OrConditions.Count)
                        {
                            orBuilder = andBuilder.OrConditions[orIndex];
                        }
                        else
                        {
                            orBuilder = andBuilder.OnOrClickHandler();
                        }

                        // The enum test is shown in the builder as its string form and is parsed
                        // back in OnOK.
                        orBuilder.Test = MarkupFilter.MarkupFilterTestToString(orCondition.Test);

                        ATLSubItem hitItem = FindSubItemByValue(orCondition.Value);

                        // A value that matches no sub item is kept as free text only for string
                        // conditions; otherwise Value receives the match, which is null when
                        // nothing matched.
                        if (hitItem == null && orBuilder.IsString)
                        {
                            orBuilder.CustomValue = orCondition.Value as string;
                        }
                        else
                        {
                            orBuilder.Value = hitItem;
                        }

                        ++orIndex;
                    }

                    ++andIndex;
                }
            }

            GenerateStatement();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            LoadFilterIntoDialog(filter);
        }

        /// <summary>
        /// Returns the first sub item whose value equals the given one, compared by type. Colors
        /// compare by ARGB, so a named color and an unnamed one with the same ARGB match. DateTimes
        /// compare by short date string, so times on the same day match, for example 09:00 and
        /// 17:30. A null value matches a sub item whose value is null.
        /// </summary>
        private ATLSubItem FindSubItemByValue(object value)
        {
            foreach (ATLSubItem subItem in subItems)
            {
                object testConv = docktabmarkup.GetSubItemValue(subItem);

                if (testConv is string && ((testConv as string).Equals(value as string)))
                {
                    return subItem;
                }
                else if (testConv is bool && value is bool)
                {
                    if ((bool)testConv == (bool)value)
                    {
                        return subItem;
                    }
                }
                else if (testConv is Color && value is Color)
                {
                    if (((Color)testConv).ToArgb() == ((Color)value).ToArgb())
                    {
                        return subItem;
                    }
                }
                else if (testConv is DateTime && value is DateTime)
                {
                    if (((DateTime)testConv).ToShortDateString() == ((DateTime)value).ToShortDateString())
                    {
                        return subItem;
                    }
                }
                else if (testConv is IOCGroup && value is IOCGroup && ((IOCGroup)testConv).Equals((IOCGroup)value))
                {
                    return subItem;
                }
                else if ((testConv == null) && (value == null))
                {
                    return subItem;
                }
            }

            return null;
        }

        #endregion

        #region Public Functions

        internal MarkupFilter GetMarkupFilter()
        {
            return this.filter;
        }

        #endregion

        #region Event Handlers

        private void OnOK(object o, EventArgs ea)
        {
            // verify argument are non-null
            foreach (CustomFilterAndCondition andBuilder in customFilterBuilder.AndConditions)
            {
                foreach (CustomFilterOrCondition orBuilder in andBuilder.OrConditions)
                {
                    // Each condition needs a test and either a chosen sub item or a custom value.
                    // Setting DialogResult to None keeps the dialog open, and the stored filter is
                    // not replaced.
                    if (orBuilder.Test == null || (orBuilder.Value == null && orBuilder.CustomValue == null))
                    {
                        this.DialogResult = DialogResult.None;
                        Redline.Core.DoErrorMessage(Resources.ErrStrFilterNotSpecified);
                        return;
                    }
                }
            }

            this.filter = new MarkupFilter();
            foreach (CustomFilterAndCondition andBuilder in customFilterBuilder.AndConditions)
            {
                FilterAndCondition andCondition = new FilterAndCondition();

                foreach (CustomFilterOrCondition orBuilder in andBuilder.OrConditions)
                {
                    MarkupFilterTestEnum test = MarkupFilter.MarkupFilterStringToTest(orBuilder.Test);
                    string customString = orBuilder.CustomValue;
                    // Free text takes precedence over a selected sub item; a selected item is
                    // converted back to its raw value.
                    object convertedValue = customString != null ? (object)customString : (object)docktabmarkup.GetSubItemValue(orBuilder.Value);
                    andCondition.AddCondition(new FilterCondition(test, convertedValue));
                }

                this.filter.AddCondition(andCondition);
            }
        }

        private void OnReset(object o, EventArgs ea)
        {
            customFilterBuilder.Reset();
            // Regenerated here so the label reflects the cleared builder.
            GenerateStatement();
        }

        #endregion

        #region Designer

        protected override void Dispose(bool disposing)
        {
            // components owns the tooltip, so disposing it releases the tooltip too.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DialogCustomFilter));
            this.labelStatement = new Label();
            this.customFilterBuilder = new CustomFilterBuilder();
            this.buttonReset = new Button();
            this.groupBox = new GroupBox();
            this.toolTip = new ToolTip(this.components);
            this.groupBox.SuspendLayout();
            this.SuspendLayout();
            //
            // buttonOK
            //
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Click += new EventHandler(this.OnOK);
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
            this.buttonReset.Click += new EventHandler(this.OnReset);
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
