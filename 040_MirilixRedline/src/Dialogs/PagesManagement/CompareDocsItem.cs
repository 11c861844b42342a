/*
 * Represents one row of a two-document comparison list. The row pairs an A and a B page-range item
 * and spreads their names, folders and page ranges over six columns. SetDocItems rebuilds the
 * column slots, and the setters for A or B rewrite them through UpdateSubItems, which blanks the
 * columns of a missing side. The row also carries comparison state and an optional list of manual
 * alignment points for each side, and sorting follows the A item alone.
 */
using Mirilix.Utilities.GUI.Support;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Mirilix.Framework.Dialogs.PagesManagement;

namespace Mirilix.Redline.Dialogs.PagesManagement
{
	public class CompareDocsItem : ListViewItem, IComparable
	{
		internal static PageRangeDocItem.SortByEnum SortBy;

		/// <summary>
		/// Counter shared by all rows; each constructor call, including the one Clone makes, takes
		/// the next value, so ids count up from 0 in creation order.
		/// </summary>
		private static int nextId = 0;

		private PageRangeDocItem subDocItemA;

		private PageRangeDocItem subDocItemB;

		private int id;

		internal List<DradeZa.Document> documents;

		internal DradeZa.Document document;

		internal int currentPage;

		internal bool isCompared;

		internal bool isAligned;

		private List<PointF> manualAlignPointsA;

		private List<PointF> manualAlignPointsB;

		public PageRangeDocItem SubDocItemA
		{
			get
			{
				return this.subDocItemA;
			}
		}

		public PageRangeDocItem SubDocItemB
		{
			get
			{
				return this.subDocItemB;
			}
		}

		public List<PointF> ManualAlignPointsA
		{
			get
			{
				return this.manualAlignPointsA;
			}
		}

		public List<PointF> ManualAlignPointsB
		{
			get
			{
				return this.manualAlignPointsB;
			}
		}

		public CompareDocsItem(PageRangeDocItem pDocItemA, PageRangeDocItem pDocItemB)
		{
			// Lets each column keep its own style instead of taking the row's.
			this.UseItemStyleForSubItems = false;
			this.SetDocItems(pDocItemA, pDocItemB);
			this.id = CompareDocsItem.nextId++;
			this.currentPage = 0;
			this.isCompared = false;
			this.isAligned = false;
		}

		internal void SetDocItems(PageRangeDocItem pDocItemA, PageRangeDocItem pDocItemB)
		{
			this.subDocItemA = pDocItemA;
			this.subDocItemB = pDocItemB;
			// Clearing and then adding five empty sub-items gives the fixed slots 1 to 5 next to
			// the row text, which UpdateSubItems and UpdateDocColumns index directly; without them
			// those indexes would be out of range.
			this.SubItems.Clear();
			if (this.SubDocItemA != null)
			{
				this.Text = this.SubDocItemA.ShortFileName;
			}
			else
			{
				this.Text = "";
			}
			for (int i = 0; i < 5; i++)
			{
				this.SubItems.Add("");
			}
			this.UpdateSubItems();
		}

		internal void SetDocItemA(PageRangeDocItem pDocItemA)
		{
			this.subDocItemA = pDocItemA;
			this.UpdateSubItems();
		}

		internal void SetDocItemB(PageRangeDocItem pDocItemB)
		{
			this.subDocItemB = pDocItemB;
			this.UpdateSubItems();
		}

		internal void SetManualAlignPointsA(List<PointF> pPoints)
		{
			this.manualAlignPointsA = pPoints;
		}

		internal void SetManualAlignPointsB(List<PointF> pPoints)
		{
			this.manualAlignPointsB = pPoints;
		}

		/// <summary>
		/// Builds a new row from clones of whichever doc items are present and copies each point
		/// list into a new list, so edits to the clone's lists leave this row's lists alone. The
		/// clone gets a new id and the constructor's defaults for page, compared and aligned state,
		/// and its document fields stay unset.
		/// </summary>
		public override object Clone()
		{
			CompareDocsItem compareDocsItem = null;
			if (this.SubDocItemA != null && this.SubDocItemB != null)
			{
				compareDocsItem = new CompareDocsItem((PageRangeDocItem)this.SubDocItemA.Clone(), (PageRangeDocItem)this.SubDocItemB.Clone());
			}
			else if (this.SubDocItemA != null)
			{
				compareDocsItem = new CompareDocsItem((PageRangeDocItem)this.SubDocItemA.Clone(), null);
			}
			else if (this.SubDocItemB != null)
			{
				compareDocsItem = new CompareDocsItem(null, (PageRangeDocItem)this.SubDocItemB.Clone());
			}
			else
			{
				compareDocsItem = new CompareDocsItem(null, null);
			}
			if (this.manualAlignPointsA != null)
			{
				compareDocsItem.SetManualAlignPointsA(new List<PointF>(this.manualAlignPointsA));
			}
			if (this.manualAlignPointsB != null)
			{
				compareDocsItem.SetManualAlignPointsB(new List<PointF>(this.manualAlignPointsB));
			}
			return compareDocsItem;
		}

		/// <summary>
		/// Column layout: Text holds A's short name, 1 its folder and 2 its pages; 3 holds B's
		/// short name, 4 its folder and 5 its pages. A missing side has its three columns blanked.
		/// </summary>
		internal void UpdateSubItems()
		{
			if (this.SubDocItemA != null)
			{
				this.UpdateDocColumns(true);
			}
			else
			{
				this.Text = "";
				this.SubItems[1].Text = "";
				this.SubItems[2].Text = "";
			}
			if (this.SubDocItemB != null)
			{
				this.UpdateDocColumns(false);
				return;
			}
			this.SubItems[3].Text = "";
			this.SubItems[4].Text = "";
			this.SubItems[5].Text = "";
		}

		/// <summary>
		/// Writes one side's name, folder and page summary; for B every index shifts by three. The
		/// summary is the page list turned into ranges, a resource word and the document's page
		/// count, so with 12 pages it ends in " 12"; when the range type is AllPages a resource
		/// prefix comes first and the rest sits in parentheses, ending in " 12)".
		/// </summary>
		private void UpdateDocColumns(bool pIsDocA)
		{
			StringBuilder stringBuilder = new StringBuilder();
			int num = 1;
			int index = 2;
			PageRangeDocItem pageRangeDocItem;
			if (pIsDocA)
			{
				pageRangeDocItem = this.SubDocItemA;
				this.Text = pageRangeDocItem.ShortFileName;
			}
			else
			{
				pageRangeDocItem = this.SubDocItemB;
				this.SubItems[3].Text = pageRangeDocItem.ShortFileName;
				num = 4;
				index = 5;
			}
			this.SubItems[num].Text = Path.GetDirectoryName(pageRangeDocItem.FileName);
			int count = pageRangeDocItem.Document.DocCatalog.Pages.Count;
			List<int> pages = pageRangeDocItem.Pages;
			bool flag = pageRangeDocItem.PageRangeType == DradeZa.PageRangeEnum.AllPages;
			if (flag)
			{
				stringBuilder.Append(Mirilix.Redline.Properties.Resources.ᒧ());
				stringBuilder.Append("(");
			}
			stringBuilder.Append(FormsUtil.ParsePageListToRanges(pages, "", ""));
			stringBuilder.Append(' ');
			stringBuilder.Append(Mirilix.Redline.Properties.Resources.ᐁᐌ());
			stringBuilder.Append(' ');
			stringBuilder.Append(count);
			if (flag)
			{
				stringBuilder.Append(')');
			}
			this.SubItems[index].Text = stringBuilder.ToString();
		}

		/// <summary>
		/// Orders rows by their A items; when obj is not a row or either A item is null, it returns
		/// 0 and the two rank as equal.
		/// </summary>
		public int CompareTo(object obj)
		{
			if (obj is CompareDocsItem)
			{
				CompareDocsItem compareDocsItem = obj as CompareDocsItem;
				if (this.SubDocItemA != null && compareDocsItem.SubDocItemA != null)
				{
					return this.SubDocItemA.CompareTo(compareDocsItem.SubDocItemA);
				}
			}
			return 0;
		}

		static CompareDocsItem()
		{
		}
	}
}
