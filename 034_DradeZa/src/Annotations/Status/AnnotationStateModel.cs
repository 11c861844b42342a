using System;
using System.Collections.Generic;
using System.Text;

using DradeZa.PDFTypes;

using DradeZa.Actions;

namespace DradeZa.Annotations.Status
{
	/// <summary>
	/// State models that are built into the SDK
	/// </summary>
	public class StateModelBuiltIn: AStateModel
	{
		/// <summary>
		/// Types of built-in state models
		/// </summary>
		public enum StateModelBuiltInTypeEnu
		{
			/// <summary>
			/// Standard Mirilix review status: accepted, rejected, cancelled, completed
			/// </summary>
			Review,
			/// <summary>
			/// Migration status: pending, confirmed
			/// <br/><b>Note:</b> These will go away in a later release
			/// </summary>
			Migration
		}

		/// <summary>
		/// The key that corresponds to review
		/// </summary>
		public const string KEY_REVIEW = @"Review";
		/// <summary>
		/// The key that corresponds to migration
		/// <br/><b>Note:</b> These will go away in a later release
		/// </summary>
		public const string KEY_MIGRATION = @"MigrationStatus";

		/// <summary>
		/// The state key for accepted
		/// </summary>
		public const string KEY_REVIEW_ACCEPTED = @"Accepted";
		/// <summary>
		/// The state key for rejected
		/// </summary>
		public const string KEY_REVIEW_REJECTED = @"Rejected";
		/// <summary>
		/// The state key for cancelled
		/// </summary>
		public const string KEY_REVIEW_CANCELLED = @"Cancelled";
		/// <summary>
		/// The state key for completed
		/// </summary>
		public const string KEY_REVIEW_COMPLETED = @"Completed";
		/// <summary>
		/// The state key for none
		/// </summary>
		public const string KEY_REVIEW_NONE = @"None";

		/// <summary>
		/// The state key for pending (no longer exists, here for compatibility)
		/// </summary>
		internal const string KEY_MIGRATION_PENDING = @"MigrationPending";
		/// <summary>
		/// The state key for confirmed (no longer exists, here for compatibility)
		/// </summary>
		internal const string KEY_MIGRATION_CONFIRMED = @"MigrationConfirmed";
		/// <summary>
		/// The state key for none (no longer exists, here for compatibility)
		/// </summary>
		internal const string KEY_MIGRATION_NONE = @"MigrationNone";

		/// <summary>
		/// Set once in the constructor; selects both the Key and the UIText, so the Migration type
		/// maps to KEY_MIGRATION and every other value maps to KEY_REVIEW.
		/// </summary>
		private StateModelBuiltInTypeEnu m_eBuiltInType;
		private string[] m_oStates;

		/// <summary>
		/// Construct the built-in state model
		/// </summary>
		/// <param name="pBuiltInType">the type of state model to create</param>
		public StateModelBuiltIn(StateModelBuiltInTypeEnu pBuiltInType)
		{
			m_eBuiltInType = pBuiltInType;
			// Only the two enum values get a state list; any other value leaves m_oStates null,
			// and States then returns null.
			switch (m_eBuiltInType)
			{
				case StateModelBuiltInTypeEnu.Review:
					m_oStates =  new string[] { KEY_REVIEW_ACCEPTED, KEY_REVIEW_REJECTED, KEY_REVIEW_CANCELLED, KEY_REVIEW_COMPLETED, KEY_REVIEW_NONE };
					break;
				case StateModelBuiltInTypeEnu.Migration:
					m_oStates = new string[] { KEY_MIGRATION_PENDING, KEY_MIGRATION_CONFIRMED, KEY_MIGRATION_NONE };
					break;
			}
		}

		///<inheritdoc/>
		public override string Key => m_eBuiltInType == StateModelBuiltInTypeEnu.Migration ? KEY_MIGRATION : KEY_REVIEW;

		///<inheritdoc/>
		public override string UIText => m_eBuiltInType == StateModelBuiltInTypeEnu.Migration ? DradeZa.Properties.Resources.StrStateModelMigration : DradeZa.Properties.Resources.StrStateModelReview;

		///<inheritdoc/>
		public override string[] States => m_oStates;

		///<inheritdoc/>
		public override string LookupUIText(string pState)
		{
			// The keys of both built-in models share one lookup, so a state is found here
			// whichever model it belongs to. An unknown state comes back unchanged as its own
			// text.
			switch(pState)
			{
				case KEY_REVIEW_ACCEPTED:
					return DradeZa.Properties.Resources.StrStatusAccepted;
				case KEY_REVIEW_REJECTED:
					return DradeZa.Properties.Resources.StrStatusRejected;
				case KEY_REVIEW_CANCELLED:
					return DradeZa.Properties.Resources.StrStatusCancelled;
				case KEY_REVIEW_COMPLETED:
					return DradeZa.Properties.Resources.StrStatusCompleted;
				case KEY_REVIEW_NONE:
					return DradeZa.Properties.Resources.StrStatusNone;
				// The pending migration state displays the "not confirmed" text, not a "pending"
				// text.
				case KEY_MIGRATION_PENDING:
					return DradeZa.Properties.Resources.StrStatusNotConfirmed;
				case KEY_MIGRATION_CONFIRMED:
					return DradeZa.Properties.Resources.StrStatusConfirmed;
				case KEY_MIGRATION_NONE:
					return DradeZa.Properties.Resources.StrStatusNone;
				default:
					return pState;
			}
		}

		///<inheritdoc/>
		public override string DefaultState => string.Empty;
	}

	/// <summary>
	/// State models that are loaded from a profile, or added by an application
	/// </summary>
	public class StateModelCustom : AStateModel
	{
		private string m_sKey;
		private string m_sUIText;
		private string[] m_oStates;
		private Dictionary<string, string> m_oStateUIText;
		private string m_sDefaultState;

		/// <summary>
		/// The arrays and the dictionary are stored as given, not copied, so later changes by the
		/// caller show through this model.
		/// </summary>
		internal StateModelCustom(string pKey, string pUIText, string[] pStates, Dictionary<string, string> pStateUIText, string pDefaultState, bool isSavedInProfile = false)
		{
			m_sKey = pKey;
			m_sUIText = pUIText;
			m_oStates = pStates;
			m_oStateUIText = pStateUIText;
			m_sDefaultState = pDefaultState;
			IsSavedInProfile = isSavedInProfile;
		}

		/// <summary>
		/// Whether the state model is saved in the profile
		/// </summary>
		public bool IsSavedInProfile { get; set; }

		///<inheritdoc/>
		public override string Key => m_sKey;

		///<inheritdoc/>
		public override string UIText => m_sUIText;

		///<inheritdoc/>
		public override string[] States => m_oStates;

		///<inheritdoc/>
		public override string LookupUIText(string pState)
		{
			// A null state returns an empty string. A state missing from the dictionary returns
			// the state itself. A null dictionary throws here.
			if (pState == null) return string.Empty;

			if (m_oStateUIText.TryGetValue(pState, out var text))
			{
				return text;
			}
			else
			{
				return pState;
			}
		}
		///<inheritdoc/>
		public override string DefaultState => m_sDefaultState;

		/// <summary>
		/// Creates a shallow Copy of this state model
		/// </summary>
		public StateModelCustom Clone()
		{
			// The States array and the UIText dictionary are shared with the clone, so editing
			// either one affects both models.
			return new StateModelCustom(m_sKey, m_sUIText, m_oStates, m_oStateUIText, m_sDefaultState, IsSavedInProfile);
		}
	}


    /// <summary>
    /// A collection of state models, containing a list of state models.
    /// <br />
    /// Members can be accessed by index ([0]) or by state name ["Review"]
    /// </summary>
    public class StateModels : IEnumerable<AStateModel>
	{
		/// <summary>
		/// The prefix of state model states created by the application
		/// </summary>
		public const string CUSTOM_STATE_PREFIX = @"BSI_";

		/// <summary>
		/// The key of the javascript stateModel
		/// </summary>
		public const string KEY_STATEMODEL_JAVASCRIPT = @"BSI_StateModels";


		private Document m_oDoc;
		private List<AStateModel> m_oModels;

		/// <summary>
		/// Event that is triggered whenever a new state model is added
		/// </summary>
		public event EventHandler<StateModelCustom> StateModelAdded;
		/// <summary>
		/// Event that is triggered whenever a new state model is removed
		/// </summary>
		public event EventHandler<string> StateModelRemoved;
		/// <summary>
		/// Event that is triggered whenever the custom state models are cleared
		/// </summary>
		public event EventHandler ClearCustomStateModels;

		/// <summary>
		/// The two built-in models are always the first entries. Commit, HasCustom and ClearCustom
		/// never touch them because they are not StateModelCustom.
		/// </summary>
		internal StateModels(Document pDoc)
		{
			m_oDoc = pDoc;
			m_oModels = new List<AStateModel>();
			AddModel(new StateModelBuiltIn(StateModelBuiltIn.StateModelBuiltInTypeEnu.Review));
			AddModel(new StateModelBuiltIn(StateModelBuiltIn.StateModelBuiltInTypeEnu.Migration));
		}

		/// <summary>
		/// The document that these state models are on
		/// </summary>
		public Document Document => m_oDoc;

		private void AddModel(AStateModel pStateModel)
		{
			m_oModels.Add(pStateModel);
		}

		/// <summary>
		/// Retrieves a state model by its state name, or returns <c>null</c>
		/// </summary>
		/// <returns></returns>
		public AStateModel this[string pKey]
		{
			get
			{
				// This is a linear search that returns the first model whose key matches. If a key
				// is duplicated, the later entries cannot be reached by key.
				foreach (AStateModel oModel in m_oModels)
				{
					if (oModel.Key == pKey)
					{
						return oModel;
					}
				}
				return null;
			}
		}

		/// <summary>
		/// The number of state models
		/// </summary>
		public int Count => m_oModels.Count;

		/// <inheritdoc />
		public IEnumerator<AStateModel> GetEnumerator()
		{
			foreach(AStateModel model in m_oModels)
			{
				yield return model;
			}
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			foreach (AStateModel model in m_oModels)
			{
				yield return model;
			}
		}

		/// <summary>
		/// Adds a custom state model to the document.
		/// </summary>
		/// <param name="pKey">The internal key for the state model</param>
		/// <param name="pUIText">The text displayed to the user</param>
		/// <param name="pStates">The states for the model</param>
		/// <param name="pStateUIText">A dictionary of <paramref name="pStates"/> to text displayed for that state to the user</param>
		/// <param name="pDefaultState">The state that the annotation is set to by default upon creation</param>
		/// <param name="savedInProfile">State model save state</param>
		/// <returns></returns>
		public StateModelCustom Add(string pKey, string pUIText, string[] pStates, Dictionary<string, string> pStateUIText, string pDefaultState, bool savedInProfile = false)
		{
			// If the key already belongs to a custom model, that model is returned and the new
			// arguments are ignored. A built-in with the same key does not stop a custom model
			// from being added.
			StateModelCustom oExisting = this[pKey] as StateModelCustom;
			if (oExisting != null) return oExisting;

			StateModelCustom oModel = new StateModelCustom(pKey, pUIText, pStates, pStateUIText, pDefaultState, savedInProfile);
			m_oModels.Add(oModel);
			StateModelAdded?.Invoke(this, oModel);

			return oModel;
		}

		/// <summary>
		/// Adds a custom state model to this document, cloning the provided one
		/// </summary>
		/// <param name="pSourceModel"></param>
		public StateModelCustom Add(StateModelCustom pSourceModel)
		{
			// Unlike the other Add overload, this one does not check for an existing key, so it
			// can create duplicates that the indexer cannot reach.
			StateModelCustom oModel = pSourceModel.Clone();
			m_oModels.Add(oModel);
			StateModelAdded?.Invoke(this, oModel);
			return oModel;
		}

		/// <summary>
		/// Removes a custom state model from this document
		/// </summary>
		/// <param name="pKey">The internal key of the state model</param>
		public void Remove(string pKey)
		{
			for(int i = 0; i < m_oModels.Count; i++)
			{
				StateModelCustom oModel = m_oModels[i] as StateModelCustom;
				if (oModel != null && oModel.Key == pKey)
				{
					m_oModels.RemoveAt(i);
					break;
				}
			}
			// StateModelRemoved is raised even when no model with that key was found.
			StateModelRemoved?.Invoke(this, pKey);
		}

		/// <summary>
		/// Commits all custom state models to the document by writing out JavaScript code.
		/// Will replace any existing code that has been added by the application.
		/// </summary>
		/// <returns>The JavaScript code that was committed to the file</returns>
		public string Commit()
		{
			List<StateModelCustom> oCustoms = new List<StateModelCustom>();
			foreach (AStateModel oModel in m_oModels)
			{
				StateModelCustom oCustom = oModel as StateModelCustom;
				// Only custom models whose key starts with "BSI_" are written to the script. Other
				// custom models stay in memory but are not saved into the document.
				if (oCustom != null && oCustom.Key.StartsWith(CUSTOM_STATE_PREFIX))
				{
					oCustoms.Add(oCustom);
				}
			}

			string script = null;
			if (oCustoms.Count > 0)
			{
				StringBuilder sb = new StringBuilder();

				bool FirstIteration = true;
				foreach (StateModelCustom oCustom in oCustoms)
				{
					// A single carriage return comes before the first call only. Later calls
					// follow directly after the previous "});" on the same line.
					if (FirstIteration) sb.Append('\r');

					string sEscapedKey = EscapeJSString(oCustom.Key);
					string sEscapedText = EscapeJSString(oCustom.UIText);
					// The flag is written as the quoted text of bool.ToString(), which is "True"
					// or "False", not as a JavaScript boolean.
					string sEscapedIsSavedInProfile = EscapeJSString(oCustom.IsSavedInProfile.ToString());
					sb.Append(@"Collab.addStateModel({");
					sb.Append(@"cName:""" + sEscapedKey + @""",");
					sb.Append(@"cUIName:""" + sEscapedText + @""",");
					sb.Append(@"IsSavedInProfile:""" + sEscapedIsSavedInProfile + @""",");
					sb.Append(@"oStates:{");
					for (int i = 0; i < oCustom.States.Length; i++)
					{
						if (i > 0) sb.Append(@",");

						string sStateKey = EscapeJSString(oCustom.States[i]);
						string sStateText = EscapeJSString(oCustom.LookupUIText(oCustom.States[i]));
						sb.Append(@"""" + sStateKey + @""":{");
						sb.Append(@"cUIName:""" + sStateText + @"""}");
					}
					sb.Append(@"}");
					// cDefault is left out when the default state is null or empty.
					if (!string.IsNullOrEmpty(oCustom.DefaultState))
					{
						string sDefaultState = EscapeJSString(oCustom.DefaultState);
						sb.Append(@",cDefault:""" + sDefaultState + @"""");
					}

					sb.Append(@"});");

					FirstIteration = false;
				}
				script = sb.ToString();
			}
			// A null script, meaning no prefixed custom models, deletes the stored script instead
			// of writing an empty one.
			Commit(script);
			return script;
		}

		/// <summary>
		/// Checks the document for the presence of custom state models
		/// </summary>
		/// <returns>Whether any exist</returns>
		public bool HasCustom()
		{
			foreach (AStateModel oModel in m_oModels)
			{
				if (oModel is StateModelCustom oCustom && oCustom.Key.StartsWith(CUSTOM_STATE_PREFIX))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Commits all custom state models to the document, by writing the provided JavaScript code.
		/// Will replace any existing code that has been added by the application, even that not added
		/// by this collection.
		/// </summary>
		public void Commit(string pScript)
		{
			// An empty or null script removes the named entry. Otherwise the existing entry is
			// replaced or a new one is inserted, so at most one entry ever exists under this key.
			if (string.IsNullOrEmpty(pScript))
			{
				m_oDoc.DocCatalog.DeleteJavaScript(KEY_STATEMODEL_JAVASCRIPT);
			}
			else
			{
				Dictionary<string, ActionJavaScript> oJS = m_oDoc.DocCatalog.GetDocumentJavaScriptCode();
				if (oJS != null && oJS.ContainsKey(KEY_STATEMODEL_JAVASCRIPT))
				{
					m_oDoc.DocCatalog.EditJavaScript(KEY_STATEMODEL_JAVASCRIPT, pScript);
				}
				else
				{
					m_oDoc.DocCatalog.InsertJavaScript(KEY_STATEMODEL_JAVASCRIPT, pScript);
				}
			}
		}

		/// <summary>
		/// Double quotes, single quotes and backslashes are escaped with a backslash; newlines and
		/// other control characters are written as \uXXXX escapes. For example, a"b becomes a\"b.
		/// A null input throws.
		/// </summary>
		private string EscapeJSString(string pString)
		{
			StringBuilder sb = new StringBuilder();
			foreach (char c in pString)
			{
				if (char.IsControl(c) || c == '\u2028' || c == '\u2029')
				{
					sb.Append(@"\u" + ((int)c).ToString("x4"));
					continue;
				}
				if (c == '"' || c == '\'' || c == '\\')
				{
					sb.Append('\\');
				}
				sb.Append(c);
			}
			return sb.ToString();
		}

		/// <summary>
		/// Clears all custom state models from this document.
		/// Will not replace any existing code that was added by this code base,
		/// code written by the application or elsewhere still exists
		/// </summary>
		public void ClearCustom()
		{
			// The loop runs backwards so that RemoveAt does not shift entries that have not been
			// visited yet.
			for (int i = m_oModels.Count - 1; i >= 0; i--)
			{
				StateModelCustom oCustom = m_oModels[i] as StateModelCustom;
				if (oCustom != null && oCustom.Key.StartsWith(CUSTOM_STATE_PREFIX))
				{
					m_oModels.RemoveAt(i);
				}
			}
			// The document script is left unchanged; Commit must be called to remove it.
			ClearCustomStateModels?.Invoke(this, null);
		}
	}
}
