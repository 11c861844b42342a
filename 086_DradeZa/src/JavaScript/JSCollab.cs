using System;
using System.Collections.Generic;
using Mirilix.JavaScript;
using Microsoft.ClearScript;

#pragma warning disable IDE0060 // Remove unused parameter

namespace DradeZa.JavaScript
{
    /// <summary>
    /// Script access to review state models and the current user name for this document.
    /// </summary>
    public class JSCollab
    {
        private Document m_oDoc;
        private string m_sUser;

        internal JSCollab(Document pDoc)
        {
            m_oDoc = pDoc;
            // Defaults to the operating system account name; scripts may overwrite it freely.
            m_sUser = Environment.UserName;
        }
		
		internal Document Doc
		{
			get { return m_oDoc; }
		}
		
		/// <summary>
		/// Get/Set the user name of the current user
		/// </summary>
		public string user
		{
			get { return m_sUser; }
			set { m_sUser = value; }
		}
	
		/// <summary>
		/// Add a state model to the document.
		/// </summary>
		/// <param name="so">Parameter object of function input parameters as following properties:
		/// </param>
        public void addStateModel(ScriptObject so)
        {
            addStateModel(so.GetOptional<string>("cName", null), so.GetOptional<string>("cUIName", null), so.GetOptional<ScriptObject>("oStates", null), so.GetOptional<string>("cDefault", null), so.GetOptional("bHidden", false), so.GetOptional("bHistory", false), so.GetOptional("IsSavedInProfile", false));
        }
		
		/// <summary>
		/// Add a state model to the document.
		/// </summary>
		/// <param name="cName">(Required) The internal state model name (this name will never appear to the user).</param>
		/// <param name="cUIName">(Required) The state model name that will appear to the user.</param>
		/// <param name="oStates">(Required) An object whose keys are the state names and whose values are objects with a "cUIName" property.</param>
		/// <param name="cDefault">The name of the state that will be checked by default.</param>
		/// <param name="bHidden">Is this model hidden in the user interface? By default, the model is shown.</param>
		/// <param name="bHistory">Does this model participate in history? By default, the model does not participate in history.</param>
		/// <param name="IsSavedInProfile">Should this state model be automatically saved in the user profile?</param>
        public void addStateModel(string cName = null, string cUIName = null, ScriptObject oStates = null, string cDefault = null, bool bHidden = false, bool bHistory = false, bool IsSavedInProfile = false)
        {
            if (cName == null || cUIName == null || oStates == null) throw new JSError(JSErrorEnum.InvalidMethodArguments);

            List<string> states = new List<string>();
            Dictionary<string, string> stateNames = new Dictionary<string, string>();

            // States keep the order in which the script object lists its properties.
            foreach(string name in oStates.GetPropertyNamesAndIndices())
            {
                ScriptObject detail = oStates[name] as ScriptObject;
                // Entries whose value is not an object with a string cUIName are skipped without
                // error, so the model can end up with fewer states than keys.
                if (detail != null)
                {
                    string UI = detail["cUIName"] as string;
                    if (UI != null)
                    {
                        states.Add(name);
                        stateNames[name] = UI;
                    }
                }
            }

            m_oDoc.StateModels.Add(cName, cUIName, states.ToArray(), stateNames, cDefault, IsSavedInProfile);
        }
		
		/// <summary>
		/// Removes a state model from the document.
		/// </summary>
		/// <param name="so">Parameter object of function input parameters as following properties:
		/// </param>
		public void removeStateModel(ScriptObject so)
		{
			removeStateModel(so.GetOptional<string>("cName", null));
		}
		
		/// <summary>
		/// Removes a state model from the document.
		/// </summary>
		/// <param name="cName">(Required) The internal state model name, as added by addStateModel.</param>
		public void removeStateModel(string cName = null)
		{
			// parameter checks
			if (cName is null)
				throw new JSError(JSErrorEnum.InvalidMethodArguments);
			
			// Same permission and argument rules as addStateModel, except that only cName is
			// required.
			m_oDoc.StateModels.Remove(cName);
		}
	}
};
#pragma warning restore IDE0060 // Remove unused parameter
