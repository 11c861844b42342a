/*
 * Stores preferences as a two-level string map from section to key to value, read from and written
 * back to XML elements. Callers register load callbacks for one or more sections. Each set or load
 * marks sections as changed, and OnValuesLoaded calls each callback registered for a changed
 * section once, in registration order. Save subscribers run before anything is written, so values
 * they set are included. Typed getters parse the stored strings and return the default on failure;
 * a missing key falls back to NetDeployUserPreferences.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Xml;
using DradeZa.Util;
using Mirilix.Utilities.Revu;

namespace Mirilix.Redline.Support.Preferences
{
	public class PreferencesDictionaryEventArgs : EventArgs
	{
		public PreferencesDictionary PrefDict;

		public PreferencesDictionaryEventArgs(PreferencesDictionary dict)
		{
			this.PrefDict = dict;
		}
	}

	public class PreferencesDictionary : IRedlineControl
	{
		private Dictionary<string, Dictionary<string, string>> mDictionary;
		/// <summary>
		/// Section name to indices into mLoadHandlers; one callback can appear under several
		/// sections.
		/// </summary>
		private Dictionary<string, List<int>> dictKeyHandlerIndices;
		private List<PreferencesLoadedEventHandler> mLoadHandlers;
		/// <summary>
		/// Sections touched since the last notification; duplicates are allowed because
		/// OnValuesLoaded removes repeated callbacks.
		/// </summary>
		private List<string> keysChanged;
		private PreferencesResyncEventHandler mSaveHandlers;

		public PreferencesDictionary()
		{
			this.mLoadHandlers = new List<PreferencesLoadedEventHandler>();
			this.dictKeyHandlerIndices = new Dictionary<string, List<int>>();
			this.mDictionary = new Dictionary<string, Dictionary<string, string>>();
			this.keysChanged = new List<string>();
		}

		public void SetRedline(Mirilix.Redline.Redline pRedline)
		{
			pRedline.GetControlRegistry().Register("PreferencesDictionary", this, true);
		}

		public void LoadUserSettings(XmlNode pXmlNode)
		{
			// Values set before loading are discarded.
			this.mDictionary.Clear();
			foreach (XmlNode node in pXmlNode.ChildNodes)
			{
				// A section element with no children is skipped, so that section is absent after
				// loading.
				var flag = node.ChildNodes.Count <= 0;
				if (!flag)
				{
					this.mDictionary[node.Name] = new Dictionary<string, string>();
					foreach (XmlNode node2 in node.ChildNodes)
					{
						// Only leaf elements holding exactly one text node are kept. For example,
						// <ShowRulers>True</ShowRulers> is stored as "True", while an empty or
						// nested element is dropped.
						var flag2 = node2.ChildNodes.Count == 1 && node2.ChildNodes[0].Name == "#text";
						if (flag2)
						{
							this.mDictionary[node.Name][node2.Name] = node2.ChildNodes[0].Value;
						}
					}
				}
			}

			// Every loaded section is marked as changed, so all callbacks registered for any of
			// them run.
			this.keysChanged.AddRange(this.mDictionary.Keys);
			this.OnValuesLoaded(this);
		}

		public void SaveUserSettings(XmlTextWriter pXmlTextWriter)
		{
			// Subscribers run first so their Set calls are written out; this also clears
			// keysChanged. Section and key names become element names, as LoadUserSettings expects
			// when reading them back.
			this.OnValuesSaved(this);
			foreach (var section in this.mDictionary.Keys)
			{
				pXmlTextWriter.WriteStartElement(section);
				foreach (var text in this.mDictionary[section].Keys)
				{
					pXmlTextWriter.WriteStartElement(text);
					pXmlTextWriter.WriteString(this.mDictionary[section][text]);
					pXmlTextWriter.WriteEndElement();
				}
    
				pXmlTextWriter.WriteEndElement();
			}
		}

		public void RegisterForLoad(PreferencesLoadedEventHandler callback, params string[] keys)
		{
			// With no keys, the callback is not stored at all and the loop below does nothing.
			bool flag = keys.Length > 0;
			if (flag)
			{
				this.mLoadHandlers.Add(callback);
			}
			for (int i = 0; i < keys.Length; i++)
			{
				bool flag2 = !this.dictKeyHandlerIndices.ContainsKey(keys[i]);
				if (flag2)
				{
					this.dictKeyHandlerIndices.Add(keys[i], new List<int>());
				}
				// Count - 1 is the index of the callback just added; for example, the first
				// registration gets index 0.
				this.dictKeyHandlerIndices[keys[i]].Add(this.mLoadHandlers.Count - 1);
			}
		}

		public event PreferencesResyncEventHandler PreferencesResyncEvent
		{
			// Synchronized locks on this instance for each add and remove.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { this.mSaveHandlers += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { this.mSaveHandlers -= value; }
		}

		public void OnValuesSaved(object sender)
		{
			var flag = this.mSaveHandlers != null;
			if (flag)
			{
				this.mSaveHandlers(sender, new PreferencesDictionaryEventArgs(this));
			}

			this.keysChanged.Clear();
		}

		public void OnValuesLoaded(object sender)
		{
			var list = new List<int>();
			for (int i = 0; i < this.keysChanged.Count; i++)
			{
				bool flag = this.dictKeyHandlerIndices.ContainsKey(this.keysChanged[i]);
				if (flag)
				{
					List<int> collection = this.dictKeyHandlerIndices[this.keysChanged[i]];
					list.AddRange(collection);
				}
			}
			// Sorting puts repeats next to each other so each callback runs once. For example,
			// Misc→[0,3] and View→[1] with changed [Misc, View, Misc] give [0,3,1,0,3], sorted to
			// [0,0,1,3,3], which calls 0, 1, then 3.
			list.Sort();
			int j = -1;
			for (int k = 0; k < list.Count; k++)
			{
				bool flag2 = j != list[k];
				if (flag2)
				{
					j = list[k];
					this.mLoadHandlers[list[k]](sender, new PreferencesDictionaryEventArgs(this));
				}
			}
			this.keysChanged.Clear();
		}

		public bool Contains(string pKey1, string pKey2)
		{
			var flag = !this.mDictionary.ContainsKey(pKey1);
			bool result;
			if (flag)
			{
				result = false;
			}
			else
			{
				bool flag2 = !this.mDictionary[pKey1].ContainsKey(pKey2);
				result = !flag2;
			}

			return result;
		}

		public bool Remove(string pKey1, string pKey2)
		{
			// Returns false when either the section or the key is missing.
			return this.Contains(pKey1, pKey2) && this.mDictionary[pKey1].Remove(pKey2);
		}

		public void SetString(string pKey1, string pKey2, string pValue)
		{
			var flag = !this.mDictionary.ContainsKey(pKey1);
			if (flag)
			{
				this.mDictionary[pKey1] = new Dictionary<string, string>();
			}

			// The section is marked even when the value is unchanged, and may be added again.
			this.keysChanged.Add(pKey1);
			this.mDictionary[pKey1][pKey2] = pValue;
		}

		public void SetInt(string pKey1, string pKey2, int pValue)
		{
			this.SetString(pKey1, pKey2, pValue.ToString());
		}

		public void SetBool(string pKey1, string pKey2, bool pValue)
		{
			this.SetString(pKey1, pKey2, pValue.ToString());
		}

		public void SetFloat(string pKey1, string pKey2, float pValue)
		{
			// Uses the same PDFUtil.NFI provider that GetFloat parses with.
			this.SetString(pKey1, pKey2, pValue.ToString(PDFUtil.NFI));
		}

		public string GetString(string pKey1, string pKey2, string pDefault)
		{
			// A stored value is returned as is, including null written through SetString.
			var flag = !this.mDictionary.ContainsKey(pKey1) || !this.mDictionary[pKey1].ContainsKey(pKey2);
			string @string;
			if (flag)
			{
				@string = NetDeployUserPreferences.GetString(pKey1, pKey2, pDefault);
			}
			else
			{
				@string = this.mDictionary[pKey1][pKey2];
			}

			return @string;
		}

		public int GetInt(string pKey1, string pKey2, int pDefault)
		{
			int result;
			try
			{
				// The default goes in as text, so a miss parses back to it. Unparsable stored text
				// such as "abc" is caught and returns pDefault.
				result = int.Parse(this.GetString(pKey1, pKey2, pDefault.ToString()));
			}
			catch
			{
				result = pDefault;
			}

			return result;
		}

		public bool GetBool(string pKey1, string pKey2, bool pDefault)
		{
			bool result;
			try
			{
				// SetBool stores bool.ToString(), which is "True" or "False"; bool.Parse reads
				// those back.
				result = bool.Parse(this.GetString(pKey1, pKey2, pDefault.ToString()));
			}
			catch
			{
				result = pDefault;
			}

			return result;
		}

		public float GetFloat(string pKey1, string pKey2, float pDefault)
		{
			float result;
			try
			{
				result = float.Parse(this.GetString(pKey1, pKey2, pDefault.ToString(PDFUtil.NFI)), PDFUtil.NFI);
			}
			catch
			{
				result = pDefault;
			}

			return result;
		}
	}
}
