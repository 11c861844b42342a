using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace Mirilix.Windows.Tabs.ToolChest2
{
    /// <summary>
    /// The tool chest's four detail columns (subject, comment, label, layer) in their display
    /// order: which are shown, their widths in the view, and their saved settings.
    /// </summary>
    public class ToolSetColumnManager
    {
        private const string COLUMNS_KEY = "ToolSetColumns";
        private const string COLUMN_KEY = "Column";
        private const string TYPE_KEY = "Type";
        private const string VISIBLE_KEY = "Visible";

        private readonly DockTabToolChestViewModel _viewModel;

        public ToolSetColumnManager(DockTabToolChestViewModel pViewModel)
        {
            _viewModel = pViewModel;
            ToolSetColumns = new List<ToolSetColumnModel>
            {
                new ToolSetColumnModel(this, ToolSetColumnEnum.Subject),
                new ToolSetColumnModel(this, ToolSetColumnEnum.Comment),
                new ToolSetColumnModel(this, ToolSetColumnEnum.Label),
                new ToolSetColumnModel(this, ToolSetColumnEnum.Layer)
            };
        }

        public List<ToolSetColumnModel> ToolSetColumns { get; private set; }

        /// <summary>
        /// The place, from 1, of the column that shows the field, or 0 when no column does
        /// (ToolSetColumnEnum.All).
        /// </summary>
        public Int32 GetColumnIndex(ToolSetColumnEnum pColumnType)
        {
            return ToolSetColumns.FindIndex(c => c.ColumnType == pColumnType) + 1;
        }

        /// <summary>
        /// Shares the view's width beside the icon column evenly among the shown columns; hidden
        /// columns get none.
        /// </summary>
        public void BalanceColumnWidths()
        {
            int visibleCount = ToolSetColumns.Count(c => c.IsVisible);
            double width = visibleCount == 0 ? 0 : Math.Max(0, _viewModel.ViewWidth - _viewModel.DetailColumn0Size) / visibleCount;
            foreach (ToolSetColumnModel column in ToolSetColumns)
            {
                column.Width = column.IsVisible ? width : 0;
            }
        }

        /// <summary>
        /// Shows this manager's columns in the given order (the columns dialog's).
        /// </summary>
        public void SetColumnOrder(IList<ToolSetColumnModel> pColumns)
        {
            ToolSetColumns = pColumns.ToList();
        }

        /// <summary>
        /// Reads the order and visibility SaveUserSetting writes; columns the settings do not name
        /// keep their place after the named ones.
        /// </summary>
        public void LoadUserSetting(XElement pXel)
        {
            XElement columns = pXel?.Element(COLUMNS_KEY);
            if (columns == null)
            {
                return;
            }
            List<ToolSetColumnModel> ordered = new List<ToolSetColumnModel>();
            foreach (XElement elem in columns.Elements(COLUMN_KEY))
            {
                if (!Enum.TryParse((string) elem.Attribute(TYPE_KEY), out ToolSetColumnEnum columnType))
                {
                    continue;
                }
                ToolSetColumnModel column = ToolSetColumns.FirstOrDefault(c => c.ColumnType == columnType);
                if (column == null || ordered.Contains(column))
                {
                    continue;
                }
                if (Boolean.TryParse((string) elem.Attribute(VISIBLE_KEY), out bool visible))
                {
                    column.IsVisible = visible;
                }
                ordered.Add(column);
            }
            ordered.AddRange(ToolSetColumns.Where(c => !ordered.Contains(c)));
            ToolSetColumns = ordered;
            BalanceColumnWidths();
        }

        public void SaveUserSetting(XmlWriter pXmlTextWriter)
        {
            pXmlTextWriter.WriteStartElement(COLUMNS_KEY);
            foreach (ToolSetColumnModel column in ToolSetColumns)
            {
                pXmlTextWriter.WriteStartElement(COLUMN_KEY);
                pXmlTextWriter.WriteAttributeString(TYPE_KEY, column.ColumnType.ToString());
                pXmlTextWriter.WriteAttributeString(VISIBLE_KEY, column.IsVisible.ToString());
                pXmlTextWriter.WriteEndElement();
            }
            pXmlTextWriter.WriteEndElement();
        }
    }
}
