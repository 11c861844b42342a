/*
 * The XML variant of the markup summary dialog. Init sets the window title. The OK handler asks
 * for an .xml output path, works out the page list, and passes an XMLSummarizer to the inherited
 * summary processing.
 */
using System;
using System.Collections.Generic;
using Mirilix.Framework.Tabs.Markup.Summary;
using System.Windows.Forms;
using Mirilix.Utilities;
using DradeZa;
using DradeZa.Util;
using System.IO;

namespace Mirilix.Framework.Dialogs.Markup.Summary
{
	public partial class DialogXMLSummary2 : DialogMarkupSummary
	{
		public DialogXMLSummary2()
		{
			InitializeComponent();
		}

		public override bool Init(Document pActiveDocument, int pActivePage, List<int> pSelectedPages)
		{
			base.Init(pActiveDocument, pActivePage, pSelectedPages);

			this.Text = Mirilix.Properties.Resources.StrXMLSummary;

			return true;
		}

		protected override string ProgressMessage
		{
			get { return Mirilix.Properties.Resources.StrGeneratingXMLSummary; }
		}

		/// <summary>
		/// Setting DialogResult to None keeps the dialog open when the save prompt is cancelled or
		/// there are no pages.
		/// </summary>
		private void MyButtonOKClick(object sender, System.EventArgs e)
		{
			Document _Pdf = CurrentDocItem.Document;

			String _FileName = null;
			// A remote document proposes only its bare file name. A local one keeps its full path,
			// so C:\docs\plan.pdf becomes C:\docs\plan.xml.
			if (_Pdf.IsRemote)
				_FileName = Path.ChangeExtension(Path.GetFileName(_Pdf.FileName), ".xml");
			else
				_FileName = Path.ChangeExtension(_Pdf.FileName, ".xml");

			saveFileDialog.FileName = _FileName;
			saveFileDialog.RestoreDirectory = true;
			saveFileDialog.SupportMultiDottedExtensions = true;
			if (saveFileDialog.ShowDialog(this) != DialogResult.OK)
			{
				DialogResult = DialogResult.None;
				return;
			}

			_FileName = saveFileDialog.FileName;

			List<int> _PageList = GetPagesList();

			// A null page list means every page, as zero-based indexes; a 3-page document gives 0,
			// 1, 2.
			if (_PageList == null)
			{
				_PageList = new List<int>();
				int _NumPages = _Pdf.DocCatalog.Pages.Count;
				for (int i = 0; i < _NumPages; i++)
					_PageList.Add(i);
			}

			if (_PageList.Count == 0)
			{
				DialogMessage _Dialog = new DialogMessage(DialogMessage.DialogMessageEnum.Msg);
				_Dialog.Statement = Mirilix.Properties.Resources.StrErrNoPagesToSummarize;
				_Dialog.ShowDialog(this);
				_Dialog.Dispose();
				DialogResult = DialogResult.None;
				return;
			}

			XMLSummarizer _Summarizer = new XMLSummarizer(this, _Pdf, _FileName, _PageList);
			_Summarizer.ExcludeFilteredMarkups = checkBoxExcludeFilteredMarkups.Checked;
			_Summarizer.ExcludeHiddenColumns = checkBoxExcludeHiddenColumns.Checked;
			// The summarizer goes into the inherited m_oSummarizer, and settings are saved, before
			// ProcessSummary runs.
			m_oSummarizer = _Summarizer;

			SaveSettings();
			ProcessSummary();
		}
	}
}
