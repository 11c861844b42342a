using System;
using System.Collections.Generic;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;

namespace DradeZa.OptionalContent
{
	/// <summary>
	/// Optional Content Order (OCO) corresponds to the Order array in an optional content
	///		configuration. This object is similar to a tree node for the layer tree.<br />
	/// Each node in the selection tree will be one of the following types:<br />
	/// 1.	Normal node - this node corresponds to an array entry that refers to an optional
	///		content group.<br />
	/// 2.	Group node - This node doesn't correspond to an array entry of the order array.
	///		It corresponds to an array entry whose first element is a string. The string
	///		element can be interpreted as a label for display purposes. It is enough to
	///		just have the label inside the Order. If for example an order hierarchy in the
	///		order array is of the form [(Label1) [(Label2) ref1] [(Label3) ref2] refx] we
	///		have a two level hierarchy with the root being an anonoymous (possibly hidden)
	///		node that has one child, a group node with a label Label1. The label for this
	///		group node doesn't correspond to an actual optional content group and it makes
	///		sense to just treat it as a label for all the elements that follow it in this
	///		example, Label2, Label3 and refx. Label2's children are ref1, Label3's children
	///		are ref2 and refx is a child of Label1.
	/// </summary>
	public class OCOrder : IComparable<OCOrder>
	{
		public enum OrderTypeEnum
		{
			Normal = 0,
			Group = 1
		}

		private OCConfiguration m_oOCConfiguration;
		private List<OCOrder> m_oChildren;
		private OCOrder m_oParent;
		private OrderTypeEnum m_eOrderType;
		private OCGroup m_oOCGroup;
		private string m_sTitle;

		/// <summary>
		/// A group array is one whose first element is a string label; an empty array is never a
		/// group.
		/// </summary>
		private static bool IsGroup(PDFArray pArray)
		{
			if (pArray.Length == 0)
				return false;

			return pArray[0] is PDFString;
		}

		internal static void ParseArray(OCProperties pProperties, OCConfiguration pOCConfiguration, OCOrder pParent,
										PDFArray pArray)
		{
			// The set holds the object numbers of referenced arrays on the current recursion path,
			// so an array that refers back to itself is skipped instead of looping.
			ParseArray(pProperties, pOCConfiguration, pParent, pArray, new HashSet<int>());
		}

		private static void ParseArray(OCProperties pProperties, OCConfiguration pOCConfiguration, OCOrder pParent,
										PDFArray pArray, HashSet<int> pRefPath)
		{
			var oCurParent = pParent;
			var pDoc = pProperties.Document;

			// In a group array the label makes a new node, and following groups and nested arrays
			// attach below it.
			if (IsGroup(pArray))
			{
				var sTitle = new PDFTextString(pArray[0] as PDFString).Value;
				var oNewParent = new OCOrder(pOCConfiguration, pParent, sTitle);
				pParent.AddChild(oNewParent);
				oCurParent = oNewParent;

				for (var i = 1; i < pArray.Length; i++)
				{
					var pObject = pArray[i];
					int? iRef = null;
					if (pObject is PDFXRefPtr)
					{
						var rObj = pDoc.GetXRefItem(pObject);
						if (rObj is PDFArray)
						{
							// Only references that resolve to arrays are tracked; references to
							// groups are handled as leaves below.
							iRef = (int)(pObject as PDFXRefPtr).Index;
							if (pRefPath.Contains(iRef.Value))
								continue;
							pObject = rObj;
						}
					}

					if (pObject is PDFArray)
					{
						// The reference is added only while its array is being parsed and removed
						// after, so the same array may still appear in separate branches.
						if (iRef.HasValue)
							pRefPath.Add(iRef.Value);

						// A nested labelled array becomes a sibling under the label node; an
						// unlabelled array attaches to the last group node, making its entries
						// children of that group.
						if (IsGroup(pObject as PDFArray))
							ParseArray(pProperties, pOCConfiguration, oNewParent, pObject as PDFArray, pRefPath);
						else
							ParseArray(pProperties, pOCConfiguration, oCurParent, pObject as PDFArray, pRefPath);

						if (iRef.HasValue)
							pRefPath.Remove(iRef.Value);
					}
					else if (pObject is PDFXRefPtr)
					{
						var oOCGroup = pProperties.LookupOCGroup(pObject as PDFXRefPtr) as OCGroup;
						if (oOCGroup != null)
						{
							// Each group becomes the current parent, so an unlabelled array after
							// it nests under it.
							oCurParent = new OCOrder(pOCConfiguration, oNewParent, oOCGroup);
							oNewParent.AddChild(oCurParent);
						}
					}
				}

				return;
			}

			for (var i = 0; i < pArray.Length; i++)
			{
				var pObject = pArray[i];
				int? iRef = null;
				if (pObject is PDFXRefPtr)
				{
					var rObj = pDoc.GetXRefItem(pObject);
					if (rObj is PDFArray)
					{
						iRef = (int)(pObject as PDFXRefPtr).Index;
						if (pRefPath.Contains(iRef.Value))
							continue;
						pObject = rObj;
					}
				}

				if (pObject is PDFArray)
				{
					if (iRef.HasValue)
						pRefPath.Add(iRef.Value);

					// At top level a labelled array hangs off the parent, while an unlabelled one
					// nests under the preceding group node.
					if (IsGroup(pObject as PDFArray))
						ParseArray(pProperties, pOCConfiguration, pParent, pObject as PDFArray, pRefPath);
					else
						ParseArray(pProperties, pOCConfiguration, oCurParent, pObject as PDFArray, pRefPath);

					if (iRef.HasValue)
						pRefPath.Remove(iRef.Value);
				}
				else if (pObject is PDFXRefPtr)
				{
					var oOCGroup = pProperties.LookupOCGroup(pObject as PDFXRefPtr) as OCGroup;
					if (oOCGroup != null)
					{
						oCurParent = new OCOrder(pOCConfiguration, pParent, oOCGroup);
						pParent.AddChild(oCurParent);
					}
				}
			}
		}

		internal OCOrder(OCConfiguration pOCConfiguration, OCOrder pParent, OCGroup pGroup)
		{
			m_oOCConfiguration = pOCConfiguration;
			m_oParent = pParent;
			m_oOCGroup = pGroup;
			m_sTitle = null;
			m_oChildren = null;
			m_eOrderType = OrderTypeEnum.Normal;
		}

		public OCOrder(OCConfiguration pOCConfiguration, OCOrder pParent, string pGroupName)
		{
			m_oOCConfiguration = pOCConfiguration;
			m_oParent = pParent;
			m_oOCGroup = null;
			m_oChildren = null;
			m_sTitle = pGroupName;
			m_eOrderType = OrderTypeEnum.Group;
		}

		public string Key
		{
			get
			{
				if (m_oParent == null)
				{
					// The root adds a space when it has neither group nor title, so its key is
					// never the configuration key alone.
					return m_oOCConfiguration.Key + (m_oOCGroup?.Key ?? m_sTitle ?? " ");
				}

				return Parent.Key + (m_oOCGroup?.Key ?? m_sTitle);
			}
		}

		internal void AddChild(OCOrder pOCOrder)
		{
			if (m_oChildren == null)
				m_oChildren = new List<OCOrder>();

			m_oChildren.Add(pOCOrder);
		}

		/// <summary>
		/// Return The OCConfiguration for this order
		/// </summary>
		public OCConfiguration OCConfiguration
		{
			get { return m_oOCConfiguration; }
		}

		public List<OCOrder> Children
		{
			get { return m_oChildren; }
		}

		public OCOrder Parent
		{
			get { return m_oParent; }
		}

		public OCOrder First
		{
			get
			{
				if (m_oChildren != null && m_oChildren.Count > 0)
					return m_oChildren[0];

				return null;
			}
		}

		public OCOrder Last
		{
			get
			{
				if (m_oChildren != null && m_oChildren.Count > 0)
					return m_oChildren[m_oChildren.Count - 1];

				return null;
			}
		}

		public OrderTypeEnum OrderType
		{
			get { return m_eOrderType; }
		}

		public OCGroup OCGroup
		{
			get { return m_oOCGroup; }
		}

		public string Title
		{
			get
			{
				if (m_oOCGroup != null)
					return m_oOCGroup.Name;

				return m_sTitle;
			}
		}

		public OCOrder GetOCOrderFromGroup(OCGroup pOCGroup)
		{
			OCOrder oOrder = null;

			if (pOCGroup != null && m_oOCGroup == pOCGroup)
				return this;

			if (m_oChildren != null)
				foreach (var oChild in m_oChildren)
				{
					if ((oOrder = oChild.GetOCOrderFromGroup(pOCGroup)) != null)
						return oOrder;
				}

			return null;
		}

		public IEnumerable<OCOrder> GetOCOrders()
		{
			yield return this;

			if (m_oChildren != null)
				foreach (var oChild in m_oChildren)
					foreach (var oSubChild in oChild.GetOCOrders())
						yield return oSubChild;
		}

		public IEnumerable<OCGroup> GetOCGroups()
		{
			if (m_oOCGroup != null)
				yield return m_oOCGroup;

			if (m_oChildren != null)
				foreach (var oChild in m_oChildren)
					foreach (var oGroup in oChild.GetOCGroups())
						yield return oGroup;
		}

		public List<OCGroup> GetOCGroupsList()
		{
			var oGroupList = new List<OCGroup>();

			if (m_oOCGroup != null)
				oGroupList.Add(m_oOCGroup);

			if (m_oChildren != null)
				foreach (var oChild in m_oChildren)
					oGroupList.AddRange(oChild.GetOCGroupsList());

			return oGroupList;
		}

		internal void RemoveOCGroups(HashSet<OCGroup> pOCGroups)
		{
			if (pOCGroups != null && m_oChildren != null)
				for (var i = m_oChildren.Count - 1; i >= 0; i--)
				{
					// Children are walked backwards so removals do not shift the indices still to
					// visit; a removed child's subtree goes with it.
					if (pOCGroups.Contains(m_oChildren[i].OCGroup))
						m_oChildren.RemoveAt(i);
					else
						m_oChildren[i].RemoveOCGroups(pOCGroups);
				}
		}

		internal void RemoveOCOrders(HashSet<OCOrder> pOCOrders)
		{
			if (pOCOrders != null && m_oChildren != null)
				for (var i = m_oChildren.Count - 1; i >= 0; i--)
				{
					if (pOCOrders.Contains(m_oChildren[i]))
						m_oChildren.RemoveAt(i);
					else
						m_oChildren[i].RemoveOCOrders(pOCOrders);
				}
		}

		internal bool RemoveOCOrder(OCOrder pOCOrder)
		{
			var bRemove = false;

			if (pOCOrder != null && m_oChildren != null)
				for (var i = m_oChildren.Count - 1; i >= 0; i--)
				{
					// Stops after the first match at this level; a match deeper in the tree also
					// sets the return value.
					if (m_oChildren[i] == pOCOrder)
					{
						m_oChildren.RemoveAt(i);
						bRemove = true;
						break;
					}

					bRemove |= m_oChildren[i].RemoveOCOrder(pOCOrder);
				}

			return bRemove;
		}

		internal int ReferenceCount(OCGroup pOCGroup)
		{
			// Counts every node in the subtree that points at the group; a null group always gives
			// zero.
			var iRef = (pOCGroup != null && pOCGroup == m_oOCGroup ? 1 : 0);

			if (pOCGroup != null && m_oChildren != null)
				foreach (var oChild in m_oChildren)
					iRef += oChild.ReferenceCount(pOCGroup);

			return iRef;
		}

		internal void AddChildAt(int pIndex, OCOrder pNewChild)
		{
			if (pNewChild != null)
			{
				if (m_oChildren == null)
					m_oChildren = new List<OCOrder>();

				m_oChildren.Insert(pIndex, pNewChild);
				// Inserting re-parents the node, unlike AddChild which relies on the parent given
				// at construction.
				pNewChild.m_oParent = this;
			}
		}

		public void SetTitle(string pTitle)
		{
			// Null or empty titles are ignored and raise no change notification.
			if (!string.IsNullOrEmpty(pTitle))
			{
				m_sTitle = pTitle;
                this.m_oOCConfiguration.OCProperties.Document.Documents.DoOptionalContentChanged(this.m_oOCConfiguration.OCProperties.Document, OCChangedModeEnum.Rename);
			}
		}

		public int CompareTo(OCOrder other)
		{
			return Title.CompareTo(other.Title);
		}

		internal OCOrder FindOrder(string pName)
		{
			// Matches the displayed title, so a node holding a group matches the group's name.
			if (Title == pName)
				return this;

			if (m_oChildren != null)
				foreach (var pChild in m_oChildren)
				{
					var order = pChild.FindOrder(pName);
					if (order != null)
						return order;
				}

			return null;
		}

		internal OCOrder FindOrder(OCGroup pOCGroup)
		{
			if (OCGroup == pOCGroup)
				return this;

			if (m_oChildren != null)
				foreach (var pChild in m_oChildren)
				{
					var order = pChild.FindOrder(pOCGroup);
					if (order != null)
						return order;
				}

			return null;
		}
	}
}
