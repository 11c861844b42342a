/*
 * Holds a bookmark template as a tree that is read from and written back to XML. The base node
 * keeps the ordered child list and handles parsing, saving, adding, removing and reordering. Each
 * child adds a name and a fixed or dynamic text mode per bookmark element, and the root adds an
 * optional title. Every node raises the owning template's Dirty flag when an edit actually changes
 * something, but parsing never does. Saving walks the tree depth first, so each bookmark element
 * encloses its own children.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

namespace Mirilix.Windows.Bookmarks.Template
{
	public abstract class ABookmarkTemplateNode : IEnumerable<BookmarkTemplateChild>
	{
		protected BookmarkTemplate m_oBookmarkTemplate;
		protected List<BookmarkTemplateChild> m_oChildren;

        internal ABookmarkTemplateNode(BookmarkTemplate pBookmarkTemplate)
		{
			m_oBookmarkTemplate = pBookmarkTemplate;
			m_oChildren = new List<BookmarkTemplateChild>();
		}

		/// <summary>
		/// Parse is virtual and is called here, so a derived override runs before the derived
		/// constructor body does.
		/// </summary>
		internal ABookmarkTemplateNode(BookmarkTemplate pBookmarkTemplate, XmlNode pNode)
		{
			m_oBookmarkTemplate = pBookmarkTemplate;
			m_oChildren = new List<BookmarkTemplateChild>();

			Parse(pNode);
		}

		public BookmarkTemplate BookmarkTemplate
		{
			get { return m_oBookmarkTemplate; }
		}
        
        protected virtual void Parse(XmlNode pNode)
		{
			// Clearing first means a repeated parse replaces the children instead of appending to
			// them. Only direct child elements named bookmark are read, and each one parses its
			// own subtree through the child constructor.
			m_oChildren.Clear();

			XmlNodeList oList = pNode.SelectNodes("bookmark");

			foreach (XmlNode oNode in oList)
			{
				BookmarkTemplateChild oBookmarkTemplateChild = new BookmarkTemplateChild(m_oBookmarkTemplate, this, oNode);

				m_oChildren.Add(oBookmarkTemplateChild);
			}
		}

		protected internal virtual void Save(XmlTextWriter pXmlTextWriter)
		{
			foreach (BookmarkTemplateChild oItem in m_oChildren)
			{
				oItem.Save(pXmlTextWriter);
			}
		}

		public BookmarkTemplateChild Add()
		{
			BookmarkTemplateChild oBookmarkTemplateChild = new BookmarkTemplateChild(m_oBookmarkTemplate, this);

			m_oChildren.Add(oBookmarkTemplateChild);
			m_oBookmarkTemplate.Dirty = true;

			return oBookmarkTemplateChild;
		}

		internal void Remove(BookmarkTemplateChild pItem)
		{
			// Dirty is raised only when the item was actually in this list; removing an absent
			// item changes nothing.
			if (m_oChildren.Remove(pItem) == true)
			{
				m_oBookmarkTemplate.Dirty = true;
			}
		}

		public int Count
		{
			get { return m_oChildren.Count; }
		}

		public BookmarkTemplateChild this[int pIndex]
		{
			get { return m_oChildren[pIndex]; }
		}

		public int IndexOf(BookmarkTemplateChild pChild)
		{
			return m_oChildren.IndexOf(pChild);
		}

		#region IEnumerator

		public IEnumerator<BookmarkTemplateChild> GetEnumerator()
		{
			foreach (BookmarkTemplateChild oItem in m_oChildren)
			{
				yield return oItem;
			}

			yield break;
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			foreach (BookmarkTemplateChild oItem in m_oChildren)
			{
				yield return oItem;
			}

			yield break;
		}

		#endregion

		internal void MoveUp(BookmarkTemplateChild pItem)
		{
			int iIndex = m_oChildren.IndexOf(pItem);

			// Index 0 cannot move higher, and -1 means the item is not a child here; both return
			// without marking the template dirty. Example: an item at index 2 is removed and
			// reinserted at 1, swapping places with its former predecessor.
			if (iIndex <= 0)
			{
				return;
			}

			m_oChildren.RemoveAt(iIndex);
			m_oChildren.Insert(iIndex - 1, pItem);

			m_oBookmarkTemplate.Dirty = true;
		}

		internal void MoveDown(BookmarkTemplateChild pItem)
		{
			int iIndex = m_oChildren.IndexOf(pItem);

			// Not found or already last leaves the list and Dirty untouched; with 4 children,
			// index 1 moves to 2.
			if (iIndex < 0 || iIndex == m_oChildren.Count - 1)
			{
				return;
			}

			m_oChildren.RemoveAt(iIndex);
			m_oChildren.Insert(iIndex + 1, pItem);

			m_oBookmarkTemplate.Dirty = true;
		}
	}

	public class BookmarkTemplateChild : ABookmarkTemplateNode
	{
		public enum BookmarkTemplateTextMode
		{
			Fixed,
			Dynamic
		}

		private string m_sName;
		private string m_sDyanmicText;
		private BookmarkTemplateTextMode m_eMode;
		private ABookmarkTemplateNode m_oParent;

        internal BookmarkTemplateChild(BookmarkTemplate pBookmarkTemplate, ABookmarkTemplateNode pParent)
            : base(pBookmarkTemplate)
		{
			m_oParent = pParent;
			m_sName = string.Empty;
			m_sDyanmicText = string.Empty;
			m_eMode = BookmarkTemplateTextMode.Fixed;
		}

        /// <summary>
        /// Name and mode are already set by the Parse override during the base constructor. The
        /// parent is assigned only afterwards, and the dynamic text field stays null on this path.
        /// </summary>
        internal BookmarkTemplateChild(BookmarkTemplate pBookmarkTemplate, ABookmarkTemplateNode pParent, XmlNode pNode)
			: base(pBookmarkTemplate, pNode)
		{
			m_oParent = pParent;
		}

		public ABookmarkTemplateNode Parent
		{
			get { return m_oParent; }
		}

		public string Name
		{
			get { return m_sName; }
			set
			{
				if (m_sName != value)
				{
					m_sName = value;
					m_oBookmarkTemplate.Dirty = true;
				}
			}
		}

		public BookmarkTemplateTextMode Mode
		{
			get { return m_eMode; }
			set
			{
				if (m_eMode != value)
				{
					m_eMode = value;
					m_oBookmarkTemplate.Dirty = true;
				}
			}
		}

		protected override void Parse(XmlNode pNode)
		{
			// Both dname and manual must be present, because GetNamedItem returns null for a
			// missing attribute and reading Value then throws.
			m_sName = pNode.Attributes.GetNamedItem("dname").Value;
			string sManual = pNode.Attributes.GetNamedItem("manual").Value;

			// Only the exact value "1" selects Dynamic; "0", an empty value or any other text
			// gives Fixed.
			if (sManual == "0" || sManual != "1")
			{
				m_eMode = BookmarkTemplateTextMode.Fixed;
			}
			else
			{
				m_eMode = BookmarkTemplateTextMode.Dynamic;
			}

			base.Parse(pNode);
		}

		protected internal override void Save(XmlTextWriter pXmlTextWriter)
		{
			pXmlTextWriter.WriteStartElement("bookmark");

			pXmlTextWriter.WriteAttributeString("dname", m_sName);
			pXmlTextWriter.WriteAttributeString("manual", m_eMode == BookmarkTemplateTextMode.Dynamic ? "1" : "0");

			base.Save(pXmlTextWriter);

			pXmlTextWriter.WriteEndElement();
		}

		internal void MoveUp()
		{
			m_oParent.MoveUp(this);
		}

		internal void MoveDown()
		{
			m_oParent.MoveDown(this);
		}
    }

	public class BookmarkTemplateRoot : ABookmarkTemplateNode
	{
        internal BookmarkTemplateRoot(BookmarkTemplate pBookmarkTemplate)
            : base(pBookmarkTemplate)
		{
		}

        internal BookmarkTemplateRoot(BookmarkTemplate pBookmarkTemplate, XmlNode pNode)
			: base(pBookmarkTemplate, pNode)
		{
            // A missing title attribute makes GetNamedItem return null, and the access then
            // throws. The catch swallows that, leaving Title null so that Save omits the
            // attribute.
            try
            {
                if (pNode.Attributes.Count > 0)
                {
                    this.Title = pNode.Attributes.GetNamedItem("title").Value;
                }
            }
            catch
            {
            }
		}

		protected internal override void Save(XmlTextWriter pXmlTextWriter)
		{
			pXmlTextWriter.WriteStartElement("root");
			if(!string.IsNullOrEmpty(this.Title))
			{
				pXmlTextWriter.WriteAttributeString("title", this.Title);
			}

			base.Save(pXmlTextWriter);

			pXmlTextWriter.WriteEndElement();
		}

		internal string Title
		{
			get;
			set;
		}
	}
}
