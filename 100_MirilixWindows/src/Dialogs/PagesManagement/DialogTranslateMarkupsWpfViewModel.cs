/*
 * Translates the text of markup annotations on a chosen page range into a target language. The
 * constructor loads the language lists from the Translator manifest and restores the last choices
 * from preferences. OK validates the range, saves the choices into static source and destination
 * fields and preferences, then hands off to RunProcess. RunProcess drives the progress dialog,
 * whose process callback walks each document's pages inside a batch or transaction.
 * ApplyTranslateMarkups sends each editable markup's text to TryTranslate, which detects the
 * language, skips text that needs no change and reuses a per-run cache. One cancellation token,
 * shared with the cancel handler and TryTranslate, stops the loops.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Mirilix.Core.Analytics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Analytics;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Extensions;
using Mirilix.Core.Utilities.GraphicsUtil;
using Mirilix.Core.Utilities.Interfaces;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Util;
using Mirilix.Revu.Model.Core;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Types.Core.Enums;
using Mirilix.Windows.Dependencies;
using Mirilix.Windows.DMS;
using Mirilix.Windows.Support;
using Mirilix.Framework.Dependencies;
using AnalyticsCategory = Mirilix.Core.Utilities.Dependencies.AnalyticsCategory;

namespace Mirilix.Windows.Dialogs.PagesManagement
{
	using Redline = Mirilix.Framework.Redline;

	public class DialogTranslateMarkupsWpfViewModel : WindowViewModel
	{
		/// <summary>
		/// Progress dialog whose process and cancel events are hooked in the constructor and
		/// unhooked by CleanUpProgress once the run finishes.
		/// </summary>
		private DialogProgressViewModel m_oDialogProgress;
		/// <summary>
		/// Outcome of the document processed most recently; the cancel handler also forces it to
		/// false, and the finally block commits or rolls back from it.
		/// </summary>
		private bool m_bSuccess;
		/// <summary>
		/// Progress added per finished page, equal to 1 divided by the total page count; with 4
		/// pages each page adds 0.25.
		/// </summary>
		private float m_fFactor;
		private int m_iCounter;
		/// <summary>
		/// Created fresh in each RunProcess; cancelled by the user's cancel or by TryTranslate when
		/// the service cannot be reached.
		/// </summary>
		private CancellationTokenSource m_oCancellationTokenSource;
		private int m_iTotalProcessed;
		/// <summary>
		/// Source and destination codes are set in OnOkExecute before processing starts and read by
		/// TryTranslate; being static, they are shared by every instance of this dialog.
		/// </summary>
		private static string s_sSource;
		private static string s_sDest;
		public PageRangeViewModel CurrentPageRangeViewModel { get; }

		#region Private fields

		private readonly IShowMessage _messageManager;
		private readonly AnalyticsEventAccumulator _accumulator;
		private readonly IAnalytics _analytics;

		/// <summary>
		/// Number of annotations whose text was replaced and the character count of their original
		/// text; both go to analytics after the run.
		/// </summary>
		private long _annotationCount;
		private long _charCount;

		private List<TranslationLanguageItem> _fromOptions;
		private TranslationLanguageItem _selectedFromOption;
		private List<TranslationLanguageItem> _toOptions;
		private TranslationLanguageItem _selectedToOption;
		/// <summary>
		/// When true, TryTranslate uses the language detected for each text instead of the selected
		/// source.
		/// </summary>
		private bool _auto;

		private string _translatorLink;

		#endregion

		#region Ctor

		/// <summary>
		/// The option lists must be loaded before SetToLanguage and SetFromLanguage run, because
		/// both search those lists for a matching code.
		/// </summary>
		public DialogTranslateMarkupsWpfViewModel(Document pActiveDocument, int pActivePage, List<int> pSelectedPages, IWinDMSManager dmsManager, IShowMessage messageManager, IAnalytics pAnalytics)
		{
			m_oDialogProgress = new DialogProgressViewModel(CoreLoc.Translated.StrTranslatingMarkups, true, 0, 100);
			m_oDialogProgress.OnProgressProcess += new DialogProgressViewModel.ProgressProcess(ProcessTranslateMarkups);
			m_oDialogProgress.OnProgressCancel += new DialogProgressViewModel.ProgressProcess(m_oDialogProgress_OnProgressCancel);

			_messageManager = messageManager;
			_analytics = pAnalytics;
			_accumulator = new AnalyticsEventAccumulator(AnalyticsCategory.Markups, "markup_translate");

			_annotationCount = 0;
			_charCount = 0;

			LoadLanguageOptions();

			_translatorLink = Translator.Link;

			// Setting Auto may run RefreshFrom and pick the saved source. The next two lines then
			// settle the final selection, clearing the source when auto-detection is on.
			Auto = WinPreferences.Keg.TranslationAuto;
			SetToLanguage(WinPreferences.Keg.TranslationToLanguage);
			SetFromLanguage(Auto ? null : WinPreferences.Keg.TranslationFromLanguage);

			CurrentPageRangeViewModel = new PageRangeViewModel(true, pActiveDocument, pActivePage, pSelectedPages, RangeGroups.Default, dmsManager);
			CurrentPageRangeViewModel.RequiresSave = true;
		}

		#endregion

		public override string Title => CoreLoc.Translated.StrTranslateMarkups;

		/// <summary>
		/// In manual mode OK needs both languages and different codes, so en to en stays disabled.
		/// In auto mode only a target is needed.
		/// </summary>
		protected override bool OnOkCanExecute(object arg)
		{
			if (!Auto)
			{
				if (SelectedFromOption == null || SelectedToOption == null)
					return false;

				return !SelectedFromOption.Code.Equals(SelectedToOption.Code);
			}
			return SelectedToOption != null;
		}

		protected override void OnOkExecute(object arg)
		{		
			// Both page-range checks must pass before anything is saved or processed; either
			// failure leaves the dialog open with no side effects.
			if (!CurrentPageRangeViewModel.ValidateNonZeroPagesSingleDoc(Title))
				return;

			if (!CurrentPageRangeViewModel.RunProcessInit())
				return;

			// In auto mode no source is selected, so "en" is stored; analytics records "auto"
			// instead, while preferences keep the "en" value.
			string from = SelectedFromOption?.Code ?? "en";
			string to = SelectedToOption.Code;

			s_sSource = from;
			s_sDest = to;

			_accumulator.Add("from", Auto ? "auto" : s_sSource, false);
			_accumulator.Add("to", s_sDest, false);

			WinPreferences.Keg.TranslationAuto = Auto;
			WinPreferences.Keg.TranslationFromLanguage = s_sSource;
			WinPreferences.Keg.TranslationToLanguage = s_sDest;

			// base.OnOkExecute runs only after RunProcess has returned.
			RunProcess();

			base.OnOkExecute(arg);
		}

		/// <summary>
		/// If the manifest cannot load, both lists stay empty, so no target can be selected and OK
		/// stays disabled. Otherwise each language gets a separate item object in each list, so
		/// every selection is an instance from its own list.
		/// </summary>
		private void LoadLanguageOptions()
		{
			if (!Translator.LoadManifest(_messageManager))
			{
				FromOptions = new List<TranslationLanguageItem>();
				ToOptions = new List<TranslationLanguageItem>();
				return;
			}

			List<TranslationLanguageItem> from = new List<TranslationLanguageItem>();
			List<TranslationLanguageItem> to = new List<TranslationLanguageItem>();

			foreach (string key in Translator.Languages.Keys)
			{
				string value = Translator.Languages[key];

				from.Add(new TranslationLanguageItem(key, value));
				to.Add(new TranslationLanguageItem(key, value));
			}

			FromOptions = from;
			ToOptions = to;
		}

		/// <summary>
		/// An unknown code leaves the current target selection unchanged.
		/// </summary>
		private void SetToLanguage(string pCode)
		{
			foreach (TranslationLanguageItem item in ToOptions)
			{
				if (item.Code == pCode)
				{
					SelectedToOption = item;
					return;
				}
			}
		}

		/// <summary>
		/// A null or empty code clears the source. An unknown code leaves the current selection
		/// unchanged.
		/// </summary>
		private void SetFromLanguage(string pCode)
		{
			if (pCode.IsNullOrEmpty())
			{
				SelectedFromOption = null;
				return;
			}

			foreach (TranslationLanguageItem item in FromOptions)
			{
				if (item.Code == pCode)
				{
					SelectedFromOption = item;
					return;
				}
			}
		}

		/// <summary>
		/// Called when Auto changes. Turning auto on stores the current source in preferences and
		/// clears the selection; turning it off restores the source from preferences.
		/// </summary>
		private void RefreshFrom()
		{
			if (Auto && SelectedFromOption != null)
			{
				// save the last set preference
				WinPreferences.Keg.TranslationFromLanguage = SelectedFromOption.Code;
				SelectedFromOption = null;
				return;
			}
			SetFromLanguage(WinPreferences.Keg.TranslationFromLanguage);
		}

		/// <summary>
		/// Removal matches by target and method, so the new delegate instances detach the handlers
		/// added in the constructor. After this, the progress dialog no longer calls
		/// ProcessTranslateMarkups.
		/// </summary>
		private void CleanUpProgress(DialogProgressViewModel pDialogProgress)
		{
			pDialogProgress.OnProgressProcess -= new DialogProgressViewModel.ProgressProcess(ProcessTranslateMarkups);
			pDialogProgress.OnProgressCancel -= new DialogProgressViewModel.ProgressProcess(m_oDialogProgress_OnProgressCancel);
		}

		private void RunProcess()
		{
			// Counts pages across every document in the range; this total sets the per-page
			// progress factor.
			int nTotalPages = CurrentPageRangeViewModel.DocItemList.Sum(prdi => prdi.Pages.Count);
			m_bSuccess = false;
			m_fFactor = 1f / nTotalPages;
			m_iCounter = 0;
			m_oCancellationTokenSource = new CancellationTokenSource();

			_accumulator.Add("page_count", nTotalPages, false);

			// ProcessTranslateMarkups runs through the OnProgressProcess event. The counters read
			// below hold its totals once this call returns.
			m_oDialogProgress.RunProgressTask(false);
			IEnumerable<Document> docs = CurrentPageRangeViewModel.DocItemList.Select(prdi => prdi.Document);

			CleanUpProgress(m_oDialogProgress);

			((IRefreshView)Redline.Core).DoViewRefresh(docs, RefreshFlags.All);

			_accumulator.Add("annotation_count", _annotationCount.ToString(), false);
			_accumulator.Add("char_count", _charCount.ToString(), false);
			_accumulator.Finalize(_analytics);
		}

		/// <summary>
		/// One cache is shared by all documents in the run, so identical text in the same source
		/// language is sent to the service only once. Processing stops at the first document that
		/// fails or is cancelled; documents already committed stay translated.
		/// </summary>
		private void ProcessTranslateMarkups(DialogProgressViewModel pDialogProgress)
		{
			_accumulator.TimerStart("process_duration_ms");
			_accumulator.Add("doc_count", CurrentPageRangeViewModel.DocItemList.Count, false);

			Dictionary<string, Dictionary<string, string>> cache = new Dictionary<string, Dictionary<string, string>>();

			foreach (PageRangeDocItemWPF prdi in CurrentPageRangeViewModel.DocItemList)
			{
				if (prdi.Pages.Count == 0)
					continue;

				Document doc = prdi.Document;
				List<int> list = prdi.Pages;

				// Edits to the active document go through the batch annotation manager; other
				// documents use a document transaction. Either way, all of a document's edits
				// commit or roll back together.
				bool activeDoc = doc == Redline.Core.ActiveDocument;
				if (activeDoc)
					Redline.Core.BatchAnnotationManager.Begin(doc, CoreLoc.Translated.StrTranslateMarkups);
				else
					doc.TransactionStart(CoreLoc.Translated.StrTranslateMarkups, DocTransRebuildEnum.Redact);
				try
				{
					// Reset before the call, so an exception escaping it leaves the flag false and
					// the finally block rolls the document back.
					m_bSuccess = false;
					m_bSuccess = ApplyTranslateMarkups(doc, ProgressPageUpdate, list, cache, m_oCancellationTokenSource.Token, out int count);
					if (m_bSuccess)
						m_iTotalProcessed += count;
				}
				finally
				{
					if (activeDoc)
					{
						if (m_bSuccess)
							Redline.Core.BatchAnnotationManager.End(doc);
						else
							Redline.Core.BatchAnnotationManager.Cancel(doc);
					}
					else
					{
						if (m_bSuccess)
							doc.TransactionEnd();
						else
							doc.TransactionCancelInvoke(Redline.Core.GetInvoker(), true);
					}
				}

				if (!m_bSuccess)
					return;
			}

			// Records success only when the last document processed succeeded. If every document
			// had zero pages, the flag stays false from RunProcess.
			if (m_bSuccess)
				_accumulator.AddOrAppend("result", "success");
		}

		/// <summary>
		/// The processing loops check the token between annotations and pages, so work stops at the
		/// next check rather than at once.
		/// </summary>
		private void m_oDialogProgress_OnProgressCancel(DialogProgressViewModel pDialogProgress)
		{
			m_oCancellationTokenSource.Cancel();
			m_bSuccess = false;
		}

		/// <summary>
		/// Called once per page; on the 3rd of 4 pages, progress becomes 3 times 0.25, which is
		/// 0.75.
		/// </summary>
		private void ProgressPageUpdate()
		{
			m_iCounter++;
			m_oDialogProgress.Progress = m_iCounter * m_fFactor;
		}

		#region Processing code

		/// <summary>
		/// Returns true only when every listed page was finished without cancellation or a
		/// translation failure. It returns false for a null document or an exception, so the caller
		/// rolls the document back.
		/// </summary>
		public bool ApplyTranslateMarkups(Document pDoc, Handler pProgressPageUpdate, List<int> pPages,
			Dictionary<string, Dictionary<string, string>> pTranslationCache, CancellationToken pCancel, out int pCount)
		{
			pCount = 0;

			try
			{
				if (pDoc == null)
					return false;

				bool failed = false;
				for (int i = 0; i < pPages.Count; i++)
				{
					if (pCancel.IsCancellationRequested | failed)
						break;

					foreach (Annotation ann in pDoc.DocCatalog.Pages[pPages[i]].Annotations)
					{
						// Locked and read-only annotations are skipped without counting as a
						// failure.
						if (ann.Locked || ann.ReadOnly)
							continue;
						
						if (pCancel.IsCancellationRequested | failed)
							break;

						if (ann is AnnotationMarkup markup)
						{
							string lang = s_sSource;

							// Markups that support a Label (callouts) have that text translated;
							// all others have their Contents translated.
							if ((markup.SupportedProperties & AnnotationPropertyEnu.Label) == AnnotationPropertyEnu.Label)
							{
								// callout textbox
								string text = markup.Label;
								if (String.IsNullOrEmpty(text))
									continue;
								if (TryTranslate(pTranslationCache, lang, text, out string newText))
								{
									// Text that comes back unchanged is not edited or counted, for
									// example text already in the target language.
									if (text == newText)
										continue;

									markup.Edit();
									markup.Label = newText;
									markup.Rebuild();
									_annotationCount++;
									// Counts the length of the original text, not of the
									// translation.
									_charCount += text.Length;
								}
								else
								{
									// Setting failed also stops the page loop, because the flag is
									// checked before the next page.
									failed = true;
									break;
								}
							}
							else
							{
								// textbox, comment, etc.
								string text = markup.Contents;
								if (String.IsNullOrEmpty(text))
									continue;

								if (TryTranslate(pTranslationCache, lang, text, out string newText))
								{
									if (text != newText)
									{
										markup.Edit();
										markup.Contents = newText;
										// always overwrite rich text - there may be formatting data to which we would have no access with the translation service
										if (markup.RichText != null)
											markup.RichText.LoadFlatText(newText);
										markup.Rebuild();
										_annotationCount++;
										_charCount += text.Length;
									}
								}
								else
								{
									failed = true;
									break;
								}
							}
						}
					}
					// The progress tick runs even when the annotation loop ended early, so the bar
					// still advances for the page where work stopped.
					pProgressPageUpdate();
				}

				Redline.Core.PageManager.ProtectTextPage(null);

				// Both tags can be appended in the same run when a failure coincides with
				// cancellation.
				if (failed)
					_accumulator.AddOrAppend("result", "failed");
				if (pCancel.IsCancellationRequested)
					_accumulator.AddOrAppend("result", "canceled");

				return !pCancel.IsCancellationRequested && !failed;
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
				_messageManager.DoErrorMessage(ex.Message);
				return false;
			}
		}

		/// <summary>
		/// Returns true with newText equal to the text when nothing needs translating. Returns
		/// false when the service returns empty text or cannot be reached; in the second case it
		/// also shows an error and cancels the run. Example in manual mode with source fr: if the
		/// text is detected as de with accuracy 0.6, it is left as is; at accuracy 0.1, it is
		/// translated from fr.
		/// </summary>
		private bool TryTranslate(Dictionary<string, Dictionary<string, string>> translationCache, string language, string text, out string newText)
		{
			newText = null;

			if (Translator.TryDetect(text, out string detected, out _, out float accuracy))
			{
				// In auto mode the detected language replaces the passed source, so mixed-language
				// pages are each translated from their own language.
				if (Auto)
				{
					language = detected;
				}
				else if (detected != s_sSource && accuracy > 0.2f)
				{
					newText = text;
					return true;
				}
			}

			// Text already in the target language is returned unchanged without a service call.
			if (language == s_sDest)
			{
				newText = text;
				return true;
			}

			bool cached = false;

			// The cache is keyed first by source language, then by original text.
			if (translationCache.TryGetValue(language, out Dictionary<string, string> mapping))
			{
				if (mapping.TryGetValue(text, out string cachedText))
				{
					cached = true;
					newText = cachedText;
					return true;
				}
			}

			if (!cached)
			{
				string translated = null;

				if (Translator.TryTranslate(text, language, s_sDest, out translated))
				{
					if (!String.IsNullOrEmpty(translated))
					{
						newText = translated;

						// Creates a language's inner map the first time a translation from that
						// language succeeds.
						if (!translationCache.TryGetValue(language, out mapping))
						{
							mapping = new Dictionary<string, string>();
							translationCache[language] = mapping;
						}

						mapping[text] = translated;
						return true;
					}
				}
				else
				{
					_messageManager.DoErrorMessage(CoreLoc.Translated.ErrStrTheTranslationServiceCouldNotBeReached);
					m_oCancellationTokenSource.Cancel();
				}
			}

			return false;
		}
		#endregion

		/// <summary>
		/// Each setter raises a change only when a different list or item instance is assigned.
		/// </summary>
		public List<TranslationLanguageItem> FromOptions
		{
			get => _fromOptions;
			set
			{
				if (!ReferenceEquals(_fromOptions, value))
				{
					_fromOptions = value;
					RaisePropertyChanged(nameof(FromOptions));
				}
			}
		}

		/// <summary>
		/// Changing either selection re-queries OK, because OnOkCanExecute depends on both.
		/// </summary>
		public TranslationLanguageItem SelectedFromOption
		{
			get => _selectedFromOption;
			set
			{
				if (!ReferenceEquals(_selectedFromOption, value))
				{
					_selectedFromOption = value;
					RaisePropertyChanged(nameof(SelectedFromOption));
					OkCommand?.RaiseCanExecuteChanged();
				}
			}
		}

		public List<TranslationLanguageItem> ToOptions
		{
			get => _toOptions;
			set
			{
				if (!ReferenceEquals(_toOptions, value))
				{
					_toOptions = value;
					RaisePropertyChanged(nameof(ToOptions));
				}
			}
		}

		public TranslationLanguageItem SelectedToOption
		{
			get => _selectedToOption;
			set
			{
				if (!ReferenceEquals(_selectedToOption, value))
				{
					_selectedToOption = value;
					RaisePropertyChanged(nameof(SelectedToOption));
					OkCommand?.RaiseCanExecuteChanged();
				}
			}
		}

		/// <summary>
		/// After notifying, RefreshFrom stores or restores the source selection to match the new
		/// mode.
		/// </summary>
		public bool Auto
		{
			get => _auto;
			set
			{
				if (_auto != value)
				{
					_auto = value;
					RaisePropertyChanged(nameof(Auto));
					RefreshFrom();
				}
			}
		}

		public string TranslatorLink
		{
			get => _translatorLink;
			set
			{
				if(_translatorLink != value)
				{
					_translatorLink = value;
					RaisePropertyChanged(nameof(TranslatorLink));
				}
			}
		}

		/// <summary>
		/// Pairs a language code with its display name; ToString returns the name, so lists show
		/// names instead of codes.
		/// </summary>
		public class TranslationLanguageItem
		{
			private string m_sCode;
			private string m_sLanguage;

			public TranslationLanguageItem(string pCode, string pLanguage)
			{
				m_sCode = pCode;
				m_sLanguage = pLanguage;
			}

			public string Code
			{
				get
				{
					return m_sCode;
				}
			}

			public string Language
			{
				get
				{
					return m_sLanguage;
				}
			}

			public override string ToString()
			{
				return m_sLanguage;
			}
		}
	}
}
