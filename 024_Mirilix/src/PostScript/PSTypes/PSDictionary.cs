/*
 * Stores a PostScript dictionary in two maps: name keys are held by their text in one map, and
 * every other key object in a second map that relies on the key's Equals and GetHashCode. Lookups,
 * stores and containment checks send each key to the right map by its type, and a missing entry
 * reads back as null. Count, Remove, the string indexer and the tree view use only the name map,
 * while Keys merges both. ExecuteKey runs the value bound to a name.
 */
using System.Collections.Generic;

using Mirilix.PostScript;
using Mirilix.PostScript.Dictionaries;
using Mirilix.Fonts;

namespace Mirilix.PostScript.PSTypes
{
	public class PSDictionary : PSObject
	{
        protected Dictionary<string, PSObject> m_oData;
        /// <summary>
        /// Keyed by object, so numbers match by value through PSNumber.Equals, while key types
        /// without an Equals override match only by reference.
        /// </summary>
        protected Dictionary<PSObject, PSObject> m_oDataSlow;
		/// <summary>
		/// Declared size from the counted constructor; zero means no size was given.
		/// </summary>
		private int m_iCapacity;

		public PSDictionary()
		{
            m_oData = new Dictionary<string, PSObject>();
            m_oDataSlow = new Dictionary<PSObject, PSObject>();
			m_iCapacity = 0;
		}

        public PSDictionary(int pCount)
        {
            m_oData = new Dictionary<string, PSObject>();
            m_oDataSlow = new Dictionary<PSObject, PSObject>();
            m_iCapacity = pCount;
        }

        private PSDictionary(PSDictionary pDict)
        {
            m_oData = new Dictionary<string, PSObject>();

            foreach (string sKey in pDict.m_oData.Keys)
            {
                m_oData.Add(sKey, pDict.m_oData[sKey]);
            }

            m_oDataSlow = new Dictionary<PSObject, PSObject>();

            foreach (PSObject oKeyObj in pDict.m_oDataSlow.Keys)
            {
                m_oDataSlow.Add(oKeyObj, pDict.m_oDataSlow[oKeyObj]);
            }

            // A copy starts with no declared size, so Capcity on the clone reports its entry
            // count.
            m_iCapacity = 0;
        }

        public int Count
        {
            get
            {
                return m_oData.Count;
            }
        }

        public int Capcity
        {
            get
            {
                // A positive declared size wins, e.g. new PSDictionary(10) holding 3 entries
                // reports 10; otherwise the current count of name entries is reported.
                if (m_iCapacity > 0)
                {
                    return m_iCapacity;
                }

                return m_oData.Count;
            }
        }

        public bool ContainsKey(string pKey)
        {
            return m_oData.ContainsKey(pKey);
        }

        public bool ContainsKey(PSObject pKey)
        {
            if (pKey == null)
            {
                return false;
            }

            if (pKey is PSName)
            {
                // Names match by their text alone, so an executable name and a literal name with
                // the same text refer to the same entry.
                return m_oData.ContainsKey((pKey as PSName).Name);
            }

            return m_oDataSlow.ContainsKey(pKey);
        }

		public List<PSObject> Keys
		{
			get
			{
				List<PSObject> oKeys = new List<PSObject>();

                foreach (string sKey in m_oData.Keys)
                {
                    // String keys are rebuilt as new literal names on each call, so the returned
                    // keys are fresh objects, not the ones used to store the entries.
                    PSName oKeyObj = new PSName(sKey);
                    oKeyObj.Executable = false;
                    oKeys.Add(oKeyObj);
                }

                foreach (PSObject oKeyObj in m_oDataSlow.Keys)
                {
                    oKeys.Add(oKeyObj);
                }

				return oKeys;
			}
		}

		public void Remove(string pKey)
		{
			if (ContainsKey(pKey))
			{
				m_oData.Remove(pKey);
			}
		}

		public PSObject this[PSObject pKey]
		{
			get
            {
                if (pKey is PSName)
                {
                    string sKey = (pKey as PSName).Name;

                    PSObject oVal = null;

                    if (m_oData.TryGetValue(sKey, out oVal))
                    {
                        return oVal;
                    }

                    return null;
                }

                PSObject oValSlow = null;

                if (m_oDataSlow.TryGetValue(pKey, out oValSlow))
                {
                    return oValSlow;
                }

				return null;
			}

			set
			{
                if (pKey is PSName)
                {
                    m_oData[(pKey as PSName).Name] = value;
                    return;
                }

                m_oDataSlow[pKey] = value;
			}
		}

        public PSObject this[string pKey]
		{
			get
			{
                PSObject oVal = null;
                m_oData.TryGetValue(pKey, out oVal);

                return oVal;
			}

			set
			{
				m_oData[pKey] = value;
			}
		}

        public override ExecuteReturnEnum Execute(PSInterpreter pInterpreter, bool pDirect)
        {
            pInterpreter.OperandStack.Push(this);

            return base.Execute(pInterpreter, pDirect);
        }

        public virtual ExecuteReturnEnum ExecuteKey(PSInterpreter pInterpreter, PSName pKey)
		{
			// The plain indexer throws KeyNotFoundException when the name is not bound. The value
			// runs with pDirect false, so a procedure value runs its body instead of being pushed.
			PSObject oVal = m_oData[pKey.Name];

			return oVal.Execute(pInterpreter, false);
		}

		public override PSObject Clone()
		{
			return new PSDictionary(this);
		}

        public override void AddTreeNodes(ITreeNodeFactory pFactory, ITreeNode pTreeNode)
        {
            foreach (string sKey in m_oData.Keys)
            {
                ITreeNode oTreeNode = pFactory.Create(sKey);
                m_oData[sKey].AddTreeNodes(pFactory, oTreeNode);
                pTreeNode.AddChild(oTreeNode);
            }
        }
	}
}
