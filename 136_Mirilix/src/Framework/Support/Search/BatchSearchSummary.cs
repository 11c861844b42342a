/*
 * Collects per-name counts and problem lists from a batch search run, then renders them as one RTF
 * report. Counters live in a dictionary keyed by name, and each Add method creates the entry the
 * first time a name appears. The totals are summed from those entries whenever they are read.
 * Callers append directly to the problem lists exposed by the getters, while FileErrors keeps only
 * the first message for each name. GetString writes the items in key order, then each problem
 * section that is not empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Mirilix.Framework;
using Mirilix.Properties;
using Mirilix.Windows.Support.Search;
using DradeZa;

namespace Mirilix.Framework.Support.Search
{
	public class BatchSearchSummary
	{
		/// <summary>
		/// Holds the counters for one name; the name is fixed at construction, the counts start at
		/// zero, and only the outer Add methods change them.
		/// </summary>
		private class SummaryItem
		{
			private string name;

			private int inbound;

			private int outbound;

			private int deleted;

			private int maintained;

			public string Name
			{
				get
				{
					return this.name;
				}
				private set
				{
					this.name = value;
				}
			}

			public int Inbound
			{
				get
				{
					return this.inbound;
				}
				set
				{
					this.inbound = value;
				}
			}

			public int Outbound
			{
				get
				{
					return this.outbound;
				}
				set
				{
					this.outbound = value;
				}
			}

			public int Deleted
			{
				get
				{
					return this.deleted;
				}
				set
				{
					this.deleted = value;
				}
			}

			public int Maintained
			{
				get
				{
					return this.maintained;
				}
				set
				{
					this.maintained = value;
				}
			}

			public SummaryItem(string pName)
			{
				this.Name = pName;
			}
		}

		/// <summary>
		/// Keyed by the exact string passed to the Add methods, using the default case-sensitive
		/// string comparer, with one SummaryItem per distinct key.
		/// </summary>
		private Dictionary<string, BatchSearchSummary.SummaryItem> items;

		/// <summary>
		/// Public field read at render time to decide whether a Maintained line is written for each
		/// name.
		/// </summary>
		public HyperlinkBehaviorEnum Behavior;

		private List<string> unsearchables;

		private List<string> invalidSearches;

		private List<string> invalidLocations;

		private List<string> unableToOpen;

		/// <summary>
		/// Maps a file name to the first error message recorded for it.
		/// </summary>
		private Dictionary<string, string> fileErrors;

		/// <summary>
		/// Preformatted text supplied by the caller and inserted unchanged into the total-time
		/// header.
		/// </summary>
		private string elapsedTime;

		public List<string> Unsearchables
		{
			get
			{
				return this.unsearchables;
			}
			private set
			{
				this.unsearchables = value;
			}
		}

		public List<string> InvalidSearches
		{
			get
			{
				return this.invalidSearches;
			}
			private set
			{
				this.invalidSearches = value;
			}
		}

		public List<string> InvalidLocations
		{
			get
			{
				return this.invalidLocations;
			}
			private set
			{
				this.invalidLocations = value;
			}
		}

		public List<string> UnableToOpen
		{
			get
			{
				return this.unableToOpen;
			}
			private set
			{
				this.unableToOpen = value;
			}
		}

		public Dictionary<string, string> FileErrors
		{
			get
			{
				return this.fileErrors;
			}
			private set
			{
				this.fileErrors = value;
			}
		}

		public string ElapsedTime
		{
			get
			{
				return this.elapsedTime;
			}
			set
			{
				this.elapsedTime = value;
			}
		}

		/// <summary>
		/// Sums Outbound over every name, for example 3 and 2 give 5; with no names the result is
		/// 0, and Inbound has no total of its own.
		/// </summary>
		public int CreatedCount
		{
			get
			{
				return this.items.Sum((KeyValuePair<string, BatchSearchSummary.SummaryItem> a) => a.Value.Outbound);
			}
		}

		public int DeletedCount
		{
			get
			{
				return this.items.Sum((KeyValuePair<string, BatchSearchSummary.SummaryItem> a) => a.Value.Deleted);
			}
		}

		public int MaintainedCount
		{
			get
			{
				return this.items.Sum((KeyValuePair<string, BatchSearchSummary.SummaryItem> a) => a.Value.Maintained);
			}
		}

		/// <summary>
		/// Counts list entries, so a page added twice is counted twice.
		/// </summary>
		public int SkippedPageCount
		{
			get
			{
				return this.Unsearchables.Count;
			}
		}

		public int UnopenedCount
		{
			get
			{
				return this.UnableToOpen.Count;
			}
		}

		public int ErrorCount
		{
			get
			{
				return this.FileErrors.Count;
			}
		}

		/// <summary>
		/// Every collection is created here, so the getters never return null and the Add methods
		/// work straight away.
		/// </summary>
		public BatchSearchSummary(HyperlinkBehaviorEnum pBehavior)
		{
			this.Behavior = pBehavior;
			this.items = new Dictionary<string, BatchSearchSummary.SummaryItem>();
			this.Unsearchables = new List<string>();
			this.InvalidSearches = new List<string>();
			this.InvalidLocations = new List<string>();
			this.UnableToOpen = new List<string>();
			this.FileErrors = new Dictionary<string, string>();
		}

		/// <summary>
		/// A name seen for the first time gets a new item before it is incremented; a null name
		/// makes the dictionary lookup throw.
		/// </summary>
		public void AddInbound(string pName)
		{
			BatchSearchSummary.SummaryItem item;
			if (!this.items.TryGetValue(pName, out item))
			{
				item = new BatchSearchSummary.SummaryItem(pName);
				this.items.Add(pName, item);
			}
			item.Inbound++;
		}

		public void AddOutbound(string pName)
		{
			BatchSearchSummary.SummaryItem item;
			if (!this.items.TryGetValue(pName, out item))
			{
				item = new BatchSearchSummary.SummaryItem(pName);
				this.items.Add(pName, item);
			}
			item.Outbound++;
		}

		/// <summary>
		/// pCount is added as given, so AddDeleted("a.pdf") followed by AddDeleted("a.pdf", 4)
		/// leaves Deleted at 5, and a negative value lowers it.
		/// </summary>
		public void AddDeleted(string pName, int pCount = 1)
		{
			BatchSearchSummary.SummaryItem item;
			if (!this.items.TryGetValue(pName, out item))
			{
				item = new BatchSearchSummary.SummaryItem(pName);
				this.items.Add(pName, item);
			}
			item.Deleted += pCount;
		}

		public void AddMaintained(string pName, int pCount = 1)
		{
			BatchSearchSummary.SummaryItem item;
			if (!this.items.TryGetValue(pName, out item))
			{
				item = new BatchSearchSummary.SummaryItem(pName);
				this.items.Add(pName, item);
			}
			item.Maintained += pCount;
		}

		/// <summary>
		/// On a duplicate name the first message is kept and the later one is dropped without
		/// error.
		/// </summary>
		public void AddException(string pName, string pMessage)
		{
			if (!this.FileErrors.ContainsKey(pName))
			{
				this.FileErrors.Add(pName, pMessage);
			}
		}

		/// <summary>
		/// Returns RTF markup rather than plain text, so the result belongs in a control that
		/// parses RTF.
		/// </summary>
		public string GetString()
		{
			StringBuilder stringBuilder = new StringBuilder();
			// Opens the RTF group that the closing brace at the end of this method closes; without
			// that brace the markup is not well formed.
			stringBuilder.AppendLine("{\\rtf1\\ansi\\deff0");
			stringBuilder.AppendLine(string.Format(Resources.StrTotalTime, this.ElapsedTime) + "\\line\\line");
			stringBuilder.AppendLine("\\fs20\\b " + Resources.StrResults + "\\b0\\line");
			// Sorting by key makes the report order independent of the order in which the names
			// were added.
			foreach (KeyValuePair<string, BatchSearchSummary.SummaryItem> current in 
				from a in this.items
				orderby a.Key
				select a)
			{
				BatchSearchSummary.SummaryItem value = current.Value;
				// In RTF a backslash starts a control word, so each backslash is doubled;
				// C:\Docs\a.pdf becomes C:\\Docs\\a.pdf.
				stringBuilder.AppendLine("\\fs18 " + value.Name.Replace("\\", "\\\\") + "\\line");
				// Switches to a smaller italic font for the counts; the \i0 after the block turns
				// italics off so the next name is upright.
				stringBuilder.AppendLine("\\fs16\\i\t" + string.Format(Resources.StrOutboundCount, value.Outbound) + "\\line");
				stringBuilder.AppendLine("\t" + string.Format(Resources.StrInboundCount, value.Inbound) + "\\line");
				stringBuilder.AppendLine("\t" + string.Format(Resources.StrDeletedCount, value.Deleted) + "\\line");
				// Maintained counts are tracked in every mode but only shown in MaintainExisting
				// mode.
				if (this.Behavior == HyperlinkBehaviorEnum.MaintainExisting)
				{
					stringBuilder.AppendLine("\t" + string.Format(Resources.StrMaintainedCount, value.Maintained) + "\\line");
				}
				stringBuilder.AppendLine("\\i0");
			}
			if (this.Unsearchables.Count > 0)
			{
				stringBuilder.AppendLine("\\line");
				stringBuilder.AppendLine("\\fs18\\b " + Resources.StrPagesWithoutText + "\\b0\\fs16\\line");
				foreach (string current2 in this.Unsearchables)
				{
					stringBuilder.AppendLine("\t" + current2.Replace("\\", "\\\\") + "\\line");
				}
			}
			if (this.UnableToOpen.Count > 0)
			{
				stringBuilder.AppendLine("\\line");
				stringBuilder.AppendLine("\\fs18\\b " + Resources.StrUnableToOpen + "\\b0\\fs16\\line");
				foreach (string current3 in this.UnableToOpen)
				{
					stringBuilder.AppendLine("\t" + current3.Replace("\\", "\\\\") + "\\line");
				}
			}
			// ErrorCount is FileErrors.Count, and entries are written in dictionary order rather
			// than sorted.
			if (this.ErrorCount > 0)
			{
				stringBuilder.AppendLine("\\line");
				stringBuilder.AppendLine("\\fs18\\b " + Resources.StrBatchLinkExceptionOccurredInTheseDocuments + "\\b0\\fs16\\line");
				foreach (KeyValuePair<string, string> current4 in this.FileErrors)
				{
					// Only the file name is escaped here; the message is appended as it stands.
					stringBuilder.AppendLine("\t" + current4.Key.Replace("\\", "\\\\") + ": " + current4.Value + "\\line");
				}
			}
			if (this.InvalidLocations.Count > 0)
			{
				stringBuilder.AppendLine("\\line");
				stringBuilder.AppendLine("\\fs18\\b " + Resources.StrInvalidSearchLocations + "\\b0\\fs16\\line");
				foreach (string current5 in this.InvalidLocations)
				{
					stringBuilder.AppendLine("\t" + current5.Replace("\\", "\\\\") + "\\line");
				}
			}
			if (this.InvalidSearches.Count > 0)
			{
				stringBuilder.AppendLine("\\line");
				stringBuilder.AppendLine("\\fs18\\b " + Resources.StrInvalidSearches + "\\b0\\fs16\\line");
				foreach (string current6 in this.InvalidSearches)
				{
					// Search entries are appended as they stand, without the backslash doubling
					// used for the other lists.
					stringBuilder.AppendLine("\t" + current6 + "\\line");
				}
			}
			stringBuilder.AppendLine("}");
			return stringBuilder.ToString();
		}
	}
}
