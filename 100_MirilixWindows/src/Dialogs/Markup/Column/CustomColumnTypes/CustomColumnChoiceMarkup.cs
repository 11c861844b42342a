/*
 * Edits the choice items of a choice-type custom column and its number formatting, reading them
 * from and writing them back to a string dictionary keyed ItemCount, Item#i, Subject#i, Number#i,
 * Default#i, DefaultValue, AllowCustom, Format, Precision and Currency. The constructor wires
 * relay commands to the add, edit, delete, import and format actions, then calls LoadData;
 * SaveChoiceData writes the edited state back. Add and edit go through a modal dialog, and both
 * clear other defaults with the same subject before storing a new default. CSV import uses
 * TokenizeLine and replaces the whole list only after every line has been read.
 */
using Mirilix.Core.Utilities.Collections;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.Eventing.Weak;
using Mirilix.Framework.Dialogs.Markup.Column.Panels.Choice;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Interfaces;
using DradeZa.Columns;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Windows.Dialogs;
using CoreLoc = Mirilix.Core.Localization.CoreLoc;
using PDFUtil = DradeZa.Util.PDFUtil;

namespace Mirilix.Windows.Dialogs.Markup.Column.CustomColumnTypes
{
	public class CustomColumnChoiceMarkup : WeakPropertyChangedNotifier
	{
		private readonly IShowMessage _messageManager;

		private readonly IAnalytics _analytics;

		/// <summary>
		/// Format, precision and currency are kept as strings and round-trip unchanged between
		/// LoadData, the format dialog and SaveChoiceData.
		/// </summary>
		private string _format;

		private string _precision;
		private string _currency;

		private bool _allowCustomText;

		private RangeObservableCollection<ChoiceItem> _choiceItems;

		private ChoiceItem _selectedChoiceItem;

		public RelayCommand<object> AddChoiceColumnCommand { get;  }

		public RelayCommand<object> EditChoiceColumnCommand { get;  }

		public RelayCommand<object> DeleteChoiceColumnCommand { get;  }

		public RelayCommand<object> ImportCommand { get; }

		public RelayCommand<object> FormatCommand { get;  }

		public RangeObservableCollection<ChoiceItem> ChoiceItems
		{
			get { return _choiceItems; }
			set
			{
				if (_choiceItems == value) return;
				_choiceItems = value;
				RaisePropertyChanged("ChoiceItems");
			}
		}
		
		/// <summary>
		/// Changing the selection re-queries the edit and delete commands, whose CanExecute depends
		/// on a non-null selection.
		/// </summary>
		public ChoiceItem SelectedChoiceItem
		{
			get { return _selectedChoiceItem; }
			set
			{
				if (value == _selectedChoiceItem) return;
				_selectedChoiceItem = value;
				SelectedChoiceItemChanged();
				RaisePropertyChanged("SelectedChoiceItem");
			}
		}

		public CustomColumnChoiceMarkup(Dictionary<string, string> pData, IShowMessage messageManager, IAnalytics pAnalytics)
		{
			_choiceItems = new RangeObservableCollection<ChoiceItem>();
			_messageManager = messageManager;
			_analytics = pAnalytics;
			AddChoiceColumnCommand = new RelayCommand<object>(
				pArg => AddChoiceColumn(),
				pArg => CanAddChoiceColumn());

			EditChoiceColumnCommand = new RelayCommand<object>(
				pArg => EditChoiceColumn(),
				pArg => CanEditChoiceColumn());

			DeleteChoiceColumnCommand = new RelayCommand<object>(
				pArg => DeleteChoiceColumn(),
				pArg => CanDeleteChoiceColumn());

			ImportCommand =	new RelayCommand<object>(
				pArg => ImportChoiceColumns());

			FormatCommand = new RelayCommand<object>(
				pArg => FormatChoiceColumns());

			LoadData(pData);
		}

		/// <summary>
		/// ItemCount must parse as an int and AllowCustom as a bool, or this throws. If AllowCustom
		/// is absent, the previous _allowCustomText value is kept. Missing Format, Precision and
		/// Currency fall back to Normal, "2" and Dollar.
		/// </summary>
		public void LoadData(Dictionary<string, string> pData)
		{
			ChoiceItems.Clear();

			string defaultVal;

			if (!pData.TryGetValue("DefaultValue", out defaultVal))
			{
				defaultVal = string.Empty;
			}

			string itemCountStr;
			if (pData.TryGetValue("ItemCount", out itemCountStr))
			{
				int itemCount = int.Parse(itemCountStr);

                for (int i = 0; i < itemCount; i++)
                {
                    string item;
                    // An index with no Item#i entry is skipped, so the loaded list can be shorter
                    // than ItemCount.
                    if (!pData.TryGetValue("Item#" + i, out item))
                    {
                        continue;
                    }

                    string subject;
                    if (!pData.TryGetValue("Subject#" + i, out subject)) 
                        subject = string.Empty;

                    string numericValue;
                    if (!pData.TryGetValue("Number#" + i, out numericValue)) 
                        numericValue = string.Empty;

					// Items without a subject are default when their text equals DefaultValue.
					// Items with a subject use their own Default#i key instead. Example:
					// Item#0="A" with no subject and DefaultValue="A" gives a default item;
					// Item#1="B" with Subject#1="S" and Default#1="B" is also default.
					bool isDefault = false;
					if (string.IsNullOrEmpty(subject))
					{
						isDefault = (item == defaultVal);
					}
					else
					{
						string key;
						isDefault = pData.TryGetValue("Default#" + i, out key) && (key == item);
					}

                    ((IList<ChoiceItem>)ChoiceItems).Add(new ChoiceItem(item, subject, numericValue, isDefault));
                }
			}

			string allowCust;
			if (pData.TryGetValue("AllowCustom", out allowCust))
			{
				_allowCustomText = bool.Parse(allowCust);
			}

			if (!pData.TryGetValue("Format", out _format))
			{ 
				_format = BSIColumnItemNumeric.BSIColumnItemNumberFormat.Normal.ToString();
			}

			if (!pData.TryGetValue("Precision", out _precision))
			{ 
				_precision = "2";
			}

			if (!pData.TryGetValue("Currency", out _currency))
			{
				_currency = BSIColumnItemNumeric.BSIColumnItemNumberCurrency.Dollar.ToString();
			}
		}
	
		/// <summary>
		/// Keys for each index are rewritten, and empty subject or number values remove their keys
		/// rather than storing empty strings. Always returns true.
		/// </summary>
		public bool SaveChoiceData(Dictionary<string, string> pData)
		{
			int itemCount = ((IList<ChoiceItem>)ChoiceItems).Count;
			pData["ItemCount"] = itemCount.ToString();

			// DefaultValue is removed up front so it survives only if some subject-less item is
			// still default in the loop below.
			pData.Remove("DefaultValue");

			for (int i = 0; i < itemCount; i++)
			{
				var temp = ((IList<ChoiceItem>)ChoiceItems)[i];
				pData["Item#" + i] = temp.Item;

				var subject = temp.Subject;
				if (!string.IsNullOrEmpty(subject))
					pData["Subject#" + i] = subject;
				else
					pData.Remove("Subject#" + i);

				var numeric = temp.NumericValue;
				if (!string.IsNullOrEmpty(numeric))
					pData["Number#" + i] = numeric;
				else
					pData.Remove("Number#" + i);

				// If default is true, add it as the default value, which is also how Revu treats things currently.
				if (temp.Default)
				{
					// This mirrors LoadData: a subject-less default goes into the shared
					// DefaultValue key, and a subject-bearing default goes into its indexed
					// Default#i key.
					if (string.IsNullOrEmpty(subject))
					{
						pData["DefaultValue"] = temp.Item;
						pData.Remove("Default#" + i);
					}
					else
					{
						pData["Default#" + i] = temp.Item;
					}
				}
				else
				{
					pData.Remove("Default#" + i);
				}
			}

			pData["AllowCustom"] = _allowCustomText.ToString();
			pData["Format"] = _format;
			pData["Precision"] = _precision;
			pData["Currency"] = _currency;

			return true;
		}
	
		public void AddChoiceColumn()
		{
			// Passing null excludes no existing item, so the new text is checked against every
			// item's text.
			var dlg = new DialogManageChoice(GetDuplicateHash(null), _messageManager);
			if (dlg.ShowDialog() == DialogResult.OK)
			{
				// Other defaults with the same subject are cleared before the new item is added,
				// so the new one is the only default in its subject group.
				if (dlg.Default)
					ClearDefault(dlg.Subject);

				((IList<ChoiceItem>)ChoiceItems).Add(new ChoiceItem(dlg.Item, dlg.Subject, dlg.NumericValue,
					dlg.Default));
			}

		}
	
		public void EditChoiceColumn()
		{
			// First throws if the selection is not in the list; the edit command is enabled only
			// when a selection exists.
			ChoiceItem selectedItem = _choiceItems.First(x => x == SelectedChoiceItem);
			// The item's own text is left out of the duplicate set, so it may be saved unchanged.
			var dlg = new DialogManageChoice(GetDuplicateHash(selectedItem.Item), _messageManager);
			dlg.Item = selectedItem.Item;
			dlg.Subject = selectedItem.Subject;
			dlg.NumericValue = selectedItem.NumericValue;
			dlg.Default = selectedItem.Default;

			if (dlg.ShowDialog() == DialogResult.OK)
			{
				// ClearDefault also clears the edited item itself when it shares the subject; the
				// next lines then reassign its Default from the dialog.
				if (dlg.Default)
					ClearDefault(dlg.Subject);
				selectedItem.Item = dlg.Item;
				selectedItem.Subject = dlg.Subject;
				selectedItem.NumericValue = dlg.NumericValue;
				selectedItem.Default = dlg.Default;
			}
		}
	
		public void DeleteChoiceColumn()
		{
			if (null != _selectedChoiceItem)
			{
				((IList<ChoiceItem>)ChoiceItems).Remove(_selectedChoiceItem);	
			}
		}

		/// <summary>
		/// Subjects are compared with ==, so a null subject and an empty subject count as different
		/// groups.
		/// </summary>
		public void ClearDefault(string pSubject)
		{
			foreach (ChoiceItem choiceItem in (IEnumerable<ChoiceItem>)this.ChoiceItems)
			{
				if (choiceItem.Subject == pSubject && choiceItem.Default)
					choiceItem.Default = false;
			}
		}
	
		public bool CanEditChoiceColumn()
		{
			var canEdit = false;

			if (SelectedChoiceItem != null)
				canEdit = true;

			return canEdit;
		}
		
		public bool CanDeleteChoiceColumn()
		{
			var canDelete = false;

			if (SelectedChoiceItem != null)
				canDelete = true;

			return canDelete;
		}

		/// <summary>
		/// Given a CSV file, import the texts and numeric values into the list of choices.
		/// Remove any duplicates. Clear any default values (even if they would still exist).
		/// </summary>
		public void ImportChoiceColumns()
		{
			var ofd = new OpenFileDialog();
			ofd.Filter = CoreLoc.Translated.StrFilterCSV;
			if (ofd.ShowDialog() == DialogResult.OK)
			{
				try
				{
					// FileShare.ReadWrite lets the file be read while another process holds it
					// open for writing.
					using (var fs = new FileStream(ofd.FileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
					using (var sr = new StreamReader(fs))
					{
						var updatedChoices = new List<ChoiceItem>();

						var knownTexts = new HashSet<string>();

						while (!sr.EndOfStream)
						{
							var line = sr.ReadLine();

							// check file line length
							if (line.Length > 512)
							{
								// Each line is cut to its first 512 characters before tokenizing,
								// so longer fields are silently shortened.
								line = line.Substring(0, 512);
							}

							// Tokens are text, subject and number in that order; missing trailing
							// tokens become empty strings.
							var tokens = TokenizeLine(line);
							var text = tokens[0]; // we know there's at least one (maybe empty)
							var sub = tokens.Count > 1 ? tokens[1] : string.Empty;
							var numberText = tokens.Count > 2 ? tokens[2] : string.Empty;

							decimal temp;
							// decimal.TryParse uses the current culture. A bad number stops the
							// whole import before ChoiceItems is touched, so the existing list
							// stays as it was.
							if (!string.IsNullOrEmpty(numberText) && !decimal.TryParse(numberText, out temp))
							{
								var msg = new MessageBoxViewModel(CoreLoc.Translated.strError, string.Format(CoreLoc.Translated.ErrStrInvalidNumber, numberText), AlertButtons.Ok, AlertIcons.Error);
								msg.DialogService.ShowModal(msg);
								return;
							}

							// Duplicates are matched on text alone. The first occurrence is kept,
							// and each later one shows a warning and is skipped.
							if (knownTexts.Contains(text))
							{
								var err = new MessageBoxViewModel(CoreLoc.Translated.strWarning, string.Format(CoreLoc.Translated.WarnStrChoiceItemDuplicateImport, text), AlertButtons.Ok, AlertIcons.Warning);
								err.DialogService.ShowModal(err);
								continue;
							}

							knownTexts.Add(text);

							// false: clear the default value, i.e. none of the items from the file is the default.
							updatedChoices.Add(new ChoiceItem(text, sub, numberText, false));
						}

						fs.Close();

						// The list is replaced only after the full file has been read. An
						// exception before this point leaves ChoiceItems unchanged.
						ChoiceItems.Clear();
						ChoiceItems.AddRange(updatedChoices.ToArray());
						_analytics.EventTrack(AnalyticsCategory.CustomColumns, "ImportChoiceOptions");
					}
				}
				catch (Exception err)
				{
					// Any failure, such as an unreadable file, is reported and then shown to the
					// user with the file name; it is not rethrown.
					PDFUtil.Report.Err(err);

					var msg = new MessageBoxViewModel(CoreLoc.Translated.strError, string.Format(CoreLoc.Translated.ErrStrImportError, Path.GetFileName(ofd.FileName)), AlertButtons.Ok, AlertIcons.Error);
					msg.DialogService.ShowModal(msg);
				}
			}
		}

		public void FormatChoiceColumns()
		{
			// Current values are copied into the dialog and copied back only on OK, so cancelling
			// keeps them.
			var dlg = new DialogChoiceFormat();
			dlg.AllowCustomText = _allowCustomText;
			dlg.Format = _format;
			dlg.Precision = _precision;
			dlg.Currency = _currency;

			if (dlg.ShowDialog() == DialogResult.OK)
			{
				_allowCustomText = dlg.AllowCustomText;
				_format = dlg.Format;
				_precision = dlg.Precision;
				_currency = dlg.Currency;
			}
		}

		private bool CanAddChoiceColumn()
		{
			return true;
		}

		/// <summary>
		/// Command availability is re-evaluated whenever the selection changes; see
		/// SelectedChoiceItem.
		/// </summary>
		private void SelectedChoiceItemChanged()
		{
			DeleteChoiceColumnCommand.RaiseCanExecuteChanged();
			EditChoiceColumnCommand.RaiseCanExecuteChanged();
		}

		/// <summary>
		/// Splits one CSV line on the current culture's list separator and trims each token. Double
		/// quotes start and end a literal in which separators are kept, and a doubled quote inside
		/// a literal yields one quote. Example with a comma separator: "a,b",x gives [a,b] and [x].
		/// An empty line gives one empty token.
		/// </summary>
		private List<string> TokenizeLine(string pLine)
		{
			var vec = new List<string>();
			var buf = new StringBuilder();
			// char.Parse throws if the culture's list separator is not exactly one character.
			var sep = char.Parse(Application.CurrentCulture.TextInfo.ListSeparator);

			var quote = false; // when doing the escapes, remember whether we're inside a literal.

			for (var i = 0; i < pLine.Length; ++i)
			{
				char ch = pLine[i];

				if (ch == '"')
				{
					// Trace for "say ""hi""": the doubled quotes inside the literal each add one
					// quote, and the final quote closes it, giving: say "hi".
					if (quote)
					{
						// previously started a literal.
						if (i < pLine.Length - 2 && pLine[i + 1] == ch)
						{
							// skip the '"' because this is an escape sequence.
							buf.Append(ch);
							++i;
							continue;
						}
						else
						{
							// do not append the '"'. That was just the escape token
							quote = false;
							continue;
						}
					}
					else
					{
						// begin a quote
						quote = true;
						continue;
					}
				}
				else if (ch == sep)
				{
					// if there's a ',' in the middle of a quote, it's not a token separator.
					if (quote)
					{
						buf.Append(ch);
					}
					else
					{
						// An unquoted separator ends the current token; the buffer is reset for
						// the next one.
						vec.Add(buf.ToString().Trim());
						buf.Length = 0;
					}

					continue;
				}
				else
				{
					// The happy path: just add this character
					buf.Append(ch);
				}
			}

			// The last token is always added, so the list holds at least one element. This is what
			// the import relies on when it reads tokens[0].
			vec.Add(buf.ToString().Trim());

			return vec;
		}

		/// <summary>
		/// Collects the Text of every item whose Item differs from pFilteredItem. The add and edit
		/// dialogs receive this set to check new entries against existing items.
		/// </summary>
		public HashSet<string> GetDuplicateHash(string pFilteredItem)
		{
			var hash = new HashSet<string>();

			// generate hash set of TEXT_SUB dupes in case user's data file doesn't have them.
			foreach (var item in ChoiceItems)
			{ 
				// keep whats in the textbox even if it gets changed.				
				if (item.Item != pFilteredItem)
					hash.Add(item.Text);
			}

			return hash;
		}      
    }
}
