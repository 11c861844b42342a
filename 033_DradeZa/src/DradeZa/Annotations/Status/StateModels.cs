/*
 * Keeps a document's list of state models: the two built-in models Review and Migration, added at
 * construction, followed by custom models in the order they were added. When the document's
 * RemoteDocument is a StudioRemoteDocument, each Add, RemoveCustom and ClearCustom repeats the
 * same change on that remote's TempDocument, so both lists change together. Changes stay in memory
 * until Commit turns the custom models whose key starts with the prefix into script. Commit then
 * stores, replaces or deletes that script in the document catalog under a fixed key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using DradeZa.Actions;

namespace DradeZa.Annotations.Status
{
	public class StateModels : IEnumerable<AStateModel>, IEnumerable
	{
		/// <summary>
		/// Only custom models whose key starts with this prefix are written by Commit, counted by
		/// HasCustom and removed by ClearCustom. Custom models with other keys stay in the list but
		/// are never written to script.
		/// </summary>
		public const string CUSTOM_STATE_PREFIX = "BSI_";

		/// <summary>
		/// Key of the document-level script entry in the DocCatalog that Commit creates, edits or
		/// deletes.
		/// </summary>
		public const string KEY_STATEMODEL_JAVASCRIPT = "BSI_StateModels";

		private Document m_oDocument;

		/// <summary>
		/// Holds the built-ins first, then custom models in the order added. Keys are not checked
		/// for duplicates.
		/// </summary>
		private List<AStateModel> m_oModels;

		public Document Document => m_oDocument;

		/// <summary>
		/// Linear search that returns the first model with a matching key and null when none
		/// matches. With duplicate keys, any later model with the same key cannot be reached here.
		/// </summary>
		public AStateModel this[string pKey]
		{
			get
			{
				foreach (AStateModel item in m_oModels)
				{
					if (item.Key == pKey)
					{
						return item;
					}
				}
				return null;
			}
		}

		public int Count => m_oModels.Count;

		internal StateModels(Document pDoc)
		{
			m_oDocument = pDoc;
			m_oModels = new List<AStateModel>();
			AddModel((AStateModel)new StateModelBuiltIn(StateModelBuiltIn.StateModelBuiltInTypeEnu.Review));
			AddModel((AStateModel)new StateModelBuiltIn(StateModelBuiltIn.StateModelBuiltInTypeEnu.Migration));
		}

		private void AddModel(AStateModel pModel)
		{
			m_oModels.Add(pModel);
		}

		public IEnumerator<AStateModel> GetEnumerator()
		{
			foreach (AStateModel bt in m_oModels)
				yield return bt;
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			foreach (AStateModel bt in m_oModels)
				yield return bt;
		}

		/// <summary>
		/// Appends a new custom model without touching the stored script, so Commit must be called
		/// to persist it. The same arguments go to the temp document's StateModels, which builds
		/// its own separate object.
		/// </summary>
		public StateModelCustom Add(string pKey, string pUIText, string[] pStates, Dictionary<string, string> pStateUIText, string pDefaultState)
		{
			StateModelCustom stateModelCustom = new StateModelCustom(pKey, pUIText, pStates, pStateUIText, pDefaultState);
			m_oModels.Add((AStateModel)stateModelCustom);
			Remote.StudioRemoteDocument studioRemoteDocument = m_oDocument.RemoteDocument as Remote.StudioRemoteDocument;
			if (studioRemoteDocument != null)
			{
				Document tempDocument = studioRemoteDocument.TempDocument;
				tempDocument.StateModels.Add(pKey, pUIText, pStates, pStateUIText, pDefaultState);
			}
			return stateModelCustom;
		}

		public StateModelCustom Add(StateModelCustom pSourceModel)
		{
			// The list stores the Clone result, not pSourceModel, and that clone rather than the
			// source is passed on to the temp document.
			StateModelCustom stateModelCustom = pSourceModel.Clone() as StateModelCustom;
			m_oModels.Add((AStateModel)stateModelCustom);
			Remote.StudioRemoteDocument studioRemoteDocument = m_oDocument.RemoteDocument as Remote.StudioRemoteDocument;
			if (studioRemoteDocument != null)
			{
				Document tempDocument = studioRemoteDocument.TempDocument;
				tempDocument.StateModels.Add(stateModelCustom);
			}
			return stateModelCustom;
		}

		/// <summary>
		/// Removes only the first custom model with this key, skipping built-ins even when their
		/// key matches. A missing key is not an error, and the temp document is updated either way.
		/// </summary>
		internal void RemoveCustom(string pKey)
		{
			for (int i = 0; i < m_oModels.Count; i++)
			{
				if (m_oModels[i] is StateModelCustom)
				{
					StateModelCustom stateModelCustom = m_oModels[i] as StateModelCustom;
					if (stateModelCustom.Key == pKey)
					{
						m_oModels.RemoveAt(i);
						break;
					}
				}
			}
			Remote.StudioRemoteDocument studioRemoteDocument = m_oDocument.RemoteDocument as Remote.StudioRemoteDocument;
			if (studioRemoteDocument != null)
			{
				Document tempDocument = studioRemoteDocument.TempDocument;
				tempDocument.StateModels.RemoveCustom(pKey);
			}
		}

		/// <summary>
		/// Builds one Collab.addStateModel call for each prefixed custom model and passes the
		/// result to Commit(string), so an empty set deletes the stored script. Example: key BSI_A,
		/// UI text A, one state x shown as X and default x give
		/// Collab.addStateModel({cName:"BSI_A",cUIName:"A",oStates:{"x":{cUIName:"X"}},cDefault:"x"});
		/// after a leading carriage return.
		/// </summary>
		public string Commit()
		{
			List<StateModelCustom> list = new List<StateModelCustom>();
			foreach (AStateModel bt in m_oModels)
			{
				if (bt is StateModelCustom)
				{
					StateModelCustom stateModelCustom = bt as StateModelCustom;
					if (stateModelCustom.Key.StartsWith(CUSTOM_STATE_PREFIX))
					{
						list.Add(stateModelCustom);
					}
				}
			}
			// Stays null when no model qualifies, which makes Commit(string) delete the entry and
			// this method return null.
			string text = null;
			if (list.Count > 0)
			{
				StringBuilder stringBuilder = new StringBuilder();
				bool flag = true;
				foreach (StateModelCustom item in list)
				{
					if (flag)
					{
						// flag is true only on the first pass, so the carriage return is written
						// once, before the first call.
						stringBuilder.Append('\r');
					}
					string text2 = EscapeScriptString(item.Key);
					string text3 = EscapeScriptString(item.UIText);
					stringBuilder.Append("Collab.addStateModel({");
					stringBuilder.Append("cName:\"" + text2 + "\",");
					stringBuilder.Append("cUIName:\"" + text3 + "\",");
					stringBuilder.Append("oStates:{");
					// States are written in array order, with commas only between entries. Each
					// state's display name comes from LookupUIText.
					for (int i = 0; i < item.States.Length; i++)
					{
						if (i > 0)
						{
							stringBuilder.Append(",");
						}
						string text4 = EscapeScriptString(item.States[i]);
						string text5 = EscapeScriptString(item.LookupUIText(item.States[i]));
						stringBuilder.Append("\"" + text4 + "\":{");
						stringBuilder.Append("cUIName:\"" + text5 + "\"}");
					}
					stringBuilder.Append("}");
					// cDefault is left out when no default state is set.
					if (!string.IsNullOrEmpty(item.DefaultState))
					{
						string text6 = EscapeScriptString(item.DefaultState);
						stringBuilder.Append(",cDefault:\"" + text6 + "\"");
					}
					stringBuilder.Append("});");
					flag = false;
				}
				text = stringBuilder.ToString();
			}
			Commit(text);
			return text;
		}

		public bool HasCustom()
		{
			foreach (AStateModel bt in m_oModels)
			{
				if (bt is StateModelCustom)
				{
					StateModelCustom stateModelCustom = bt as StateModelCustom;
					if (stateModelCustom.Key.StartsWith(CUSTOM_STATE_PREFIX))
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// A null or empty script deletes the entry. Otherwise the entry is edited if the catalog
		/// already has the key, or a new one is inserted, so repeated commits keep a single entry.
		/// </summary>
		public void Commit(string pScript)
		{
			if (string.IsNullOrEmpty(pScript))
			{
				m_oDocument.DocCatalog.DeleteJavaScript(KEY_STATEMODEL_JAVASCRIPT);
				return;
			}
			Dictionary<string, ActionJavaScript> documentJavaScriptCode = m_oDocument.DocCatalog.GetDocumentJavaScriptCode();
			if (documentJavaScriptCode != null && documentJavaScriptCode.ContainsKey(KEY_STATEMODEL_JAVASCRIPT))
			{
				m_oDocument.DocCatalog.EditJavaScript(KEY_STATEMODEL_JAVASCRIPT, pScript);
			}
			else
			{
				m_oDocument.DocCatalog.InsertJavaScript(KEY_STATEMODEL_JAVASCRIPT, pScript);
			}
		}

		/// <summary>
		/// Backslashes and both quote characters get a backslash so the text stays inside a quoted
		/// script string. For example, a"b becomes a\"b. Line breaks and other control characters
		/// are written as \uXXXX escapes.
		/// </summary>
		private string EscapeScriptString(string pText)
		{
			StringBuilder stringBuilder = new StringBuilder();
			foreach (char c in pText)
			{
				if (char.IsControl(c) || c == '\u2028' || c == '\u2029')
				{
					stringBuilder.Append("\\u" + ((int)c).ToString("x4"));
					continue;
				}
				switch (c)
				{
				case '\\':
				case '\'':
				case '"':
					stringBuilder.Append('\\');
					break;
				}
				stringBuilder.Append(c);
			}
			return stringBuilder.ToString();
		}

		public void ClearCustom()
		{
			// Walks backwards so that RemoveAt does not shift entries still to be visited. Every
			// prefixed custom model is removed, unlike RemoveCustom, which stops after one match.
			for (int num = m_oModels.Count - 1; num >= 0; num--)
			{
				if (m_oModels[num] is StateModelCustom)
				{
					StateModelCustom stateModelCustom = m_oModels[num] as StateModelCustom;
					if (stateModelCustom.Key.StartsWith(CUSTOM_STATE_PREFIX))
					{
						m_oModels.RemoveAt(num);
					}
				}
			}
			Remote.StudioRemoteDocument studioRemoteDocument = m_oDocument.RemoteDocument as Remote.StudioRemoteDocument;
			if (studioRemoteDocument != null)
			{
				Document tempDocument = studioRemoteDocument.TempDocument;
				tempDocument.StateModels.ClearCustom();
			}
		}
	}
}
