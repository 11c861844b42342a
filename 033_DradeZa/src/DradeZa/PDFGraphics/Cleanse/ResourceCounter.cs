/*
 * Tracks, per resource category, how many content-stream operators use each named resource of one
 * DocObject. The constructor seeds the ColorSpace, ExtGState and Shading categories with the
 * object's existing keys at count 0. AddReference raises counts and RemoveReference lowers them
 * while marking operators droppable. UpdateResources then passes every name to the
 * ResourcePtrManager, and MergeColorSpaces folds another counter's color-space counts into this
 * one.
 */
using System.Collections.Generic;
using DradeZa.PDFGraphics.Cleanse.ParseCommandItems;
using DradeZa.PDFTypes;


namespace DradeZa.PDFGraphics.Cleanse
{
	internal class ResourceCounter
	{
		private Document m_Document;

		private DocObject m_DocObject;

		/// <summary>
		/// Outer key is the category, inner key the resource name; names first seen by AddReference
		/// start at 1000000 instead of 1, which MergeColorSpaces tests for.
		/// </summary>
		private Dictionary<string, Dictionary<string, int>> m_ResourceCounts;

		private ResourcePtrManager m_ResourcePtrManager;

		internal ResourceCounter(Document pDoc, DocObject pDocObject, ResourcePtrManager pResourcePtrManager)
		{
			this.m_Document = pDoc;
			this.m_DocObject = pDocObject;
			this.m_ResourcePtrManager = pResourcePtrManager;
			this.m_ResourceCounts = new Dictionary<string, Dictionary<string, int>>();
			this.InitializeResourceType("ColorSpace");
			this.InitializeResourceType("ExtGState");
			this.InitializeResourceType("Shading");
		}

		private void InitializeResourceType(string pResourceType)
		{
			Dictionary<string, int> item = new Dictionary<string, int>();
			this.m_ResourceCounts[pResourceType] = item;
			PDFDictionary pDFDictionary = this.m_DocObject.okb(pResourceType);
			if (pDFDictionary != null)
			{
				List<string> enumerable = new List<string>(pDFDictionary.GetKeys());
				foreach (string str in enumerable)
				{
					if (!item.ContainsKey(str))
					{
						item[str] = 0;
					}
				}
			}
		}

		/// <summary>
		/// Returns the name in the operator's first operand. A name equal to pCurrentName only
		/// marks the operator droppable; otherwise its count rises by one, creating the category if
		/// needed.
		/// </summary>
		internal string AddReference(ParseCommandItem pItem, string pResourceType, string pCurrentName)
		{
			string str = (new PDFName(pItem.ᐁ(0).ToString(), true)).Value;
			if (pCurrentName != null && pCurrentName == str)
			{
				pItem.Droppable = true;
			}
			else
			{
				Dictionary<string, int> item = null;
				if (!this.m_ResourceCounts.ContainsKey(pResourceType))
				{
					item = new Dictionary<string, int>();
					this.m_ResourceCounts[pResourceType] = item;
				}
				else
				{
					item = this.m_ResourceCounts[pResourceType];
				}
				if (item.ContainsKey(str))
				{
					item[str] = item[str] + 1;
				}
				else
				{
					item[str] = 1000000;
				}
			}
			return str;
		}

		/// <summary>
		/// Same counting without the droppable shortcut; pCurrentName is unused and a null name
		/// returns null.
		/// </summary>
		internal string AddReference(PDFName pName, string pResourceType, string pCurrentName)
		{
			string item;
			string str;
			if (pName == null)
			{
				item = null;
			}
			else
			{
				str = pName.Value;
				Dictionary<string, int> strs = null;
				if (!this.m_ResourceCounts.ContainsKey(pResourceType))
				{
					strs = new Dictionary<string, int>();
					this.m_ResourceCounts[pResourceType] = strs;
				}
				else
				{
					strs = this.m_ResourceCounts[pResourceType];
				}
				if (strs.ContainsKey(str))
				{
					strs[str] = strs[str] + 1;
				}
				else
				{
					strs[str] = 1000000;
				}
				item = str;
			}
			return item;
		}

		/// <summary>
		/// A name not yet counted is set to 0 rather than -1; the operator is marked droppable in
		/// every case.
		/// </summary>
		internal void RemoveReference(ParseCommandItem pItem, string pResourceType)
		{
			string value = (new PDFName(pItem.ᐁ(0).ToString(), true)).Value;
			Dictionary<string, int> item = null;
			if (!this.m_ResourceCounts.ContainsKey(pResourceType))
			{
				item = new Dictionary<string, int>();
				this.m_ResourceCounts[pResourceType] = item;
			}
			else
			{
				item = this.m_ResourceCounts[pResourceType];
			}
			if (item.ContainsKey(value))
			{
				item[value] = item[value] - 1;
			}
			else
			{
				item[value] = 0;
			}
			pItem.Droppable = true;
		}

		/// <summary>
		/// Run after all Add and Remove calls; a count of 0 or less selects the ᐁ overload that
		/// also takes this DocObject.
		/// </summary>
		internal void UpdateResources()
		{
			foreach (string key in this.m_ResourceCounts.Keys)
			{
				Dictionary<string, int> item = this.m_ResourceCounts[key];
				foreach (string str in item.Keys)
				{
					PDFXRefPtr pDFXRefPtr = this.m_DocObject.ᐃ(key, str);
					if (item[str] <= 0)
					{
						this.m_ResourcePtrManager.ᐁ(pDFXRefPtr, key, str, this.m_DocObject);
					}
					else
					{
						this.m_ResourcePtrManager.ᐁ(pDFXRefPtr, key, str);
					}
				}
			}
		}

		/// <summary>
		/// Only pOther entries at 1000000 or more are merged: 1000002 means three uses, so a local
		/// count of 1 becomes 4, while an absent entry copies the raw value.
		/// </summary>
		internal void MergeColorSpaces(ResourceCounter pOther)
		{
			if (pOther != null && pOther.m_ResourceCounts.ContainsKey("ColorSpace") && this.m_ResourceCounts != null && this.m_ResourceCounts.ContainsKey("ColorSpace"))
			{
				Dictionary<string, int> item = pOther.m_ResourceCounts["ColorSpace"];
				Dictionary<string, int> strs = this.m_ResourceCounts["ColorSpace"];
				foreach (string key in item.Keys)
				{
					if (item[key] >= 1000000)
					{
						if (strs.ContainsKey(key))
						{
							strs[key] = strs[key] + (item[key] - 1000000 + 1);
						}
						else
						{
							strs[key] = item[key];
						}
					}
				}
			}
		}
	}
}
