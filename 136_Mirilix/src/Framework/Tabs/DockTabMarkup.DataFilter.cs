using System.Collections.Generic;
using System.Linq;

using Mirilix.Framework.Tabs.Markup;
using Mirilix.Framework.Tabs.Markup.Filter;
using Mirilix.Utilities.GUI.TreeListView;

using DataFilterInfo = Mirilix.Core.Application.MarkupList.MarkupFilterInfo;
using DataColumn = Mirilix.Core.Application.MarkupList.MarkupListColumnDefinition;
using DataModel = Mirilix.Core.Application.MarkupList.MarkupListDataModel;
using DataFilter = Mirilix.Core.Application.MarkupList.Filter.MarkupFilter;
using DataAndCondition = Mirilix.Core.Application.MarkupList.Filter.FilterAndCondition;
using DataCondition = Mirilix.Core.Application.MarkupList.Filter.FilterCondition;
using DataTest = Mirilix.Core.Application.MarkupList.Filter.MarkupFilterTestEnum;

namespace Mirilix.Framework.Tabs
{
	public partial class DockTabMarkup
	{
		/// <summary>
		/// The list's column filters of the current document, carried over to the columns of a markup
		/// data model: each filtered column is matched by its serialization key (a custom column of the
		/// same key when no column has it as key), and its conditions are copied test for test. Null
		/// when the list has no document or its filtering is off; columns the model lacks are left out.
		/// </summary>
		public DataFilterInfo ConvertTreeFilterToDataFilter(DataModel model)
		{
			if (m_oDocContext == null)
			{
				return null;
			}

			MarkupFilterInfo treeFilterInfo = GetMarkupFilterInfo(m_oDocContext);
			if (treeFilterInfo == null || !treeFilterInfo.FilteringEnabled)
			{
				return null;
			}

			DataFilterInfo result = new DataFilterInfo(treeFilterInfo.ColumnsFiltered.Count);
			result.FilteringEnabled = treeFilterInfo.FilteringEnabled;
			foreach (KeyValuePair<TLColumn, bool> item in treeFilterInfo.ColumnsFiltered)
			{
				DataColumn column = model.Columns[item.Key.SerializationKey];
				if (column == null)
				{
					column = model.Columns.FirstOrDefault(c => c.IsCustom && c.SerializationKey == item.Key.SerializationKey);
					if (column == null)
					{
						continue;
					}
				}

				result.ColumnsFiltered[column] = item.Value;
				MarkupFilter filter = treeFilterInfo.GetFilter3(item.Key);
				if (filter != null)
				{
					result.SetFilter3(column, ToDataFilter(filter));
				}
			}
			return result;
		}

		/// <summary>
		/// The same conditions in the data model's filter form; the list's tests are the first eight of
		/// the model's, in the same order.
		/// </summary>
		private static DataFilter ToDataFilter(MarkupFilter pFilter)
		{
			DataFilter dataFilter = new DataFilter();
			foreach (FilterAndCondition andCondition in pFilter.AndConditions)
			{
				DataAndCondition dataAndCondition = new DataAndCondition();
				foreach (FilterCondition condition in andCondition.OrConditions)
				{
					dataAndCondition.AddCondition(new DataCondition((DataTest)(int)condition.Test, condition.Value));
				}
				dataFilter.AddCondition(dataAndCondition);
			}
			return dataFilter;
		}
	}
}
