/*
 * Pages query results for grid controls and builds bound columns. GetPage loads the whole result
 * of a SQL query into a DataTable and copies only the rows from index from through to into a new
 * table. GetPageGeneric does the same over an IQueryable with Skip and Take. Both store the page
 * count in session under pageCountID. When from lies past the last row, both move to the last
 * page, store its index under pageID, and hand the corrected bounds back through the ref
 * parameters.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.SessionState;

public class GridViewUtilities {
	public GridViewUtilities() {
	}

	public static DataTable GetPage(ref int from, ref int to, out int itemCount,
		int itemsPerPage, string connectionString, string queryString,
		string pageCountID, string pageID, HttpSessionState Session) {
		DataSet dataSet = new DataSet();
		DataTable dataTable = new DataTable();

		using (SqlConnection con = new SqlConnection(connectionString)) {
			con.Open();
			SqlDataAdapter dataAdapter = new SqlDataAdapter();
			dataAdapter.SelectCommand = new SqlCommand(queryString, con);
			dataAdapter.Fill(dataSet);
			dataTable = dataSet.Tables[0];
		}
		itemCount = dataTable.Rows.Count;

		// Test for add operation
		if (from == -1) {
			return dataTable;
		}

		if (itemCount == 0) {
			from = -1;
			to = -1;
			return dataTable;
		}

		// The page count rounds up: 23 items at 10 per page gives 2, then 3 because 23 % 10 is 3.
		int pageCount = itemCount / itemsPerPage;
		if (itemCount % itemsPerPage != 0) {
			pageCount++;
		}
		Session[pageCountID] = pageCount;

		// When the requested start lies past the end, the bounds snap to the last page. With 23
		// items and 10 per page, newPage is 22 / 10 = 2, so from becomes 20 and to becomes 22.
		if (from >= itemCount) {
			int newPage = (itemCount - 1) / itemsPerPage;
			from = newPage * itemsPerPage;
			to = itemCount - 1;
			Session[pageID] = newPage;
		}

		// Clone copies the schema without any rows, so the returned table holds only this page's
		// rows.
		DataTable table = dataTable.Clone();
		for (int i = from; i <= to && i < itemCount; i++) {
			table.Rows.Add(dataTable.Rows[i].ItemArray);
		}

		if (to + 1 > itemCount) {
			to = itemCount - 1;
		}

		return table;
	}

	public static List<TQueryItem> GetPageGeneric<TQueryItem>(ref int from, ref int to,
		int itemsPerPage, out int itemCount, IQueryable<TQueryItem> query,
		string pageCountID, string pageID, HttpSessionState Session) {
		itemCount = query.Count();

		int pageCount = itemCount / itemsPerPage;
		if (itemCount % itemsPerPage != 0) {
			pageCount++;
		}
		Session[pageCountID] = pageCount;

		if (from >= itemCount) {
			int newPage = (itemCount - 1) / itemsPerPage;
			from = newPage * itemsPerPage;
			to = itemCount - 1;
			Session[pageID] = newPage;
		}

		if (to + 1 > itemCount) {
			to = itemCount - 1;
		}

		return query.Skip(from).Take(to - from + 1).ToList();
	}

	public static BoundField MakeColumn(string headerText, string dataField,
		string sortExpression, int headerWidth, HorizontalAlign headerAlign,
		int itemWidth, HorizontalAlign itemAlign) {
		BoundField column = new BoundField();
		column.HeaderText = headerText;
		column.DataField = dataField;
		column.SortExpression = sortExpression;
		column.HeaderStyle.HorizontalAlign = headerAlign;
		column.HeaderStyle.Width = headerWidth;
		column.ItemStyle.HorizontalAlign = itemAlign;
		column.ItemStyle.Width = itemWidth;
		if (headerWidth == 0) {
			column.Visible = false;
		}
		return column;
	}
}
