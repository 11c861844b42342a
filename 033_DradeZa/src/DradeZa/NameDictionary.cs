/*
 * Loads a document's Names dictionary and keeps one string-keyed PDFTree for each category entry,
 * such as Dests or EmbeddedFiles. Every key except Type gets a tree at load time. The cache and
 * the PDF dictionary are kept in step when a tree is created or removed.
 */
using System;
using System.Collections.Generic;
using DradeZa.Annotations;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;

namespace DradeZa
{
	internal class NameDictionary
	{
		public const string KEY_DESTS = "Dests";

		public const string KEY_AP = "AP";

		public const string KEY_JAVASCRIPT = "JavaScript";

		public const string KEY_PAGES = "Pages";

		public const string KEY_TEMPLATES = "Templates";

		public const string KEY_IDS = "IDS";

		public const string KEY_URLS = "URLS";

		public const string KEY_EMBEDDEDFILES = "EmbeddedFiles";

		public const string KEY_ALTERNATEPRESENTATIONS = "AlternatePresentations";

		public const string KEY_RENDITIONS = "Renditions";

		private Document m_oDoc;

		private PDFDictionary m_oPDFDict;

		private Dictionary<string, PDFTree<string>> m_oPdfTreeDict;

		public NameDictionary(Document pDoc, PDFObject pNamesObject)
		{
			this.m_oDoc = pDoc;
			// pNamesObject must resolve to a dictionary, because Load enumerates its keys straight
			// away.
			this.m_oPDFDict = (this.m_oDoc.Resolve(pNamesObject) as PDFDictionary);
			this.Load();
		}

		private void Load()
		{
			this.m_oPdfTreeDict = new Dictionary<string, PDFTree<string>>();
			foreach (string text in this.m_oPDFDict.GetKeys())
			{
				if (!(text == "Type"))
				{
					if (text == "JavaScript")
					{
						PDFUtil.Report.MsgSilent("Has Global JavaScript");
					}
					PDFTree<string> pDFTree = new PDFTree<string>(this.m_oDoc, this.m_oPDFDict[text]);
					this.m_oPdfTreeDict[text] = pDFTree;
				}
			}
		}

		public bool ContainsKey(string pKey)
		{
			return this.m_oPdfTreeDict.ContainsKey(pKey);
		}

		/// <summary>
		/// Returns null when the category is absent, and otherwise whatever the tree returns for
		/// the name.
		/// </summary>
		public PDFObject LookupName(string pKey, string pName)
		{
			PDFTree<string> pDFTree;
			this.m_oPdfTreeDict.TryGetValue(pKey, out pDFTree);
			if (pDFTree != null)
			{
				return pDFTree.Get(pName);
			}
			return null;
		}

		public Dictionary<string, PDFObject> LookupBulk(string pKey)
		{
			PDFTree<string> pDFTree;
			this.m_oPdfTreeDict.TryGetValue(pKey, out pDFTree);
			if (pDFTree != null)
			{
				return pDFTree.GetAll();
			}
			return null;
		}

		/// <summary>
		/// When the category is missing and pCreate is set, an empty tree is created and its root
		/// is stored under the key in the Names dictionary. The object holding that dictionary is
		/// then marked modified. The single-argument overload always creates.
		/// </summary>
		internal PDFTree<string> GetTree(string pKey, bool pCreate)
		{
			PDFTree<string> pDFTree;
			this.m_oPdfTreeDict.TryGetValue(pKey, out pDFTree);
			if (pDFTree != null)
			{
				return pDFTree;
			}
			if (pCreate)
			{
				this.m_oDoc.MarkModified(this.m_oPDFDict.GetParent());
				pDFTree = new PDFTree<string>(this.m_oDoc);
				this.m_oPDFDict[pKey] = pDFTree.Root;
				this.m_oPdfTreeDict.Add(pKey, pDFTree);
				return pDFTree;
			}
			return null;
		}

		internal PDFTree<string> GetTree(string pKey)
		{
			return this.GetTree(pKey, true);
		}

		internal int GetCount(string pKey)
		{
			PDFTree<string> pDFTree;
			if (this.m_oPdfTreeDict.TryGetValue(pKey, out pDFTree) && pDFTree != null)
			{
				return pDFTree.Count;
			}
			return 0;
		}

		/// <summary>
		/// Only categories present in the cache are removed, and then the key is taken out of both
		/// the cache and the PDF dictionary.
		/// </summary>
		internal void RemoveKey(string pKey)
		{
			if (this.m_oPdfTreeDict.ContainsKey(pKey))
			{
				this.m_oPdfTreeDict.Remove(pKey);
				this.m_oDoc.MarkModified(this.m_oPDFDict);
				this.m_oPDFDict.Remove(pKey);
			}
		}
	}
}
