namespace DradeZa
{
	using System;
	using DradeZa.CosTypes;
	using DradeZa.Actions;
	using System.Drawing;

	public class OutlineItem : Outline
	{
		public enum OutlineItemFlagEnu
		{
			Regular		= 0,
			Italic		= 1,
			Bold		= 2,
			ItalicBold	= 3
		}

		Destination dest;
		AAction action;

		internal OutlineItem(Document pDoc, CosDictionary pDict) : base(pDoc, pDict)
		{
			dest = null;
			action = null;
		}

		internal OutlineItem(Document pDoc, CosRef pPtr) : base(pDoc, pPtr)
		{
			dest = null;
			action = null;
		}


		/// <summary>
		/// Getter for property Title.
		/// </summary>
		public string Title
		{
			get 
			{
				CosString cosStr = m_oDoc.Resolve(m_oDict.GetValueKey("Title")) as CosString;

				if (cosStr == null)
				{
					return null;
				}
				else
				{
					PDFString str = new PDFString(cosStr);
					string retStr = str.MyString;
					// Cuts the title at the first carriage return and drops the rest; the loop
					// stops once no '\r' is left.
					int position = retStr.IndexOf('\r');
					while (position >= 0)
					{
						retStr = retStr.Remove(position);
						position = retStr.IndexOf('\r');
					}
					return retStr;
				}
			}
			set
			{
				m_oDoc.Store(m_oDict.Ref);

				PDFString str = new PDFString(value);
				m_oDict.SetValueKey("Title", str.CosObject);
			}
		}


		/// <summary>
		/// Gets the text color for the Outline Item.
		/// </summary>
		public Color Color
		{
			get
			{
				CosArray c = m_oDoc.Resolve(m_oDict.GetValueKey("C")) as CosArray;

				if (c != null)
				{
					// Each stored colour part is scaled from 0 to 1 up to 0 to 255 and cut to a
					// whole number, so 0.5 gives 127. Every part must be a CosFloat or a CosInt.
					return Color.FromArgb((int)(255*ColorPart(c[0])),
						(int)(255*ColorPart(c[1])),
						(int)(255*ColorPart(c[2])));
				}
				else
				{
					// Black is used when the entry has no colour.
					return Color.Black;
				}
			}
			set
			{
				m_oDoc.Store(m_oDict.Ref);

				CosArray color = new CosArray();
				color.Add(new CosFloat(((float)value.R) / 255));
				color.Add(new CosFloat(((float)value.G) / 255));
				color.Add(new CosFloat(((float)value.B) / 255));

				m_oDict.SetValueKey("C", color);
			}
		}

		private static float ColorPart(CosObject part)
		{
			CosInt n = part as CosInt;
			if (n != null)
			{
				return n.IntValue;
			}
			return ((CosFloat)part).FloatValue;
		}

		public OutlineItemFlagEnu Flags
		{
			get
			{
				CosInt cosInt = m_oDoc.Resolve(m_oDict.GetValueKey("F")) as CosInt;

				// Any value other than 0 to 3, or no value at all, reads as Regular.
				OutlineItemFlagEnu retValue = OutlineItemFlagEnu.Regular;
				if (cosInt != null)
				{
					switch (cosInt.IntValue)
					{
						case 0:
							retValue = OutlineItemFlagEnu.Regular;
							break;
						case 1:
							retValue = OutlineItemFlagEnu.Italic;
							break;
						case 2:
							retValue = OutlineItemFlagEnu.Bold;
							break;
						case 3:
							retValue = OutlineItemFlagEnu.ItalicBold;
							break;
					}
				}
				return retValue;
			}
			set
			{
				m_oDoc.Store(m_oDict.Ref);

				switch (value)
				{
					case OutlineItemFlagEnu.Regular:
						// Regular is written by removing the key, so it reads back as the default.
						m_oDict.RemoveValueKey("F");
						break;
			
					case OutlineItemFlagEnu.Italic:
						m_oDict.SetValueKey("F", new CosInt(1));
						break;
			
					case OutlineItemFlagEnu.Bold:
						m_oDict.SetValueKey("F", new CosInt(2));
						break;
			
					case OutlineItemFlagEnu.ItalicBold:
						m_oDict.SetValueKey("F", new CosInt(3));
						break;
				}
			}
		}


		/// <summary>
		/// Getter for property Next.
		/// </summary>
		public OutlineItem Next
		{
			get 
			{
				CosDictionary n = m_oDoc.Resolve(m_oDict.GetValueKey("Next")) as CosDictionary;
				if (n != null)
				{
					return new OutlineItem(m_oDoc, (CosDictionary)n);
				}
				else
				{
					return null;
				}
			}

			internal set
			{
				m_oDoc.Store(m_oDict.Ref);

				if (value != null)
				{
					m_oDict.SetValueKey("Next", value.m_oDict.Ref);
				}
				else
				{
					m_oDict.RemoveValueKey("Next");
				}
			}

		}


		/// <summary>
		/// Getter for property Prev.
		/// </summary>
		public OutlineItem Prev
		{
			get 
			{
				CosDictionary p = m_oDoc.Resolve(m_oDict.GetValueKey("Prev")) as CosDictionary;
				if (p != null)
				{
					return new OutlineItem(m_oDoc, (CosDictionary)p);
				}
				else
				{
					return null;
				}
			}

			internal set
			{
				m_oDoc.Store(m_oDict.Ref);

				if (value != null)
				{
					m_oDict.SetValueKey("Prev", value.m_oDict.Ref);
				}
				else
				{
					m_oDict.RemoveValueKey("Prev");
				}
			}
		}

		/// <summary>
		/// Getter for property Parent.
		/// </summary>
		public OutlineItem Parent
		{
			get 
			{
				CosDictionary x = m_oDoc.Resolve(m_oDict.GetValueKey("Parent")) as CosDictionary;
				if (x != null)
				{
					return new OutlineItem(m_oDoc, (CosDictionary)x);
				}
				else
				{
					return null;
				}
			}
		}
        
		/// <summary>
		/// Getter for property Destination.
		/// </summary>
		public Destination Destination
		{
			get 
			{
				// The destination is read once and kept; later calls return the same object.
				if (dest != null)
				{
					return dest;
				}
				CosObject oDest = m_oDoc.Resolve(m_oDict.GetValueKey("Dest"));
				if (oDest != null)
				{
					dest = Destination.FromCosObject(m_oDoc, oDest);
					return dest;
				}
				else
				{
					return null;
				}
			}
		}


		/// <summary> Gets or sets the <see cref="AAction"/> associated with this outline item.
		/// 
		/// IMPORTANT: Any <see cref="Actions.ActionGoTo"/> in <see cref="AAction"/> format should
		/// specify the <see cref="Actions.ActionGoTo.Destination"/> directly instead of 
		/// deferring it to the file via PageNum.
		/// </summary>
		public AAction Action
		{
			get 
			{
				if (action != null)
				{
					return action;
				}
				CosDictionary oAction = m_oDoc.Resolve(m_oDict.GetValueKey("A")) as CosDictionary;
				if (oAction == null)
				{
					return null;
				}
				action = AAction.FromCosObject(m_oDoc, oAction);
				return action;
			}
			set
			{
				// Setting an action removes any Dest, so only the action is left as the target. A
				// null value is not checked here.
				m_oDoc.Store(m_oDict.Ref);

				m_oDict.RemoveValueKey("Dest");
				m_oDict.SetValueKey("A", value.CosObject);
				this.action = value;
				this.dest = null;
			}
		}

		/// <summary>
		/// Gets the page that this <see cref="OutlineItem"/> targets.
		/// This checks both <see cref="Destination"/> and <see cref="Action"/>.
		/// This will be null if this <see cref="OutlineItem"/> points to a non-PDF document
		/// </summary>
		public Page TargetPage
		{
			get
			{
				Destination dest = Destination;
				if (dest != null)
				{
					return dest.Page;
				}

				// Used only when there is no Destination; the action's Destination must be set, or
				// this call fails.
				ActionGoTo aGoTo = Action as ActionGoTo;
				if (aGoTo != null)
				{
					return aGoTo.Destination.Page;
				}

				return null;
			}
		}

		/// <summary> Overrides any <see cref="Destination"/> this <see cref="OutlineItem"/> has
		/// and sets its Action to the the provided action.
		/// 
		/// IMPORTANT: Any <see cref="Actions.ActionGoTo"/> in <see cref="AAction"/> format should
		/// specify the <see cref="Actions.ActionGoTo.Destination"/> directly instead of 
		/// deferring it to the file via PageNum.
		/// </summary>
		public void CopyAction(AAction pAction)
		{
			// A null action dictionary leaves the entry unchanged. Otherwise the dictionary is
			// cloned and stored, so the entry does not share it with pAction.
			CosDictionary oAction = pAction.ActionDict;
			if (oAction != null)
			{
				m_oDoc.Store(m_oDict.Ref);

				m_oDict.RemoveValueKey("Dest");
					
				oAction = oAction.Clone() as CosDictionary;
				m_oDoc.Store(oAction);
				m_oDict.SetValueKey("A", oAction.Ref);

				this.action = AAction.FromCosObject(m_oDoc, oAction);
				this.dest = null;
			}
		}


		/// <summary>
		/// Deletes this <see cref="OutlineItem"/>. Make sure that this
		/// is properly removed from the outline tree that the Root <see cref="Outline"/>
		/// contains.
		/// You do not want to try and keep using a <see cref="OutlineItem"/>
		/// after deleting it.
		/// </summary>
		public void Delete()
		{
			Delete(false);
		}


		internal void Delete(bool deleteRef)
		{
			OutlineItem prev    = Prev,
						next    = Next,
						pParent = Parent;
			
			if (prev != null)
			{
				prev.Next = next;
			}

			if (next != null)
			{
				next.Prev = prev;
			}

			// Unlinks this entry from its neighbours and its parent before the count is touched;
			// the parent is dereferenced without a null check, so this entry must have a Parent.
			if (m_oDict.Ref.Equals(pParent.m_oDict.GetValueKey(KEY_FIRST) as CosRef))
			{
				pParent.First = next;
			}

			if (m_oDict.Ref.Equals(pParent.m_oDict.GetValueKey(KEY_LAST) as CosRef))
			{
				pParent.Last = prev;
			}

			// The sign of Count decides which way it moves: a positive count drops by one, a zero
			// or negative count rises by one. For example 5 becomes 4, and -3 becomes -2.
			int i = pParent.Count;
			if (i > 0)
			{
				pParent.Count = i - 1;
			}
			else
			{
				pParent.Count = i + 1;
			}

			// When deleteRef is true (a move from AddSibling), only the links are cut and the
			// objects are kept so the entry can be inserted elsewhere; otherwise the entry and all
			// its descendants are deleted from the document.
			if (!deleteRef)
			{
				int all = 0;
				DeleteRef(ref all);
				this.m_oDoc.DocCatalog.Outline.Refresh();
			}
		}

		private void DeleteRef(ref int all)
		{
			all = all + 1;

			m_oDoc.Delete(m_oDict.Ref);
			DeleteChildren(ref all);
		}

		/// <summary>
		/// Walks the children from Last back through Prev, reading Prev before each child is
		/// deleted so the walk does not depend on the deleted child.
		/// </summary>
		private void DeleteChildren(ref int all)
		{
			OutlineItem prev, child = Last;
			
			while (child != null)
			{
				prev = child.Prev;
				child.DeleteRef(ref all);
				child = prev;
			}
		}


		/// <summary>
		/// Deep copy: the dictionary, its action dictionary and every descendant get new objects,
		/// and the copied children are relinked in the same order through First, Next, Prev and
		/// Last.
		/// </summary>
		internal OutlineItem Clone()
		{
			CosDictionary newDict = m_oDict.Clone() as CosDictionary;
			CosDictionary act = m_oDoc.Resolve(m_oDict.GetValueKey("A")) as CosDictionary;
			if (act != null)
			{
				act = act.Clone() as CosDictionary;
				m_oDoc.Store(act);
				newDict.SetValueKey("A", act.Ref);
			}
			m_oDoc.Store(newDict);
			OutlineItem newOutline = new OutlineItem(m_oDoc, newDict.Ref);

			OutlineItem c = First;
			if (c != null)
			{
				OutlineItem child = c.Clone();
				child.m_oDict.SetValueKey("Parent", newDict.Ref);
				newOutline.First = child;

				c = c.Next;
				while (c != null)
				{
					OutlineItem nextChild = c.Clone();
					nextChild.m_oDict.SetValueKey("Parent", newDict.Ref);
					child.Next = nextChild;
					nextChild.Prev = child;
					child = nextChild;
					c = c.Next;
				}
				newOutline.Last = child;
			}
			return newOutline;
		}


		internal OutlineItem AddChild(CosDictionary dict, string title, DradeZa.Actions.AAction action, bool first)
		{
			m_oDoc.Store(dict.Ref);
			return AddInternal(dict, title, action, first);
		}


		/// <summary>
		/// Adds a sibling outline to this <see cref="OutlineItem"/>. If you want to modify
		/// the values in the returned <see cref="OutlineItem"/> you will need to call Store() first.
		/// </summary>
		/// <param name="pTitle">The text that will appear in the bookmarks pane.</param>
		/// <param name="pAction">The action that will be performed. Usually a <see cref="DradeZa.Actions.ActionGoTo"/>.</param>
		/// <param name="pBefore">If true then this item will be placed before the existing item in the bookmarks pane.</param>
		/// <returns>The new <see cref="OutlineItem"/>. Please note that this will also be added to the Outline n the bookmarks pane.</returns>
		public OutlineItem AddSibling(string pTitle, AAction pAction, bool pBefore)
		{
			CosDictionary newDict = new CosDictionary();
			// The new dictionary is stored and untracked before it is linked into the tree.
			m_oDoc.Store(newDict).Untrack();
			return AddInternal(newDict, pTitle, pAction, pBefore);
		}


		/// <summary>
		/// Copies an <see cref="OutlineItem"/> and inserts it next to this outline.
		/// </summary>
		/// <param name="pOutline">The <see cref="OutlineItem"/> that you want to copy.</param>
		/// <param name="pBefore">If true then this item will be placed before the existing item in the bookmarks pane.</param>
		/// <param name="pCopy">If true then the item will be copied, otherwise it will be moved.
		/// Moved items will be deleted from wherever they are.</param>
		/// <returns>The new <see cref="OutlineItem"/>. Please note that this will also be added to the Outline n the bookmarks pane.</returns>
		public OutlineItem AddSibling(OutlineItem pOutline, bool pBefore, bool pCopy)
		{
			if (pCopy)
			{
				// A copy gets fresh objects; a move first unlinks the entry from its old place
				// without deleting it.
				pOutline = pOutline.Clone();
			}
			else
			{
				pOutline.Delete(true);
			}
		
			// The old Next and Prev links are cleared so AddInternal sets only the new neighbours.
			pOutline.Next = null;
			pOutline.Prev = null;
			OutlineItem t = AddInternal(pOutline.m_oDict, pOutline.Title, pOutline.Action, pBefore);
			this.m_oDoc.DocCatalog.Outline.Refresh();
			return t;
		}

		/// <summary>
		/// Inserts dict as a sibling of this entry, before it when first is true and after it
		/// otherwise. The neighbours and parent are read before any link is changed, because the
		/// later steps overwrite Prev and Next.
		/// </summary>
		OutlineItem AddInternal(CosDictionary dict, string title, AAction action, bool first)
		{
			OutlineItem next = Next,
						prev = Prev,
						pParent = Parent;

			PDFString pdfTitle = new PDFString(title);
			dict.SetValueKey("Title", pdfTitle.CosObject);

			if (first)
			{
				dict.SetValueKey("Next", m_oDict.Ref);
				if (prev != null)
				{
					dict.SetValueKey("Prev", prev.m_oDict.Ref);
				}
			}
			else
			{
				dict.SetValueKey("Prev", m_oDict.Ref);
				if (next != null)
				{
					dict.SetValueKey("Next", next.m_oDict.Ref);
				}
			}

			dict.SetValueKey("Parent", pParent.m_oDict.Ref);

			if (action != null)
			{
				if (action.CosObject != null)
				{
					dict.SetValueKey("A", action.CosObject);
				}
				else
				{
					dict.SetValueKey("A", action.ActionDict);
				}
			}

			CosRef newRef = dict.Ref;
			OutlineItem newOutline = new OutlineItem(m_oDoc, newRef);

			if (first)
			{
				Prev = newOutline;
				if (prev != null)
				{
					prev.Next = newOutline;
				}
			}
			else
			{
				Next = newOutline;
				if (next != null)
				{
					next.Prev = newOutline;
				}
			}

			if (first)
			{
				// The parent's First moves to the new entry only if this entry was first and the
				// new one goes before it; the same rule applies to Last when it goes after.
				if (m_oDict.Ref.Equals(pParent.m_oDict.GetValueKey(KEY_FIRST) as CosRef))
				{
					pParent.First = newOutline;
				}
			}
			else
			{
				if (m_oDict.Ref.Equals(pParent.m_oDict.GetValueKey(KEY_LAST) as CosRef))
				{
					pParent.Last = newOutline;
				}
			}

			// Mirrors Delete: a zero or positive count grows by one and a negative count shrinks
			// by one, so 0 becomes 1 and -2 becomes -3.
			int i = pParent.Count;
			if (i >= 0)
			{
				pParent.Count = i + 1;
			}
			else
			{
				pParent.Count = i - 1;
			}
			this.m_oDoc.DocCatalog.Outline.Refresh();
			
			return newOutline;
		}
	}
}
