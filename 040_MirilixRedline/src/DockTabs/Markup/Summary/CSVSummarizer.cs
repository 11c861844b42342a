/*
 * Builds a CSV summary of annotation markups in memory and writes it to a file. Begin starts a new
 * buffer and, if headers are enabled, writes a row of ID, Parent and the view's column headers.
 * ProcessTree then walks each given node and its descendants and writes one row per annotation.
 * End writes the buffer to the file and can open it; Cancel drops the buffer instead. Every field
 * is wrapped in quotes, and quotes inside a field are doubled.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Diagnostics;

using DradeZa;
using DradeZa.Util;
using DradeZa.Annotations;
using Mirilix.Utilities.GUI.TreeListView;

namespace Mirilix.Redline.DockTabs.Markup.Summary
{
	public class CSVSummarizer : ASummarizer
	{
		#region Private Var

		private System.String fileName;

		private bool includeColumnHeaders;

		private bool openFile;

		private StringBuilder builder;

		#endregion

		#region Constructors

		public CSVSummarizer(System.String pFileName, List<int> pPages)
			: base(pPages)
		{
			fileName = pFileName;
			includeColumnHeaders = true;
			// The buffer exists only between Begin and End or Cancel; WriteLine needs Begin to
			// have run first.
			builder = null;
			openFile = false;
		}

		#endregion

		#region Public Properties

		public bool IncludeColumnHeaders
		{
			get { return includeColumnHeaders; }
			set { includeColumnHeaders = value; }
		}
		public bool OpenFile
		{
			get { return openFile; }
			set { openFile = value; }
		}

		#endregion

		#region Public Methods : ASummarizer

		public override void Begin(TLView pTLView)
		{
			base.Begin(pTLView);

			builder = new StringBuilder();

			if (includeColumnHeaders)
			{
				List<String> columnHeaders = new List<String>();
				columnHeaders.Add("ID");
				columnHeaders.Add("Parent");
				columnHeaders.AddRange(GetColumnHeaders(pTLView));

				WriteLine(columnHeaders);
			}
		}

		public override void ProcessTree(TLView pTLView, TLTree pTree, List<TLNode> pNodes)
		{
			foreach (TLNode node in pNodes)
			{
				ProcessNode(pTLView, node);
			}
		}
		#endregion

		#region Private Methods

		/// <summary>
		/// Recursion happens inside the annotation check, so a node whose Tag is not an
		/// AnnotationMarkup is skipped together with its whole subtree.
		/// </summary>
		private void ProcessNode(TLView pTLView, TLNode pNode)
		{
			AnnotationMarkup annot = pNode.Tag as AnnotationMarkup;

			if (annot != null)
			{
				String annotNameID = annot.NameID;

				Annotation replyAnnot = annot.InReplyTo;
				// Top-level annotations get an empty Parent field, which keeps every row the same
				// width as the header.
				String annotParentNameID = replyAnnot != null ? replyAnnot.NameID : "";

				List<String> metaDataList = new List<String>();

				metaDataList.Add(annotNameID);
				metaDataList.Add(annotParentNameID);

				List<ATLSubItem> subItems = GetSubItems(pTLView, pNode);
				foreach (ATLSubItem subItem in subItems)
				{
					metaDataList.Add(subItem.GetSummaryString());
				}

				WriteLine(metaDataList);

				// Progress advances once per written row, before the node's children are visited.
				UpdateProgress();

				foreach (TLNode childNode in pNode.Children)
				{
					ProcessNode(pTLView, childNode);
				}
			}
		}

		public override void Cancel()
		{
			builder = null;
		}

		public override void End()
		{
			// FileMode.Create replaces any existing file at this path.
			using (FileStream file = new FileStream(fileName,
				FileMode.Create, FileAccess.ReadWrite, FileShare.Read))
			{
				byte[] bytes = PDFUtil.StrToByte(builder.ToString());
				file.Write(bytes, 0, bytes.Length);
			}

			if (openFile)
			{
				try
				{
					// The file is already written at this point, so a failure to launch it is
					// ignored.
					Process.Start(fileName);
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// An empty list writes nothing, not even a line break. Example: ["a", "b\"c"] becomes
		/// "a","b""c" followed by CRLF.
		/// </summary>
		private void WriteLine(List<String> pList)
		{
			int count = pList.Count;
			if (count > 0)
			{
				for (int i = 0; i < count; i++)
				{
					String str = pList[i];
					builder.Append('\"');
					builder.Append(EscapeQuotes(str));
					builder.Append('\"');

					if (i < count - 1)
					{
						builder.Append(',');
					}
				}

				builder.Append("\r\n");
			}
		}

		private String EscapeQuotes(String pString)
		{
			StringBuilder sb = new StringBuilder();

			foreach (char c in pString)
			{
				if (c == '\"')
				{
					sb.Append("\"\"");
				}
				else
				{
					sb.Append(c);
				}
			}

			return sb.ToString();
		}
		#endregion
	}
}
