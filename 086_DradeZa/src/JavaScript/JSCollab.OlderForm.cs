/*
 * Lets scripts register and remove named state models on a document, and holds a user name that
 * starts as the operating-system account name and can be reassigned. Each script-facing method has
 * an overload that takes one script object, reads its named properties (missing ones become null
 * or false) and forwards them to the typed overload. The typed overloads check the required
 * arguments and then update the document's StateModels collection.
 */
namespace DradeZa.JavaScript
{
	using Mirilix.JavaScript;
	using Microsoft.ClearScript;
	using System.Collections.Generic;

	public class JSCollab
	{
		internal JSCollab(Document pDoc)
		{
			m_oDoc = pDoc;
			m_sUser = System.Environment.UserName;
		}

		internal Document Doc { get { return m_oDoc; } }

		public string user {
			get { return m_sUser; }
			set { m_sUser = value; }
		}

		public void addStateModel(ScriptObject so)
		{
			this.addStateModel(
				so.GetOptional<string>("cName"),
				so.GetOptional<string>("cUIName"),
				so.GetOptional<ScriptObject>("oStates"),
				so.GetOptional<string>("cDefault"),
				so.GetOptional("bHidden", false),
				so.GetOptional("bHistory", false),
				so.GetOptional("IsSavedInProfile", false));
		}

		public void addStateModel(
			string cName = null,
			string cUIName = null,
			ScriptObject oStates = null,
			string cDefault = null,
			bool bHidden = false,
			bool bHistory = false,
			bool IsSavedInProfile = false)
		{
			// The name, UI name and states object are required; if any is missing, a BadParamType
			// error is thrown before the document is touched.
			if (cName == null || cUIName == null || oStates == null)
			{
				throw new JSError(JSErrorEnum.BadParamType);
			}

			var stateNames = new List<string>();
			var stateUINames = new Dictionary<string, string>();

			// A property of oStates becomes a state only when its value is a script object with a
			// string cUIName. Other properties are skipped, so {A:{cUIName:"Open"}, B:5} yields
			// only state "A".
			foreach (var key in oStates.PropertyNames)
			{
				var stateDict = oStates[key] as ScriptObject;

				if (stateDict != null)
				{
					var UIName = stateDict["cUIName"] as string;

					if (UIName != null)
					{
						stateNames.Add(key);
						stateUINames[key] = UIName;
					}
				}
			}

			// The state names keep the order in which oStates enumerated them, and cDefault is
			// passed through as given.
			m_oDoc.StateModels.Add(cName, cUIName, stateNames.ToArray(), stateUINames, cDefault, IsSavedInProfile);
		}

		public void removeStateModel(ScriptObject so)
		{
			this.removeStateModel(so.GetOptional<string>("cName"));
		}

		public void removeStateModel(string cName = null)
		{
			if (cName == null)
			{
				throw new JSError(JSErrorEnum.BadParamType);
			}

			m_oDoc.StateModels.Remove(cName);
		}

		// Private members

		private Document m_oDoc;
		private string m_sUser;
	}
}
